/*
 * Wraps a block of pixel memory as an image with a width, height and row stride, and computes the
 * address of any row or pixel from those. The two static factories pin a managed array, keep its
 * GCHandle as the owner, and pass a release callback that frees the handle. Dispose runs that
 * callback once. Sub-images point into the parent's memory, keep the parent's owner (or the
 * parent) alive, and get no release callback. Equality and hashing depend on the data address and
 * size, not on pixel contents.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace id
{
    /// <summary>
    /// An image over a block of pixel memory, optionally keeping its owner alive.
    /// </summary>
    public class ImageBuffer<Pixel> : PkP, IDisposable, IEquatable<PkP> where Pixel : struct
    {
        /// <summary>
        /// Object kept alive while this buffer is in use; Dispose passes it to the release
        /// callback.
        /// </summary>
        object owner;
        Action<object> release;

        IntPtr imageData;
        int width, height, stride;

        private RKO colorInfo;

        private bool disposed;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ImageBuffer<Pixel> FromArray(Pixel[,] pixels)
        {
            // Pinning keeps the array's address fixed; the handle is freed only through the
            // release callback that Dispose invokes.
            var handle = GCHandle.Alloc(pixels, GCHandleType.Pinned);
            // The array is indexed [row, column], so a Pixel[480, 640] gives Width 640 and Height
            // 480, with rows packed at a stride of 640 times the pixel size.
            var Width = pixels.GetLength(1);
            var Height = pixels.GetLength(0);
            return new ImageBuffer<Pixel>(handle.AddrOfPinnedObject(), Width, Height,
                RKO.HiM<Pixel>().Qi1() * Width,
                handle,
                x =>
                {
                    var h = (GCHandle)x;
                    h.Free();
                });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ImageBuffer<Pixel> FromBytes(byte[] bytes, int columns)
        {
            var handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            // Rows are derived by float division and must come out whole: for example, 1200 bytes
            // with 100 columns of 3-byte pixels gives 4 rows, while 1000 bytes gives about 3.33
            // and throws.
            var rows = bytes.Length / (float)(columns * RKO.HiM<Pixel>().Qi1());
            if (rows != (int)rows)
                throw new ArgumentException(Kc9.XpSl(32948));
            return new ImageBuffer<Pixel>(handle.AddrOfPinnedObject(), columns, (int)rows,
                RKO.HiM<Pixel>().Qi1() * columns,
                handle,
                x =>
                {
                    var h = (GCHandle)x;
                    h.Free();
                });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ImageBuffer(IntPtr data, int columns, int rows, int rowStride, object owner = null, Action<object> release = null)
        {
            Wcb.uYc92z();
            // ColorInfo comes from the Pixel type, not from any argument.
            Assign(this, data, columns, rows, rowStride);
            this.owner = owner;
            this.release = release;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void Assign(ImageBuffer<Pixel> image, IntPtr data, int columns, int rows, int rowStride)
        {
            image.ImageData = data;
            image.Width = columns;
            image.Height = rows;
            image.Stride = rowStride;
            image.ColorInfo = RKO.HiM<Pixel>();
        }

        // Image data destination
        public IntPtr ImageData {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => imageData;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => imageData = value;
        }

        // The width and height of the actual image
        public int Width {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => width;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => width = value;
        }
        public int Height
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => height;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => height = value;
        }

        // The stride of the bitmap data
        public int Stride {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => stride;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => stride = value;
        }

        public EfW Size
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => new EfW(Width, Height);
        }

        public RKO ColorInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => colorInfo;
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set => colorInfo = value;
        }

        // Address of the pixel at the given row and column
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.AggressiveInlining)]
        public IntPtr GetData(int row, int column)
        {
            // Only the column is checked here; GetData(row) checks the row. The result is
            // ImageData + row * Stride + column * pixel size, so row 2, column 5 with a stride of
            // 1920 and 3-byte pixels lies 3855 bytes in.
            if (column >= Width || column < 0)
                throw new ArgumentOutOfRangeException(Kc9.XpSl(33192) + column);

            return (IntPtr)GetData(row) + column * ColorInfo.Qi1();
        }

        // Address of the start of the given row
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.AggressiveInlining)]
        public IntPtr GetData(int row)
        {
            if (row >= Height || row < 0)
                throw new ArgumentOutOfRangeException(Kc9.XpSl(33256) + row);

            return (IntPtr)ImageData + row * Stride;
        }

        // Create a Subrect of the image data
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ImageBuffer<Pixel> SubImage(efT rc)
        {
            // Only the far edges are compared with Width and Height; GetData below rejects an
            // origin outside the image.
            if (rc.rxk() > Width || rc.jxz() > Height)
                throw new ArgumentOutOfRangeException();

            // The sub-image reuses the parent's Stride because its rows stay in the parent's
            // layout. It has no release callback, so disposing it never frees the shared memory.
            var parent = owner ?? this;

            return new ImageBuffer<Pixel>(GetData(rc.Y, rc.X), rc.Width, rc.K6p(), Stride, parent);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        PkP PkP.GetSubRect(efT a) => SubImage(a);

        // Equatable
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(PkP other)
        {
            // Stride and pixel type are not compared, so views with the same start address and
            // size are equal.
            if (other == null) return false;
            if (ImageData != other.ImageData) return false;
            if (Size != other.Size) return false;

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            return Equals(obj as PkP);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            // Truncating the address to 32 bits still agrees with Equals, because equal buffers
            // share ImageData.
            return (int)ImageData.ToInt64();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Repeated calls return early, and clearing release ensures the handle is freed at
            // most once.
            if (disposed) return;
            release?.Invoke(owner);
            release = null;
            owner = null;
            disposed = true;
        }
    }
}
