/*
 * Extension methods that convert System.Drawing points, rectangles and sizes to and from the
 * program's own point, rectangle and size types, with a method for each direction of each pair.
 * Each method passes the source's components to the target type's constructor in the same order,
 * with no rounding, clamping or checks.
 */
namespace id
{
    public static class DrawingConversions
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IntPoint ToPoint(this System.Drawing.Point a)
        {
            return new IntPoint(a.X, a.Y);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static vfg ToPointF(this System.Drawing.PointF a)
        {
            return new vfg(a.X, a.Y);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static System.Drawing.Point ToDrawingPoint(this IntPoint a)
        {
            return new System.Drawing.Point(a.X, a.Y);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static System.Drawing.PointF ToDrawingPointF(this vfg a)
        {
            return new System.Drawing.PointF(a.X, a.Y);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static efT ToRectangle(this System.Drawing.Rectangle a)
        {
            return new efT(a.X, a.Y, a.Width, a.Height);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static FloatRect ToRectangleF(this System.Drawing.RectangleF a)
        {
            return new FloatRect(a.X, a.Y, a.Width, a.Height);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static System.Drawing.Rectangle ToDrawingRectangle(this efT a)
        {
            return new System.Drawing.Rectangle(a.X, a.Y, a.Width, a.K6p());
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static System.Drawing.RectangleF ToDrawingRectangleF(this FloatRect a)
        {
            return new System.Drawing.RectangleF(a.X, a.Y, a.Width, a.BnM());
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static EfW ToSize(this System.Drawing.Size a)
        {
            return new EfW(a.Width, a.Height);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static PfL ToSizeF(this System.Drawing.SizeF a)
        {
            return new PfL(a.Width, a.Height);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static System.Drawing.Size ToDrawingSize(this EfW a)
        {
            return new System.Drawing.Size(a.Width, a.AnV());
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static System.Drawing.SizeF ToDrawingSizeF(this PfL a)
        {
            return new System.Drawing.SizeF(a.Width, a.Nn8());
        }
    }
}
