using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Imaging
{
    /// <summary>
    /// An image over a block of pixel memory (rows Stride bytes apart), optionally keeping its
    /// owner alive; Dispose hands the owner to the release callback once.
    /// </summary>
    public class ArrayBox<TPixel> : IRasterImage where TPixel : struct
    {
        private object owner;

        private Action<object> release;

        private bool disposed;

        /// <summary>
        /// Wraps a byte array of packed rows of the given column count; a partial last row throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ArrayBox<TPixel> FromBytes(byte[] bytes, int columns)
        {
            int rowBytes = columns * TypeLayout.Of<TPixel>().ComputeTotalSize();
            if (bytes.Length % rowBytes != 0)
                throw new ArgumentException(StringResources.Lookup(32948));
            GCHandle handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            return new ArrayBox<TPixel>(handle.AddrOfPinnedObject(), columns, bytes.Length / rowBytes, rowBytes, handle, x => ((GCHandle)x).Free());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ArrayBox(IntPtr data, int columns, int rows, int rowStride, object owner = null, Action<object> release = null)
        {
            ImageData = data;
            Width = columns;
            Height = rows;
            Stride = rowStride;
            ColorInfo = TypeLayout.Of<TPixel>();
            this.owner = owner;
            this.release = release;
        }

        public IntPtr ImageData { get; private set; }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public int Stride { get; private set; }

        public IntSize Size => new IntSize(Width, Height);

        public TypeLayout ColorInfo { get; private set; }

        /// <summary>
        /// Address of the pixel at the given row and column.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IntPtr GetData(int row, int column)
        {
            if (column >= Width || column < 0)
                throw new ArgumentOutOfRangeException(StringResources.Lookup(33192) + column);
            return GetData(row) + column * ColorInfo.ComputeTotalSize();
        }

        /// <summary>
        /// Address of the start of the given row.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IntPtr GetData(int row)
        {
            if (row >= Height || row < 0)
                throw new ArgumentOutOfRangeException(StringResources.Lookup(33256) + row);
            return ImageData + row * Stride;
        }

        /// <summary>
        /// A view of a rectangle of this image over the same memory; it keeps the owner alive and
        /// frees nothing itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ArrayBox<TPixel> GetSubRect(IntRect rect)
        {
            if (rect.Right() > Width || rect.Bottom() > Height)
                throw new ArgumentOutOfRangeException();
            return new ArrayBox<TPixel>(GetData(rect.Y, rect.X), rect.Width, rect.GetHeight(), Stride, owner ?? this);
        }

        IRasterImage IRasterImage.GetSubRect(IntRect rect) => GetSubRect(rect);

        public bool Equals(IRasterImage other)
        {
            return other != null && ImageData == other.ImageData && Size == other.Size;
        }

        public override bool Equals(object obj) => Equals(obj as IRasterImage);

        public override int GetHashCode() => (int)ImageData.ToInt64();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            if (disposed) return;
            release?.Invoke(owner);
            release = null;
            owner = null;
            disposed = true;
        }
    }
}
