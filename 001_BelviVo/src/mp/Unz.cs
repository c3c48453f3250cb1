/*
 * Enumerates a snT source by seeking it to the current index before each read. The count comes
 * from pcm8 once at construction; Reset, also run by Dispose, rewinds index and source.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace mp
{
    public class Unz<T> : IEnumerator<T>
    {
        private snT<T> source;
        private long count = -1;
        private int index;
        private bool disposed;
        public Unz(snT<T> source)
        {
            this.source = source;
            count = source.pcm8();
            Reset();
        }

        public bool MoveNext()
        {
            index++;
            // With a count of 0 the first call gives false, so nothing is read.
            return index < count;
        }

        public void Reset()
        {
            index = -1;
            source.Qcm5(0L, SeekOrigin.Begin);
        }

        public T Current
        {
            get
            {
                long position = source.Position;
                // Seeks only when the source is not already at index, treating positions as
                // element indices.
                if (index != position)
                {
                    source.Qcm5(index, SeekOrigin.Begin);
                }
                return source.HWU();
            }
        }

        object IEnumerator.Current => Current;
        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            Reset();
            disposed = true;
        }

    }
}
