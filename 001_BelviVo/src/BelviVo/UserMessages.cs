namespace BelviVo
{
    /// <summary>
    /// Stand-in for the maker's bug report service, which is not part of the sources: the report
    /// (already written to the program's log by the caller) is not sent anywhere.
    /// </summary>
    internal static class UserMessages
    {
        public static void SendBugReport(string text, string kind, bool withlog)
        {
        }
    }
}
