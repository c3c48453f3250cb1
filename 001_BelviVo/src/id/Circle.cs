/*
 * Stores a circle as center mAa, YAw and radius oAB, and derives its area, circumference and
 * diameter from the radius. The center can be read or replaced as a vfg. A second constructor fits
 * the circle through three points. jAN returns how far sfx.mxl of the center and a point lies from
 * the radius.
 */
using System;
using System.Runtime.CompilerServices;

namespace id
{
	public struct Circle
	{
		public float mAa;

		public float YAw;

		public float oAB;

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public vfg HA9()
		{
			return new vfg(mAa, YAw);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public void PAR(vfg a)
		{
			mAa = a.X;
			YAw = a.Y;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Circle(float a, float b, float c)
		{
			mAa = a;
			YAw = b;
			oAB = c;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public double eAy()
		{
			return oAB * oAB * Math.PI;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public double sAX()
		{
			return 2f * oAB * Math.PI;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public float LAO()
		{
			return 2f * oAB;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Circle(vfg a, vfg b, vfg c)
		{
			double slopeA = (b.Y - a.Y) / (b.X - a.X);
			double slopeB = (c.Y - b.Y) / (c.X - b.X);
			// Intersects the perpendicular bisectors of a-b and b-c; for (0,0), (2,0), (1,1)
			// slopes 0 and -1 give centerX (0 - 2 - 0) / (2 * -1) = 1.
			double centerX = (slopeA * slopeB * (a.Y - c.Y) + slopeB * (a.X + b.X) - slopeA * (b.X + c.X)) / (2.0 * (slopeB - slopeA));
			mAa = (float)centerX;
			// Uses the bisector of a-b, or of b-c when slopeA is zero. Points (0,0), (2,0), (1,1) give
			// slopeA 0 here.
			double centerY = slopeA != 0.0
				? -1.0 / slopeA * (centerX - (a.X + b.X) / 2.0) + (a.Y + b.Y) / 2.0
				: -1.0 / slopeB * (centerX - (b.X + c.X) / 2.0) + (b.Y + c.Y) / 2.0;
			YAw = (float)centerY;
			// The radius is the distance from the center to a; the example gives center (1, 0) and
			// radius 1.
			oAB = (float)Math.Sqrt((mAa - a.X) * (mAa - a.X) + (YAw - a.Y) * (YAw - a.Y));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public double jAN(vfg point)
		{
			return Math.Abs(sfx.mxl(HA9(), point) - oAB);
		}
	}
}
