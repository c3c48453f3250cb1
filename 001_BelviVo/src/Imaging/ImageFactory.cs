using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Imaging
{
    /// <summary>
    /// Pixel arrays (indexed [row, column]) and the images over them: wraps a pinned array in an
    /// ArrayBox, reads its size, copies and fills it.
    /// </summary>
    public static class ImageFactory
    {
        /// <summary>
        /// Pins the array and wraps it; disposing the box frees the pin.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ArrayBox<T> Wrap<T>(object pixels) where T : struct
        {
            T[,] array = (T[,])pixels;
            GCHandle handle = GCHandle.Alloc(array, GCHandleType.Pinned);
            return new ArrayBox<T>(handle.AddrOfPinnedObject(), array.GetLength(1), array.GetLength(0),
                TypeLayout.Of<T>().ComputeTotalSize() * array.GetLength(1), handle, x => ((GCHandle)x).Free());
        }

        public static ArrayBox<T> Wrap<T>(T[,] array) where T : struct => Wrap<T>((object)array);

        public static ArrayBox<T> Create<T>(object array) where T : struct => Wrap<T>(array);

        public static ArrayBox<T> WrapArray<T>(object array) where T : struct => Wrap<T>(array);

        public static ArrayBox<T> Pin<T>(object array) where T : struct => Wrap<T>(array);

        /// <summary>
        /// A view of one rectangle of the array; disposing it frees the pin.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ArrayBox<T> WrapRect<T>(object array, IntRect rect) where T : struct
        {
            ArrayBox<T> whole = Wrap<T>(array);
            ArrayBox<T> part = whole.GetSubRect(rect);
            return new ArrayBox<T>(part.ImageData, part.Width, part.Height, part.Stride, whole, x => ((ArrayBox<T>)x).Dispose());
        }

        public static ArrayBox<T> WrapRegion<T>(object array, IntRect rect) where T : struct => WrapRect<T>(array, rect);

        public static int Width<T>(object array) => ((T[,])array).GetLength(1);

        public static int Width<T>(T[,] array) => array.GetLength(1);

        public static int Height<T>(object array) => ((T[,])array).GetLength(0);

        public static int Height<T>(T[,] array) => array.GetLength(0);

        public static int RowCount<T>(object array) => Height<T>(array);

        /// <summary>
        /// A copy of the array.
        /// </summary>
        public static T[,] CopyArray<T>(object array) => (T[,])((T[,])array).Clone();

        /// <summary>
        /// Sets every pixel of the array to the value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void FillArray<T>(object pixels, T value)
        {
            T[,] array = (T[,])pixels;
            for (int row = 0; row < array.GetLength(0); row++)
                for (int column = 0; column < array.GetLength(1); column++)
                    array[row, column] = value;
        }

        public static void Fill<T>(T[,] array, T value) => FillArray<T>(array, value);
    }
}
