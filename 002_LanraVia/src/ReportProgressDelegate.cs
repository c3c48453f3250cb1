namespace LanraVia
{
    /// <summary>
    /// Reports the state of a running job: a text, its status and a percentage. Returns false when
    /// the receiver wants the job to stop.
    /// </summary>
    public delegate bool ReportProgressDelegate(string text, eReportStatus status = eReportStatus.Progress, int percent = 0);
}
