/*
 * Converts between System.Drawing points, rectangles and sizes and the namespace's own IntPoint,
 * FloatPoint, IntRect, FloatRect, IntSize and FloatSize types, in both directions. Integer types
 * convert only to integer types and float types only to float types, so no rounding or widening
 * takes place. Each method copies the components one by one into a new value, with no clamping,
 * offset or scaling. Heights on the local types are read through methods, either Height() or
 * GetHeight(), rather than through properties.
 */
using System.Drawing;
#pragma warning disable 1591

namespace Imaging
{
    public static class GeometryExtensions
    {
        /// <summary>
        /// NoInlining keeps this and every other conversion here as a real call that the JIT will
        /// not fold into its caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
                       System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IntPoint ToLocalPoint(this System.Drawing.Point point)
        {
            // Coordinates are copied unchanged, so a negative point stays negative.
            return new IntPoint(point.X, point.Y);
        }
        [System.Runtime.CompilerServices.MethodImpl(
                       System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static FloatPoint ToLocalPointF(this System.Drawing.PointF point)
        {
            // Float components pass through as float, so precision is unchanged.
            return new FloatPoint(point.X, point.Y);
        }
        [System.Runtime.CompilerServices.MethodImpl(
                       System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static System.Drawing.Point ToDrawingPoint(this IntPoint point)
        {
            return new System.Drawing.Point(point.X, point.Y);
        }
        [System.Runtime.CompilerServices.MethodImpl(
                       System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static System.Drawing.PointF ToDrawingPointF(this FloatPoint point)
        {
            return new System.Drawing.PointF(point.X, point.Y);
        }
        [System.Runtime.CompilerServices.MethodImpl(
                       System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IntRect ToLocalRectangle(this System.Drawing.Rectangle rect)
        {
            // Arguments are passed as X, Y, Width, Height, the same order the System.Drawing
            // constructor takes in ToDrawingRectangle.
            return new IntRect(rect.X, rect.Y, rect.Width, rect.Height);
        }
        [System.Runtime.CompilerServices.MethodImpl(
                       System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static FloatRect ToLocalRectangleF(this System.Drawing.RectangleF rect)
        {
            return new FloatRect(rect.X, rect.Y, rect.Width, rect.Height);
        }
        [System.Runtime.CompilerServices.MethodImpl(
                       System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static System.Drawing.Rectangle ToDrawingRectangle(this IntRect rect)
        {
            // Height is read through the Height() method rather than a property, so the drawing rectangle
            // takes whatever that method returns.
            return new System.Drawing.Rectangle(rect.X, rect.Y, rect.Width, rect.Height());
        }
        [System.Runtime.CompilerServices.MethodImpl(
                       System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static System.Drawing.RectangleF ToDrawingRectangleF(this FloatRect rect)
        {
            // FloatRect's height is read through GetHeight(), whereas IntRect's comes from
            // Height().
            return new System.Drawing.RectangleF(rect.X, rect.Y, rect.Width, rect.GetHeight());
        }
        [System.Runtime.CompilerServices.MethodImpl(
                       System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IntSize ToLocalSize(this System.Drawing.Size size)
        {
            // Width and height cross over as-is, negative values included; System.Drawing.Size
            // accepts them.
            return new IntSize(size.Width, size.Height);
        }
        [System.Runtime.CompilerServices.MethodImpl(
                       System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static FloatSize ToLocalSizeF(this System.Drawing.SizeF size)
        {
            return new FloatSize(size.Width, size.Height);
        }
        [System.Runtime.CompilerServices.MethodImpl(
                       System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static System.Drawing.Size ToDrawingSize(this IntSize size)
        {
            // IntSize's height comes from GetHeight(), so a size passed through ToLocalSize and
            // back matches the original only if GetHeight() returns the height that was stored.
            return new System.Drawing.Size(size.Width, size.GetHeight());
        }
        [System.Runtime.CompilerServices.MethodImpl(
                       System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static System.Drawing.SizeF ToDrawingSizeF(this FloatSize size)
        {
            // Height is taken from Height(); a size built with ToLocalSizeF round-trips only if Height()
            // returns the height passed in.
            return new System.Drawing.SizeF(size.Width, size.Height());
        }
    }
}
