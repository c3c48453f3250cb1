using System;

namespace LanraVia.Geo.RTree
{
    /// <summary>
    /// An axis-aligned box given by two corners, in any order.
    /// </summary>
    public class BoxF2D
    {
        public double MinX { get; }
        public double MinY { get; }
        public double MaxX { get; }
        public double MaxY { get; }

        public BoxF2D(double x1, double y1, double x2, double y2)
        {
            MinX = Math.Min(x1, x2);
            MinY = Math.Min(y1, y2);
            MaxX = Math.Max(x1, x2);
            MaxY = Math.Max(y1, y2);
        }

        /// <summary>
        /// True when the two boxes share at least one point; touching edges count.
        /// </summary>
        public bool Overlaps(BoxF2D other)
        {
            return MinX <= other.MaxX && other.MinX <= MaxX && MinY <= other.MaxY && other.MinY <= MaxY;
        }
    }
}
