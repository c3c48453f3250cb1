using System;

namespace LanraVia.Diagnose
{
    /// <summary>
    /// Kinds of events; a log level is a set of them. Auto is resolved from the text when added.
    /// </summary>
    [Flags]
    public enum EventType
    {
        Debug = 1,
        Info = 2,
        Warning = 4,
        Error = 8,
        Exception = 16,
        Fatal = 32,
        All = Debug | Info | Warning | Error | Exception | Fatal,
        Auto = 64
    }
}
