using System;

namespace nP
{
    /// <summary>
    /// Distance between two points of whole pixels.
    /// </summary>
    public static class vH1
    {
        public static double fZY(this zH5 point, zH5 other)
        {
            double dx = point.X - other.X;
            double dy = point.Y - other.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }
    }
}
