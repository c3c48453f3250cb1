/*
 * Reads features from a native handle held in vSR. Each read asks fMY.KTk for the next native
 * item, converts it through QGH.Lvo and kG1.zvX, and advances the base Position. The count and
 * border settings are read from or written to the handle on every call through fMY, keyed by gM8
 * values.
 */
using System;
using System.Runtime.CompilerServices;

namespace SOLNOZO
{
    public abstract class NativeHandleStream : FGU
    {
        protected IntPtr vSR;

        private object syncLock;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Close()
        {
            // A zero handle is skipped, so Close can run before vSR is set without calling
            // fMY.YTu.
            if (vSR != IntPtr.Zero)
            {
                fMY.YTu(ref vSR);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override bool ReadInternal(out GGQ feature)
        {
            bool result = false;
            feature = null;
            lock (syncLock)
            {
                IntPtr handle = fMY.KTk(vSR);
                // A zero item handle means nothing more to read; the feature stays null and
                // Position is unchanged.
                if (handle != IntPtr.Zero)
                {
                    feature = kG1.zvX(QGH.Lvo(handle), null);
                    Position = Position + 1L;
                    result = true;
                }
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public override long IpMs() => (long)fMY.NTA(vSR, gM8.EpoxyQXcCount);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public bool tSG() => (int)fMY.NTA(vSR, gM8.EpoxyQBoxOnQBorder) != 0;

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public void fSb(bool value)
        {
            // The flag is stored natively as an int, 1 for true and 0 for false, which tSG
            // converts back.
            fMY.ST2(vSR, gM8.EpoxyQBoxOnQBorder, value ? 1 : 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public UMB wS5() => fMY.OTn(vSR);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public float DSM() => (float)fMY.NTA(vSR, gM8.EpoxyQBoxBorder);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected NativeHandleStream()
        {
            g3U.X6TCvz();
            syncLock = new object();
        }
    }
}
