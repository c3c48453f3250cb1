/*
 * Wraps a native device handle opened by index and exposes the device's settings as get and set
 * method pairs. TpMv opens the handle once into the inherited vSR field. Every other instance
 * method then passes vSR to fMY with a gM8 key or a UMB value, so TpMv must succeed before they
 * are used. The static iVn counts devices by probing indexes from zero, and the two static Call
 * helpers forward to a GGm<GGQ> instance passed in as object.
 */
namespace SOLNOZO
{
    public class DeviceSession : NativeHandleStream
    {
        /// <summary>
        /// Index passed to fMY.BTe when the handle is opened; nothing in this class assigns it.
        /// </summary>
        private int deviceIndex;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void TpMv()
        {
            // Opening happens only once: a non-zero vSR means a handle is already held, so a
            // repeat call returns without opening another.
            if (vSR != System.IntPtr.Zero)
            {
                return;
            }
            vSR = fMY.BTe(deviceIndex);
            // A zero handle from fMY.BTe means the index could not be opened, so vSR stays zero
            // and the call throws instead of leaving later calls to pass a zero handle.
            if (vSR == System.IntPtr.Zero)
            {
                throw new System.Exception(p31.wPlS(35564));
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public double oV0()
        {
            // The getter and setter pairs that follow share one pattern: the getter reads the
            // value for one gM8 key through fMY.NTA, and its partner writes it through fMY.ST2,
            // both on vSR. No range check is made here, so any double is passed on unchanged.
            return fMY.NTA(vSR, gM8.Brightness);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void IVt(double a)
        {
            fMY.ST2(vSR, gM8.Brightness, a);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public double nVf()
        {
            return fMY.NTA(vSR, gM8.Contrast);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void PV8(double a)
        {
            fMY.ST2(vSR, gM8.Contrast, a);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public double UVj()
        {
            return fMY.NTA(vSR, gM8.Exposure);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void MVh(double a)
        {
            fMY.ST2(vSR, gM8.Exposure, a);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public double lV9()
        {
            return fMY.NTA(vSR, gM8.Gain);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void GVB(double a)
        {
            fMY.ST2(vSR, gM8.Gain, a);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public double UVD()
        {
            return fMY.NTA(vSR, gM8.Hue);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void WVx(double a)
        {
            fMY.ST2(vSR, gM8.Hue, a);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public double NVr()
        {
            return fMY.NTA(vSR, gM8.Saturation);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void wV6(double a)
        {
            fMY.ST2(vSR, gM8.Saturation, a);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public UMB QVE()
        {
            // Unlike the numeric pairs, this pair reads and writes a UMB value through fMY.OTn and
            // fMY.UTz rather than a gM8 key.
            return fMY.OTn(vSR);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void nVu(UMB a)
        {
            fMY.UTz(vSR, a);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public double IVk()
        {
            return fMY.NTA(vSR, gM8.Fps);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void bVA(double a)
        {
            fMY.ST2(vSR, gM8.Fps, a);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public static int iVn()
        {
            // Probes indexes 0, 1, 2 and so on in order, and the first index whose open returns
            // zero ends the search. With devices at 0 and 1, index 2 returns zero and the result
            // is 2. If index 0 fails the result is 0, even if a higher index would open.
            int count = 0;
            while (true)
            {
                System.IntPtr handle = fMY.BTe(count);
                if (handle == System.IntPtr.Zero)
                {
                    return count;
                }
                // Each probe handle is passed by reference to fMY.YTu before the next index is
                // tried, so this method keeps none of them.
                fMY.YTu(ref handle);
                count++;
            }
        }

        /// <summary>
        /// target must be a GGm&lt;GGQ&gt;: any other type throws InvalidCastException, and null
        /// throws NullReferenceException on the call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void CallVpMH(object target, bool value)
        {
            ((GGm<GGQ>)target).vpMH(value);
        }

        /// <summary>
        /// Forwards to TpMv on target, with the same cast rule as CallVpMH.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void CallTpMv(object target)
        {
            ((GGm<GGQ>)target).TpMv();
        }
    }
}
