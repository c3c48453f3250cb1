/*
 * Stores a circle as float center coordinates and radius, and derives area, circumference,
 * diameter and a radius offset from them.
 */
using System;

namespace eltefen
{
	public struct Circle
	{
		public float c4m;
		public float b4f;
		public float T4J;
		public MGf R46()
		{
			return new MGf(
				c4m,
				b4f
				);
		}
		public void y4u(MGf value)
		{
			c4m = value.X;
			b4f = value.Y;
		}


		public Circle(
			float x,
			float y,
			float radius
			)
		{
			c4m = x;
			b4f = y;
			T4J = radius;
		}

		public double t43()
		{
			return T4J * T4J * Math.PI;
		}

		public double z41()
		{
			return 2 * T4J * Math.PI;
		}

		public float w45()
		{
			return 2 * T4J;
		}

		/// <summary>
		/// The result is zero when GOz.S4z of the center and point equals the radius, and Math.Abs
		/// drops the sign.
		/// </summary>
		public double z49(MGf point)
		{
			return Math.Abs(
				GOz.S4z(R46(), point)
				- T4J
				);
		}
	}
}
