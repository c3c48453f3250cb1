/*
 * Geometry helpers for TGB values: pushing one inside an HGE extent, an overlap ratio, area,
 * midpoint, corner points and emptiness, several kinds of scaling and growth, fitting to a
 * width-to-height ratio, and the union of dGN values. The class keeps no fields, so there is no
 * shared state or call order. VQw uses bQm, mQZ forwards to VQw, and the integer helpers reuse EQq
 * through a cast.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace cq
{
    public static class FloatRectExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool kQ5(/* container */ this TGB rect, HGE bounds, out TGB result)
        {
            float xOffset;
            if (rect.X < 0)
            {
                xOffset = -rect.X;
            }
            else
            {
                xOffset = 0;
            }

            var yOffset = 0f;
            if (rect.Y < 0)
            {
                yOffset = -rect.Y;
            }

            rect.X += xOffset;
            rect.Y += yOffset;

            var xOverflow = 0f;
            if (rect.gQI() > bounds.Width)
            {
                xOverflow = bounds.Width - rect.gQI();
            }

            var yOverflow = 0f;
            if (rect.xQK() > bounds.t1V())
            {
                yOverflow = bounds.t1V() - rect.xQK();
            }

            rect.X += xOverflow;
            rect.Y += yOverflow;

            result = rect;
            if (rect.X < 0)
            {
                return false;
            }
            if (rect.Y < 0)
            {
                return false;
            }
            if (rect.gQI() > bounds.Width)
            {
                return false;
            }
            if (rect.xQK() > bounds.t1V())
            {
                return false;
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float EQq(this TGB rect, TGB other)
        {
            var aArea = rect.Width * rect.Q10();
            var bArea = other.Width * other.Q10();
            var intersection = TGB.pQc(rect, other);
            var intersectionArea = intersection.Width * intersection.Q10();
            var min = Math.Min(aArea, bArea);

            return intersectionArea / min;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float bQm(this TGB rect) => rect.Width * rect.Q10();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MGf OQf(this TGB rect) => new MGf(rect.X + (rect.Width / 2), rect.Y + (rect.Q10() / 2));

        /// <summary>
        /// Consecutive entries share one coordinate, so the four points run around the corners in a
        /// cycle starting at (X, Y).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MGf[] bQJ(this TGB rect) => new[] {
         new MGf(rect.X, rect.Y),
         new MGf(rect.gQI(), rect.Y),
         new MGf(rect.gQI(), rect.xQK()),
         new MGf(rect.X, rect.xQK()),
        };

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GQj(this TGB rect)
        {

            if (rect.Width == 0)
            {
                return true;
            }

            return rect.Q10() == 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TGB gQO(/* The original  */ this TGB rect, int overallSizeCount = 1, float scaleBy = 2f)
        {
            var scaleFactor = (float)Math.Pow(scaleBy, overallSizeCount);
            var scaled = new TGB();
            scaled.X = rect.X * scaleFactor;
            scaled.Width = rect.Width * scaleFactor;
            scaled.Y = rect.Y * scaleFactor;
            scaled.P1h(rect.Q10() * scaleFactor);
            return scaled;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TGB EQo(/* The original  */ this TGB rect, int overallSizeCount = 1, float scaleBy = 2f)
        {
            var scaleFactor = 1f / (float)Math.Pow(scaleBy, overallSizeCount);
            var scaled = new TGB();
            scaled.X = rect.X * scaleFactor;
            scaled.Width = rect.Width * scaleFactor;
            scaled.Y = rect.Y * scaleFactor;
            scaled.P1h(rect.Q10() * scaleFactor);
            return scaled;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TGB PQ2(/* The original  */ this TGB rect,
                        /* In percentage (1, 1 to scale 100%) */ double scaleByX,
                        double scaleByY, HGE bounds = default)
        {
            var scaled = new TGB();
            scaled.X = (float)(rect.X - rect.Width * scaleByX / 2);
            scaled.Width = (float)(rect.Width + rect.Width * scaleByX);
            scaled.Y = (float)(rect.Y - rect.Q10() * scaleByY / 2);
            scaled.P1h((float)(rect.Q10() + rect.Q10() * scaleByY));
            // When q1c() is true on bounds, as for the default argument, the grown rect is
            // returned without applying bounds.
            if (bounds.q1c())
                return scaled;
            scaled.XQU(new TGB(default(MGf), bounds));
            return scaled;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TGB Scale(this TGB rect, float scaleFactor)
        {
            var result = new TGB();
            result.X = rect.X * scaleFactor;
            result.Width = rect.Width * scaleFactor;
            result.Y = rect.Y * scaleFactor;
            result.P1h(rect.Q10() * scaleFactor);
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TGB mQZ(/* Initial Rectangle */ this TGB rect, /* Ratio To Begin With (Width * Height) */ HGE size_, bool center = true) =>
            rect.VQw(size_.Width / size_.t1V(), center);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TGB VQw(/* Initial Rectangle */ this TGB rect, /* Ratio To Begin With (Width * Height) */ float scaleFactor_wRatio, bool center = true)
        {
            var wRatio = scaleFactor_wRatio;
            var height = rect.Width * (1 / wRatio);
            var width = rect.Q10() * wRatio;

            var p1 = rect.bQm() / (width * rect.Q10()) - 1;
            var p2 = rect.bQm() / (height * rect.Width);
            p2--;

            if (Math.Abs(p1) >= Math.Abs(p2))
            {
                var heightOffset = 0f;
                if (center)
                {
                    heightOffset = -(height - rect.Q10()) / 2;
                }
                return new TGB(rect.X, rect.Y + heightOffset, rect.Width, height);
            }

            var widthOffset = 0f;
            if (center)
            {
                widthOffset = -(width - rect.Width) / 2;
            }
            return new TGB(rect.X + widthOffset, rect.Y, width, rect.Q10());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static dGN hQT(/* Rect items */ this IEnumerable<dGN> rects)
        {
            // Starting at the Int16 extremes means an empty sequence passes H3j(32767, 32767,
            // -32768, -32768), and values beyond Int16 range are taken as they are.
            int x1 = Int16.MaxValue;
            int y1 = Int16.MaxValue;
            int x2 = Int16.MinValue;
            int y2 = Int16.MinValue;

            foreach (var rect in rects)
            {
                if (rect.r3l() < x1)
                    x1 = rect.r3l();
                if (rect.P3g() < y1)
                    y1 = rect.P3g();
                if (rect.r3i() > x2)
                    x2 = rect.r3i();
                if (rect.M3I() > y2)
                    y2 = rect.M3I();
            }

            return dGN.H3j(x1, y1, x2, y2);
        }
    }
}
