/*
 * Integer counterpart of Circle, with the same derived measures and an implicit widening into
 * Circle.
 */
using System;

namespace eltefen
{
	public struct IntCircle
	{
		public int n47;

		public int t4F;

		public int D4d;



		public qOi w4p()
		{
			return new qOi(
				n47,
				t4F
				);
		}

		public void r40(qOi value)
		{
			n47 = value.X;
			t4F = value.Y;
		}



		public double M4t()
		{
			// Casting to double before multiplying avoids int overflow: with D4d = 50000 the int
			// product 2.5e9 would exceed int.MaxValue.
			return (double)D4d * D4d * Math.PI;
		}

		public double p4e()
		{
			return 2 * D4d * Math.PI;
		}

		public int a4v()
		{
			return 2 * D4d;
		}

		public double H4X(qOi point)
		{
			return Math.Abs(
				bOp.w4C(w4p(), point)
				- D4d
				);
		}


		public static implicit operator Circle(
			IntCircle circle
			)
		{
			return new Circle(
				circle.n47,
				circle.t4F,
				circle.D4d
				);
		}
	}
}
