// Stand-in for dll_wpf's PARAM_TYPE: the value types of the native param library.
public enum PARAM_TYPE
{
    UNKNOWN = 0,
    SI64    = 240,
    BOOL    = 241,
    NULL    = 242,
    ARRAY   = 243,
    OBJECT  = 244,
    STR     = 516,
    UI32    = 1028,
}
