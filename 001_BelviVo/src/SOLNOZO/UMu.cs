using System;

namespace SOLNOZO
{
    /// <summary>
    /// Float point helpers: distance between two points, and turning a point about the origin.
    /// </summary>
    public static class UMu
    {
        public static float xo2(VMo point, VMo other)
        {
            float dx = point.X - other.X;
            float dy = point.Y - other.Y;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// Turns the point by angle degrees about the origin.
        /// </summary>
        public static VMo Hoz(VMo point, float angle)
        {
            double radians = angle * Math.PI / 180d;
            double cos = Math.Cos(radians);
            double sin = Math.Sin(radians);
            return new VMo((float)(cos * point.X - sin * point.Y), (float)(sin * point.X + cos * point.Y));
        }
    }
}
