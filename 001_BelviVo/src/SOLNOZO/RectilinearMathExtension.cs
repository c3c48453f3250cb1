using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLNOZO
{
    /// <summary>
    /// Algebraic and geometric operations with <see cref="SOLNOZO.PixelRect"/> pixel rectangles for UI purposes.
    /// </summary>
    public static class RectilinearMathExtension
    {
        /// <summary>
        /// Overlap ratio of two <see cref="SOLNOZO.PixelRect"/>'s, calculated on their <see cref="SOLNOZO.QMT"/> form.
        /// </summary>
        /// <param name="a">First rectangle.</param>
        /// <param name="b">Second rectangle.</param>
        /// <returns>Area of the intersection divided by the smaller of both areas.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static float OverlapRatio(this PixelRect a, PixelRect b)
            => GetOverlapRatio(ToRectF(a), ToRectF(b));


        /// <summary>
        /// Inflates a <see cref="SOLNOZO.PixelRect"/>.
        /// </summary>
        /// <param name="a">Source <see cref="SOLNOZO.PixelRect"/> to inflate.</param>
        /// <param name="xAddAmount">Amount to add on the left and on the right.</param>
        /// <param name="yAddAmount">Amount to add on the top and on the bottom.</param>
        /// <param name="bounds">Size the result is limited to, unless empty.</param>
        /// <returns>Inflated <see cref="SOLNOZO.PixelRect"/>.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static PixelRect Inflate(this PixelRect a, int xAddAmount, int yAddAmount, UMB bounds = default)
        {
            // The fresh instance is replaced by default at once, so every field not set below
            // starts at its default value.
            var result = new PixelRect();
            result = default;
            // The origin moves back by the add amount and the width grows by twice that, so the
            // center stays put. For example, X 10, Width 20 and add 5 give X 5, Width 30. Negative
            // amounts shrink the rectangle instead.
            result.X = a.X - xAddAmount;
            result.Y = a.Y - yAddAmount;
            result.Width = a.Width + (2 * xAddAmount);
            result.bwE(a.GetHeight() + (2 * yAddAmount));

            // When bounds passes iGF, the result is left unlimited. Otherwise it goes through fwO
            // with a rectangle anchored at the default point and sized to bounds.
            if (!bounds.iGF())
                result.fwO(new PixelRect(default(IntPoint), bounds));

            return result;
        }

        /// <summary>
        /// Zooms a <see cref="SOLNOZO.PixelRect"/>'s dimensions relative the rectangle's center.
        /// </summary>
        /// <param name="a"><see cref="SOLNOZO.PixelRect"/> to zoom.</param>
        /// <param name="widthAddAmount">Additive factor. 0+ will increase width.</param>
        /// <param name="heightAddAmount">Additive factor. 0+ will increase height.</param>
        /// <param name="bounds">Size the result is limited to, unless empty.</param>
        /// <returns>Zoomed <see cref="SOLNOZO.PixelRect"/>.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static PixelRect Zoom(this PixelRect a, double widthAddAmount, double heightAddAmount, UMB bounds = default)
        {
            var result = new PixelRect();
            result = default;
            // Half of the added fraction goes on each side, so the center stays put. For example,
            // X 100, Width 40 and 0.5 give X 90, Width 60. The int casts truncate toward zero, so
            // fractional results lose up to a pixel and negative positions round toward zero.
            result.X = (int)(a.X - (a.Width * widthAddAmount / 2));
            result.Y = (int)(a.Y - (a.GetHeight() * heightAddAmount / 2));
            result.Width = (int)(a.Width + (a.Width * widthAddAmount));
            result.bwE((int)(a.GetHeight() + (a.GetHeight() * heightAddAmount)));

            if (!bounds.iGF())
                result.fwO(new PixelRect(default(IntPoint), bounds));

            return result;
        }

        /// <summary>
        /// Calculate <see cref="SOLNOZO.PixelRect"/> area.
        /// </summary>
        /// <param name="a"><see cref="SOLNOZO.PixelRect"/> from which area is calculated.</param>
        /// <returns><see cref="SOLNOZO.PixelRect"/> area.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int Area(this PixelRect a) => a.Width * a.GetHeight();

        /// <summary>
        /// Calculates the center of <see cref="SOLNOZO.PixelRect"/>'s x and y axis.
        /// </summary>
        /// <param name="rect">Source <see cref="SOLNOZO.PixelRect"/>.</param>
        /// <returns>Center of the rectangle.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IntPoint Center(this PixelRect rect)
            => new IntPoint(rect.X + (rect.Width / 2), rect.Y + (rect.GetHeight() / 2));

        /// <summary>
        /// Gets the vertices of a <see cref="SOLNOZO.PixelRect"/>.
        /// </summary>
        /// <param name="rect">Source <see cref="SOLNOZO.PixelRect"/> from which vertices are obtained.</param>
        /// <returns><see cref="SOLNOZO.PixelRect"/> vertices in (TL, TR, BR, BL) order.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IntPoint[] GetVertices(this PixelRect rect)
            => new IntPoint[]
            {
            new IntPoint(rect.X, rect.Y), //TL
			new IntPoint(rect.iwZ(), rect.Y), //TR
			new IntPoint(rect.iwZ(), rect.rwr()), //BR
			new IntPoint(rect.X, rect.rwr()), //BL
			};

        /// <summary>
        /// Tests if a <see cref="SOLNOZO.PixelRect"/> only "exists" along a single axis.
        /// </summary>
        /// <param name="a"><see cref="SOLNOZO.PixelRect"/> to test.</param>
        /// <returns>True if <see cref="SOLNOZO.PixelRect"/> has either 0 width or 0 height.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsFlat(this PixelRect a)
            => a.Width == 0 || a.GetHeight() == 0;

        /// <summary>
        /// Fits a <see cref="SOLNOZO.PixelRect"/> to a reference <see cref="SOLNOZO.PixelRect"/>.
        /// </summary>
        /// <param name="rect"><see cref="SOLNOZO.PixelRect"/> to fit.</param>
        /// <param name="refRect"><see cref="SOLNOZO.PixelRect"/> to fit to.</param>
        /// <param name="uniformToLargest">Trims the fitted result back to the aspect of <paramref name="rect"/>.</param>
        /// <returns>Fitted <see cref="SOLNOZO.PixelRect"/>.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static PixelRect FitAspect(this PixelRect rect, PixelRect refRect, bool uniformToLargest = false)
        {
            PixelRect result = rect;
            float scale;
            float scaledDeltaY;
            float scaledDeltaX;

            result.fwO(refRect);
            if (!uniformToLargest)
            {
                // Without uniformToLargest, the result is exactly what fwO made from rect and
                // refRect, with no aspect trimming.
                return result;
            }

            // This is the source aspect before fitting. The float division does not throw on a
            // zero divisor; it yields infinity or NaN, which then flows into the deltas below.
            scale = (float)rect.Width / rect.GetHeight();
            // A positive delta means the fitted result is wider than the source aspect allows, so
            // only the width is trimmed. Otherwise the other dimension is trimmed. For example,
            // with source aspect 2 and a fitted 300 by 100, the delta is 300 - 200 = 100 and the
            // width becomes 200.
            scaledDeltaX = result.Width - (result.GetHeight() * scale);
            if (scaledDeltaX > 0)
            {
                result.Width -= (int)Math.Round(scaledDeltaX);
            }
            else
            {
                // Here the result is narrower than the aspect, so the excess is taken off the
                // second dimension. For example, aspect 2 and a fitted 100 by 80 give 80 - 50 =
                // 30, leaving 100 by 50.
                scaledDeltaY = result.GetHeight() - (result.Width * (1 / scale));
                result.bwE(result.GetHeight() - (int)Math.Round(scaledDeltaY));
            }

            return result;
        }

        /// <summary>
        /// Fits a <see cref="SOLNOZO.PixelRect"/> to a max size placed at the origin.
        /// </summary>
        /// <param name="rect"><see cref="SOLNOZO.PixelRect"/> to resize.</param>
        /// <param name="maxSize">Max size to fit <paramref name="rect"/> to.</param>
        /// <param name="uniformToLargest">Trims the fitted result back to the aspect of <paramref name="rect"/>.</param>
        /// <returns>Fitted <see cref="SOLNOZO.PixelRect"/>.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static PixelRect FitToSize(this PixelRect rect, UMB maxSize, bool uniformToLargest = false)
            => FitAspect(rect, new PixelRect(0, 0, maxSize.Width, maxSize.iG5()), uniformToLargest);

        /// <summary>
        /// Moves a <see cref="SOLNOZO.PixelRect"/> if a portion of it exceeds a window size.
        /// Visually pans on overlapping boundary, equal to its boundary exceeded.
        /// </summary>
        /// <param name="rect"><see cref="SOLNOZO.PixelRect"/> to move.</param>
        /// <param name="maxSize">Size to check boundary violation against.</param>
        /// <param name="newRect">Moved <see cref="SOLNOZO.PixelRect"/>.</param>
        /// <returns>True if <paramref name="newRect"/> lies entirely within <paramref name="maxSize"/>.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool MoveInside(this PixelRect rect, UMB maxSize, out PixelRect newRect)
        {
            int xOffset;
            int yOffset;
            int width;
            int height;
            newRect = rect;
            // Negative origins are pushed to zero first and the far edges are handled after. A
            // rectangle larger than maxSize therefore ends up shifted left or up past zero, and
            // the checks below return false.
            if (newRect.X < 0)
            {
                xOffset = -newRect.X;
                newRect.X += xOffset;
            }

            if (newRect.Y < 0)
            {
                yOffset = -newRect.Y;
                newRect.Y += yOffset;
            }

            // Width is negative here, so adding it moves the rectangle back by exactly its
            // overshoot. For example, a maxSize width of 800 and a right edge of 850 move X by
            // -50.
            if (newRect.iwZ() > maxSize.Width)
            {
                width = maxSize.Width - newRect.iwZ();
                newRect.X += width;
            }

            if (newRect.rwr() > maxSize.iG5())
            {
                height = maxSize.iG5() - newRect.rwr();
                newRect.Y += height;
            }

            // This second pass reports whether both shifts together left the rectangle inside.
            // newRect holds the shifted rectangle even when false is returned.
            if (newRect.X < 0)
            {
                return false;
            }

            if (newRect.Y < 0)
            {
                return false;
            }

            if (newRect.iwZ() > maxSize.Width)
            {
                return false;
            }

            if (newRect.rwr() > maxSize.iG5())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the min and max result of a set of <see cref="SOLNOZO.PixelRect"/>'s.  includes x, width, y, height.
        /// </summary>
        /// <param name="list">Sequence of <see cref="SOLNOZO.PixelRect"/>'s.</param>
        /// <returns>Min and max result of <see cref="SOLNOZO.PixelRect"/>'s.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static PixelRect GetBounds(this IEnumerable<PixelRect> list)
        {
            // The seeds are Int16 limits, not Int32 limits. Coordinates beyond that range are not
            // captured correctly, and an empty sequence returns a rectangle built straight from
            // the seeds.
            int xMin = Int16.MaxValue;
            int yMin = Int16.MaxValue;
            int widthMax = Int16.MinValue;
            int heightMax = Int16.MinValue;

            foreach (PixelRect r in list)
            {
                if (r.hw9() < xMin) xMin = r.hw9();

                if (r.Qwx() < yMin) yMin = r.Qwx();

                if (r.iwZ() > widthMax) widthMax = r.iwZ();

                if (r.rwr() > heightMax) heightMax = r.rwr();
            }

            return PixelRect.rwQ(xMin, yMin, widthMax, heightMax);
        }

        /// <summary>
        /// This uses the explicit conversion between the two rectangle types, so the overlap ratio
        /// below is computed in float.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static QMT ToRectF(PixelRect a) => (QMT)a;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static float GetOverlapRatio(QMT a, QMT b) => RectilinearFloatMathExtension.OverlapRatio(a, b);
    }
}
