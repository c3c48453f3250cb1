//QvSizeF
using System.Drawing;
namespace mp
{
    public static class QvSizeF
    {
        public static float Area(this SizeF size) { return size.Width * size.Height; }
        /// <summary>
        /// Places the rectangle at origin (0,0).
        /// </summary>
        public static RectangleF ToRectangleF(this SizeF a) { return new RectangleF(PointF.Empty.X, PointF.Empty.Y, a.Width, a.Height); }
        /// <summary>
        /// Each scaled side is truncated toward zero by the int cast: 3 scaled by 1.5 gives 4.5,
        /// then 4.
        /// </summary>
        public static Size Scale(this Size size, float scale) { return new Size((int)(size.Width * scale), (int)(size.Height * scale)); }
    }
}
