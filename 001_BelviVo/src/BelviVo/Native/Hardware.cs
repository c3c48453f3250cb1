using Microsoft.Win32;

namespace BelviVo.Native
{
    /// <summary>
    /// What the machine is, as the program's diagnostics report it.
    /// </summary>
    public static class Hardware
    {
        /// <summary>
        /// The name of the Windows edition from the registry.
        /// </summary>
        public static string ReadRegistryString()
        {
            using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
                return key?.GetValue("ProductName") as string;
        }
    }
}
