using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace id
{
    public abstract class SensorStream<T> : IDisposable
    {
        long position;
        bool timedOut;
        bool canSeek;

        // An absolute size of a stream (in data elements)
        public abstract long Length { get; }
        public abstract void Open();
        public abstract void Close();

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected SensorStream()
        {
            Wcb.uYc92z();
            // Seeking is off by default, so a derived stream must set CanSeek to true before Seek
            // or enumeration will work.
            CanSeek = false;
            TimedOut = false;
        }

        // Current stream position (offset relative to beginning of stream)
        public virtual long Position
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => position;
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set => position = value;
        }

        public virtual bool TimedOut
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => timedOut;
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set => timedOut = value;
        }

        // Flag to indicate whether stream can seek
        public virtual bool CanSeek
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => canSeek;
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set => canSeek = value;
        }

        // Computes the target position for the given offset and origin.
        // The value returned lies within 0..Length-1
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual long Seek(long offset, SeekOrigin origin = SeekOrigin.Current)
        {
            // Seek only computes a target and does not move Position. A derived class must apply
            // the result itself.
            if (!CanSeek)
                throw new NotSupportedException(Kc9.XpSl(33314));

            long target = 0;
            switch (origin)
            {
                case SeekOrigin.Begin:
                    target = offset;
                    break;
                case SeekOrigin.Current:
                    target = Position + offset;
                    break;
                case SeekOrigin.End:
                    target = Length + offset;
                    break;
            }
            // The result is clamped. With Length 10, an End offset of 5 gives 9 and a Begin offset
            // of -3 gives 0. With Length 0 the result is -1.
            return Math.Min(Length - 1, Math.Max(0, target));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Dispose()
        {
            Close();
        }
    }


    /// <summary>
    /// T : Element type of sensor array
    /// </summary>
    public abstract class Sensor<T> : SensorStream<T>, IEnumerable<T>
    {
        // Reading timeout
        int timeout;

        // We have to override this in derived classes to implement custom reading
        protected abstract bool ReadInternal(out T t);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected Sensor()
        {
            Wcb.uYc92z();
            // Task.Wait takes milliseconds, so the default wait is 100 ms.
            Timeout = 100;
        }

        public int Timeout
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => timeout;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => timeout = value;
        }
        // Non-blocking reading of the sensor data (asynchronously)
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<T> ReadAsync()
        {
            var reading = new Task<T>(() =>
            {
                T result;
                // The bool returned by ReadInternal is dropped. The task yields whatever value the
                // out parameter received.
                ReadInternal(out result);
                return result;
            });
            // The task is started here, so callers receive a task that is already running.
            reading.Start();
            return reading;
        }
        // Synchronous read of the sensor data
        [MethodImpl(MethodImplOptions.NoInlining)]
        public T Read(out bool timeout)
        {
            var reading = ReadAsync();
            reading.Wait(this.Timeout);
            // The flag is set when the wait ends before the task completes. A timed-out read
            // returns the default value without waiting further.
            timeout = !reading.IsCompleted;
            return timeout ? default(T) : reading.Result;
        }
        // Synchronous read of the sensor data ignoring the timeout flag
        [MethodImpl(MethodImplOptions.NoInlining)]
        public T Read()
        {
            bool timeout;
            // The timeout flag is discarded, so callers cannot tell whether the read finished in
            // time.
            return Read(out timeout);
        }
        // Enumerable support
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerator<T> GetEnumerator()
        {
            return new SensorEnumerator<T>(this);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    // Standard sensor iterator
    public class SensorEnumerator<T> : IEnumerator<T>
    {
        private Sensor<T> sensor;
        private long count;
        private int index;
        bool disposed;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SensorEnumerator(Sensor<T> sensor)
        {
            Wcb.uYc92z();
            count = -1;
            this.sensor = sensor;
            // The element count is taken once here. Growth of the stream after this point is not
            // enumerated.
            count = sensor.Length;
            // Reset calls Seek, so constructing an enumerator over a stream with CanSeek false
            // throws NotSupportedException.
            Reset();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool MoveNext()
        {
            // The index starts at -1, so the first call moves to element 0. A Length of 0 ends
            // enumeration at once.
            index++;
            return index < count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            sensor.Seek(0, SeekOrigin.Begin);
            index = -1;
        }

        object System.Collections.IEnumerator.Current
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Current;
        }
        public T Current
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Each access to Current performs a new read, seeking first when the stream
                // position differs from the index.
                if (index != sensor.Position)
                    sensor.Seek(index, SeekOrigin.Begin);
                return sensor.Read();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            if (!disposed)
            {
                // Disposing rewinds the sensor to the start, and it does so only once.
                Reset();
                disposed = true;
            }
        }
    }
}
