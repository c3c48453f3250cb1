using System.Globalization;

namespace BelviVo.UI.Xplorer
{
    /// <summary>
    /// Formats of the dates and times of the explorer's records, in the user's culture.
    /// </summary>
    public static class RecordsFormat
    {
        /// <summary>Hours and minutes of a time of day (a TimeSpan format).</summary>
        public static string TimePattern => @"hh\:mm";

        public static string ShortDatetimePattern => CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
    }
}
