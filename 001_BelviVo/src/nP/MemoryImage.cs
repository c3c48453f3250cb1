/*
 * Turns a handle to an in-memory frame source, supplied by a derived class through the protected
 * MemoryImageContext, into a readable sequence of tiles. Each read asks gHZ.f3f for the next frame
 * under a lock, converts it through bKA.bQM and FKR.eQu, and advances Position. Frame count, frame
 * rate, format and the RGB flag are read from or written to the same handle, and Close releases
 * it.
 */
using System;

namespace nP
{
    public abstract class MemoryImage : IselFm
    {
        #region Variables

        /// <summary>
        /// Handle shared by every read, query and Close; IntPtr.Zero means nothing is open.
        /// </summary>
        protected IntPtr MemoryImageContext;

        private object _syncRoot;

        #endregion

        #region Constructors

        protected MemoryImage()
        {
            _syncRoot = new object();
        }

        #endregion

        #region Methods

        public override void Close()
        {
            // It is passed by ref, so gHZ.p3I can reset the field itself.
            if (MemoryImageContext != IntPtr.Zero)
                gHZ.p3I(ref MemoryImageContext);
        }

        protected override bool ReadInternal(out IselTileInfo context)
        {
            var read = false;
            context = null;

            // Exit runs only if Enter actually acquired the monitor, even when Enter throws.
            var lockTaken = false;

            try
            {
                System.Threading.Monitor.Enter(_syncRoot, ref lockTaken);

                var frame = gHZ.f3f(MemoryImageContext);
                // A zero frame means end of stream: context stays null, Position stays put and
                // false is returned.
                if (frame != IntPtr.Zero)
                {
                    context = FKR.eQu(bKA.bQM(frame), null);
                    // Advanced only after a frame is converted, so Position counts delivered
                    // frames.
                    Position = Position + 1;
                    read = true;
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(_syncRoot);
                }
            }

            return read;
        }

        #endregion

        #region Queries

        public override long pqgu()
        {
            return (long)gHZ.z30(MemoryImageContext, sHy.FrameCount);
        }

        public bool ConvertRgb
        {
            get
            {
                return (int)gHZ.z30(MemoryImageContext, sHy.ConvertRgb) != 0;
            }
            set
            {
                // Stored as 1 or 0; the getter reads any nonzero value as true.
                gHZ.y3z(MemoryImageContext, sHy.ConvertRgb, value ? 1 : 0);
            }
        }

        public MbK FrameFormat
        {
            get
            {
                return gHZ.caE(MemoryImageContext);
            }
        }

        public float FramesPerSecond
        {
            get
            {
                return (float)gHZ.z30(MemoryImageContext, sHy.Fps);
            }
        }

        #endregion

    }
}
