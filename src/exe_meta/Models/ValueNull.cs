/*
 * Value for a null-typed node; the type tag is its only content.
 */
using System;

namespace exe_meta.Models
{
    public class ValueNull : IValue
    {
        public UInt16 ValueType { get; } = (UInt16)PARAM_TYPE.NULL;
        public ValueNull() { }
    }
}
