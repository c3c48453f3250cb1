using System;
using System.Runtime.CompilerServices;

namespace cq
{
    /// <summary>
    /// Public entry point for rescaling pixel arrays by powers of a base.
    /// </summary>
    public static class cND
    {
        #region Image Rescaler
        /// <summary>
        /// Rescales pixel data by a power of the given base.
        /// </summary>
        /// <param name="image">The pixel data to rescale.</param>
        /// <param name="factor">The exponent of the scale; 0 returns the data unchanged.</param>
        /// <param name="baseValue">The base of the scale.</param>
        /// <returns>The rescaled pixel data.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TColor[,] CGT<TColor>(this object image, int factor = 1, int baseValue = 2) where TColor : struct, BUe
        {
            // Factor 0 returns the same array object, not a copy, so changes to the result affect
            // the input.
            if (factor == 0) return (TColor[,])image;

            // The scale is base to the power of minus factor. Factor 1 with base 2 halves each
            // side, for example 640 by 480 becomes 320 by 240. Factor -1 doubles each side.
            double scale = SG8(factor, baseValue);
            QGw resPt = default(QGw);
            // The cast truncates, so odd sizes round down. For example, width 5 at 0.5 becomes 2.
            resPt.Width = (int)(BBD.Width<TColor>(image) * scale);
            resPt.A1f((int)(BBD.cF3<TColor>(image) * scale));
            return INK.SGm<TColor>(image, resPt);
        }


        /// <summary>
        /// Returns the scale for a factor: the reciprocal of the base raised to the factor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double SG8(int factor, float baseValue = 2f)
        {
            // Factor 0 yields 1, and negative factors yield values above 1, which enlarge the
            // image.
            double subFactor;
            subFactor = Math.Pow(baseValue, factor);
            subFactor = 1 / subFactor;
            return subFactor;
        }
        #endregion
    }
}
