/*
 * Enumerates a TigerReader by position. The length is taken once from the reader when the wrapper
 * is built. MoveNext only advances and checks a counter, and the reading happens in Current, which
 * seeks the reader when its position differs. Reset and Dispose both seek the reader back to its
 * start.
 */
namespace CALRIRO
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.CompilerServices;

    public class EnumeratorWrapper<T> : IEnumerator<T>, IDisposable, IEnumerator
    {
        private TigerReader<T> _reader;
        private long _length;
        private int _position;
        private bool _isDisposed;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EnumeratorWrapper(TigerReader<T> reader)
        {
            this._length = -1L;
            this._reader = reader;
            // The length is captured once, so data added to the reader later is not enumerated.
            this._length = reader.GetLength();
            this.Reset();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool MoveNext()
        {
            // With a length of 3, positions 0, 1 and 2 return true and position 3 returns false.
            // With a length of 0, the first call returns false.
            this._position++;
            return (this._position < this._length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            this._reader.Seek(0L, SeekOrigin.Begin);
            this._position = -1;
        }

        public T Current
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The seek happens only when the reader's position differs from the enumerator's.
                // Each access to Current calls Read again, so reading Current twice performs two
                // reads.
                if (this._position != this._reader.Position)
                {
                    this._reader.Seek(this._position, SeekOrigin.Begin);
                }
                return this._reader.Read();
            }
        }

        object IEnumerator.Current
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.Current;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // The flag makes repeated Dispose calls skip the seek back to the start.
            if (!this._isDisposed)
            {
                this.Reset();
                this._isDisposed = true;
            }
        }
    }
}
