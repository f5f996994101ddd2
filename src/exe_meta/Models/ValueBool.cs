/*
 * Boolean node value; its BOOL tag routes it to the bool calls.
 */
using System;

namespace exe_meta.Models
{
    public class ValueBool : IValue
    {
        public Boolean Value { get; set; }
        public UInt16 ValueType { get; } = (UInt16)PARAM_TYPE.BOOL;
        
        public ValueBool() { }
        
    }
}
