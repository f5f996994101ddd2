/*
 * Payload-free value marking an object node; its members are child nodes.
 */
using System;

namespace exe_meta.Models
{
    public class ValueObject : IValue
    {
        public UInt16 ValueType { get; } = (UInt16)PARAM_TYPE.OBJECT;
        public ValueObject() { }
    }
}
