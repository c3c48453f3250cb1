/*
 * Describes an image as a fixed-layout header struct. The internal constructor fills it from a COO
 * image's size, stride, channel count and data pointer. FromPointer reads a header back from
 * unmanaged memory. Field order matters, because Marshal.PtrToStructure fills the fields in the
 * order they are declared.
 */
using System;
using System.Runtime.InteropServices;

namespace cq
{
    public unsafe partial struct IplImage
    {
        public int NSize;
        public int Id;
        public int NChannels;
        public int AlphaChannel;
        public IplImage.nE8 Depth;
        public fixed byte ColorModel[4];
        public fixed byte ChannelSeq[4];
        public IplImage.iEe DataOrder;
        public IplImage.lE4 Origin;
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
        /// The depth is not looked up here. The caller passes depthOf, which maps the type from
        /// colorInfo.cvT() to a depth and may throw for a type it does not know.
        /// </summary>
        internal IplImage(COO image, Func<Type, IplImage.nE8> depthOf)
        {
            NSize = sizeof(IplImage);
            Id = 0;
            Align = 4;
            AlphaChannel = 0;
            DataOrder = IplImage.iEe.Pixel;
            Origin = IplImage.lE4.TopLeft;
            Roi = IntPtr.Zero;
            MaskRoi = IntPtr.Zero;
            ImageId = IntPtr.Zero;
            TileInfo = IntPtr.Zero;
            ImageDataOrigin = IntPtr.Zero;
            S5Y colorInfo = image.ColorInfo;
            // Align becomes 8 or 4 when that number divides the stride, and 0 otherwise. A stride
            // of 1920 gives 8, 12 gives 4 and 6 gives 0.
            Align = image.Stride % 8 == 0 ? 8 : image.Stride % 4 == 0 ? 4 : 0;
            Depth = depthOf(colorInfo.cvT());
            NChannels = colorInfo.Tvy();
            Width = image.Width;
            Height = image.Height;
            WidthStep = image.Stride;
            // ImageSize includes any row padding: a stride of 1920 and a height of 480 give 921600
            // bytes.
            ImageSize = image.Stride * image.Height;
            // Only the address is stored, so the header points into the image's own pixel buffer
            // and is usable only while that buffer exists.
            ImageData = image.ImageData;
        }

        public static IplImage FromPointer(IntPtr pointer)
        {
            // A zero pointer yields the all-zero default header, which ToImage turns into null.
            if (pointer.Equals(IntPtr.Zero))
            {
                return default(IplImage);
            }
            return (IplImage)Marshal.PtrToStructure(pointer, typeof(IplImage));
        }
    }
}
