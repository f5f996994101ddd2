using System;

namespace exe_meta.Models
{
    public interface IValue
    {
        /// <summary>
        /// PARAM_TYPE tag; callers cast to the concrete value class by it.
        /// </summary>
        UInt16 ValueType { get; }

    } // interface IValue
} // namespace exe_meta.Models
