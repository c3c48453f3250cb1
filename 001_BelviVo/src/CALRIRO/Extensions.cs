/*
 * Extension methods for float rectangles: shifting a rectangle into bounds, overlap ratio, area,
 * center and corners, scaling, enlarging with optional clipping, forcing an aspect ratio, and
 * taking the union of integer bounds. The methods keep no state, and each result depends only on
 * its arguments. Several of them call the small internal wrappers at the end of the class
 * (Intersection, Smaller, AreaOf, Absolute) instead of calling Math or Rectangle directly.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;

namespace CALRIRO
{
    public static class Extensions
    {
        /// <summary>
        /// Keeps rect within bounds
        /// </summary>
        /// <returns>false, if rect does not fit into bounds</returns>
        public static bool Attach(this Rectangle rect, BoundingBox bounds, out Rectangle newrect)
        {
            // Two passes: first shift so the left and top edges are at least 0, then shift back if
            // the right or bottom edge passes the bounds; the second shift can undo the first when
            // the rect is larger than the bounds.
            float dx, dy;
            if (rect.X < 0)
            {
                dx = -rect.X;
            }
            else { dx = 0; }

            if (rect.Y < 0)
            {
                dy = -rect.Y;
            }
            else { dy = 0; }

            rect.X += dx;
            rect.Y += dy;

            if (rect.Right() > bounds.Width)
            {
                dx = bounds.Width - rect.Right();
            }
            else { dx = 0; }

            if (rect.Bottom() > bounds.GetHeight())
            {
                dy = bounds.GetHeight() - rect.Bottom();
            }
            else { dy = 0; }

            rect.X += dx;
            rect.Y += dy;

            // newrect always receives the shifted rect, even when false is returned. Example:
            // X=-5, Width=10, bounds width 8 gives X=0 then X=-2, so false; X=-3, Width=4 gives
            // X=0, Right=4, so true.
            newrect = rect;
            if (rect.X < 0 || rect.Y < 0)
            {
                return false;
            }
            if (rect.Right() > bounds.Width || rect.Bottom() > bounds.GetHeight())
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Overlap is measured against the smaller of the two areas, so a 4x4 rect fully inside a
        /// 10x10 one gives 16/16 = 1. If the smaller area is 0, the float division gives NaN or
        /// infinity instead of throwing.
        /// </summary>
        public static float OverlapRatio(this Rectangle first, Rectangle second)
        {
            float firstArea = first.Width * first.GetHeight();
            float secondArea = second.Width * second.GetHeight();
            Rectangle overlap = Intersection(first, second);
            float overlapArea = overlap.Width * overlap.GetHeight();
            float smallerArea = Smaller(firstArea, secondArea);
            return overlapArea / smallerArea;
        }
        public static float Area(this Rectangle rect)
        {
            return rect.Width * rect.GetHeight();
        }

        public static XYPoint Center(this Rectangle rect)
        {
            return new XYPoint(rect.X + rect.Width / 2f, rect.Y + rect.GetHeight() / 2f);
        }

        public static XYPoint[] Corners(this Rectangle rect)
        {
            return new XYPoint[]
            {
                new XYPoint(rect.X, rect.Y),
                new XYPoint(rect.Right(), rect.Y),
                new XYPoint(rect.Right(), rect.Bottom()),
                new XYPoint(rect.X, rect.Bottom())
            };
        }
        /// <summary>
        /// True, if the rectangle has no width or no height.
        /// </summary>
        public static bool IsEmpty(this Rectangle r)
        {
            // Exact comparison, so a tiny or negative width or height does not count as empty.
            if (r.Width == 0f) return true;
            if (r.GetHeight() == 0) return true;
            return false;
        }

        /// <summary>
        /// Rectangle is scaled with 'by' pow 'n'. 
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="n">desired number of times for scaling</param>
        /// <param name="by">default 2</param>
        public static Rectangle ScaleUp(this Rectangle rect, int n = 1, float by = 2)
        {
            var result = new Rectangle();

            // The factor is by to the power n, for example n=3 and by=2 give 8. A negative n
            // shrinks the rect, and n=0 leaves it unchanged.
            var scaleFactor = (float)Math.Pow(by, n);

            result.X = rect.X * scaleFactor;
            result.Width = rect.Width * scaleFactor;
            result.Y = rect.Y * scaleFactor;
            result.SetHeight(rect.GetHeight() * scaleFactor);

            return result;
        }
        public static Rectangle ScaleDown(this Rectangle rect, int n = 1, float by = 2)
        {
            var result = new Rectangle();

            // The reciprocal of the ScaleUp factor, so ScaleDown(n, by) reverses ScaleUp(n, by) up
            // to float rounding.
            var scaleFactor = 1 / (float)Math.Pow(by, n);

            result.X = rect.X * scaleFactor;
            result.Width = rect.Width * scaleFactor;
            result.Y = rect.Y * scaleFactor;
            result.SetHeight(rect.GetHeight() * scaleFactor);

            return result;
        }

        /// <summary>
        /// Enlarges (+) or shrinks (-) a rect and clips it to bounds, if bounds are given
        /// </summary>
        public static Rectangle EnlargeBy(this Rectangle rect, double addwPercent, double addhPercent, BoundingBox bounds = default)
        {
            var result = new Rectangle();
            // The percentages are fractions that stay centered: addwPercent 0.2 on Width 100 moves
            // X left by 10 and makes Width 120. Negative values shrink the rect.
            result.X = (float)(rect.X - rect.Width * addwPercent / 2);
            result.Width = (float)(rect.Width + rect.Width * addwPercent);

            result.Y = (float)(rect.Y - rect.GetHeight() * addhPercent / 2);
            result.SetHeight((float)(rect.GetHeight() + rect.GetHeight() * addhPercent));
            // Clipping happens only when bounds.IsEmpty() is false. The clip region is a rectangle
            // built from default(XYPoint) and the bounds.
            if (!bounds.IsEmpty())
            {
                result.IntersectWith(new Rectangle(default(XYPoint), bounds));
            }
            return result;
        }

        public static Rectangle Scale(this Rectangle rect, float scaleFactor)
        {
            var result = new Rectangle();
            result.X = rect.X * scaleFactor;
            result.Width = rect.Width * scaleFactor;
            result.Y = rect.Y * scaleFactor;
            result.SetHeight(rect.GetHeight() * scaleFactor);
            return result;
        }

        /// <summary>
        /// This function fixes rect to the aspect ratio of the canvas.
        /// </summary>
        /// <param name="canvasresembles">default=false</param>
        public static Rectangle AttachToCanvasAspect(this Rectangle rect, BoundingBox canvasbb, bool canvasresembles = false)
        {
            // The aspect is canvas width divided by height. This overload passes
            // canvasresembles=false by default, so the rect keeps its X or Y, while AttachToAspect
            // defaults to recentering.
            return rect.AttachToAspect(canvasbb.Width / canvasbb.GetHeight(), canvasresembles);
        }


        // constant aspect ratio
        public static Rectangle AttachToAspect(this Rectangle rect, float aspect_ratio, bool resembles = true)
        {
            float new_aspect, newW, newH, dx, dy;
            var asp = aspect_ratio;
            new_aspect = 1 / asp;
            newW = rect.GetHeight() * asp;
            newH = rect.Width * new_aspect;
            // frst equals Width/newW - 1 and scnd equals Height/newH - 1. The branch with the
            // smaller relative change is taken, and ties go to the height branch. Example: 100x50
            // with aspect 1 gives frst=1 and scnd=-0.5, so Width stays 100, Height becomes 100,
            // and with resembles dy=-25 keeps it centered.
            var frst = AreaOf(rect) / (newW * rect.GetHeight()) - 1;
            var scnd = AreaOf(rect) / (newH * rect.Width) - 1;
            if (Absolute(frst) < Math.Abs(scnd))
            {
                if (resembles)
                {
                    // Shifts X by half the width change so the new rect keeps the old horizontal
                    // center.
                    dx = -(newW - rect.Width) / 2F;
                }
                else { dx = 0; }
                return new Rectangle(rect.X + dx, rect.Y, newW, rect.GetHeight());
            }
            else
            {
                if (resembles)
                {
                    dy = -(newH - rect.GetHeight()) / 2F;
                }
                else { dy = 0; }
                return new Rectangle(rect.X, rect.Y + dy, rect.Width, newH);
            }
        }

        /// <summary>
        /// Finds the bounds enclosing all of the given bounds.
        /// </summary>
        public static IntBounds MinMax(this IEnumerable<IntBounds> points)
        {
            // The start values are the short range. With empty input the result is FromMinMax with
            // inverted extremes (minimum short.MaxValue, maximum short.MinValue). A coordinate
            // beyond that range on the wrong side does not replace the start value.
            int minx = short.MaxValue, minY = short.MaxValue, maxX = short.MinValue, maxY = short.MinValue;
            foreach (IntBounds reg in points)
            {
                if (reg.GetMinX() < minx)
                {
                    minx = reg.GetMinX();
                }

                if (reg.GetMinY() < minY)
                {
                    minY = reg.GetMinY();
                }

                if (reg.GetMaxX() > maxX)
                {
                    maxX = reg.GetMaxX();
                }

                if (reg.GetMaxY() > maxY)
                {
                    maxY = reg.GetMaxY();
                }
            }
            return IntBounds.FromMinMax(minx, minY, maxX, maxY);
        }

        /// <summary>
        /// returns the intersection of two rects
        /// </summary>
        internal static Rectangle Intersection(Rectangle a, Rectangle b) => Rectangle.Intersect(a, b);


        /// <summary>
        /// returns the minimum of two values.
        /// </summary>
        internal static float Smaller(float a, float b) => Math.Min(a, b);


        /// <returns>Math.Pow(a,b)</returns>
        internal static double Power(double a, double b) => Math.Pow(a, b);

        /// <summary>
        /// AreaOf and Absolute are the wrappers AttachToAspect uses, while Intersection and Smaller
        /// serve OverlapRatio.
        /// </summary>
        internal static float AreaOf(Rectangle a) => a.Area();
        internal static float Absolute(float a) => Math.Abs(a);
    }
}
