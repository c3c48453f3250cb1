using System;
using System.Runtime.CompilerServices;

namespace cq
{
    /// <summary>A general ellipse</summary>
    public struct Ellipse2D
    {
        /// <summary>Ellipse center</summary>
        public MGf Center;
        /// <summary>Size of the axes</summary>
        public HGE Size;
        /// <summary>Orientation angle (in degrees)</summary>
        public float Angle;

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="center">center</param>
        /// <param name="sizes">axes size</param>
        /// <param name="angle">angle</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Ellipse2D(MGf center, HGE sizes, float angle = 0f)
        {
            vCe.mmEtMz();
            Center = center;
            Size = sizes;
            Angle = angle;
        }

        /// <summary>Converter from <see cref="RotatedRect"/></summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static explicit operator Ellipse2D(RotatedRect other)
        {
            Ellipse2D result = default(Ellipse2D);
            result.Center = other.nuz;
            result.Size = other.h4E;
            result.Angle = other.d4D;
            return result;
        }

        /// <summary>Converter to <see cref="RotatedRect"/></summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static explicit operator RotatedRect(Ellipse2D other)
        {
            RotatedRect result = default(RotatedRect);
            result.nuz = other.Center;
            result.h4E = other.Size;
            result.d4D = other.Angle;
            return result;
        }

        /// <summary>
        ///     Computes ellipse approximation 
        /// </summary>
        /// <param name="covMatrix">covariance matrix</param>
        /// <param name="center">point center</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Ellipse2D Fit(double[,] covMatrix, MGf center = default(MGf))
        {
            // Only a 2x2 matrix is accepted; a null array throws NullReferenceException before
            // this check.
            if (covMatrix.GetLength(0) != 2 || covMatrix.GetLength(1) != 2)
            {
                // ReSharper disable once NotResolvedInText
                throw new ArgumentException("covMatrix dimensions should be 2x2");
            }

            // Reads only [0,1], so the matrix is treated as symmetric and [1,0] is ignored.
            return Fit(covMatrix[0, 0], covMatrix[0, 1], covMatrix[1, 1], center);
        }

        /// <summary>
        ///     Computation of ellipse from gramian matrix of point set
        /// </summary>
        /// <param name="mu20">covariance XX</param>
        /// <param name="mu11">covariance XY</param>
        /// <param name="mu02">covariance YY</param>
        /// <param name="success">true if OK</param>
        /// <param name="center">ellipse center</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Ellipse2D Fit(double mu20, double mu11, double mu02, MGf center, out bool success)
        {
            double diff = mu20 - mu02;
            double sum = mu20 + mu02;

            // The root of the eigenvalue discriminant, never negative, so half1 >= half2 always
            // holds.
            double sqrtDiff = Math.Sqrt(diff * diff + 4d * mu11 * mu11);
            // half1 and half2 are the eigenvalues of the covariance matrix. For mu20=4, mu11=0,
            // mu02=1: diff=3, sqrtDiff=3, half1=4, half2=1.
            double half1 = (sum + sqrtDiff) / 2d;
            double half2 = (sum - sqrtDiff) / 2d;

            // Direction of the major eigenvector in radians. When diff+sqrtDiff and mu11 are both
            // zero (equal variances, no covariance) Atan2 returns 0.
            double angle = (mu11 == 0d && diff < 0d) ? Math.PI / 2d : Math.Atan2(2d * mu11, diff + sqrtDiff);

            // A singular or non-positive matrix still yields an ellipse; callers must check
            // success, because Sqrt of a negative gives NaN sizes.
            success = half1 > 0d && half2 > 0d;

            Ellipse2D result = new Ellipse2D();
            result.Center = center;

            HGE htSize = default(HGE);
            // Each axis is 4 times the square root of its eigenvalue; the example above gives 8 by
            // 4.
            htSize.Width = (float)Math.Sqrt(half1) * 4f;
            htSize.f1a((float)Math.Sqrt(half2) * 4f);
            result.Size = htSize;

            // Converted to degrees to match the Angle field; the range is -180 to 180.
            result.Angle = (float)(angle * 180d / Math.PI);
            return result;
        }

        /// <summary>
        ///     Computation of ellipse from gramian matrix of point set
        /// </summary>
        /// <param name="mu20">covariance XX</param>
        /// <param name="mu11">covariance XY</param>
        /// <param name="mu02">covariance YY</param>
        /// <param name="center">ellipse center</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Ellipse2D Fit(double mu20, double mu11, double mu02, MGf center = default(MGf))
        {
            bool success;

            // The success flag is discarded, so degenerate input can return NaN sizes without any
            // signal.
            return Fit(mu20, mu11, mu02, center, out success);
        }
    }
}
