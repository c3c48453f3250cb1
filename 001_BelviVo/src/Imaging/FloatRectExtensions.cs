/*
 * Float rectangle helpers that clamp a rectangle into a viewport, measure overlap, area, center
 * and corners, scale about the origin or grow around the center, and reshape a rectangle to a
 * target aspect ratio, plus an integer bounding-box merge. Every public method takes the rectangle
 * by value and returns a new value, so callers' rectangles are never changed. Small internal
 * wrappers at the end route the intersection, power, area and absolute-value work used by the
 * public methods.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Imaging
{
    public static class FloatRectExtensions
    {
        /// <summary>
        /// Shifts a rectangle so that it lies within the viewport size
        /// </summary>
        /// <param name="rect">The rectangle to shift</param>
        /// <param name="viewport">The viewport size constraints</param>
        /// <param name="shifted">The rectangle after shifting</param>
        /// <returns>True if the shifted rectangle fits within the viewport</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TryClipFloat(this FloatRect rect, FloatSize viewport, out FloatRect shifted)
        {
            // Moves the rectangle right or down first so its left and top edges are not negative.
            float adjustX = rect.X >= 0f ? 0f : -rect.X;
            float adjustY = rect.Y < 0f ? -rect.Y : 0f;
            rect.X += adjustX;
            rect.Y += adjustY;
            // Then moves it left or up if the far edge passes the viewport. For X=-10, width 120
            // and viewport width 100, the first step gives X=0 and this step gives X=-20, which
            // fails the check below.
            float xAdjustment = rect.Right() > viewport.Width ? viewport.Width - rect.Right() : 0f;
            float yAdjustment = rect.Bottom() <= viewport.GetHeight() ? 0f : viewport.GetHeight() - rect.Bottom();
            rect.X += xAdjustment;
            rect.Y += yAdjustment;
            // The out value is set before any check, so callers get the shifted rectangle even
            // when the method returns false.
            shifted = rect;
            if (rect.X < 0f || rect.Y < 0f)
            {
                return false;
            }

            if (!(rect.Right() <= viewport.Width))
            {
                return false;
            }

            // Touching the viewport edge exactly still counts as fitting.
            return !(rect.Bottom() > viewport.GetHeight());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float OverlapRatioF(this FloatRect a, FloatRect b)
        {
            // The ratio divides the overlap by the smaller of the two areas, so a small rectangle
            // fully inside a large one gives 1.
            float areaA = a.Width * a.GetHeight();
            float areaB = b.Width * b.GetHeight();
            FloatRect overlap = IntersectOf(a, b);
            float overlapArea = overlap.Width * overlap.GetHeight();
            float smallerArea = Math.Min(areaA, areaB);
            // Float division does not throw. If the smaller area is zero, the result is NaN or
            // infinity rather than an exception.
            return overlapArea / smallerArea;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float FloatArea(this FloatRect rect)
        {
            return rect.Width * rect.GetHeight();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FloatPoint FloatCenter(this FloatRect rect)
        {
            // Center of the rectangle, using half the width and half the height.
            return new FloatPoint(rect.X + rect.Width / 2f, rect.Y + rect.GetHeight() / 2f);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FloatPoint[] FloatCorners(this FloatRect rect)
        {
            // Corners start at (X, Y) and go through the right edge, then the bottom edge, before
            // returning to X.
            return new FloatPoint[]
            {
                new FloatPoint(rect.X, rect.Y),
                new FloatPoint(rect.Right(), rect.Y),
                new FloatPoint(rect.Right(), rect.Bottom()),
                new FloatPoint(rect.X, rect.Bottom())
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool FloatIsEmpty(this FloatRect rect)
        {
            // Only an exact zero counts as empty. A negative width or height is not reported as
            // empty.
            if (rect.Width == 0f)
            {
                return true;
            }

            return rect.GetHeight() == 0f;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FloatRect ScaleByPower(this FloatRect rect, int exponent = 1, float factor = 2f)
        {
            // The default exponent 1 with factor 2 doubles every field, and exponent 2 multiplies
            // by 4. Position is scaled too, so the rectangle scales about the origin rather than
            // its center.
            float scale = (float)PowerOf(factor, exponent);
            FloatRect result = default(FloatRect);
            result.X = rect.X * scale;
            result.Y = rect.Y * scale;
            result.Width = rect.Width * scale;
            result.SetHeight(rect.GetHeight() * scale);
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FloatRect ShrinkByPower(this FloatRect rect, int exponent = 1, float factor = 2f)
        {
            // Uses the reciprocal of factor^exponent, so the defaults halve every field and
            // exponent 0 leaves the rectangle unchanged.
            float scale = 1f / (float)Math.Pow((double)factor, (double)exponent);
            FloatRect result = default(FloatRect);
            result.X = rect.X * scale;
            result.Y = rect.Y * scale;
            result.Width = rect.Width * scale;
            result.SetHeight(rect.GetHeight() * scale);
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FloatRect GrowFromCenter(this FloatRect rect, double boundaryX, double boundaryY, FloatSize safetyZone = default(FloatSize))
        {
            FloatRect result = default(FloatRect);
            // The boundaries are fractions of the size, split between both sides. Width 100 with
            // boundaryX 0.2 moves X left by 10 and gives width 120.
            result.X = (float)(rect.X - rect.Width * boundaryX / 2d);
            result.Y = (float)(rect.Y - rect.GetHeight() * boundaryY / 2d);
            result.Width = (float)(rect.Width + rect.Width * boundaryX);
            result.SetHeight((float)(rect.GetHeight() + rect.GetHeight() * boundaryY));
            // A zero-size safety zone means no clipping. Otherwise the result is passed to
            // IntersectWith with a rectangle at the origin of that size.
            if (!safetyZone.IsZeroSize())
            {
                result.IntersectWith(new FloatRect(default(FloatPoint), safetyZone));
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FloatRect Scale(this FloatRect rect, float scaleFactor)
        {
            FloatRect result = default(FloatRect);
            // Multiplies position as well as size, so the rectangle scales about the origin.
            result.X = rect.X * scaleFactor;
            result.Y = rect.Y * scaleFactor;
            result.Width = rect.Width * scaleFactor;
            result.SetHeight(rect.GetHeight() * scaleFactor);
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FloatRect FitToSizeF(this FloatRect rect, FloatSize size, bool center = true)
        {
            // The target ratio is the size's width divided by its height.
            return FitAspect(rect, size.Width / size.GetHeight(), center);
        }

        /// <summary>
        /// Resizes the rectangle to the given aspect ratio, changing whichever side needs the smaller relative change
        /// </summary>
        /// <param name="rect">The rectangle to resize</param>
        /// <param name="ratio">The aspect ratio (width / height) to reach</param>
        /// <param name="center">Whether to center the resized rectangle on the original one</param>
        /// <returns>The resized rectangle</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FloatRect FitAspect(this FloatRect rect, float ratio, bool center = true)
        {
            float aspectRatio = ratio;
            float newWidth = rect.GetHeight() * aspectRatio;
            float newHeight = rect.Width * (1f / aspectRatio);
            // Both changes simplify to the old side divided by the new side, minus 1. The side
            // whose change is smaller in absolute value gets adjusted.
            float widthChange = AreaOf(rect) / (newWidth * rect.GetHeight()) - 1f;
            float heightChange = AreaOf(rect) / (newHeight * rect.Width);
            heightChange--;
            // On a tie, the height branch below is taken. For example, 100x50 with ratio 1 gives
            // widthChange 1 and heightChange -0.5, so the height becomes 100 and Y moves up by 25.
            if (!(AbsoluteValue(widthChange) >= Math.Abs(heightChange)))
            {
                float xAdjustment = 0f;
                if (center)
                {
                    xAdjustment = -(newWidth - rect.Width) / 2f;
                }

                return new FloatRect(rect.X + xAdjustment, rect.Y, newWidth, rect.GetHeight());
            }

            float yAdjustment = 0f;
            if (center)
            {
                yAdjustment = -(newHeight - rect.GetHeight()) / 2f;
            }

            return new FloatRect(rect.X, rect.Y + yAdjustment, rect.Width, newHeight);
        }

        /// <summary>
        /// Merges a collection of rectangles into a single rectangle that encompasses them all
        /// </summary>
        /// <param name="a">The collection of rectangles to merge</param>
        /// <returns>A single rectangle containing all input rectangles</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IntRect FloatBoundingBox(this IEnumerable<IntRect> rects)
        {
            // Each bound starts at the opposite extreme so the first rectangle replaces it. Empty
            // input returns a rectangle built from these start values, with its right edge left of
            // its left edge.
            int minX = 32767;
            int minY = 32767;
            int maxX = -32768;
            int maxY = -32768;
            foreach (IntRect r in rects)
            {
                if (r.Left() < minX)
                {
                    minX = r.Left();
                }

                if (r.Top() < minY)
                {
                    minY = r.Top();
                }

                if (r.Right() > maxX)
                {
                    maxX = r.Right();
                }

                if (r.Bottom() > maxY)
                {
                    maxY = r.Bottom();
                }
            }

            return IntRect.FromLTRB(minX, minY, maxX, maxY);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static FloatRect IntersectOf(FloatRect a, FloatRect b)
        {
            // Wraps FloatRect.Intersect so that OverlapRatioF gets the shared region of both
            // rectangles.
            return FloatRect.Intersect(a, b);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double PowerOf(double value, double exponent)
        {
            // Computed in double, and ScaleByPower casts the result back to float.
            return System.Math.Pow(value, exponent);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static float AreaOf(FloatRect rect)
        {
            // Routes through FloatArea so that FitAspect uses the same width times height product.
            return FloatArea(rect);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static float AbsoluteValue(float value)
        {
            // Used only by FitAspect to compare the size of the width change against the height
            // change.
            return System.Math.Abs(value);
        }
    }
}
