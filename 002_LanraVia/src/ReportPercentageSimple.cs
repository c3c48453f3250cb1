/*
 * Turns a count of Progress calls into a percentage of max and reports only when the whole-number
 * percentage changes.
 */
namespace LanraVia
{
    public class ReportPercentageSimple
    {
        private int _max;
        private int _i;
        private int _p0;
        private ReportProgressDelegate _progress;

        public ReportPercentageSimple(string message, int max, ReportProgressDelegate progress)
        {
            _max = max;
            _i = 0;
            _progress = progress;
            _progress?.Invoke(message, eReportStatus.Busy, 0);
        }

        public void Progress()
        {
            _i++;
            // With max 200, the first call gives 0, which matches the starting value, and the
            // second call reports 1.
            int p = (int)((_i * 100.0f) / _max);
            if (p != _p0)
            {
                _p0 = p;
                _progress?.Invoke("", eReportStatus.Progress, _p0);
            }
        }
    }
}
