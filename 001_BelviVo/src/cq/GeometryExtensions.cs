/*
 * Converts System.Drawing points, rectangles and sizes to and from the program's own types, as
 * extension methods in both directions. The integer types Point, Rectangle and Size pair with qOi,
 * dGN and QGw, and the float types PointF, RectangleF and SizeF pair with MGf, TGB and HGE. Each
 * conversion copies the members one by one into the target's constructor.
 */
using System.Drawing;
using System.Runtime.CompilerServices;

namespace cq
{
   static public class GeometryExtensions
   {
      /// <summary>
      /// Values pass straight through with no rounding or range checks.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      static public qOi WxN ( this System.Drawing.Point point ) => new qOi( point.X , point.Y );

      [MethodImpl(MethodImplOptions.NoInlining)]
      static public MGf Fxl ( this System.Drawing.PointF point ) => new MGf( point.X , point.Y );

      [MethodImpl(MethodImplOptions.NoInlining)]
      static public System.Drawing.Point cxR ( this qOi point ) => new System.Drawing.Point( point.X , point.Y );

      [MethodImpl(MethodImplOptions.NoInlining)]
      static public System.Drawing.PointF Jxi ( this MGf point ) => new System.Drawing.PointF( point.X , point.Y );

      /// <summary>
      /// Arguments keep System.Drawing's order of X, Y, Width, Height, so Rectangle(10, 20, 30, 40)
      /// becomes dGN(10, 20, 30, 40). The rectangle is given as a corner plus a size, not as two
      /// corners.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      static public dGN QxM ( this System.Drawing.Rectangle rectangle ) => new dGN( rectangle.X , rectangle.Y , rectangle.Width , rectangle.Height );

      [MethodImpl(MethodImplOptions.NoInlining)]
      static public TGB Cxg ( this System.Drawing.RectangleF rectangle ) => new TGB( rectangle.X , rectangle.Y , rectangle.Width , rectangle.Height );

      [MethodImpl(MethodImplOptions.NoInlining)]
      static public System.Drawing.Rectangle uxC ( this dGN rectangle ) => new System.Drawing.Rectangle( rectangle.X , rectangle.Y , rectangle.Width , rectangle.Height );

      [MethodImpl(MethodImplOptions.NoInlining)]
      static public System.Drawing.RectangleF YxI ( this TGB rectangle ) => new System.Drawing.RectangleF( rectangle.X , rectangle.Y , rectangle.Width , rectangle.Height );

      /// <summary>
      /// Only Width and Height are copied, and an empty Size is not treated as a special case.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      static public QGw mxn ( this System.Drawing.Size size ) => new QGw( size.Width , size.Height );

      [MethodImpl(MethodImplOptions.NoInlining)]
      static public HGE kxB ( this System.Drawing.SizeF size ) => new HGE( size.Width , size.Height );

      [MethodImpl(MethodImplOptions.NoInlining)]
      static public System.Drawing.Size mxs ( this QGw size ) => new System.Drawing.Size( size.Width , size.Height );

      [MethodImpl(MethodImplOptions.NoInlining)]
      static public System.Drawing.SizeF nxK ( this HGE size ) => new System.Drawing.SizeF( size.Width , size.Height );
   }
}
