/*
 * Signed 64-bit node value; its SI64 tag picks the matching wrapper calls.
 */
using System;

namespace exe_meta.Models
{
    public class ValueSi64 : IValue
    {
        public Int64 Value { get; set; }
        public UInt16 ValueType { get; } = (UInt16)PARAM_TYPE.SI64;
        
        public ValueSi64() { }
        
    }
}
