/*
 * Wraps a stream and reports how much of it has been read through a progress callback on a timer,
 * first after 500 ms and then every 5 s until disposed.
 */
using LanraVia;
using System;
using System.IO;

namespace QvxItinero
{
    public class StreamWithProgress : IDisposable
    {
        private Stream _stream;
        private System.Threading.Timer _timer;
        private string _job;
        private LanraVia.ReportProgressDelegate _progress;
        public Stream Stream => _stream;
        public StreamWithProgress(Stream stream, LanraVia.ReportProgressDelegate progress, string job)
        {
            _stream = stream;
            _progress = progress;
            _job = job;
            _timer = new System.Threading.Timer(Elapsed, null, 500, 5000);
        }

        private void Elapsed(object state)
        {
            try
            {
                // Percent read: position 3,000,000 of length 12,000,000 gives 25 and the job text
                // followed by " - 25%". A value of 100 is not reported, and any error from the
                // stream is ignored.
                int percent = (int)(100f * _stream.Position / _stream.Length);
                if (percent < 100)
                {
                    string s = _job + string.Format(" - {0}%", percent);
                    _progress(s, eReportStatus.Progressbar, 0);
                }
            }
            catch (Exception)
            {
            }
        }

        public void Dispose()
        {
            _stream?.Dispose();
            _timer?.Dispose();
        }
    }
}
