/*
 * Wraps the native handle in quO as a frame source. ReadInternal takes the next native frame
 * handle through AOH.v9P under a lock, wraps it into a COO and advances Position by one. The other
 * public methods read or write values on the same handle through AOH.v9A and AOH.H9z, using
 * numeric selectors. The constructor must run before any read, since it calls vCe.mmEtMz and
 * creates the lock object.
 */
using System;

namespace cq
{
    public abstract class FrameReader : EOn
    {
        /// <summary>
        /// Native handle shared by every member, where IntPtr.Zero means none is held; Close passes
        /// it by reference, so that call may change the stored value.
        /// </summary>
        protected IntPtr quO;
        /// <summary>
        /// Makes fetching a frame and bumping Position one step; lock throws ArgumentNullException
        /// if this is null, so it must be set before ReadInternal runs.
        /// </summary>
        private object syncRoot;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Close()
        {
            // Skips the release when quO is already zero.
            if (HandlesDiffer(quO, IntPtr.Zero))
            {
                AOH.J9K(ref quO);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override bool ReadInternal(out COO frame)
        {
            bool read = false;
            // When AOH.v9P returns a zero handle, the method returns false with frame still null
            // and Position unchanged.
            frame = null;
            lock (syncRoot)
            {
                IntPtr handle = AOH.v9P(quO);
                if (HandlesDiffer(handle, IntPtr.Zero))
                {
                    frame = TwQ.hdV(WrapHandle(handle), null);
                    // Position is read and written through casts to GOC<COO>, so this instance
                    // must be one; each successful read adds exactly one, for example 4 becomes 5.
                    long position = GetPosition(this);
                    SetPosition(this, position + 1L);
                    read = true;
                }
            }
            return read;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public override long Ga0D()
        {
            // Ga0D returns selector 7 as a long, and tO2.pu2 divides by it to compute progress.
            return (long)AOH.v9A(quO, (fOT)7);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public bool AuY()
        {
            // Any non-zero value for selector 16 counts as true.
            return (int)AOH.v9A(quO, (fOT)16) != 0;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void Xu5(bool value)
        {
            // True writes 1 and false writes 0, matching the getter, which reports true for any
            // non-zero value.
            AOH.H9z(quO, (fOT)16, value ? 1 : 0);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public QGw Gum()
        {
            return GetStreamInfo(quO);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public float VuJ()
        {
            return (float)AOH.v9A(quO, (fOT)5);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected FrameReader()
        {
            // vCe.mmEtMz runs before the lock object exists and before any handle is used.
            InitializeRuntime();
            syncRoot = new object();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool HandlesDiffer(IntPtr first, IntPtr second)
        {
            return first != second;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static xwJ WrapHandle(IntPtr item)
        {
            return xwJ.gd3(item);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static long GetPosition(object stream)
        {
            // Throws InvalidCastException if stream is not a GOC<COO>.
            return ((GOC<COO>)stream).Position;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetPosition(object stream, long value)
        {
            ((GOC<COO>)stream).Position = value;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static QGw GetStreamInfo(IntPtr item)
        {
            return AOH.i6E(item);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void InitializeRuntime()
        {
            vCe.mmEtMz();
        }
    }
}
