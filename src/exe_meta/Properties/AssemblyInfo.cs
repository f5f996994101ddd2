using System.Reflection;

[assembly: AssemblyTitle(AssemblyInfoConst.SCEGEN_PROGRAM_NAME)]
[assembly: AssemblyProduct(AssemblyInfoConst.SCEGEN_PROGRAM_NAME)]
[assembly: AssemblyVersion(AssemblyInfoConst.SCEGEN_ASSEMBLY_VERSION)]
[assembly: System.Runtime.Versioning.SupportedOSPlatform("windows")]
