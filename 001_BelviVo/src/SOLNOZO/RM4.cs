using System;

namespace SOLNOZO
{
    /// <summary>
    /// A rectangle of whole pixels: gwe/bwE read and set the height, hw9, Qwx, iwZ and rwr are the left, top, right and bottom edges.
    /// </summary>
    public struct RM4
    {
        public int X;

        public int Y;

        public int Width;

        private int height;

        public RM4(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            this.height = height;
        }

        public RM4(qMC location, UMB size) : this(location.X, location.Y, size.Width, size.iG5())
        {
        }

        public int gwe() => height;

        public void bwE(int value) => height = value;

        public int hw9() => X;

        public int Qwx() => Y;

        public int iwZ() => X + Width;

        public int rwr() => Y + height;

        public static RM4 rwQ(int left, int top, int right, int bottom) => new RM4(left, top, right - left, bottom - top);

        /// <summary>
        /// Cuts this rectangle down to its overlap with other; no overlap leaves the empty rectangle.
        /// </summary>
        public void fwO(RM4 other)
        {
            int left = Math.Max(X, other.X);
            int top = Math.Max(Y, other.Y);
            int right = Math.Min(iwZ(), other.iwZ());
            int bottom = Math.Min(rwr(), other.rwr());
            this = right >= left && bottom >= top ? rwQ(left, top, right, bottom) : default(RM4);
        }

    }
}
