using System;
using System.Linq;

//QvRectangleF 

namespace mp
{
    using System;
    using System.Globalization;
    using System.Runtime.CompilerServices;


    /// <summary>
    /// Represents a parameters of a rectangle with floats.
    /// </summary>
    public struct RectangleF
    {
        /// <summary>
        /// Creates a rectangle from four values (besides ctor with two points).
        /// </summary>
        /// <param name="left"> Leftmost X cooridate</param>
        /// <param name="top"> Topmost Y coordinate</param>
        /// <param name="right"> Rightmost X cooridate</param>
        /// <param name="bottom"> Bottommost Y coordinate</param>
        /// <returns>A new rectangle.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RectangleF FromLTRB(float left, float top, float right, float bottom)
        {
            // Width and height are derived as right minus left and bottom minus top, so
            // FromLTRB(2, 3, 10, 7) gives X=2, Y=3, Width=8, Height=4; reversed edges give
            // negative sizes, which IsEmpty reports as empty.
            return new RectangleF(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// Extends the rectangle by adding the given amounts on each side.
        /// </summary>
        /// <param name="rectangle">Parent rectangle to be extended.</param>
        /// <param name="x">Horizontal extension on each side.</param>
        /// <param name="y"> Vertical extension on each side.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RectangleF Expand(RectangleF rectangle, float x, float y)
        {
            // RectangleF is a struct, so this copy is what gets expanded and the caller's argument
            // is left unchanged.
            RectangleF result = new RectangleF(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
            result.Expand(x, y);
            return result;
        }

        /// <summary>
        /// Extends a rectangle by given values on eaach side.
        /// </summary>
        /// <param name="x">Horizontal extension on each side. </param>
        /// <param name="y">Vetrical extension on each side.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Expand(float x, float y)
        {
            this.Expand(new SizeF(x, y));
        }

        /// <summary>
        /// Extends the rectangle by adding the given X + Y values on each side.
        /// </summary>
        /// <param name="size">Size containing the X and Y to extand.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Expand(SizeF size)
        {
            // The origin moves back by the amount and the size grows by twice the amount, so each
            // side moves out by it: X=10, Width=20 expanded by 5 gives X=5, Width=30. Negative
            // amounts shrink the rectangle and can make the size negative.
            X -= size.Width;
            Y -= size.Height;

            Width += size.Width * 2f;
            Height += size.Height * 2f;
        }

        /// <summary>
        /// Calculates a rectangle encompassing both given rectangles.
        /// </summary>
        /// <param name="rA">First rectangle</param>
        /// <param name="rB">Second rectangle</param>
        /// <returns>Rectangle enencopausing second and first given.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RectangleF Union(RectangleF rA, RectangleF rB)
        {
            // Despite the local names, bottom holds the smaller top and top holds the larger
            // bottom, and they are passed in top, bottom order to FromLTRB, so the result is the
            // bounding box of both rectangles. Empty rectangles are not skipped, so a union with
            // Empty also takes in the origin.
            float left = Math.Min(rA.Left, rB.Left);
            float bottom = Math.Min(rA.Top, rB.Top);
            float right = Math.Max(rA.Right, rB.Right);
            float top = Math.Max(rA.Bottom, rB.Bottom);

            return RectangleF.FromLTRB(left, bottom, right, top);
        }
        /// <summary>
        /// Modifies the rectangle being the intersection of itself and a given one.
        /// </summary>
        /// <param name="other">Rectangle to intersect with.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Intersect(RectangleF other)
        {
            // Assigning to this replaces all four fields at once; when the two do not touch, this
            // becomes Empty.
            this = RectangleF.Intersect(this, other);
        }

        /// <summary>
        /// Checks for intersection of the rectangle with a given one (total or partial).
        /// </summary>
        /// <param name="rect">Rectangle to check for intersection.</param>
        /// <returns>True for any intersection.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IntersectsWith(RectangleF rect)
        {
            // Strict comparisons mean rectangles that only share an edge do not count as
            // intersecting, unlike AreIntersecting.
            return (this.Left < rect.Right) &&
                    (this.Right > rect.Left) &&
                    (this.Top < rect.Bottom) &&
                    (this.Bottom > rect.Top);
        }
        /// <summary>
        /// Checks whether a rectangle intersects or touches this rectangle.
        /// </summary>
        /// <param name="a">Rectangle to check for intersection.</param>
        /// <returns>True for any intersection, including touching edges.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool AreIntersecting(RectangleF a)
        {
            // The non-strict comparisons make touching edges count, so Intersect can return a
            // zero-width or zero-height rectangle for rectangles that share an edge.
            return (this.Left <= a.Right) &&
                    (this.Right >= a.Left) &&
                    (this.Top <= a.Bottom) &&
                    (this.Bottom >= a.Top);
        }

        /// <summary>
        /// Checks whether a rectangle lies completely inside this rectangle.
        /// </summary>
        /// <param name="a">Rectangle to check.</param>
        /// <returns>True if this rectangle contains the given one.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Contains(RectangleF a)
        {
            // Containment holds when clipping a to this leaves a unchanged. The comparison is
            // exact float equality, so rounding in the Right and Bottom arithmetic can affect the
            // result.
            return a == RectangleF.Intersect(this, a);
        }

        /// <summary>
        /// Computes the intersection of a rectangle with other.
        /// </summary>
        /// <param name="rA">First rectangle</param>
        /// <param name="rB">Second rectangle</param>
        /// <returns>New rectange indicating the intersection area</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RectangleF Intersect(RectangleF rA, RectangleF rB)
        {
            // Rectangles that do not touch give Empty rather than a rectangle with negative size
            // from the Max and Min below.
            if (!rA.AreIntersecting(rB))
                return RectangleF.Empty;

            // The overlap runs from the larger of the two near edges to the smaller of the two far
            // edges: (0,0,10,10) with (5,5,10,10) gives (5,5,5,5).
            float left = Math.Max(rA.Left, rB.Left);
            float top = Math.Max(rA.Top, rB.Top);
            float right = Math.Min(rA.Right, rB.Right);
            float bottom = Math.Min(rA.Bottom, rB.Bottom);



            return RectangleF.FromLTRB(left, top, right, bottom);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RectangleF(float x, float y, float width, float height)
        {
            this.left = x;
            this.top = y;
            this.width = width;
            this.height = height;
        }


        /// <summary>
        /// Both zero and negative sizes count as empty, so Empty and reversed rectangles from
        /// FromLTRB are both empty.
        /// </summary>
        public bool IsEmpty
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.Height <= 0f || this.Width <= 0f; }
        }
        /// <summary>
        /// Gets the leftmost boundary of the rectangle.
        /// </summary>
        public float Left
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.X; }
        }
        /// <summary>
        /// Gets the rightmost boundary of the rectangle. 
        /// </summary>
        public float Right
        {
            // Right and Bottom are computed from origin plus size on each read and are not stored,
            // so with a negative width Right lies left of Left.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.X + this.Width;}
        }
        /// <summary>
        /// Gets the topmost boudnary of the rectangle.
        /// </summary>
        public float Top
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.Y; }
        }
        /// Gets the lowermost boudnary of the rectangle. 
        public float Bottom
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.Y + this.Height; }
        }
        public PointF Location
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return new PointF(left, top); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.left = value.X;
                this.top = value.Y;
            }
        }
        /// <summary>
        /// Gets the size of rectangle
        /// </summary>
        public SizeF Size
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return new SizeF(this.width, this.height); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.width = value.Width; this.height = value.Height; }
        }
        public float Width
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.width; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.width = value; }
        }
        public float Height
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.height; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.height = value; }
        }
        /// <summary>
        /// Gets or sets the X-coordinate of the rectnagle's origin.
        /// </summary>
        public float X
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.left; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.left = value; }
        }

        public float Y
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.top; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.top = value; }
        }

        /// <summary>
        /// Checks any intersection of the rectange with the point.
        /// </summary>
        /// <param name="x">X coodinate of the point to check.</param>
        /// <param name="y">Y coodinate of the point to check.</param>
        /// <returns>True for any intersection.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Contains(float x, float y)
        {
            // The left and top edges are inclusive and the right and bottom edges exclusive, so a
            // point on Right or Bottom is outside; a rectangle with zero or negative size contains
            // no point.
            return (this.X <= x) &&
                (x < this.Right) &&
                (this.Y <= y) &&
                (y < this.Bottom);
        }
        /// <summary>
        /// Checks any intersection of the rectange with the point.
        /// </summary>
        /// <param name="pt">2D point to check.</param>
        /// <returns>True for any intersection.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Contains(PointF pt)
        {
            return this.Contains(pt.X, pt.Y);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Offset(float x, float y)
        {
            this.X += x;
            this.Y += y;
        }
        /// <summary>
        /// Adds offset of a 2D point from the location of the rectangle.
        /// </summary>
        /// <param name="pos">2D point specifying the offset value.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Offset(PointF pos)
        {
            this.Offset(pos.X, pos.Y);
        }

        /// <summary>
        /// Checks for equality
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            if (!(obj is RectangleF))
                return false;

            // Equality compares the four floats with ==, so a rectangle holding NaN is never equal
            // to itself.
            return (this == (RectangleF)obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator ==(RectangleF a, RectangleF b)
        {
            // The comparison is exact, with no tolerance for rounding.
            return a.X == b.X && a.Y == b.Y && a.Width == b.Width && a.Height == b.Height;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator !=(RectangleF a, RectangleF b)
        {
            return !(a == b);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static implicit operator RectangleF(Rectangle rect)
        {
            // Each integer converts to float implicitly; values above 2^24 in magnitude may lose
            // precision.
            return new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
          
            // The sum is truncated toward zero, so rectangles whose coordinates sum to the same
            // whole part share a hash. Equal rectangles always hash the same.
            return (int)(left + top + width + height);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // The invariant culture makes the output independent of the current locale, for
            // example "{X=1.5, Y=2, Width=3, Height=4}".
            return String.Format("{{X={0}, Y={1}, Width={2}, Height={3}}}", left.ToString(CultureInfo.InvariantCulture),
                top.ToString(CultureInfo.InvariantCulture), width.ToString(CultureInfo.InvariantCulture), height.ToString(CultureInfo.InvariantCulture));
        }



        /// <summary>
        /// Left uninitialised, this field holds all zero coordinates and sizes, which IsEmpty
        /// reports as empty.
        /// </summary>
        public static readonly RectangleF Empty;

        private float left, top, width, height;
    }
}
