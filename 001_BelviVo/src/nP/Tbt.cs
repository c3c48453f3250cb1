using System;

namespace nP
{
    /// <summary>
    /// A rectangle of whole pixels: GMe/yMn read and set the height, UM9, fMm, SMK and SMx are the
    /// left, top, right and bottom edges; wov is the empty rectangle.
    /// </summary>
    public struct Tbt
    {
        public static readonly Tbt wov = default(Tbt);

        public int X;

        public int Y;

        public int Width;

        private int height;

        public Tbt(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            this.height = height;
        }

        public Tbt(zH5 location, MbK size) : this(location.X, location.Y, size.Width, size.cJ6())
        {
        }

        public int GMe() => height;

        public void yMn(int value) => height = value;

        public int UM9() => X;

        public int fMm() => Y;

        public int SMK() => X + Width;

        public int SMx() => Y + height;

        public static Tbt iMr(int left, int top, int right, int bottom) => new Tbt(left, top, right - left, bottom - top);

        /// <summary>
        /// Cuts this rectangle down to its overlap with other; no overlap leaves the empty rectangle.
        /// </summary>
        public void uMT(Tbt other)
        {
            int left = Math.Max(X, other.X);
            int top = Math.Max(Y, other.Y);
            int right = Math.Min(SMK(), other.SMK());
            int bottom = Math.Min(SMx(), other.SMx());
            this = right >= left && bottom >= top ? iMr(left, top, right, bottom) : wov;
        }

        public static explicit operator Wb8(Tbt rect) => new Wb8(rect.X, rect.Y, rect.Width, rect.height);
    }
}
