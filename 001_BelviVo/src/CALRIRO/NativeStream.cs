/*
 * Reads items from a native handle through p2h, turning each returned pointer into an item with
 * IplImage.r64 and C6H, and answers length, size and kerning by querying the same handle with Y2x
 * keys.
 */
using System;

namespace CALRIRO
{
    /// <summary>
    /// Represents a stream over a native handle.
    /// </summary>
    public abstract class NativeStream : c22
    {
        #region Atributes

        protected nint StreamHandle;

        private object _lock = new object();

        #endregion Atributes

        #region Instance API

        public override void Close()
        {
            if (StreamHandle != IntPtr.Zero)
            {
                // The handle goes by ref, so PRy can change the stored field itself.
                p2h.PRy(ref StreamHandle);
            }
        }

        protected override bool ReadInternal(out y2m item)
        {
            item = null;
            bool result = false;

            // The lock stops one read's fetch and Position increment from interleaving with
            // another read's.
            lock (_lock)
            {
                nint stream = p2h.zRB(StreamHandle);

                // A zero pointer from zRB ends the read with a null item and false, leaving
                // Position unchanged.
                if (stream != IntPtr.Zero)
                {
                    item = IplImageExtensions.C6H(IplImage.r64(stream), null);
                    Position = Position + 1;
                    result = true;
                }
            }

            return result;
        }

        #endregion Instance API

        #region Instance Properties

        public override long jPow()
        {
            return (long)p2h.URV(StreamHandle, Y2x.GET_LENGTH);
        }

        public bool Kerning
        {
            get { return (int)p2h.URV(StreamHandle, Y2x.GET_KERNING) != 0; }
            // Stores 1 for true and 0 for false; the getter treats any nonzero value as true.
            set { p2h.ERx(StreamHandle, Y2x.GET_KERNING, value ? 1 : 0); }
        }

        public FJQ Descriptor
        {
            get { return p2h.kRr(StreamHandle); }
        }

        public float Size
        {
            get { return (float)p2h.URV(StreamHandle, Y2x.GET_SIZE); }
        }

        #endregion Instance Properties
    }
}
