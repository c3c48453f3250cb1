using System;
using System.Threading;

namespace Imaging
{
	/// <summary>
	/// Represents an image file
	/// </summary>	
	public abstract class NativeHandleStream : SeekableStreamBase
	{
		/// <summary>
		/// Holds the native image handle
		/// </summary>
		protected IntPtr nativeHandle;

		readonly object syncRoot = new object();

	    /// <summary>
		/// Closes this instance.
		/// </summary>
		public override void Close()
		{
			// The handle is passed by reference, and a zero handle is skipped, so calling Close
			// again does not pass zero to dFD.
			if (IsNotEqual(nativeHandle, IntPtr.Zero))
			    NativeMethods.dFD(ref nativeHandle);
		}

		/// <summary>
		/// Reads the internal.
		/// </summary>
		/// <param name="image">The image.</param>
		protected override bool ReadInternal(out IRasterImage image)
		{
			bool lockTaken = false;
			bool result = false;
			IntPtr bitmap = IntPtr.Zero;

			image = null;

			try
			{
				Monitor.Enter(syncRoot, ref lockTaken);
				// A zero bitmap ends the series; the position then stays where it was and the read
				// returns false.
				bitmap = NativeMethods.TFI(nativeHandle);

				if (IsNotEqual(bitmap, IntPtr.Zero))
				{
					image = PinnedPool.CreateImage(ResolveNative(bitmap), null);

					// The position moves forward by one only after an image has been built from
					// the bitmap.
					Position = GetBasePosition(this) + 1;

					result = true;
				}
			}
			finally
			{
			    if (lockTaken)
			        Monitor.Exit(syncRoot);
			}

			return result;
		}

		/// <summary>
		/// Length
		/// </summary>
		/// <returns></returns>
        public override long GetLength()
		{
			return (long) NativeMethods.LF1(nativeHandle, NativeProperty.FrameCount);
		}

		/// <summary>
		/// Whether the image is writable
		/// </summary>
		/// <value><c>true</c> if writable; otherwise, <c>false</c>.</value>
		public bool IsWritable()
		{
			return (int) NativeMethods.LF1(nativeHandle, NativeProperty.Locked) != 0;
		}

		/// <summary>
		/// Sets the image read-only.
		/// </summary>
		/// <value><c>true</c> if read-only; otherwise, <c>false</c>.</value>
		public void SetReadOnly(bool value)
		{
			// The Locked property holds 1 for writable and 0 for read-only, so the flag is
			// inverted here.
			NativeMethods.tFZ(nativeHandle, NativeProperty.Locked, !value ? 1 : 0);
		}

		
		public IntSize GetHandleInfo()
		{
			return NativeMethods.LFA(nativeHandle);
		}

		public float GetScale()
		{
			return (float) NativeMethods.LF1(nativeHandle, NativeProperty.Opacity);
		}

        internal static bool IsNotEqual(IntPtr x, IntPtr y) {
            return x != y;
        }

        internal static PinnedBuffer ResolveNative(IntPtr x) {
            return PinnedBuffer.FromPointer(x);
        }

        internal static long GetBasePosition(object x) {
            // Returns the position as seen through the BufferedStream type rather than through
            // this class's own member.
            return (x as BufferedStream<IRasterImage>).Position;
        }
    }
}
