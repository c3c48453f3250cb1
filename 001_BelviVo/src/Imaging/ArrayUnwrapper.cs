using System.Runtime.CompilerServices;

namespace Imaging
{
    /// <summary>
    /// Copies the pixels of images: into a new array indexed [row, column], into another image,
    /// or between raw buffers row by row.
    /// </summary>
    public static class ArrayUnwrapper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe T[,] ToArray<T>(ArrayBox<T> image) where T : struct
        {
            T[,] result = new T[image.Height, image.Width];
            using (ArrayBox<T> target = ImageFactory.Wrap<T>(result))
            {
                int rowBytes = image.Width * image.ColorInfo.ComputeTotalSize();
                for (int row = 0; row < image.Height; row++)
                    System.Buffer.MemoryCopy((void*)image.GetData(row), (void*)target.GetData(row), rowBytes, rowBytes);
            }
            return result;
        }

        /// <summary>
        /// Copies the pixels of one image into another of the same size, row by row.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void Copy<T>(ArrayBox<T> source, ArrayBox<T> target) where T : struct
        {
            int rowBytes = source.Width * source.ColorInfo.ComputeTotalSize();
            for (int row = 0; row < source.Height; row++)
                System.Buffer.MemoryCopy((void*)source.GetData(row), (void*)target.GetData(row), rowBytes, rowBytes);
        }

        /// <summary>
        /// Copies rows between two buffers of different row lengths (strides); each row copies as
        /// many bytes as the shorter row holds.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void CopyRows(System.IntPtr source, System.IntPtr target, int sourceStride, int targetStride, int rows)
        {
            int rowBytes = System.Math.Min(sourceStride, targetStride);
            for (int row = 0; row < rows; row++)
                System.Buffer.MemoryCopy((void*)(source + row * sourceStride), (void*)(target + row * targetStride), rowBytes, rowBytes);
        }

        /// <summary>
        /// As CopyRows, but each row copies only the pixels of the given width (the source row's pixel
        /// size times width), not any padding at its end.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void CopyRowPixels(System.IntPtr source, System.IntPtr target, int sourceStride, int targetStride, int width, int rows)
        {
            int rowBytes = System.Math.Min(sourceStride / width * width, targetStride);
            for (int row = 0; row < rows; row++)
                System.Buffer.MemoryCopy((void*)(source + row * sourceStride), (void*)(target + row * targetStride), rowBytes, rowBytes);
        }

        /// <summary>
        /// Copies the part of the source that starts at origin (column x, row y) into the whole
        /// target; target cells outside the source keep their default.
        /// </summary>
        public static void CopyRect<T>(T[,] source, T[,] target, IntPoint origin)
        {
            int rows = System.Math.Min(target.GetLength(0), source.GetLength(0) - origin.Y);
            int columns = System.Math.Min(target.GetLength(1), source.GetLength(1) - origin.X);
            for (int row = System.Math.Max(0, -origin.Y); row < rows; row++)
                for (int column = System.Math.Max(0, -origin.X); column < columns; column++)
                    target[row, column] = source[origin.Y + row, origin.X + column];
        }
    }
}
