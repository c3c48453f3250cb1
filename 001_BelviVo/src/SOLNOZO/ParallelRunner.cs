/*
 * Runs a per-cell action over a grid of rows by columns, spreading the rows across threads with
 * Parallel.For while each row's columns run in order on one thread. The generic overload bundles
 * the action with its array into ArrayKernel so it fits the plain Action<CellIndex> path. Callers
 * block until every row finishes, so the action must tolerate concurrent calls.
 */
using System;
using System.Threading.Tasks;

namespace SOLNOZO
{
    public static class ParallelRunner
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining|System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void ForEachCell<T>(this T[,] array, Action<CellIndex, T[,]> kernel, int columns, int rows)
        {
            ArrayKernel<T> arrayKernel = new ArrayKernel<T>();
            arrayKernel.kernel = kernel;
            arrayKernel.array = array;

            ForEachCell(arrayKernel.Run, columns, rows);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining|System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static void ForEachCell(Action<CellIndex> kernel, int columns, int rows)
        {
            RowRunner rowRunner = new RowRunner();
            rowRunner.kernel = kernel;
            rowRunner.columns = columns;

            // A row count of zero or below runs nothing, and exceptions thrown by the action
            // surface as an AggregateException.
            Parallel.For(0, rows, rowRunner.Run);
        }
        private sealed class ArrayKernel<T>
        {
            public Action<CellIndex, T[,]> kernel;
            public T[,] array;
            
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void Run(CellIndex cell)
            {
                kernel(cell, array);
            }
        }
        private sealed class RowRunner
        {
            public Action<CellIndex> kernel;
            public int columns;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void Run(int row)
            {
                // Each row builds its own index so threads never share one, and Column is
                // overwritten before each call.
                CellIndex index = new CellIndex();
                index.Row = row;
                for (int column = 0; column < columns; column++) 
                {
                    index.Column = column;
                    kernel(index);
                }
            }
        }
    }
}
