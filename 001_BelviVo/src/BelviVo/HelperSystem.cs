using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using LanraVia;

namespace BelviVo
{
    /// <summary>
    /// System helpers: the ids of this machine for the licence fingerprint, and the end of a
    /// background task.
    /// </summary>
    public static class HelperSystem
    {
        /// <summary>
        /// Writes the error of a background task that faulted to the trace, with the place it ran.
        /// </summary>
        public static void PeI(Task task, string where)
        {
            if (task.IsFaulted)
                Trace.WriteLine(where + " " + HelperX.CreateExeptionMessage(task.Exception, true, null));
        }

        /// <summary>
        /// The IPv4 address of this machine on the local network, which a device connects to; the
        /// loopback address when there is none.
        /// </summary>
        public static string zeD()
        {
            foreach (IPAddress address in Dns.GetHostAddresses(Dns.GetHostName()))
            {
                if (address.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(address))
                    return address.ToString();
            }
            return IPAddress.Loopback.ToString();
        }

        /// <summary>
        /// The ids of this machine that the licence fingerprint joins with the network addresses.
        /// </summary>
        public static List<string> XeC()
        {
            return new List<string> { Environment.MachineName };
        }
    }
}
