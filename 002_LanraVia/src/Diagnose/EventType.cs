using System;

namespace LanraVia.Diagnose
{
    /// <summary>
    /// Kind of a diagnose event; a log level is a mask of these. Auto lets the log pick the kind
    /// from the text.
    /// </summary>
    [Flags]
    public enum EventType
    {
        None = 0,
        Debug = 1,
        Info = 2,
        Information = 4,
        NormalLog = 8,
        Warning = 16,
        Error = 32,
        Exception = 64,
        Fatal = 128,
        Auto = 256,
        All = Debug | Info | Information | NormalLog | Warning | Error | Exception | Fatal
    }
}
