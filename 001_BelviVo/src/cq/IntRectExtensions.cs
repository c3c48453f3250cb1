/*
 * Integer geometry helpers for dGN values: overlap ratio, inflation, fractional growth, area,
 * midpoint, corners, emptiness, trimming to an aspect ratio, pushing inside a QGw extent and
 * union. xQ7 converts to TGB and defers to EQq, and QQQ builds a bounds dGN at the origin and
 * defers to fQ3. Everything else is computed here in int, so halving and float-to-int casts
 * truncate.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace cq
{
    public static class IntRectExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float xQ7(this dGN rect, dGN other) =>
             ((TGB)rect).EQq((TGB)other);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static dGN gQF(this dGN rect, int dx, int dy, QGw bounds = default)
        {
            dGN r = default(dGN);
            dGN r1 = default(dGN);
            r.X = rect.X - dx;
            r.Width = rect.Width + 2 * dx;
            r.Y = rect.Y - dy;
            r.o3s(rect.V3B() + 2 * dy);
            r1 = r;
            // The default bounds skips z3w, leaving the inflated rect as computed.
            if (bounds.x11())
                return r1;
            r1.z3w(new dGN(default(qOi), bounds));
            return r1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static dGN QQd(this dGN rect, /* In percentage (1, 1 to scale 100%) */ double scaleX, double scaleY, QGw bounds = default)
        {
            dGN r = default(dGN);
            dGN r1 = default(dGN);
            r1.X = (int)(rect.X - rect.Width * scaleX / 2.0);
            r1.Width = (int)(rect.Width + rect.Width * scaleX);
            r1.Y = (int)(rect.Y - rect.V3B() * scaleY / 2.0);
            r1.o3s((int)(rect.V3B() + rect.V3B() * scaleY));
            r = r1;
            if (bounds.x11())
                return r;
            r.z3w(new dGN(default(qOi), bounds));
            return r;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int qQ9(this dGN rect) => rect.Width * rect.V3B();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static qOi aQ6(this dGN rect) =>
            new qOi(rect.X + rect.Width / 2, rect.Y + (rect.V3B() / 2));


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static qOi[] TQu(this dGN rect) =>
            new qOi[] {
          new qOi(rect.X, rect.Y),
          new qOi(rect.r3i(), rect.Y),
          new qOi(rect.r3i(), rect.M3I()),
          new qOi(rect.X, rect.M3I()),
            };

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CQ4(this dGN rect)
        {

            if (rect.Width == 0)
            {
                return true;
            }

            return rect.V3B() == 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static dGN fQ3(this dGN rect, dGN bounds, bool center = default)
        {
            dGN r = default(dGN);
            dGN r1 = default(dGN);
            r1 = rect;
            r1.z3w(bounds);
            if (center)
            {
                float scaleFactor_wRatio = (float)rect.Width / (float)rect.V3B();
                r = r1;
                float width = r1.Width - r1.V3B() * scaleFactor_wRatio;

                if (!(width <= 0))
                {
                    // Math.Round defaults to round-half-to-even, so an excess of 2.5 trims 2.
                    r.Width -= (int)Math.Round(width);
                }
                else
                {
                    float height = r1.V3B() - r1.Width * (1 / scaleFactor_wRatio);
                    r.o3s(r.V3B() - (int)Math.Round(height));
                }

                return r;
            }
            return r1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static dGN QQQ(this dGN rect, QGw size, bool center = default) => rect.fQ3(new dGN(0, 0, size.Width, size.Q1m()), center);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SQ1(this dGN rect, QGw bounds, out dGN result)
        {
            int xOffset;
            if (rect.X < 0)
            {
                xOffset = -rect.X;
            }
            else
            {
                xOffset = 0;
            }

            var yOffset = 0;
            if (rect.Y < 0)
            {
                yOffset = -rect.Y;
            }

            rect.X += xOffset;
            rect.Y += yOffset;

            var xOverflow = 0;
            if (rect.r3i() > bounds.Width)
            {
                xOverflow = bounds.Width - rect.r3i();
            }

            var yOverflow = 0;
            if (rect.M3I() > bounds.Q1m())
            {
                yOverflow = bounds.Q1m() - rect.M3I();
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
            if (rect.r3i() > bounds.Width)
            {
                return false;
            }
            if (rect.M3I() > bounds.Q1m())
            {
                return false;
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static dGN AQY(/* Rect items */ this IEnumerable<dGN> rects)
        {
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
