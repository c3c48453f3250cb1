/*
 * Holds a circle as float center coordinates and a radius, from which area, circumference and
 * diameter are worked out on each call. Both constructors call Bootstrap.Initialize before setting
 * fields, and the three-point one finds the circle passing through all three points.
 */
using System;

namespace Imaging
{
	/// <summary>
	/// A circle given by its center and radius.
	/// </summary>
	public struct Circle
	{
		public float CenterX;
		public float CenterY;
		public float Radius;
		public FloatPoint GetCenter ()
		{
			return new FloatPoint (this.CenterX, this.CenterY);
		}
		public void SetCenter (FloatPoint center)
		{
			this.CenterX = center.X;
			this.CenterY = center.Y;
		}
		public double GetArea ()
		{
			return this.Radius * this.Radius * Math.PI;
		}
		public double GetCircumference ()
		{
			return 2.0 * (double)this.Radius * Math.PI;
		}
		public float GetDiameter ()
		{
			return 2.0f * this.Radius;
		}
		public Circle (float centerX, float centerY, float radius)
		{
			Bootstrap.Initialize();
			this.CenterX = centerX;
			this.CenterY = centerY;
			this.Radius = radius;
		}
		public Circle (FloatPoint a, FloatPoint b, FloatPoint c)
		{
			double slopeAB, slopeBC, centerX, centerY;
			Bootstrap.Initialize();
			slopeAB = (b.Y - a.Y) / (b.X - a.X);
			slopeBC = (c.Y - b.Y) / (c.X - b.X);
			// The center is where the perpendicular bisectors of chords AB and BC cross. For
			// a=(0,0), b=(1,1), c=(2,0): slopeAB=1, slopeBC=−1, centerX=(0−1−3)/(−4)=1, then
			// centerY=0 and Radius=1.
			centerX = (slopeAB * slopeBC * (double)(a.Y - c.Y) + slopeBC * (double)(a.X + b.X) - slopeAB * (double)(b.X + c.X)) / (2.0 * (slopeBC - slopeAB));
			// A zero slopeAB would make −1/slopeAB infinite, so the bisector of BC gives centerY
			// instead.
			if (slopeAB != 0.0)
			{
				centerY = -1.0 / slopeAB * (centerX - (a.X + b.X) / 2.0) + (a.Y + b.Y) / 2.0;
			}
			else
			{
				centerY = -1.0 / slopeBC * (centerX - (b.X + c.X) / 2.0) + (b.Y + c.Y) / 2.0;
			}
			this.CenterX = (float)centerX;
			this.CenterY = (float)centerY;
			this.Radius = (float)Math.Sqrt ((this.CenterX - a.X) * (this.CenterX - a.X) + (this.CenterY - a.Y) * (this.CenterY - a.Y));
		}
		/// <summary>
		/// The distance of the point given to the circumference.
		/// </summary>
		/// <param name="point">Point.</param>
		public double DistanceToCircumference (FloatPoint point)
		{
			// Abs treats inside and outside alike: with Radius 2, a point 5 from the center gives
			// 3 and a point 1 from it gives 1.
			return Math.Abs (PointMath.DistanceTo (this.GetCenter (), point) - this.Radius);
		}
	}
}
