using System;

namespace LanraVia.Declares
{
    /// <summary>
    /// Fixed values of the FTP connection to a device: the address form, the anonymous account,
    /// the folders files are sent to and fetched from, and the date forms of a directory listing
    /// ("Dec 13 16:05" for this year's files, "Dec 13  2025" for older ones).
    /// </summary>
    public static class Invariants
    {
        public const string eHardCodedFtpProtocol = "ftp://";
        public const string eHardCodedFtpUser = "/";
        public const string eHardCodedFtpAccount = "anonymous";
        public const string eHardCodedFtpAccountName = " (anonymous)";
        public const string eHardCodedFtpErrorOnConnectionTo = ": no connection to ";
        public const string eForUpload = "upload";
        public const string eForDownload = "download";

        /// <summary>A listing date with a time of day has no year: it is this year's.</summary>
        public const string eForTest = ":";
        public static string eDateTimeExtendedFormat => DateTime.Now.Year.ToString() + " ";
        public const string eDateTimeWhatRemainsToParse = "yyyy MMM d HH:mm";
        public const string eDateTimeFormat = "MMM d  yyyy";
    }
}
