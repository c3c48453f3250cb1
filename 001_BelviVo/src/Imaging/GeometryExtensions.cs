using System.Drawing;
#pragma warning disable 1591

namespace Imaging
{
    /// <summary>
    /// Extension conversions between System.Drawing points, sizes and rectangles and the local
    /// geometry types; each copies fields one to one with no rounding or clamping.
    /// </summary>
    public static class GeometryExtensions
    {
        /// <summary>
        /// NoInlining keeps each conversion as its own call frame; the attribute has no effect on
        /// the values produced.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
                       System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IntPoint ToLocalPoint(this System.Drawing.Point a)
        {
            return new IntPoint(a.X, a.Y);
        }
        [System.Runtime.CompilerServices.MethodImpl(
                       System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static FloatPoint ToLocalPointF(this System.Drawing.PointF a)
        {
            return new FloatPoint(a.X, a.Y);
        }
        [System.Runtime.CompilerServices.MethodImpl(
                       System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static System.Drawing.Point ToDrawingPoint(this IntPoint a)
        {
            return new System.Drawing.Point(a.X, a.Y);
        }
        [System.Runtime.CompilerServices.MethodImpl(
                       System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static System.Drawing.PointF ToDrawingPointF(this FloatPoint a)
        {
            return new System.Drawing.PointF(a.X, a.Y);
        }
        [System.Runtime.CompilerServices.MethodImpl(
                       System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static ConversionContext ToLocalRectangle(this System.Drawing.Rectangle a)
        {
            return new ConversionContext(a.X, a.Y, a.Width, a.Height);
        }
        [System.Runtime.CompilerServices.MethodImpl(
                       System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static FloatRect ToLocalRectangleF(this System.Drawing.RectangleF a)
        {
            return new FloatRect(a.X, a.Y, a.Width, a.Height);
        }
        [System.Runtime.CompilerServices.MethodImpl(
                       System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static System.Drawing.Rectangle ToDrawingRectangle(this ConversionContext a)
        {
            // Height is read through the Height() method rather than a property, so the drawing rectangle
            // takes whatever that method returns.
            return new System.Drawing.Rectangle(a.X, a.Y, a.Width, a.Height());
        }
        [System.Runtime.CompilerServices.MethodImpl(
                       System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static System.Drawing.RectangleF ToDrawingRectangleF(this FloatRect a)
        {
            // Height comes from GetHeight(); the other three fields are copied directly.
            return new System.Drawing.RectangleF(a.X, a.Y, a.Width, a.GetHeight());
        }
        [System.Runtime.CompilerServices.MethodImpl(
                       System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IntSize ToLocalSize(this System.Drawing.Size a)
        {
            return new IntSize(a.Width, a.Height);
        }
        [System.Runtime.CompilerServices.MethodImpl(
                       System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static FloatSize ToLocalSizeF(this System.Drawing.SizeF a)
        {
            return new FloatSize(a.Width, a.Height);
        }
        [System.Runtime.CompilerServices.MethodImpl(
                       System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static System.Drawing.Size ToDrawingSize(this IntSize a)
        {
            // Width is read as a field but height through GetHeight(), so both sides must agree on
            // which member holds it.
            return new System.Drawing.Size(a.Width, a.GetHeight());
        }
        [System.Runtime.CompilerServices.MethodImpl(
                       System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static System.Drawing.SizeF ToDrawingSizeF(this FloatSize a)
        {
            // Height is taken from Height(); a size built with ToLocalSizeF round-trips only if Height()
            // returns the height passed in.
            return new System.Drawing.SizeF(a.Width, a.Height());
        }
    }
}
