namespace CALRIRO
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;

    /// <summary>
    /// A seekable reader whose values can be read with a wait timeout and enumerated.
    /// </summary>
    public abstract class TigerReader<T> : ReaderBase<T>, IEnumerable<T>, IEnumerable
    {
        /// <summary>
        /// Milliseconds that Read waits before it reports that it had to wait. With the default of
        /// 0, Read only checks once, and -1 waits without limit.
        /// </summary>
        private int _waitTimeOut = 0;

        public int WaitTimeOut
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._waitTimeOut;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._waitTimeOut = value;
            }
        }

        /// <summary>
        /// Runs ReadValue on a thread-pool task that has already been started. The caller decides
        /// whether to wait on it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<T> ReadWrapped()
        {
            Task<T> task = new Task<T>(new Func<T>(this.ReadValue));
            task.Start();
            return task;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public T Read(out bool waited)
        {
            Task<T> task = this.ReadWrapped();
            // "waited" is true when the read had not finished within WaitTimeOut; a timed-out
            // read returns the default value without waiting further.
            task.Wait(this.WaitTimeOut);
            waited = !task.IsCompleted;
            return waited ? default(T) : task.Result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public T Read()
        {
            bool waited;
            // Drops the wait flag.
            return this.Read(out waited);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerator<T> GetEnumerator()
        {
            return new EnumeratorWrapper<T>(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        protected abstract bool ReadInternal(out T value);
        [MethodImpl(MethodImplOptions.NoInlining)]
        private T ReadValue()
        {
            T value;
            this.ReadInternal(out value);
            return value;
        }
    }
}
