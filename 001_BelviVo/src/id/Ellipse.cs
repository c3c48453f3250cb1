/*
 * Stores an ellipse as center tAg, size tAs and angle PAH, and converts it to and from RotatedRect
 * field by field. It can also be built from the entries of a 2x2 covariance matrix: DAV checks the
 * matrix shape and passes on to VAI, which calls mA7 and drops its validity flag.
 */
using System;
using System.Runtime.CompilerServices;

namespace id
{
	public struct Ellipse
	{
		public vfg tAg;

		public PfL tAs;

		public float PAH;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Ellipse(vfg center, PfL size, float angle = 0f)
		{
			tAg = center;
			tAs = size;
			PAH = angle;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static explicit operator Ellipse(RotatedRect value)
		{
			Ellipse result = new Ellipse
			{
				tAg = value.GAr,
				tAs = value.pAY,
				PAH = value.nAS
			};
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static explicit operator RotatedRect(Ellipse value)
		{
			RotatedRect result = new RotatedRect
			{
				GAr = value.tAg,
				pAY = value.tAs,
				nAS = value.PAH
			};
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Ellipse DAV(double[,] matrix, vfg center = default(vfg))
		{
			if (matrix.GetLength(0) != 2 || matrix.GetLength(1) != 2)
			{
				throw new ArgumentException(Kc9.XpSl(34794));
			}
			// Only [0,1] is read off the diagonal; [1,0] is not read.
			return VAI(matrix[0, 0], matrix[0, 1], matrix[1, 1], center);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Ellipse mA7(double varianceX, double covariance, double varianceY, vfg center, out bool valid)
		{
			double difference = varianceX - varianceY;
			double sum = varianceX + varianceY;
			double root = Math.Sqrt(difference * difference + 4.0 * covariance * covariance);
			// major and minor are the eigenvalues of [[varianceX, covariance], [covariance,
			// varianceY]]; inputs 4, 0, 1 give root 3, major 4 and minor 1.
			double major = (sum + root) / 2.0;
			double minor = (sum - root) / 2.0;
			// With zero covariance and varianceY larger, difference + root is 0 and Atan2 would
			// return 0, so the axis is set to 90 degrees instead.
			double angle = (covariance == 0.0 && difference < 0.0) ? Math.PI / 2.0 : Math.Atan2(2.0 * covariance, difference + root);
			// A zero or negative eigenvalue, as from a zero variance, makes the result invalid.
			valid = major > 0.0 && minor > 0.0;
			Ellipse result = default(Ellipse);
			result.tAg = center;
			PfL size = default(PfL);
			// Each axis spans four square roots of its eigenvalue, so the example gives 8 for
			// Width and 4 for EnU.
			size.Width = (float)Math.Sqrt(major) * 4f;
			size.EnU((float)Math.Sqrt(minor) * 4f);
			result.tAs = size;
			result.PAH = (float)(angle * 180.0 / Math.PI);
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Ellipse VAI(double varianceX, double covariance, double varianceY, vfg center = default(vfg))
		{
			bool valid;
			return mA7(varianceX, covariance, varianceY, center, out valid);
		}
	}
}
