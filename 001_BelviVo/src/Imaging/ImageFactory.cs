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
        public static ArrayBox<T> Wrap<T>(object a) where T : struct
        {
            T[,] array = (T[,])a;
            GCHandle handle = GCHandle.Alloc(array, GCHandleType.Pinned);
            return new ArrayBox<T>(handle.AddrOfPinnedObject(), array.GetLength(1), array.GetLength(0),
                TypeLayout.Of<T>().ComputeTotalSize() * array.GetLength(1), handle, x => ((GCHandle)x).Free());
        }

        public static ArrayBox<T> Wrap<T>(T[,] a) where T : struct => Wrap<T>((object)a);

        public static ArrayBox<T> Create<T>(object a) where T : struct => Wrap<T>(a);

        public static ArrayBox<T> mwh<T>(object a) where T : struct => Wrap<T>(a);

        public static ArrayBox<T> Pin<T>(object a) where T : struct => Wrap<T>(a);

        /// <summary>
        /// A view of one rectangle of the array; disposing it frees the pin.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ArrayBox<T> kwx<T>(object a, ConversionContext rect) where T : struct
        {
            ArrayBox<T> whole = Wrap<T>(a);
            ArrayBox<T> part = whole.GetSubRect(rect);
            return new ArrayBox<T>(part.ImageData, part.Width, part.Height, part.Stride, whole, x => ((ArrayBox<T>)x).Dispose());
        }

        public static ArrayBox<T> WrapRegion<T>(object a, ConversionContext rect) where T : struct => kwx<T>(a, rect);

        public static int Width<T>(object a) => ((T[,])a).GetLength(1);

        public static int Width<T>(T[,] a) => a.GetLength(1);

        public static int Height<T>(object a) => ((T[,])a).GetLength(0);

        public static int Height<T>(T[,] a) => a.GetLength(0);

        public static int hwd<T>(object a) => Height<T>(a);

        /// <summary>
        /// A copy of the array.
        /// </summary>
        public static T[,] jwe<T>(object a) => (T[,])((T[,])a).Clone();

        /// <summary>
        /// Sets every pixel of the array to the value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ywf<T>(object a, T value)
        {
            T[,] array = (T[,])a;
            for (int row = 0; row < array.GetLength(0); row++)
                for (int column = 0; column < array.GetLength(1); column++)
                    array[row, column] = value;
        }

        public static void Fill<T>(T[,] a, T value) => ywf<T>(a, value);
    }
}
