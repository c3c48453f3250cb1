using System;
using System.Drawing;
using System.Runtime.InteropServices;

using Wj;

namespace Galtevio
{
    /// <summary>
    /// Posição com elipse de incerteza
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Position
    {
        /// <summary>
        /// The layout is sequential, so the order pos, Size, Direction is the memory order and must
        /// not be rearranged.
        /// </summary>
        public uiV pos;       // centro da posição
        public Siy Size;     // eixos da elipse de incerteza
        public float Direction;   // orientação da elipse em graus

        public Position(uiV pos, Siy size, float direction = 0)
        {
            this.pos = pos;
            this.Size = size;
            this.Direction = direction;
        }

        public static explicit operator Position(Civ param)
        {
            Position tmp = new Position();
            tmp.pos = param.Idu;
            tmp.Size = param.wde;
            tmp.Direction = param.Fd8;
            return tmp;
        }
        public static explicit operator Civ(Position param)
        {
            Civ tmp = new Civ();
            tmp.Idu = param.pos;
            tmp.wde = param.Size;
            tmp.Fd8 = param.Direction;
            return tmp;
        }

        /// <summary>
        /// Cria uma posição a partir de uma matriz de covariância 2x2.
        /// </summary>
        static public Position FromCovarianceMatrix(double[,] covariance, uiV center = default(uiV))
        {
            // Only a 2x2 array is accepted; the off-diagonal element used is [0,1], and [1,0] is
            // never read, so an asymmetric matrix is not detected.
            if (covariance.GetLength(0) != 2 || covariance.GetLength(1) != 2)
                throw new ArgumentException("controlPoints must have exactly 2 columns (for lat, lon)");

            return FromCovariance(covariance[0, 0], covariance[0, 1], covariance[1, 1], center);
        }

        /// <summary>
        /// This overload discards the validity flag, so a degenerate or non-positive covariance
        /// still yields a Position without any signal.
        /// </summary>
        static public Position FromCovariance(double varianceX, double covarianceXY, double varianceY, uiV center = default(uiV))
        {
            bool valid;
            return FromCovariance(varianceX, covarianceXY, varianceY, center, out valid);
        }

        /// <summary>
        /// Cria uma posição a partir dos elementos de uma matriz de covariância 2x2.
        /// valid indica se ambos os valores próprios são positivos.
        /// </summary>
        static public Position FromCovariance(double varianceX, double covarianceXY, double varianceY, uiV center, out bool valid)
        {
            // These are the closed-form eigenvalues of a symmetric 2x2 matrix. For example,
            // varX=4, cov=0, varY=1 gives root=3 and eigenvalues 4 and 1.
            double diff = varianceX - varianceY;
            double sum = varianceX + varianceY;
            double root = Math.Sqrt(diff * diff + 4d * covarianceXY * covarianceXY);
            double largerEigenvalue = (sum + root) / 2d;
            double smallerEigenvalue = (sum - root) / 2d;

            // The angle of the major axis comes from the eigenvector of the larger eigenvalue,
            // giving a value in radians in (-pi, pi].
            double rotation = (covarianceXY == 0d && diff < 0d) ? Math.PI / 2d : Math.Atan2(2d * covarianceXY, diff + root);

            // A negative eigenvalue makes Math.Sqrt return NaN below, so callers should check this
            // flag before using Size.
            valid = largerEigenvalue > 0d && smallerEigenvalue > 0d;

            Position result = new Position();
            result.pos = center;
            Siy size = default(Siy);
            // Each axis is 4 times the standard deviation, i.e. a diameter of 2 sigma on each
            // side. For eigenvalues 4 and 1 this gives 8 and 4.
            size.Width = (float)Math.Sqrt(largerEigenvalue) * 4f;
            size.Umm((float)Math.Sqrt(smallerEigenvalue) * 4f);
            result.Size = size;
            result.Direction = (float)(rotation * 180 / Math.PI);

            return result;
        }
    }
}
