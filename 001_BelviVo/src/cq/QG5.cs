using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace cq
{
    public static class QG5
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float xQ7(this RectangleI rect, RectangleI other) =>
             ((TGB)rect).EQq((TGB)other);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RectangleI gQF(this RectangleI rect, int dx, int dy, QGw bounds = default)
        {
            RectangleI r = default(RectangleI);
            RectangleI r1 = default(RectangleI);
            r.X = rect.X - dx;
            r.Width = rect.Width + 2 * dx;
            r.Y = rect.Y - dy;
            // The height grows by twice dy, keeping the same centre as the width change. Negative
            // dx or dy shrink the rectangle instead.
            r.SetHeight(rect.GetHeight() + 2 * dy);
            r1 = r;
            // An empty bounds size means no clipping, so the grown rectangle is returned as is.
            if (bounds.x11())
                return r1;
            // Clips to a rectangle anchored at the origin with the size of bounds.
            r1.Intersect(new RectangleI(default(Point2I), bounds));
            return r1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RectangleI QQd(this RectangleI rect, /* In percentage (1, 1 to scale 100%) */ double scaleX, double scaleY, QGw bounds = default)
        {
            RectangleI r = default(RectangleI);
            RectangleI r1 = default(RectangleI);
            // A scale of 1 adds one full width, half on each side, so a 10-wide rectangle at X 0
            // becomes X -5, width 20. Casting to int truncates toward zero.
            r1.X = (int)(rect.X - rect.Width * scaleX / 2.0);
            r1.Width = (int)(rect.Width + rect.Width * scaleX);
            r1.Y = (int)(rect.Y - rect.GetHeight() * scaleY / 2.0);
            r1.SetHeight((int)(rect.GetHeight() + rect.GetHeight() * scaleY));
            r = r1;
            if (bounds.x11())
                return r;
            r.Intersect(new RectangleI(default(Point2I), bounds));
            return r;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int qQ9(this RectangleI rect) => rect.Width * rect.GetHeight();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point2I aQ6(this RectangleI rect) =>
            new Point2I(rect.X + rect.Width / 2, rect.Y + (rect.GetHeight() / 2));


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point2I[] TQu(this RectangleI rect) =>
            new Point2I[] {
          new Point2I(rect.X, rect.Y),
          new Point2I(rect.GetRight(), rect.Y),
          new Point2I(rect.GetRight(), rect.GetBottom()),
          new Point2I(rect.X, rect.GetBottom()),
            };

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CQ4(this RectangleI rect)
        {

            if (rect.Width == 0)
            {
                return true;
            }

            return rect.GetHeight() == 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RectangleI fQ3(this RectangleI rect, RectangleI bounds, bool center = default)
        {
            RectangleI r = default(RectangleI);
            RectangleI r1 = default(RectangleI);
            r1 = rect;
            r1.Intersect(bounds);
            if (center)
            {
                // The ratio comes from the unclipped rectangle, so the clipped result is trimmed
                // back to the original proportions. A zero height makes the ratio infinite or NaN.
                float scaleFactor_wRatio = (float)rect.Width / (float)rect.GetHeight();
                r = r1;
                float width = r1.Width - r1.GetHeight() * scaleFactor_wRatio;

                // A positive excess width is trimmed from the right. Otherwise the height is
                // trimmed from the bottom, so X and Y stay at the clipped origin.
                if (!(width <= 0))
                {
                    r.Width -= (int)Math.Round(width);
                }
                else
                {
                    float height = r1.GetHeight() - r1.Width * (1 / scaleFactor_wRatio);
                    r.SetHeight(r.GetHeight() - (int)Math.Round(height));
                }

                return r;
            }
            return r1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RectangleI QQQ(this RectangleI rect, QGw size, bool center = default) => rect.fQ3(new RectangleI(0, 0, size.Width, size.Q1m()), center);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SQ1(this RectangleI rect, QGw bounds, out RectangleI result)
        {
            int xOffset;
            // Shifting right and down first, then left and up, means that when the rectangle is
            // larger than bounds it ends with X or Y negative and the result is reported as not
            // fitting.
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
            if (rect.GetRight() > bounds.Width)
            {
                xOverflow = bounds.Width - rect.GetRight();
            }

            var yOverflow = 0;
            if (rect.GetBottom() > bounds.Q1m())
            {
                yOverflow = bounds.Q1m() - rect.GetBottom();
            }

            rect.X += xOverflow;
            rect.Y += yOverflow;

            // The shifted rectangle is returned even when it does not fit, and the size is never
            // changed.
            result = rect;
            if (rect.X < 0)
            {
                return false;
            }
            if (rect.Y < 0)
            {
                return false;
            }
            if (rect.GetRight() > bounds.Width)
            {
                return false;
            }
            if (rect.GetBottom() > bounds.Q1m())
            {
                return false;
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RectangleI AQY(/* Rect items */ this IEnumerable<RectangleI> rects)
        {
            // Starting from the 16-bit limits, an empty sequence gives corners (32767, 32767) and
            // (-32768, -32768), and any coordinate beyond the 16-bit range is never picked up as
            // an extreme.
            int x1 = Int16.MaxValue;
            int y1 = Int16.MaxValue;
            int x2 = Int16.MinValue;
            int y2 = Int16.MinValue;

            foreach (var rect in rects)
            {
                if (rect.GetLeft() < x1)
                    x1 = rect.GetLeft();
                if (rect.GetTop() < y1)
                    y1 = rect.GetTop();
                if (rect.GetRight() > x2)
                    x2 = rect.GetRight();
                if (rect.GetBottom() > y2)
                    y2 = rect.GetBottom();
            }

            return RectangleI.FromLTRB(x1, y1, x2, y2);
        }
    }
}
