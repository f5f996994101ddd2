/*
 * Unsigned 32-bit node value; its UI32 tag picks the matching wrapper calls.
 */
using System;

namespace exe_meta.Models
{
    public class ValueUi32 : IValue
    {
        public UInt32 Value { get; set; }
        public UInt16 ValueType { get; } = (UInt16)PARAM_TYPE.UI32;
        
        public ValueUi32() { }
        
    }
}
