using System.Runtime.CompilerServices;

namespace Imaging
{
    /// <summary>
    /// Copies the pixels of an image into a new array indexed [row, column].
    /// </summary>
    public static class ArrayUnwrapper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe T[,] iwn<T>(ArrayBox<T> image) where T : struct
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
    }
}
