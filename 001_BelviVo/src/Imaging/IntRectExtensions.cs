using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Imaging
{
    /// <summary>
    /// Extension helpers for integer ranges; each method returns a new value and leaves its
    /// argument unchanged, since the range is passed by value.
    /// </summary>
    public static class IntRectExtensions
    {
        /// <summary>
        /// Ratio of the overlap to the smaller of the two areas, so a range wholly inside a larger
        /// one gives 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float OverlapRatio(this IntRect rect, IntRect other)
        {
            return FloatRectExtensions.OverlapRatioF((FloatRect)rect, ToFloatRect(other));
        }

        /// <summary>
        /// Creates an expanded copy of this range, clipped to the safety zone when one is given
        /// </summary>
        /// <param name="rect">The range to expand</param>
        /// <param name="boundaryX">Horizontal expansion amount in pixels</param>
        /// <param name="boundaryY">Vertical expansion amount in pixels</param>
        /// <returns>A new expanded range</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IntRect Inflate(this IntRect rect, int boundaryX, int boundaryY, IntSize safetyZone = default(IntSize))
        {
            IntRect result = default(IntRect);
            result.X = rect.X - boundaryX;
            result.Y = rect.Y - boundaryY;
            // Width grows by the margin on both sides, e.g. X 10 Width 20 with boundaryX 5 gives X
            // 5 Width 30.
            result.Width = rect.Width + (2 * boundaryX);
            result.SetHeight(rect.GetHeight() + (2 * boundaryY));
            // A zero-size safety zone means no clipping; otherwise the result is cut to the zone
            // whose top-left sits at the origin.
            if (!safetyZone.IsZeroSize())
            {
                result.IntersectWith(new IntRect(default(IntPoint), safetyZone));
            }

            return result;
        }

        /// <summary>
        /// Grows the range by a fraction of its own size, split evenly around the centre, and clips
        /// to the safety zone when one is given.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IntRect ScaleFromCenter(this IntRect rect, double boundaryX, double boundaryY, IntSize safetyZone = default(IntSize))
        {
            IntRect result = default(IntRect);
            // The cast truncates toward zero, so the edges can shift by up to a pixel; e.g. X 10
            // Width 15 with factor 0.5 gives X 6 and Width 22.
            result.X = (int) (rect.X - ((rect.Width * boundaryX) / 2d));
            result.Y = (int) (rect.Y - ((rect.GetHeight() * boundaryY) / 2d));
            result.Width = (int) (rect.Width + (rect.Width * boundaryX));
            result.SetHeight((int) (rect.GetHeight() + (rect.GetHeight() * boundaryY)));
            if (!safetyZone.IsZeroSize())
            {
                result.IntersectWith(new IntRect(default(IntPoint), safetyZone));
            }

            return result;
        }

        /// <summary>
        /// Calculates the area of this range
        /// </summary>
        /// <returns>Area in square pixels</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int Area(this IntRect rect)
        {
            // The int product can overflow for very large ranges.
            return rect.Width * rect.GetHeight();
        }

        /// <summary>
        /// Gets the center point of this range
        /// </summary>
        /// <returns>Point at the center of the range</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IntPoint Center(this IntRect rect)
        {
            // Integer division rounds the centre toward zero, so for width 5 the centre is X + 2.
            return new IntPoint(rect.X + rect.Width / 2, rect.Y + (rect.GetHeight() / 2));
        }

        /// <summary>
        /// Gets all four corners of this range
        /// </summary>
        /// <returns>Array of four corner points</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IntPoint[] Corners(this IntRect rect)
        {
            return new IntPoint[]
            {
                new IntPoint(rect.X, rect.Y),                  // Top-left
                new IntPoint(rect.Right(), rect.Y),            // Top-right
                new IntPoint(rect.Right(), rect.Bottom()),     // Bottom-right
                new IntPoint(rect.X, rect.Bottom())            // Bottom-left
            };
        }

        /// <summary>
        /// Checks if this range has zero area
        /// </summary>
        /// <returns>True if the range has zero width or height</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsEmpty(this IntRect rect)
        {
            if (rect.Width == 0)
            {
                return true;
            }

            return rect.GetHeight() == 0;
        }

        /// <summary>
        /// Intersects a range with another one and, if requested, trims it back to the original aspect ratio
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IntRect FitWithin(this IntRect rect, IntRect bounds, bool keepAspect = false)
        {
            IntRect current = rect;
            current.IntersectWith(bounds);
            if (!keepAspect)
            {
                return current;
            }

            // The ratio comes from the range before intersection, so the trimmed result keeps the
            // caller's shape; a zero height makes the ratio infinite or NaN.
            float aspectRatio = (float) rect.Width / (float) rect.GetHeight();
            IntRect adjusted = current;
            float widthDifference = current.Width - (current.GetHeight() * aspectRatio);
            // Only one side is trimmed: width when the range is too wide for the ratio, otherwise
            // height.
            if (!(widthDifference <= 0f))
            {
                // E.g. ratio 2 with an intersection of 100 by 40: the width difference is 20, so
                // the width becomes 80.
                adjusted.Width -= (int) RoundValue(widthDifference);
                return adjusted;
            }

            // Here the width difference is zero or negative, so the height difference is zero or
            // positive and the height only shrinks.
            float heightDifference = current.GetHeight() - (current.Width * (1f / aspectRatio));
            adjusted.SetHeight(adjusted.GetHeight() - (int) RoundValue(heightDifference));
            return adjusted;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IntRect FitToSize(this IntRect rect, IntSize size, bool keepAspect = false)
        {
            return FitWithin(rect, new IntRect(0, 0, size.Width, size.GetHeight()), keepAspect);
        }

        /// <summary>
        /// Shifts a range so that it lies within the viewport size
        /// </summary>
        /// <param name="rect">The range to shift</param>
        /// <param name="viewport">The viewport size constraints</param>
        /// <param name="shifted">The range after shifting</param>
        /// <returns>True if the shifted range fits within the viewport</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TryClipTo(this IntRect rect, IntSize viewport, out IntRect shifted)
        {
            // First moves the range right or down off negative coordinates, then moves it back
            // left or up past the far edge; a range larger than the viewport ends at a negative
            // position and returns false.
            int adjustX = rect.X < 0 ? -rect.X : 0;
            int adjustY = rect.Y < 0 ? -rect.Y : 0;
            rect.X += adjustX;
            rect.Y += adjustY;
            // Applied after the first shift, so the far edge takes precedence and the near edge
            // may end below zero.
            int xAdjustment = rect.Right() <= viewport.Width ? 0 : viewport.Width - rect.Right();
            int yAdjustment = rect.Bottom() <= viewport.GetHeight() ? 0 : viewport.GetHeight() - rect.Bottom();
            rect.X += xAdjustment;
            rect.Y += yAdjustment;
            // The output holds the shifted range even when false is returned.
            shifted = rect;
            if (rect.X < 0 || rect.Y < 0)
            {
                return false;
            }

            if (rect.Right() > viewport.Width)
            {
                return false;
            }

            return rect.Bottom() <= viewport.GetHeight();
        }

        /// <summary>
        /// Merges an enumerable collection of ranges into a single encompassing range
        /// </summary>
        /// <param name="ranges">The collection of ranges to merge</param>
        /// <returns>A single range that encompasses all input ranges</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IntRect BoundingBox(this IEnumerable<IntRect> ranges)
        {
            // The starting values bound the int16 range; an empty sequence leaves min above max,
            // so the result has a negative size.
            int minX = 32767;
            int minY = 32767;
            int maxX = -32768;
            int maxY = -32768;
            foreach (IntRect r in ranges)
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
        internal static FloatRect ToFloatRect(IntRect r)
        {
            return (FloatRect)r;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double RoundValue(double d)
        {
            return System.Math.Round(d);
        }
    }
}
