using System;

namespace SOLNOZO
{
    /// <summary>
    /// A rectangle of float extents: bG1/CGs read and set the height, qFr and UFu are the right and bottom edges.
    /// </summary>
    public struct QMT
    {
        public float X;

        public float Y;

        public float Width;

        private float height;

        public QMT(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            this.height = height;
        }

        public QMT(VMo location, bMh size) : this(location.X, location.Y, size.Width, size.jGX())
        {
        }

        public float bG1() => height;

        public void CGs(float value) => height = value;

        public float qFr() => X + Width;

        public float UFu() => Y + height;

        /// <summary>
        /// The overlap of two rectangles; the empty rectangle when they do not overlap.
        /// </summary>
        public static QMT gFt(QMT first, QMT second)
        {
            float left = Math.Max(first.X, second.X);
            float top = Math.Max(first.Y, second.Y);
            float right = Math.Min(first.qFr(), second.qFr());
            float bottom = Math.Min(first.UFu(), second.UFu());
            return right >= left && bottom >= top ? new QMT(left, top, right - left, bottom - top) : default(QMT);
        }

        public void rFL(QMT other) => this = gFt(this, other);
    }
}
