/*
 * Runs a callback on the thread pool after an initial delay, then again every period, until this
 * instance, which is itself a cancellation source, is cancelled or disposed.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace LanraVia.Helper
{
    public sealed class Timer : CancellationTokenSource, IDisposable
    {
        public Timer(TimerCallback callback, object state, int dueTime, int period)
        {
            // Cancelling during the initial delay ends the delay as cancelled, so
            // OnlyOnRanToCompletion skips the loop entirely.
            Task.Delay(dueTime, Token)
                .ContinueWith(async (t, s) =>
                {
                    var tuple = (Tuple<TimerCallback, object>)s;

                    while (!IsCancellationRequested)
                    {
                        // The callback is not awaited, so calls may overlap when one outlasts the
                        // period.
                        Task.Run(() => tuple.Item1(tuple.Item2));
                        await Task.Delay(period);
                    }
                }, Tuple.Create(callback, state), CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion | TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
        }

        public void Dispose()
        {
            Cancel();
        }
    }
}
