using System.Runtime.CompilerServices;

namespace Imaging
{
    /// <summary>
    /// Mirrors and transposes pixel arrays (indexed [row, column]) into new arrays.
    /// </summary>
    public static class ArrayTransforms
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T[,] Flip<T>(object source, FlipMode mode)
        {
            T[,] array = (T[,])source;
            int rows = array.GetLength(0), columns = array.GetLength(1);
            T[,] result = new T[rows, columns];
            for (int row = 0; row < rows; row++)
                for (int column = 0; column < columns; column++)
                {
                    int sourceRow = mode == FlipMode.Horizontal ? row : rows - 1 - row;
                    int sourceColumn = mode == FlipMode.Vertical ? column : columns - 1 - column;
                    result[row, column] = array[sourceRow, sourceColumn];
                }
            return result;
        }

        /// <summary>
        /// Rows become columns: a width by height array gives a height by width one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T[,] Transpose<T>(object source)
        {
            T[,] array = (T[,])source;
            T[,] result = new T[array.GetLength(1), array.GetLength(0)];
            for (int row = 0; row < array.GetLength(0); row++)
                for (int column = 0; column < array.GetLength(1); column++)
                    result[column, row] = array[row, column];
            return result;
        }
    }
}
