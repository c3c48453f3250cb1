using System;
using System.Runtime.InteropServices;

namespace Imaging
{
    /// <summary>
    /// Picture file, decoder and encoder entry points of the native imaging library (the library of OpenCvNative).
    /// </summary>
    internal static unsafe class NativeMethods
    {
        [DllImport("opencv_world320", EntryPoint = "cvLoadImage", CallingConvention = CallingConvention.Cdecl)]
        public static extern PinnedBuffer* LoadImage([MarshalAs(UnmanagedType.LPStr)] string fileName, ImageLoadOptions mode);

        [DllImport("opencv_world320", EntryPoint = "cvReleaseImage", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ReleaseImage(ref PinnedBuffer* image);

        [DllImport("opencv_world320", EntryPoint = "cvSaveImage", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SaveImage([MarshalAs(UnmanagedType.LPStr)] string fileName, PinnedBuffer* image, IntPtr parameters);

        [DllImport("opencv_world320", EntryPoint = "cvEncodeImage", CallingConvention = CallingConvention.Cdecl)]
        public static extern EncodedMatrix* EncodeImage([MarshalAs(UnmanagedType.LPStr)] string extension, PinnedBuffer* image, int* parameters);

        [DllImport("opencv_world320", EntryPoint = "cvDecodeImage", CallingConvention = CallingConvention.Cdecl)]
        public static extern PinnedBuffer* DecodeImage(EncodedMatrix* buffer, ImageLoadOptions mode);

        [DllImport("opencv_world320", EntryPoint = "cvReleaseMat", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ReleaseMat(ref EncodedMatrix* matrix);

        /// <summary>
        /// The native matrix header (CvMat) that holds the bytes of an encoded picture.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct EncodedMatrix
        {
            public int Type;
            public int Step;
            public IntPtr RefCount;
            public int HeaderRefCount;
            public IntPtr Data;
            public int Rows;
            public int Cols;
        }
    }
}
