using System;
using System.Runtime.CompilerServices;

namespace cq
{
    /// <summary>
    ///     A rectangle with float coordinates stored as origin plus size (similar to
    ///     System.Drawing.RectangleF)
    /// </summary>
    public struct TGB
    {
        private float x;

        private float y;

        private float width;

        private float height;

        /// <summary>The empty rectangle</summary>
        public static readonly TGB b19;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TGB(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TGB(MGf location, HGE size)
        {
            x = location.X;
            y = location.Y;
            width = size.Width;
            height = size.t1V();
        }

        public float X
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return x; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { x = value; }
        }

        public float Y
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return y; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { y = value; }
        }

        public float Width
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return width; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { width = value; }
        }

        /// <summary>Top edge (Y)</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float FQB() => y;

        /// <summary>Height</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float Q10() => height;

        /// <summary>Sets the height</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void P1h(float value) => height = value;

        /// <summary>Right edge (X + Width)</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float gQI() => x + width;

        /// <summary>Bottom edge (Y + height)</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float xQK() => y + height;

        /// <summary>The overlap of two rectangles, or b19 when they do not overlap</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TGB pQc(TGB a, TGB b)
        {
            float left = Math.Max(a.x, b.x);
            float right = Math.Min(a.gQI(), b.gQI());
            float top = Math.Max(a.y, b.y);
            float bottom = Math.Min(a.xQK(), b.xQK());
            if (right < left || bottom < top)
                return b19;
            return new TGB(left, top, right - left, bottom - top);
        }

        /// <summary>Replaces this rectangle by its overlap with another</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void XQU(TGB other)
        {
            this = pQc(this, other);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static explicit operator TGB(RectangleI a)
        {
            return new TGB(a.X, a.Y, a.Width, a.GetHeight());
        }
    }
}
