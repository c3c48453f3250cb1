using System;
using System.Runtime.InteropServices;

namespace Imaging
{
    /// <summary>
    /// The native image header (IplImage) over pixel memory that the native imaging library reads
    /// and writes; Width and Height count pixels.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct PinnedBuffer
    {
        public int NSize;
        public int Id;
        public int NChannels;
        public int AlphaChannel;
        public PinnedBuffer.PixelDepth Depth;
        public fixed byte ColorModel[4];
        public fixed byte ChannelSeq[4];
        public int DataOrder;
        public int Origin;
        public int Align;
        public int Width;
        public int Height;
        public IntPtr Roi;
        public IntPtr MaskRoi;
        public IntPtr ImageId;
        public IntPtr TileInfo;
        public int ImageSize;
        public IntPtr ImageData;
        public int WidthStep;
        public fixed int BorderMode[4];
        public fixed int BorderConst[4];
        public IntPtr ImageDataOrigin;

        /// <summary>
        /// A header describing the whole image, top-left origin, channels interleaved.
        /// </summary>
        internal PinnedBuffer(IRasterImage image, PinnedBuffer.PixelDepth depth)
        {
            this = default;
            NSize = sizeof(PinnedBuffer);
            Align = image.Stride % 8 == 0 ? 8 : image.Stride % 4 == 0 ? 4 : 0;
            Depth = depth;
            NChannels = image.ColorInfo.FieldCount();
            Width = image.Width;
            Height = image.Height;
            WidthStep = image.Stride;
            ImageSize = image.Stride * image.Height;
            ImageData = image.ImageData;
        }

        /// <summary>
        /// Reads the header at the pointer; a null pointer gives the default header.
        /// </summary>
        public static PinnedBuffer FromPointer(IntPtr pointer)
        {
            if (pointer == IntPtr.Zero)
                return default(PinnedBuffer);
            return Marshal.PtrToStructure<PinnedBuffer>(pointer);
        }

        /// <summary>
        /// Bits per channel; the high bit marks signed depths.
        /// </summary>
        public enum PixelDepth : uint
        {
            Depth8U = 8,
            Depth16U = 16,
            Depth32F = 32,
            Depth64F = 64,
            Depth8S = 0x80000008,
            Depth16S = 0x80000010,
            Depth32S = 0x80000020
        }
    }
}
