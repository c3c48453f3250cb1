using System;
using System.Threading;
using System.Threading.Tasks;


namespace LanraVia
{
    /// <summary>
    /// Lets you schedule and render jobs on a separate existing job
    /// Deadlocks are possible if the Cancel Token is not correcly defined
    /// Class stops the render loop when StopLoop is called
    /// </summary>
    /// <typeparam name="TReturn">return parameters of the job</typeparam>
    public class SameThreadLoopJobs<TReturn> : IDisposable
    where TReturn : class
    {
        private CancellationTokenSource _cancelTokenSource;

        private AutoResetEvent _signalLoop;
        private AutoResetEvent _signalJob;
        private ManualResetEvent _signalFault;
        private Exception _loopException;

        public void Dispose()
        {
            StopLoop();
        }

        //overwrite this if you want to receive job data
        public virtual TReturn DoJob(params object[] parameter)
        {
            return default(TReturn);
        }

        //overwrite this to get init call (called on same thread than loop)
        protected virtual void InitLoop()
        {
        }

        //called before the loop exits
        protected virtual void CancelLoop()
        {
        }

        //overwrite this and call it to render the job in loop
        protected virtual void RenderJob()
        {
        }

        //call this from inside DoJob
        protected void ReportNewJob()
        {
            //signal loop...
            _signalLoop.Set();
            //wait for render loop to finish
            if (WaitHandle.WaitAny(new WaitHandle[] { _signalJob, _signalFault }) == 1)
                throw new InvalidOperationException("The render loop has ended with an error.", _loopException);
        }

        protected void ReportJobDone()
        {
            _signalJob.Set();
        }

        //call this after overwriting logic
        protected void RunLoop()
        {
            // Fresh token and events per start; calling RunLoop again replaces the ones the
            // running loop holds.
            _cancelTokenSource = new CancellationTokenSource();
            var canceltoken = _cancelTokenSource.Token;
            _signalLoop = new AutoResetEvent(false);
            _signalJob = new AutoResetEvent(false);
            _signalFault = new ManualResetEvent(false);
            _loopException = null;
            var signalFault = _signalFault;
            // The continuation records an exception from InitLoop or RenderJob and releases
            // callers waiting in ReportNewJob.
            Task.Run(() => LoopInternal(canceltoken), canceltoken).ContinueWith(t =>
            {
                if (t.IsFaulted)
                {
                    _loopException = t.Exception;
                    signalFault.Set();
                }
            });
        }

        private void LoopInternal(CancellationToken canceltoken)
        {
            InitLoop();

            do
            {
                // The cancellation check comes only after a wake-up, which is why StopLoop sets
                // this event after cancelling.
                _signalLoop.WaitOne();

                // RenderJob also runs on the wake-up from StopLoop before the loop exits.
                RenderJob();
            } while (!canceltoken.IsCancellationRequested);

            CancelLoop();
        }

        protected void StopLoop()
        {
            _cancelTokenSource?.Cancel();
            _signalLoop?.Set();
        }
    }
}
