/*
 * Extension helpers for the integer rectangle type Hiu. They cover growing a rectangle by fixed
 * amounts or by scale factors, with optional clipping to a size, and reading its area, centre,
 * corners and emptiness. They also fit one rectangle into bounds, optionally keeping its aspect
 * ratio, and shift a rectangle back inside a size. Distance converts both rectangles to Eit and
 * delegates to ni8.vWN, and B7Z merges many rectangles into one enclosing box.
 */
using System;
using System.Collections.Generic;

namespace Wj
{
    public static class IntRectExtensions
    {
        #region Extensions
        public static float V74(this Hiu rectangle, Hiu other) 
        {
            return GetDistance(ToVector(rectangle), ToVector(other));
        }
        /// <summary>
        /// Moves the origin back by dx and dy and adds twice each amount to the extents, so X=10,
        /// Width=20, dx=5 gives X=5, Width=30; negative amounts shrink. Unless HWx reports true for
        /// size, the result goes through I7Q with a rectangle of that size at the default origin.
        /// </summary>
        public static Hiu f7B(this Hiu rectangle, int dx, int dy, si0 size = default(si0))
        {
            var _d = default(Hiu);
            _d.X = rectangle.X - dx;
            _d.Y = rectangle.Y - dy;
            _d.Width = rectangle.Width + 2 * dx;
            _d.o7A(rectangle.f7l() + 2 * dy);
            if (!size.HWx())
                _d.I7Q(new Hiu(default(viE), size));
            return _d;
        }
        /// <summary>
        /// Each scale is a fraction of the current extent, split evenly between both sides:
        /// Width=100, scaleX=0.5 moves X left by 25 and gives Width 150; the int casts truncate
        /// toward zero.
        /// </summary>
        public static Hiu H7g(this Hiu rectangle, double scaleX, double scaleY, si0 size = default(si0))
        {
            var _pass = default(Hiu);
            _pass.X = (int)(rectangle.X - rectangle.Width * scaleX / 2);
            _pass.Y = (int)(rectangle.Y - rectangle.f7l() * scaleY / 2);
            _pass.Width = (int)(rectangle.Width + rectangle.Width * scaleX);
            _pass.o7A((int)(rectangle.f7l() + rectangle.f7l() * scaleY));
            if (!size.HWx())
                _pass.I7Q(new Hiu(default(viE), size));
            return _pass;
        }
        public static int l70(this Hiu rectangle)
        {
            return rectangle.Width * rectangle.f7l();
        }
        public static viE P7S(this Hiu rectangle) 
        {
            return new viE(rectangle.X + rectangle.Width / 2, rectangle.Y + rectangle.f7l() / 2);
        }
        public static viE[] G7M(this Hiu rectangle)
        {
            return new viE[] { 
                new viE(rectangle.X, rectangle.Y), 
                new viE(rectangle.A7j(), rectangle.Y),
                new viE(rectangle.A7j(), rectangle.t7h()),
                new viE(rectangle.X, rectangle.t7h()) };
        }

        /// <summary>
        /// Only an exact zero in either extent counts as empty; negative extents return false.
        /// </summary>
        public static bool I7t(this Hiu rectangle)
        {
            if (rectangle.Width == 0)
                return true;
            return rectangle.f7l() == 0;
        }

        #region Resizing
        /// <summary>
        /// After I7Q with bounds, the source ratio can be restored by trimming the overlong side.
        /// Source 200x100 (ratio 2) clipped to 100x100 gives an excess of 100-100*2 = -100, so the
        /// else branch cuts 100-100*0.5 = 50, leaving 100x50.
        /// </summary>
        public static Hiu d7R(this Hiu rectangle, Hiu bounds, bool keepAspect = false) 
        {
            var _d = rectangle;
            _d.I7Q(bounds);
            if (!keepAspect)
                return _d;
            var _e = rectangle.Width / (float)rectangle.f7l();
            var _f = _d;
            var _g = _d.Width - _d.f7l() * _e;
            if(_g > 0)
            {
                _f.Width -= (int)RoundValue(_g);
            }
            else
            {
                var _i = _d.f7l() - _d.Width * (1f / _e);
                _f.o7A(_f.f7l() - (int)RoundValue(_i));
            }
            return _f;
        }
        /// <summary>
        /// The bool is passed on as keepAspect, and the bounds sit at the origin.
        /// </summary>
        public static Hiu z72(this Hiu search, si0 type, bool center = false)
        {
            return search.d7R(new Hiu(0, 0, type.Width, type.imI()), center);
        }
        #endregion

        /// <summary>
        /// First pushes the rectangle right or down past any negative offset, then pulls it back by
        /// any overshoot beyond bounds. If it is larger than bounds, the second step leaves it
        /// starting below zero again, so false is returned, though result still holds the shifted
        /// rectangle.
        /// </summary>
        public static bool q7x(this Hiu rectangle, si0 bounds, out Hiu result)
        {
            int x, y;
            if (rectangle.X < 0)
                x = -rectangle.X;
            else
                x = 0;
            if (rectangle.Y < 0)
                y = -rectangle.Y;
            else
                y = 0;
            rectangle.X += x;
            rectangle.Y += y;
            if (rectangle.A7j() <= bounds.Width)
                x = 0;
            else
                x = bounds.Width - rectangle.A7j();
            if (rectangle.t7h() <= bounds.imI())
                y = 0;
            else
                y = bounds.imI() - rectangle.t7h();
            rectangle.X += x;
            rectangle.Y += y;
            result = rectangle;
            if (rectangle.X < 0)
                return false;
            if (rectangle.Y < 0)
                return false;
            if (rectangle.A7j() > bounds.Width)
                return false;
            if (rectangle.t7h() > bounds.imI())
                return false;
            return true;
        }
        #endregion

        #region Static Methods

        public static Hiu B7Z(this IEnumerable<Hiu> list)
        {
            // Minimums start at 32767 and maximums at -32768 so the first rectangle replaces them.
            // An empty list passes these values to A7V unchanged.
            var _v = 32767;
            var _x = 32767;
            var _y = -32768;
            var _a = -32768;

            foreach (var r in list)
            {
                if (r.v7U() < _v)
                    _v = r.v7U() ;
                if (r.b7P() < _x)
                    _x = r.b7P();
                if (r.A7j() > _y)
                    _y = r.A7j();
                if (r.t7h() > _a)
                    _a = r.t7h();
            }
            return Hiu.A7V(_v, _x, _y, _a);
        }
        internal static Eit ToVector(Hiu rectangle)
        {
            return (Eit)rectangle;
        }

        internal static float GetDistance(Eit first, Eit second)
        {
            return ni8.vWN(first, second);
        }
        #endregion

        #region Base Functions
        internal static object State;
        internal static bool IsStateEmpty()
        {
            return State == null;
        }
        /// <summary>
        /// Math.Round defaults to rounding halves to even, so 2.5 becomes 2 and 3.5 becomes 4.
        /// </summary>
        internal static double RoundValue(double value)
        {
            return Math.Round(value);
        }
        #endregion
    }
}
