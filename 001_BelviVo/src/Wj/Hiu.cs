using System;

namespace Wj
{
    /// <summary>
    /// A rectangle of whole pixels: f7l/o7A read and set the height, v7U, b7P, A7j and t7h are the
    /// left, top, right and bottom edges.
    /// </summary>
    public struct Hiu
    {
        public static readonly Hiu k7o = default(Hiu);

        public int X;

        public int Y;

        public int Width;

        private int height;

        public Hiu(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            this.height = height;
        }

        public int f7l() => height;

        public void o7A(int value) => height = value;

        public int v7U() => X;

        public int b7P() => Y;

        public int A7j() => X + Width;

        public int t7h() => Y + height;

        public static Hiu A7V(int left, int top, int right, int bottom) => new Hiu(left, top, right - left, bottom - top);

        /// <summary>
        /// Cuts this rectangle down to its overlap with other; no overlap leaves the empty rectangle.
        /// </summary>
        public void I7Q(Hiu other)
        {
            int left = Math.Max(X, other.X);
            int top = Math.Max(Y, other.Y);
            int right = Math.Min(A7j(), other.A7j());
            int bottom = Math.Min(t7h(), other.t7h());
            this = right >= left && bottom >= top ? A7V(left, top, right, bottom) : k7o;
        }
    }
}
