/*
 * Wraps a native handle from Qkn into which image frames are written one at a time. The
 * constructor stores the path, alpha flag, codec, frame size and rate. NYcO then opens the handle
 * from those values and throws when Qkn.WE5 returns zero. HYcL checks each image against the alpha
 * flag and the stored size under a lock, counts it in Position, and hands Qkn.vEq a pointer to the
 * frame converted by zko.oMy. Close releases the handle through Qkn.wEh.
 */
using System;
using System.Runtime.CompilerServices;
using OpenTK;

namespace id
{
    public class VideoWriter : xkh
    {
        /// <summary>
        /// Lock object for HYcL, so that for each frame the checks, the Position increment and the
        /// native write finish before another frame's begin.
        /// </summary>
        private object syncRoot;

        /// <summary>
        /// Zero until NYcO opens it. NYcO and Close both test it against IntPtr.Zero.
        /// </summary>
        private IntPtr handle;

        private string fileName;

        private bool withAlpha;

        private Nkv codec;

        private float frameRate;

        private EfW frameSize;

        private long position;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string oes()
        {
            return fileName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetFileName(string value)
        {
            fileName = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool iec()
        {
            return withAlpha;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetWithAlpha(bool value)
        {
            withAlpha = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Nkv We2()
        {
            return codec;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetCodec(Nkv value)
        {
            codec = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float Fe5()
        {
            return frameRate;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetFrameRate(float value)
        {
            frameRate = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public EfW peQ()
        {
            return frameSize;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetFrameSize(EfW value)
        {
            frameSize = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public VideoWriter(string path, EfW size, float rate, bool alpha, Nkv videoCodec)
        {
            syncRoot = new object();
            handle = IntPtr.Zero;
            eYce(false);
            TYc9(true);
            SetFileName(path);
            SetWithAlpha(alpha);
            SetCodec(videoCodec);
            SetFrameSize(size);
            SetFrameRate(rate);
            // Opening comes after every setter, since NYcO reads the path, codec, rate, size and
            // alpha flag back through the getters.
            NYcO();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void NYcO()
        {
            // An open handle is kept, so repeated calls do not open a second one.
            if (handle != IntPtr.Zero)
            {
                return;
            }
            // The codec is passed as its integer value, and the exception below puts the codec
            // into its message.
            handle = Qkn.WE5(oes(), (int)We2(), Fe5(), peQ(), iec());
            if (handle == IntPtr.Zero)
            {
                throw new Exception(string.Format(Kc9.XpSl(34346), We2()));
            }
        }

        public override long Position
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return position;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                position = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override long EYc8()
        {
            return Position;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override unsafe bool HYcL(PkP image)
        {
            lock (syncRoot)
            {
                // With the alpha flag set, only a miN() of 3 gets through. Without it, 3 is
                // rejected and any other value passes these three checks.
                if (((RKO)image.ColorInfo).miN() == 3 && !iec())
                {
                    throw new Exception(Kc9.XpSl(34510));
                }
                if (((RKO)image.ColorInfo).miN() == 1 && iec())
                {
                    throw new Exception(Kc9.XpSl(34562));
                }
                if (((RKO)image.ColorInfo).miN() != 3 && iec())
                {
                    throw new Exception(Kc9.XpSl(34606));
                }
                // The image size must match the size given to the constructor and used to open the
                // handle.
                if (!image.Size.Equals(peQ()))
                {
                    throw new Exception(Kc9.XpSl(34678));
                }
                // Position rises before the native write, so it also counts a frame for which
                // Qkn.vEq returns false.
                Position = Position + 1;
                // frame is a local on this method's stack, so the pointer passed to Qkn.vEq points
                // to valid data only during that call.
                EkA frame = zko.oMy(image);
                return Qkn.vEq(handle, (IntPtr)(&frame));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Close()
        {
            // Skips the release when no handle was opened.
            if (handle != IntPtr.Zero)
            {
                Qkn.wEh(ref handle);
            }
        }
    }
}
