// Stand-in for dll_prx.AppUtil: the program's name, from the AssemblyProduct of the program that runs.
using System.Reflection;

namespace dll_prx
{
    public static class AppUtil
    {
        public static string progName()
        {
            return Assembly.GetEntryAssembly()?.GetCustomAttribute<AssemblyProductAttribute>()?.Product;
        }
    }
}
