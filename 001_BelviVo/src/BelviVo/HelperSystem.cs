using System;
using System.Collections.Generic;
using System.Diagnostics;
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
        public static void TraceIfFaulted(Task task, string where)
        {
            if (task.IsFaulted)
                Trace.WriteLine(where + " " + HelperX.CreateExeptionMessage(task.Exception, true, null));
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
