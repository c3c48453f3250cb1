using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Imaging
{
    /// <summary>
    /// Extension helpers for float rectangles; each method returns a new value and leaves its
    /// argument unchanged.
    /// </summary>
    public static class FloatRectExtensions
    {
        /// <summary>
        /// Shifts a rectangle so that it lies within the viewport size
        /// </summary>
        /// <param name="b">The rectangle to shift</param>
        /// <param name="a">The viewport size constraints</param>
        /// <param name="c">The rectangle after shifting</param>
        /// <returns>True if the shifted rectangle fits within the viewport</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TryClipFloat(this FloatRect b, FloatSize a, out FloatRect c)
        {
            // Same two-step shift as the integer version: near edge first, then far edge, so the
            // far edge wins when the rectangle is larger than the viewport.
            float adjustX = b.X >= 0f ? 0f : -b.X;
            float adjustY = b.Y < 0f ? -b.Y : 0f;
            b.X += adjustX;
            b.Y += adjustY;
            float xAdjustment = b.Right() > a.Width ? a.Width - b.Right() : 0f;
            float yAdjustment = b.Bottom() <= a.GetHeight() ? 0f : a.GetHeight() - b.Bottom();
            b.X += xAdjustment;
            b.Y += yAdjustment;
            c = b;
            if (b.X < 0f || b.Y < 0f)
            {
                return false;
            }

            if (!(b.Right() <= a.Width))
            {
                return false;
            }

            return !(b.Bottom() > a.GetHeight());
        }

        /// <summary>
        /// Divides by the smaller area, so a zero-area rectangle gives NaN or infinity rather than
        /// an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float OverlapRatioF(this FloatRect a, FloatRect b)
        {
            float areaA = a.Width * a.GetHeight();
            float areaB = b.Width * b.GetHeight();
            FloatRect overlap = IntersectOf(a, b);
            float overlapArea = overlap.Width * overlap.GetHeight();
            float smallerArea = Math.Min(areaA, areaB);
            return overlapArea / smallerArea;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float FloatArea(this FloatRect a)
        {
            return a.Width * a.GetHeight();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FloatPoint FloatCenter(this FloatRect a)
        {
            return new FloatPoint(a.X + a.Width / 2f, a.Y + a.GetHeight() / 2f);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FloatPoint[] FloatCorners(this FloatRect a)
        {
            return new FloatPoint[]
            {
                new FloatPoint(a.X, a.Y),
                new FloatPoint(a.Right(), a.Y),
                new FloatPoint(a.Right(), a.Bottom()),
                new FloatPoint(a.X, a.Bottom())
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool FloatIsEmpty(this FloatRect a)
        {
            if (a.Width == 0f)
            {
                return true;
            }

            return a.GetHeight() == 0f;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FloatRect ScaleByPower(this FloatRect a, int exponent = 1, float factor = 2f)
        {
            float scale = (float)PowerOf(factor, exponent);
            FloatRect result = default(FloatRect);
            result.X = a.X * scale;
            result.Y = a.Y * scale;
            result.Width = a.Width * scale;
            result.SetHeight(a.GetHeight() * scale);
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FloatRect ShrinkByPower(this FloatRect a, int exponent = 1, float factor = 2f)
        {
            // Reverses ScaleByPower for the same arguments, e.g. exponent 2 with factor 2 divides
            // every value by 4.
            float scale = 1f / (float)Math.Pow((double)factor, (double)exponent);
            FloatRect result = default(FloatRect);
            result.X = a.X * scale;
            result.Y = a.Y * scale;
            result.Width = a.Width * scale;
            result.SetHeight(a.GetHeight() * scale);
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FloatRect GrowFromCenter(this FloatRect a, double boundaryX, double boundaryY, FloatSize safetyZone = default(FloatSize))
        {
            FloatRect result = default(FloatRect);
            // Half the growth goes on each side, so the centre stays put; e.g. width 10 and
            // boundaryX 0.4 gives X 2 left of the original and width 14.
            result.X = (float)(a.X - a.Width * boundaryX / 2d);
            result.Y = (float)(a.Y - a.GetHeight() * boundaryY / 2d);
            result.Width = (float)(a.Width + a.Width * boundaryX);
            result.SetHeight((float)(a.GetHeight() + a.GetHeight() * boundaryY));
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
            result.X = rect.X * scaleFactor;
            result.Y = rect.Y * scaleFactor;
            result.Width = rect.Width * scaleFactor;
            result.SetHeight(rect.GetHeight() * scaleFactor);
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FloatRect FitToSizeF(this FloatRect a, FloatSize size, bool center = true)
        {
            // A zero height in the size gives an infinite or NaN ratio.
            return FitAspect(a, size.Width / size.GetHeight(), center);
        }

        /// <summary>
        /// Resizes the rectangle to the given aspect ratio, changing whichever side needs the smaller relative change
        /// </summary>
        /// <param name="a">The rectangle to resize</param>
        /// <param name="b">The aspect ratio (width / height) to reach</param>
        /// <param name="c">Whether to center the resized rectangle on the original one</param>
        /// <returns>The resized rectangle</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FloatRect FitAspect(this FloatRect a, float b, bool c = true)
        {
            float aspectRatio = b;
            // Two candidates: keep the height and change the width, or keep the width and change
            // the height.
            float newWidth = a.GetHeight() * aspectRatio;
            float newHeight = a.Width * (1f / aspectRatio);
            // Each change is the area ratio minus one; e.g. 100 by 50 to ratio 1: the width
            // candidate is 50 with change 1, the height candidate 100 with change -0.5, so the
            // height changes.
            float widthChange = AreaOf(a) / (newWidth * a.GetHeight()) - 1f;
            float heightChange = AreaOf(a) / (newHeight * a.Width);
            heightChange--;
            // Ties go to the height branch.
            if (!(AbsoluteValue(widthChange) >= Math.Abs(heightChange)))
            {
                float xAdjustment = 0f;
                if (c)
                {
                    // Moves the rectangle by half the width change so the new one shares the old
                    // centre.
                    xAdjustment = -(newWidth - a.Width) / 2f;
                }

                return new FloatRect(a.X + xAdjustment, a.Y, newWidth, a.GetHeight());
            }

            float yAdjustment = 0f;
            if (c)
            {
                yAdjustment = -(newHeight - a.GetHeight()) / 2f;
            }

            return new FloatRect(a.X, a.Y + yAdjustment, a.Width, newHeight);
        }

        /// <summary>
        /// Merges a collection of rectangles into a single rectangle that encompasses them all
        /// </summary>
        /// <param name="a">The collection of rectangles to merge</param>
        /// <returns>A single rectangle containing all input rectangles</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ConversionContext FloatBoundingBox(this IEnumerable<ConversionContext> a)
        {
            // Same as BoundingBox: it works on integer ranges, and an empty sequence gives a range
            // with a negative size.
            int minX = 32767;
            int minY = 32767;
            int maxX = -32768;
            int maxY = -32768;
            foreach (ConversionContext r in a)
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

            return ConversionContext.FromLTRB(minX, minY, maxX, maxY);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static FloatRect IntersectOf(FloatRect a, FloatRect b)
        {
            return FloatRect.Intersect(a, b);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double PowerOf(double a, double b)
        {
            return System.Math.Pow(a, b);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static float AreaOf(FloatRect a)
        {
            return FloatArea(a);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static float AbsoluteValue(float a)
        {
            return System.Math.Abs(a);
        }
    }
}
