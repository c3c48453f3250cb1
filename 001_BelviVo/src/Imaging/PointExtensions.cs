using System;

namespace Imaging
{
	/// <summary>
	/// Extension methods relating to points.
	/// </summary>
	public static class PointExtensions
	{
		/// <summary>
		/// Clamp the point between zero and the given size.
		/// </summary>
		/// <param name="size">Size.</param>
		public static IntPoint Clamp (this IntPoint point, IntSize size)
        {
            // Both bounds are inclusive, so X may equal size.Width. A negative size yields that
            // negative value because Math.Min is applied last.
            IntPoint result = default(IntPoint);
            result.X = Math.Min(Math.Max(0, point.X), size.Width);
            result.Y = Math.Min(Math.Max(0, point.Y), size.GetHeight());
            return result;
        }
		/// <summary>
		/// Clamp the point to the specified bounds, making sure the point is inside them.
		/// </summary>
		/// <param name="bounds">Bounds.</param>
		public static IntPoint Clamp (this IntPoint point, IntRect bounds)
        {
            IntPoint result = default(IntPoint);
            // Math.Min is applied last, so the upper bounds from RightEdge and BottomEdge win when they are
            // below the lower bounds.
            result.X = Math.Min(Math.Max(bounds.X, point.X), bounds.RightEdge());
            result.Y = Math.Min(Math.Max(bounds.Y, point.Y), bounds.BottomEdge());
            return result;
        }
		public static IntPoint Negate (this IntPoint point)
        {
            IntPoint result = default(IntPoint);
            // Negating int.MinValue overflows and leaves it unchanged.
            result.X = -point.X;
            result.Y = -point.Y;
            return result;
        }
		public static double DistanceTo (this IntPoint a, IntPoint b)
        {
            // The squares are summed in int arithmetic, so differences above about 46340 overflow
            // before the square root is taken.
            return Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
        }
	}
}
