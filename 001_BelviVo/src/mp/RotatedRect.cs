/*
 * Holds a center, a FloatSize and an angle in degrees. It converts both ways with rfe field by
 * field and can be fitted from the entries of a symmetric 2x2 covariance matrix through its
 * eigenvalues.
 */
using System;
using LanraVia;

namespace mp
{
    public struct RotatedRect
    {
        public PointF Center;
        public FloatSize Size;
        public float Angle;

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates", Justification = "<Pending>")]
        public static explicit operator RotatedRect(rfe d)
        {
            return new RotatedRect
            {
                Size = d.Hvp,
                Angle = d.yvk,
                Center = d.Svx
            };
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates", Justification = "<Pending>")]
        public static explicit operator rfe(RotatedRect d)
        {
            return new rfe
            {
                Hvp = d.Size,
                yvk = d.Angle,
                Svx = d.Center
            };
        }


        public static RotatedRect Fit(double[,] covMatrix, PointF center = default(PointF))
        {
            // Only [0,0], [0,1] and [1,1] are read; [1,0] is ignored.
            if (covMatrix.GetLength(0) != 2 || covMatrix.GetLength(1) != 2)
            {
                throw new ArgumentException(B6X.rmQz(41594));
            }
            return Fit(covMatrix[0, 0], covMatrix[0, 1], covMatrix[1, 1], center);
        }

        public static RotatedRect Fit(double a, double b, double c, PointF center, out bool success)
        {
            // The eigenvalues are (a + c ± sqrt((a - c)² + 4b²)) / 2. For a=4, b=0, c=1 they are 4
            // and 1, the angle is 0, and the sizes are 8 and 4, four times each square root.
            var l1 = a + c;
            var diff = a - c;
            var sqrt = Math.Sqrt(diff * diff + 4 * b * b);
            var l1_ = (l1 + sqrt) / 2;
            var l2 = (l1 - sqrt) / 2;
            // With b = 0 and c > a both Atan2 arguments are 0, which would give 0, so the angle is
            // set to vertical directly. Otherwise diff + sqrt is never negative, and the angle
            // stays within ±90°.
            var angle = (b == 0 && diff < 0) ? Math.PI / 2 : Math.Atan2(2 * b, diff + sqrt);
            var size = new FloatSize();
            size.Width = (float)Math.Sqrt(l1_) * 4;
            size.cjT((float)Math.Sqrt(l2) * 4);
            var be = new RotatedRect
            {
                Center = center,
                Size = size,
                Angle = (float)(angle * 180 / Math.PI)
            };
            // A non-positive l2 still returns a rectangle, whose cjT value is NaN when l2 is
            // negative; success reports this case.
            success = l1_ > 0 && l2 > 0;
            return be;
        }

        public static RotatedRect Fit(double a, double b, double c, PointF center = default(PointF))
        {
            bool dummy;
            return Fit(a, b, c, center, out dummy);
        }

    }

}
