/*
 * Measures timing. FpsCounter turns the durations between paired Start and Stop calls into a frame
 * rate averaged over the latest ten intervals. MeasureElapsedTime is a Stopwatch that starts as
 * soon as it is constructed and formats its elapsed time.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System;

namespace LanraVia.Helper
{
    public class FpsCounter
    {
        private List<double> _intervalls;

        public double Fps { get; private set; }

        DateTime _start;

        public void Start()
        {
            _start = DateTime.Now;
        }

        public void Stop()
        {
            double ms = (DateTime.Now - _start).TotalMilliseconds;
            _intervalls.Add(ms);
            // Only the ten most recent intervals are kept, so the rate follows recent frames. For
            // example, intervals of 20, 20 and 30 ms average 23.3 ms, which gives Fps = 1000 /
            // 23.3 ≈ 42.9.
            while (_intervalls.Count > 10)
                _intervalls.RemoveAt(0);

            double sum = 0;

            foreach (double d in _intervalls)
            {
                sum += d;
            }

            double avg = sum / _intervalls.Count;
            
            Fps = 1000 / avg;
        }

        public override string ToString()
        {
            return Fps.ToString("F1");
        }

        public FpsCounter()
        {
            _intervalls = new List<double>();
        }
    }

    public class MeasureElapsedTime : Stopwatch
    {
        private string _title;

        public MeasureElapsedTime()
        {
            _title = "Elapsed";
            Start();
        }

        public MeasureElapsedTime(string title)
        {
            _title = title;
            Start();
        }

        public void StartIfNotRunning()
        {
            if (IsRunning == false)
                Start();
        }

        public string ElapsedTimeToString
        {
            get
            {
                // Above one second the time is shown in seconds with one decimal, such as 2.4s.
                // Otherwise it is shown as whole milliseconds, such as 850ms.
                if (this.Elapsed.TotalSeconds > 1)
                    return $"{(this.Elapsed.TotalSeconds).ToString("F1")}s";
                return $"{(this.Elapsed.TotalMilliseconds).ToString("F0")}ms";
            }
        }

        

        public void PrintElapsed(string mess)
        {
        }
    }
}
