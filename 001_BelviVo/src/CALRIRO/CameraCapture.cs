/*
 * Reads frames from a camera chosen by device index through a native capture handle. The
 * constructor stores the index, marks the reader as not seekable and real-time, then calls Open,
 * which creates the handle. Every image setting, and the capture mode, is read or written through
 * NativeCapture on that one handle. The static CameraCount probes device indices in turn, without
 * using any instance.
 */
using Imaging;
namespace CALRIRO
{
    using System;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Reads frames from an attached camera.
    /// </summary>
    public class CameraCapture : NativeCaptureReader
    {
        /// <summary>
        /// Open reads this index, so the constructor must set it before calling Open.
        /// </summary>
        private int _deviceIndex;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CameraCapture(int deviceIndex = 0)
        {
            this._deviceIndex = deviceIndex;
            this.SetSeekable(false);
            this.SetRealTime(true);
            this.Open();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Open()
        {
            // An existing handle makes Open do nothing, so calling it twice never creates a second
            // native capture.
            if (this.Handle != IntPtr.Zero)
            {
                return;
            }
            this.Handle = NativeCapture.CreateCameraCapture(this._deviceIndex);
            // A zero handle means the camera could not be opened, so the constructor throws and
            // returns no object.
            if (this.Handle == IntPtr.Zero)
            {
                throw new Exception(StringResources.Get(40436));
            }
        }

        public double Brightness
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Each getter and setter passes the current handle straight to NativeCapture. Only
                // the property id changes from one property to the next.
                return NativeCapture.GetProperty(this.Handle, CaptureProperty.Brightness);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                NativeCapture.SetProperty(this.Handle, CaptureProperty.Brightness, value);
            }
        }

        public double Contrast
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return NativeCapture.GetProperty(this.Handle, CaptureProperty.Contrast);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                NativeCapture.SetProperty(this.Handle, CaptureProperty.Contrast, value);
            }
        }

        public double Exposure
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return NativeCapture.GetProperty(this.Handle, CaptureProperty.Exposure);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                NativeCapture.SetProperty(this.Handle, CaptureProperty.Exposure, value);
            }
        }

        public double Gain
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return NativeCapture.GetProperty(this.Handle, CaptureProperty.Gain);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                NativeCapture.SetProperty(this.Handle, CaptureProperty.Gain, value);
            }
        }

        public double Hue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return NativeCapture.GetProperty(this.Handle, CaptureProperty.Hue);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                NativeCapture.SetProperty(this.Handle, CaptureProperty.Hue, value);
            }
        }

        public double Saturation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return NativeCapture.GetProperty(this.Handle, CaptureProperty.Saturation);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                NativeCapture.SetProperty(this.Handle, CaptureProperty.Saturation, value);
            }
        }

        public CaptureMode Mode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Mode uses its own native get and set calls rather than a CaptureProperty id.
                return NativeCapture.GetCaptureMode(this.Handle);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                NativeCapture.SetCaptureMode(this.Handle, value);
            }
        }

        public double Fps
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return NativeCapture.GetProperty(this.Handle, CaptureProperty.Fps);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                NativeCapture.SetProperty(this.Handle, CaptureProperty.Fps, value);
            }
        }

        /// <summary>
        /// Counts the cameras that can be opened, trying device indices from 0 upwards.
        /// </summary>
        public static int CameraCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Each probe handle is released before the next index is tried. If indices 0 and 1
                // open and 2 fails, the loop ends with count 2. Counting stops at the first index
                // that fails, so any camera at a higher index is not counted.
                int count = 0;
                IntPtr capture = NativeCapture.CreateCameraCapture(count);
                while (capture != IntPtr.Zero)
                {
                    NativeCapture.ReleaseCapture(ref capture);
                    count++;
                    capture = NativeCapture.CreateCameraCapture(count);
                }
                return count;
            }
        }
    }
}
