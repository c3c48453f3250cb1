using System;

namespace nP
{
    /// <summary>
    /// A rectangle of float extents: KJP/gJi read and set the height, soe, Iox and uoI are the top,
    /// right and bottom edges; eJ3 is the empty rectangle.
    /// </summary>
    public struct Wb8
    {
        public static readonly Wb8 eJ3 = default(Wb8);

        public float X;

        public float Y;

        public float Width;

        private float height;

        public Wb8(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            this.height = height;
        }

        public Wb8(mb0 location, ibc size) : this(location.X, location.Y, size.Width, size.KJu())
        {
        }

        public float KJP() => height;

        public void gJi(float value) => height = value;

        public float soe() => Y;

        public float Iox() => X + Width;

        public float uoI() => Y + height;

        /// <summary>
        /// The overlap of two rectangles; the empty rectangle when they do not overlap.
        /// </summary>
        public static Wb8 eoF(Wb8 first, Wb8 second)
        {
            float left = Math.Max(first.X, second.X);
            float top = Math.Max(first.Y, second.Y);
            float right = Math.Min(first.Iox(), second.Iox());
            float bottom = Math.Min(first.uoI(), second.uoI());
            return right >= left && bottom >= top ? new Wb8(left, top, right - left, bottom - top) : eJ3;
        }

        public void QoL(Wb8 other) => this = eoF(this, other);
    }
}
