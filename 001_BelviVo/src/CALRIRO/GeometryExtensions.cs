/*
 * Converts in both directions between the System.Drawing point, rectangle and size types and the
 * IntPoint, FloatPoint, IntRect, NJF, FJQ and jJe types. Point, Rectangle and Size pair with
 * IntPoint, IntRect and FJQ, and PointF, RectangleF and SizeF pair with FloatPoint, NJF and jJe.
 * Each extension method is stateless and copies coordinates and dimensions field by field into a
 * new value.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;

namespace CALRIRO {
    public static class GeometryExtensions {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IntPoint jNc(this Point point) {
            return new IntPoint(point.X, point.Y);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FloatPoint wNp(this PointF point) {
            return new FloatPoint(point.X, point.Y);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point PNG(this IntPoint point) {
            return new Point(point.X, point.Y);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PointF JN9(this FloatPoint point) {
            return new PointF(point.X, point.Y);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IntRect aNU(this Rectangle rectangle) {
            return new IntRect(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static NJF VNF(this RectangleF rectangle) {
            return new NJF(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        }

        /// <summary>
        /// Unlike aNU, which reads Rectangle.Height, this method takes the height argument from
        /// v8w() while X, Y and Width are read as members.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Rectangle PN1(this IntRect rectangle) {
            return new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.v8w());
        }

        /// <summary>
        /// The height argument comes from bSe(), the counterpart of the Height property that VNF
        /// reads.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RectangleF JNT(this NJF rectangle) {
            return new RectangleF(rectangle.X, rectangle.Y, rectangle.Width, rectangle.bSe());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FJQ BNu(this Size size) {
            return new FJQ(size.Width, size.Height);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static jJe hNw(this SizeF size) {
            return new jJe(size.Width, size.Height);
        }

        /// <summary>
        /// The height is read through jLP() rather than a member, mirroring how BNu reads
        /// Size.Height.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Size JNv(this FJQ size) {
            return new Size(size.Width, size.jLP());
        }

        /// <summary>
        /// As in JNv, only the height goes through a method call, here CLH().
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SizeF MNy(this jJe size) {
            return new SizeF(size.Width, size.CLH());
        }
    }
}
