/*
 * Represents a rectangle by its centre, size and angle, and finds its turned corners and the
 * axis-aligned box around them. GetRotatedCorners builds the unturned corners from centre and
 * size, then turns each one about the centre with PointMath.Rotate. GetBounds takes the minimum
 * and maximum of those corners. IntRect and FloatRect convert implicitly with angle 0, and
 * equality compares all three fields.
 */
using System;
using System.Linq;

namespace Imaging
{
    public partial struct RotatedRect
    {
        public FloatPoint center;
        public FloatSize size;
        public float angle;
        /// <summary>
        /// Zero centre, zero size and zero angle.
        /// </summary>
        public static readonly RotatedRect Empty = default(RotatedRect);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public RotatedRect(FloatPoint center, FloatSize size, Single angle)
        {
            // The centre is rebuilt from its X and Y, not assigned as a whole value.
            this.center = new FloatPoint(center.X, center.Y);
            this.size = size;
            this.angle = angle;
        }

        /// <summary>
        /// The rectangle turned by angle about its centre.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public RotatedRect(FloatRect rect, Single angle)
            : this(new FloatPoint(rect.X + rect.Width / 2f, rect.Y + rect.GetHeight() / 2f), rect.GetSize(), angle)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsEmpty()
        {
            // Equals compares every field, so a zero-size rectangle away from the origin or with a
            // nonzero angle is not empty.
            return Equals(Empty);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FloatRect GetBounds()
        {
            // The box is the smallest axis-aligned rectangle holding all four turned corners; its
            // width is maxX - minX and its height is maxY - minY.
            FloatPoint[] corners;
            corners = GetRotatedCorners();
            var minX = corners.Min((p) => p.X);
            var maxX = corners.Max((p) => p.X);
            var minY = corners.Min((p) => p.Y);
            var maxY = corners.Max((p) => p.Y);
            return new FloatRect(minX, minY, maxX - minX, maxY - minY);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FloatPoint[] GetRotatedCorners()
        {
            // The centre and angle go into locals because a lambda inside a struct instance method
            // cannot capture this.
            FloatPoint offset = center;
            float rotation = angle;
            Func<FloatPoint, FloatPoint> toWorld;
            toWorld = (p) => {
                return new FloatPoint(p.X + offset.X, p.Y + offset.Y);
            };
            Func<FloatPoint, FloatPoint> rotate;
            rotate = (p) => {
                return PointMath.Rotate(p, rotation);
            };
            Func<FloatPoint, FloatPoint> toLocal;
            toLocal = (p) => {
                return new FloatPoint(p.X - offset.X, p.Y - offset.Y);
            };
            // Each corner is shifted so the centre is the origin, turned, then shifted back, so
            // the turn is about the centre. For example, with centre (10,5), the corner (12,6) is
            // turned as (2,1) before (10,5) is added back.
            return GetCorners().Select(toLocal).Select(rotate).Select(toWorld).ToArray();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private FloatPoint[] GetCorners()
        {
            Single halfWidth;
            halfWidth = size.Width / 2f;
            Single halfHeight;
            halfHeight = size.Height() / 2f;
            // The order is min-x/min-y, max-x/min-y, max-x/max-y, then min-x/max-y. For example,
            // centre (10,5) and size 4×2 give (8,4), (12,4), (12,6), (8,6).
            return new FloatPoint[] { new FloatPoint(center.X - halfWidth, center.Y - halfHeight), new FloatPoint(center.X + halfWidth, center.Y - halfHeight), new FloatPoint(center.X + halfWidth, center.Y + halfHeight), new FloatPoint(center.X - halfWidth, center.Y + halfHeight) };
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static implicit operator RotatedRect(IntRect rect)
        {
            // The IntRect becomes a FloatRect first, then takes the centre-and-size constructor
            // with angle 0.
            return new RotatedRect((FloatRect)rect, 0f);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static implicit operator RotatedRect(FloatRect rect)
        {
            return new RotatedRect(rect, 0f);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            if (obj is RotatedRect)
            {
                RotatedRect other;
                other = (RotatedRect)obj;
                // Floats are compared exactly, so angles 0 and 360 count as different rectangles.
                return other.center.Equals(center) && other.size.Equals(size) && other.angle.Equals(angle);
            }
            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override Int32 GetHashCode()
        {
            return base.GetHashCode();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static FloatPoint ConvertRect(FloatRect rect)
        {
            // Returns a point from FloatRectExtensions.FloatCenter, not a RotatedRect.
            return FloatRectExtensions.FloatCenter(rect);
        }
    }
}
