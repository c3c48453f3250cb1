// Stand-in for the codec of the offline activation codes (their format and key are not in the
// sources): no code is ever read, so an activation code activates nothing, and no offline
// activation is ever on.
using System;
using System.Collections.Generic;

namespace Imaging
{
    internal static class ActivationCodec
    {
        /// <summary>What an activation code holds: the account, the client, the device and its modules.</summary>
        internal class ActivationDocument
        {
            public long ID;
            public int ClientId;
            public int DeviceId;
            public List<ModuleEntry> Modules = new List<ModuleEntry>();
        }

        internal class ModuleEntry
        {
            public string ArticleNr;
            public string SerialNr;
            public int UsageDays;
        }

        /// <summary>Whether the licence was activated offline by a code; never here.</summary>
        internal static bool kdW() => false;

        /// <summary>Reads an activation code; every code is refused.</summary>
        internal static object rdc(string activationcode64) => throw new FormatException("The activation code cannot be read.");
    }
}
