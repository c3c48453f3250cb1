using System;
using System.Threading.Tasks;

namespace Imaging
{
    /// <summary>
    /// Runs an action once for every point of a first-by-second grid, the rows of the first
    /// coordinate in parallel; each call gets X from the first range and Y from the second.
    /// </summary>
    internal static class ParallelRunner
    {
        internal static void ForEachPixel(Action<PixelPoint> action, int first, int second)
        {
            Parallel.For(0, first, x =>
            {
                for (int y = 0; y < second; y++)
                    action(new PixelPoint { X = x, Y = y });
            });
        }
    }
}
