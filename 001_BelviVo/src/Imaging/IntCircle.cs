/*
 * Models a circle with an integer centre and radius, and derives its area, circumference, diameter
 * and a point's gap from its edge. The centre moves in and out as an IntPoint, and the circle
 * converts implicitly to Circle. Nothing checks the radius, so a negative value is stored and used
 * as given.
 */
using System;

namespace Imaging
{
    public struct IntCircle
    {
        public Int32 X;
        public Int32 Y;
        public Int32 Radius;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IntPoint ToPoint()
        {
            // Only the centre is returned; the radius is dropped.
            return new IntPoint(X, Y);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetCenter(IntPoint point)
        {
            // The radius is left unchanged, so this moves the circle without resizing it.
            X = point.X;
            Y = point.Y;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IntCircle(Int32 x, Int32 y, Int32 radius)
        {
            this.X = x;
            this.Y = y;
            this.Radius = radius;
        }

        /// <summary>
        /// The radius is widened before it is squared, so a large radius does not overflow. For
        /// example, radius 3 gives about 28.27.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Double GetArea()
        {
            return (Double)Radius * Radius * Math.PI;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Double GetCircumference()
        {
            // Radius 3 gives 6π, about 18.85.
            return 2 * Radius * Math.PI;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Int32 GetDiameter()
        {
            // Radius 3 gives 6.
            return 2 * Radius;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Double DistanceFromEdge(IntPoint point)
        {
            // This is the absolute difference between the point's distance from the centre and the
            // radius, so it is zero on the circle and the same for points just inside and just
            // outside. For example, radius 5 with a distance of 2 or of 8 gives 3 either way.
            return Math.Abs(PointExtensions.DistanceTo(ToPoint(), point) - Radius);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static implicit operator Circle(IntCircle circle)
        {
            // All three fields pass to Circle unchanged.
            return new Circle(circle.X, circle.Y, circle.Radius);
        }
    }
}
