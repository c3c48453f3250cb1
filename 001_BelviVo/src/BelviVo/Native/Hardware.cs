using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace BelviVo.Native
{
    /// <summary>
    /// Native machine queries: the identifiers of this machine for the licence fingerprint, the
    /// name of the operating system, and a mouse event that keeps the screen awake.
    /// </summary>
    public static class Hardware
    {
        [DllImport("user32.dll")]
        static extern void mouse_event(uint flags, int dx, int dy, uint data, UIntPtr extra);

        /// <summary>
        /// Sends a mouse event of no movement, which wakes the screen and resets the idle timer.
        /// </summary>
        public static void SendMouseClick()
        {
            if (OperatingSystem.IsWindows())
                mouse_event(0x0001, 0, 0, 0, UIntPtr.Zero);
        }

        /// <summary>
        /// The product name of the operating system, from the registry on Windows.
        /// </summary>
        public static string ReadRegistryString()
        {
            if (OperatingSystem.IsWindows())
                return Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ProductName", null) as string ?? RuntimeInformation.OSDescription;
            return RuntimeInformation.OSDescription;
        }

        /// <summary>
        /// The addresses of the machine's network adapters, loopback and tunnels left out.
        /// </summary>
        public static List<string> eOG()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.NetworkInterfaceType != NetworkInterfaceType.Tunnel)
                .Select(n => n.GetPhysicalAddress().ToString())
                .Where(a => a.Length > 0)
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// The id the operating system gave this installation (MachineGuid on Windows, machine-id
        /// elsewhere); empty when there is none.
        /// </summary>
        public static string uOV()
        {
            if (OperatingSystem.IsWindows())
                return Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Cryptography", "MachineGuid", null) as string ?? "";
            return File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : "";
        }
    }
}
