/*
 * Payload-free value marking an array node; its elements are child nodes.
 */
using System;

namespace exe_meta.Models
{
    public class ValueArray : IValue
    {
        public UInt16 ValueType { get; } = (UInt16)PARAM_TYPE.ARRAY;
        public ValueArray() { }
    }
}
