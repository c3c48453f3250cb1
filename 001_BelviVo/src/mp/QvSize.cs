//QvSize
using System.Drawing;
namespace mp
{
    public static class QvSize
    {
        public static int Area(this Size size) { return size.Width * size.Height; }
        /// <summary>
        /// Places the size at origin (0,0).
        /// </summary>
        public static Rectangle ToRectangle( this Size a) { return new Rectangle(Point.Empty, a); }
        /// <summary>
        /// The int cast truncates toward zero: width 5 scaled by 0.5 gives 2.5, then 2.
        /// </summary>
        public static Size Scale(this Size size, float scale) { return new Size((int)(size.Width * scale), (int)(size.Height * scale)); }
    }
}
