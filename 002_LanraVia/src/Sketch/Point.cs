/*
 * Holds a mutable two-dimensional coordinate as a pair of doubles, settable through its properties
 * or through either constructor.
 */
using System.Runtime.CompilerServices;

namespace LanraVia.Sketch
{
    public class Point
    {
        public double X { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public double Y { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// Float arguments widen to double without loss, so both constructors store the same values
        /// for the same inputs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Point(float x, float y)
        {
            X = x;
            Y = y;
        }
    }
}
