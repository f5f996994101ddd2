/// <summary>
/// Compile-time constants for the program's display name and assembly version pattern.
/// </summary>
public static class AssemblyInfoConst
{
    public const string SCEGEN_PROGRAM_NAME       = "Param File Editor for Prospero";
    public const string SCEGEN_ASSEMBLY_VERSION   = "1.21.*";
} // class AssemblyInfoConst
