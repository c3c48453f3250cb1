using System;
using System.Runtime.InteropServices;

namespace CALRIRO
{
    /// <summary>
    /// Represents a circle or disk with integer coordinates.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Circle
    {
        #region Attributes

        public int X;
        public int Y;
        public int Radius;

        #endregion Attributes

        #region Instance Properties

        public IntPoint Center
        {
            get
            {
                return new IntPoint(X, Y);
            }
            set
            {
                X = value.X;
                Y = value.Y;
            }
        }

        #endregion Instance Properties

        #region Costructor

        public Circle(int x, int y, int radius)
        {
            X = x;
            Y = y;
            Radius = radius;
        }

        #endregion Costructor

        public double Area
        {
            // The radius is widened before it is squared; radius 3 gives 9 * PI, about 28.27.
            get { return (double)Radius * Radius * Math.PI; }
        }

        public double Circumference
        {
            get { return 2 * Radius * Math.PI; }
        }

        public int Diameter
        {
            get { return 2 * Radius; }
        }

        public double DistanceTo(IntPoint point)
        {
            // Absolute gap between the radius and vJ1 of centre and point, so inside and outside
            // count alike: radius 5 with 3 or 7 gives 2.
            return Math.Abs(PointExtensions.vJ1(Center, point) - Radius);
        }

        /// <summary>
        /// Conversion operator for the <see cref="CALRIRO.Circle"/> structure to the <see cref="CALRIRO.CircleF"/> structure.
        /// </summary>
        /// <param name="a">The source <see cref="CALRIRO.Circle"/> structure.</param>
        /// <returns>A converted <see cref="CALRIRO.CircleF"/> structure equal to <paramref name="a"/>.</returns>
        public static implicit operator CircleF(Circle a)
        {
            // Int values beyond 2^24 in magnitude may round when converted to float.
            return new CircleF(a.X, a.Y, a.Radius);
        }
    }
}
