/*
 * String node value; its STR tag routes it to the string calls.
 */
using System;

namespace exe_meta.Models
{
    public class ValueStr : IValue
    {
        public String Value { get; set; }
        public UInt16 ValueType { get; } = (UInt16)PARAM_TYPE.STR;
        
        public ValueStr() { }
        
    }
}
