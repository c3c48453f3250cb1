namespace LanraVia
{
    /// <summary>
    /// A control that shows the progress of a job and measures how long it takes.
    /// </summary>
    public interface IReportProgressControl
    {
        bool ReportProgress(string message, eReportStatus status = eReportStatus.InProgress, int percent = 0);
        void Restart();
    }
}
