/*
 * Exposes each PARAM_TYPE kind of a param value as a UInt16 constant, so editors can compare
 * stored type codes against them or use them as switch labels.
 */
using System;

namespace exe_meta.Models
{
    public static class EditValueTypes
    {
        public const UInt16 aString  = (UInt16)PARAM_TYPE.STR;
        public const UInt16 aUint32  = (UInt16)PARAM_TYPE.UI32;
        public const UInt16 aInteger = (UInt16)PARAM_TYPE.SI64;
        public const UInt16 aBoolean = (UInt16)PARAM_TYPE.BOOL;
        public const UInt16 aNull    = (UInt16)PARAM_TYPE.NULL;
        public const UInt16 aArray   = (UInt16)PARAM_TYPE.ARRAY;
        public const UInt16 aObject  = (UInt16)PARAM_TYPE.OBJECT;

    } // class EditValueTypes
} // namespace exe_meta.Models
