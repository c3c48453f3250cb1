using System.Runtime.CompilerServices;

namespace Imaging
{
    /// <summary>
    /// Maps every pixel of an array (or of one rectangle of it) through a transform into a new
    /// array of another pixel type.
    /// </summary>
    public static class ArrayConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TTarget[,] ewO<TSource, TTarget>(object source, StructTransformHandler<TSource, TTarget> transform) where TSource : struct where TTarget : struct
        {
            TSource[,] array = (TSource[,])source;
            return YwW<TSource, TTarget>(source, transform, new IntRect(0, 0, array.GetLength(1), array.GetLength(0)));
        }

        public static TTarget[,] Convert<TSource, TTarget>(object source, StructTransformHandler<TSource, TTarget> transform) where TSource : struct where TTarget : struct => ewO<TSource, TTarget>(source, transform);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TTarget[,] YwW<TSource, TTarget>(object source, StructTransformHandler<TSource, TTarget> transform, IntRect context) where TSource : struct where TTarget : struct
        {
            TSource[,] array = (TSource[,])source;
            TTarget[,] result = new TTarget[context.GetHeight(), context.Width];
            for (int row = 0; row < context.GetHeight(); row++)
                for (int column = 0; column < context.Width; column++)
                    transform(array[context.Y + row, context.X + column], ref result[row, column]);
            return result;
        }
    }
}
