/*
 * Converts the variances and covariance of 2D data into an ellipse. Its axis lengths come from the
 * eigenvalues of the covariance matrix, and its angle follows the main axis. Ellipses are copied
 * to and from f2k field by field.
 */
using System;

using static System.Math;

namespace CALRIRO
{
	public struct Ellipse
	{
		public FloatPoint KJ8;

		public jJe BJS;

		public float VJL;

		public static explicit operator Ellipse(f2k source)
		{
			Ellipse result = default(Ellipse);
			result.KJ8 = source.pfx;
			result.BJS = source.Cfr;
			result.VJL = source.Hfm;
			return result;
		}

		public static explicit operator f2k(Ellipse ellipse)
		{
			return new f2k
			{
				pfx = ellipse.KJ8,
				Cfr = ellipse.BJS,
				Hfm = ellipse.VJL
			};
		}

		public static Ellipse Fit(double[,] covMatrix, FloatPoint center = default(FloatPoint))
		{
			if (covMatrix.GetLength(1) != 2 || covMatrix.GetLength(0) != 2)
			{
				throw new ArgumentException("C64833B63CC1303E2F67F45E5F933C86BCA49A5E1EC3D3830B4C62912AFCAB84BF7B287BA12C55B35218D8AC34999BD285B038EC1908F576E64DC2A5".X3N());
			}
			return Fit(covMatrix[0, 0], covMatrix[0, 1], covMatrix[1, 1], center);
		}

		public static Ellipse Fit(double varX, double covXY, double varY, FloatPoint center, out bool success)
		{
			double diff = varX - varY;
			// major and minor are the two eigenvalues. For example, varX=4, covXY=0, varY=1 gives
			// root=3, major=4, minor=1, angle 0, a Width of 8 and fLZ(4).
			double root = Sqrt(diff * diff + 4.0 * covXY * covXY);
			double major = (varX + varY + root) / 2.0;
			double minor = (varX + varY - root) / 2.0;
			double angle = (covXY == 0.0 && diff < 0.0) ? PI / 2.0 : Atan2(2.0 * covXY, diff + root);
			// A zero or negative eigenvalue clears success, and a negative minor makes Sqrt return
			// NaN. With covXY 0 and varY larger, the angle is fixed at 90 degrees.
			success = major > 0.0 && minor > 0.0;
			jJe size = default(jJe);
			size.Width = (float)Sqrt(major) * 4f;
			size.fLZ((float)Sqrt(minor) * 4f);
			return new Ellipse
			{
				KJ8 = center,
				BJS = size,
				VJL = (float)(angle * 180.0 / PI)
			};
		}

		public static Ellipse Fit(double varX, double covXY, double varY, FloatPoint center = default(FloatPoint))
		{
			bool success;
			return Fit(varX, covXY, varY, center, out success);
		}
	}
}
