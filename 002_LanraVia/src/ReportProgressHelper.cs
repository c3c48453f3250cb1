namespace LanraVia
{
    /// <summary>
    /// Progress receivers for jobs whose progress nobody shows.
    /// </summary>
    public static class ReportProgressHelper
    {
        /// <summary>Takes every report and lets the job go on.</summary>
        public static bool DummyReportProgress(string text, eReportStatus status = eReportStatus.Progress, int percent = 0) => true;
    }
}
