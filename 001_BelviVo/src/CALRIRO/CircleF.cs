/*
 * Holds a circle with float centre and radius and derives area, circumference and diameter from
 * the radius; the three-point constructor finds the centre from the slopes of chords AB and BC.
 */
using System;
using System.Runtime.InteropServices;

namespace CALRIRO
{
    /// <summary>
    /// Represents a circle or disk for <see cref="CALRIRO.FloatPoint"/>.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CircleF
    {
        public float X;
        public float Y;
        public float Radius;

        public FloatPoint Center
        {
            get
            {
                return new FloatPoint(X, Y);
            }
            set
            {
                X = value.X;
                Y = value.Y;
            }
        }

        public CircleF(float x, float y, float radius)
        {
            X = x;
            Y = y;
            Radius = radius;
        }

        public double Area
        {
            // Radius * Radius is computed in float and only then widened to double for the
            // multiply by PI.
            get { return Radius * Radius * Math.PI; }
        }

        public double Circumference
        {
            get { return 2 * Radius * Math.PI; }
        }

        public float Diameter
        {
            get { return 2 * Radius; }
        }

        public CircleF(FloatPoint a, FloatPoint b, FloatPoint c)
        {
            double mAB = (b.Y - a.Y) / (b.X - a.X);
            double mBC = (c.Y - b.Y) / (c.X - b.X);

            // For the points (0,0), (1,1) and (2,0), mAB is 1 and mBC is -1, so px is (0 - 1 - 3)
            // / -4 = 1.
            var px = (mAB * mBC * (a.Y - c.Y) + mBC * (a.X + b.X) - mAB * (b.X + c.X)) / (2d * (mBC - mAB));

            // The centre's y comes from the perpendicular bisector of AB, or of BC when AB is
            // flat; in the example py is -(1 - 0.5) / 1 + 0.5 = 0, giving radius 1.
            var py = mAB != 0d
                ? -(px - (a.X + b.X) / 2d) / mAB + (a.Y + b.Y) / 2d
                : -(px - (b.X + c.X) / 2d) / mBC + (b.Y + c.Y) / 2d;

            X = (float)px;
            Y = (float)py;

            Radius = (float)Math.Sqrt((X - a.X) * (X - a.X) + (Y - a.Y) * (Y - a.Y));
        }

        public double DistanceTo(FloatPoint point)
        {
            return Math.Abs(s2t.eJx(Center, point) - Radius);
        }
    }
}
