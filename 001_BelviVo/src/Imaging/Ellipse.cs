/*
 * Describes an ellipse by its center, its size and an angle in degrees, and the RotatedRect casts
 * copy these three fields in either direction. Fit turns a symmetric 2×2 covariance matrix, passed
 * whole or as its entries a, b and c, into an ellipse whose axes follow the matrix's eigenvectors.
 * The out flag success reports whether both eigenvalues are positive, and the overloads without it
 * drop that flag.
 */
using System;

namespace Imaging
{
	/// <summary>
	/// Ellipse.
	/// </summary>
	public partial struct Ellipse
	{
		public FloatPoint Center;
		public FloatSize Size;
		public float Angle;
		public Ellipse (FloatPoint center, FloatSize size, float angle = 0f)
        {
            Bootstrap.Initialize();
            Center = center;
            Size = size;
            Angle = angle;
        }
		public static explicit operator Ellipse (RotatedRect rect)
        {
            Ellipse result;
            result.Center = rect.center;
            result.Size = rect.size;
            result.Angle = rect.angle;
            return result;
        }
		public static explicit operator RotatedRect (Ellipse ellipse)
        {
            RotatedRect result = default(RotatedRect);
            result.center = ellipse.Center;
            result.size = ellipse.Size;
            result.angle = ellipse.Angle;
            return result;
        }
		public static Ellipse Fit (double[,] covMatrix, FloatPoint center = default(FloatPoint))
        {
            if (covMatrix.GetLength(1) != 2 || covMatrix.GetLength(0) != 2)
            {
                throw new ArgumentException (StringResources.Lookup(9306));
            }
            // Only the upper triangle is read, so [1,0] is taken to equal [0,1].
            return Fit(covMatrix[0, 0], covMatrix[0, 1], covMatrix[1, 1], center);
        }
		public static Ellipse Fit (double a, double b, double c, FloatPoint center, out bool success)
        {
            double difference;
            double root;
            double major;
            double minor;
            Ellipse result;
            difference = a - c;
            root = Math.Sqrt(difference * difference + 4.0 * b * b);
            // major and minor are the eigenvalues of [[a,b],[b,c]]: a=4, b=0, c=1 gives root 3,
            // major 4 and minor 1, so Width is 8 and height is 4.
            major = (a + c + root) / 2.0;
            minor = (a + c - root) / 2.0;
            result.Center = center;
            FloatSize size = default(FloatSize);
            size.Width = (float)Math.Sqrt(major) * 4f;
            size.SetHeight((float)Math.Sqrt(minor) * 4f);
            result.Size = size;
            // When b is zero and a is below c, difference+root is 0 and Atan2(0,0) would give 0°,
            // so the major axis is set upright at 90° directly.
            double angle = (b == 0.0 && difference < 0.0) ? Math.PI / 2.0 : Math.Atan2(2.0 * b, difference + root);
            result.Angle = (float)(angle * 180.0 / Math.PI);
            success = (major > 0.0 && minor > 0.0);
            return result;
        }
		public static Ellipse Fit (double a, double b, double c, FloatPoint center = default(FloatPoint))
        {
            bool success;
            return Fit(a, b, c, center, out success);
        }
	}
}
