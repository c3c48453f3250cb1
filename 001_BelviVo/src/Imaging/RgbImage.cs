/*
 * Holds a 24-bit image as a grid of RgbTriple values indexed [row, column], and offers mirroring,
 * red/blue swapping, resizing, rotation, cropping and pasting from a PixelImage. Resize, rotate
 * and crop build a new RgbImage, or return this when nothing needs doing, while ApplyTransform and
 * PasteFrom change the current grid. Resizing, rotating and cropping wrap the source and target
 * grids with ImageFactory, pin them through PinnedPool and hand the pointers to ImageExtensions.
 * Pasting clips the source against the target and then copies it one row at a time through the
 * nested CopyContext.
 */
using System;

namespace Imaging
{
public partial class RgbImage
{ private RgbTriple<byte>[,] m_jpeg;

public RgbTriple<byte>[,] GetPixels()
{ return m_jpeg; }
public void SetPixels( RgbTriple<byte>[,] pixels )
{ m_jpeg = pixels; }

public int Width { get { return ImageFactory.Width<RgbTriple<byte>>( GetPixels() ); } }
public int Height()
{ return ImageFactory.Height<RgbTriple<byte>>( GetPixels() ); }
public int ChannelCount()
{ return 3; }

public RgbImage( RgbTriple<byte>[,] pixels )
{ SetPixels( pixels ); }

public RgbImage( int width, int height )
{ SetPixels( new RgbTriple<byte>[height, width] ); }

public RgbImage( byte[] data )
{ SetPixels( (RgbTriple<byte>[,])ImageFileExtensions.ToGrayPixelGrid( data ) ); }

/// <summary>
/// Mirroring runs before the channel swap, and each step replaces the stored grid with the one it
/// produces.
/// </summary>
public void ApplyTransform( bool mirror, bool swapRedBlue )
{ if ( mirror )
  { SetPixels( ArrayTransforms.Flip<RgbTriple<byte>>( GetPixels(), FlipMode.Horizontal ) ); }
  if ( swapRedBlue )
  { SetPixels( ArrayConverter.Convert<RgbTriple<byte>, RgbTriple<byte>>( GetPixels(), new StructTransformHandler<RgbTriple<byte>, RgbTriple<byte>>( SwapRedBlue ) ) ); }
}

/// <summary>
/// This is the per-pixel handler passed to ArrayConverter: red and blue trade places and green is
/// copied through.
/// </summary>
private void SwapRedBlue( RgbTriple<byte> source, ref RgbTriple<byte> target )
{ target.Blue = source.Red;
  target.Green = source.Green;
  target.Red = source.Blue;
}

/// <summary>
/// The source grid is cast to RgbaColor&lt;byte&gt;, and only its red, green and blue values are
/// written.
/// </summary>
public void PasteFrom( PixelImage source, int x, int y )
{ Paste( (RgbaColor<byte>[,])source.GetPixels(), x, y ); }

/// <summary>
/// Positions are kept as flat offsets (row * width + column) into the source and target. Example: a
/// 4x3 source pasted at x=-1, y=2 into a 10x5 target gives sptr=1, count=3, dptr=20 and rows=3, so
/// source columns 1..3 land at target row 2, column 0.
/// </summary>
private void Paste( RgbaColor<byte>[,] source, int x, int y )
{ var context = new CopyContext();
  int sptr, dptr, rows, count, targetHeight;
  Action<int, int, int> paint;

  context.Source = source;
  context.Target = this;
  dptr = 0;
  targetHeight = Height();
  context.TargetWidth = Width;
  sptr = 0;
  rows = ImageFactory.Height<RgbaColor<byte>>( context.Source );
  context.SourceWidth = ImageFactory.Width<RgbaColor<byte>>( context.Source );
  count = context.SourceWidth;

  // A negative y skips the source rows above the top edge. A positive y moves the start down and
  // trims rows that would run past the bottom.
  if (y < 0)
  { sptr += Math.Abs( y ) * context.SourceWidth;
    rows -= Math.Abs( y );
  }
  else if (y > 0)
  { dptr += y * context.TargetWidth;
    if (y + rows > targetHeight)
    { rows = targetHeight - y; }
  }

  // Horizontally, a negative x skips leading source columns, and a positive x shifts the start and
  // trims columns past the right edge.
  if (x < 0)
  { int skip = Math.Abs( x );
    sptr += skip;
    count -= skip;
  }
  else if (x > 0)
  { dptr += x;
    if (x + context.SourceWidth > context.TargetWidth)
    { count = context.TargetWidth - x; }
  }

  // Nothing is copied when clipping leaves no columns or no rows.
  if (count < 1) return;
  if (rows < 1) return;
  if (rows > Height()) rows = Height();
  if (count > Width) count = Width;

  paint = new Action<int, int, int>( context.CopyRow );
  // Each pass advances both offsets by one full row of their own width.
  for (int row = 0; row < rows; row++)
  { paint( dptr, sptr, count );
    sptr += context.SourceWidth;
    dptr += context.TargetWidth;
  }
}

/// <summary>
/// Returns the same instance when the size is unchanged or either dimension is zero.
/// </summary>
public RgbImage Resize( int width, int height )
{ if ( width == Width && height == Height() ) return this;
  if ( width == 0 ) return this;
  if ( height == 0 ) return this;
  return ResizeTo( width, height );
}

/// <summary>
/// Only shrinks: a size that is not positive or is larger than the longer side returns this. For
/// 400x200 and size 100, the aspect ratio is 2, which gives 100x50, and the shorter side is
/// truncated.
/// </summary>
public RgbImage ScaleToFit( int size )
{ float aspectRatio;
  int width, height;
  if ( size <= 0 ) return this;
  if ( size > Math.Max( Width, Height() ) ) return this;
  aspectRatio = (float)Width / (float)Height();
  if (Width > Height())
  { width = size;
    height = (int)(size/aspectRatio);
  }
  else
  { height = size;
    width = (int)(size*aspectRatio);
  }
  return ResizeTo( width, height );
}

  /// <summary>
  /// Both grids stay pinned while ImageExtensions.ResizeImage runs, and the using blocks dispose of
  /// the wrappers afterwards.
  /// </summary>
  private RgbImage ResizeTo( int width, int height )
  { RgbImage imager = new RgbImage( width, height );
    using (ArrayBox<RgbTriple<byte>> data = ImageFactory.Wrap<RgbTriple<byte>>( GetPixels() ))
    { PinnedBuffer srcPtr = PinnedPool.Pin( data );
      using (ArrayBox<RgbTriple<byte>> dest = ImageFactory.Wrap<RgbTriple<byte>>( imager.GetPixels() ))
      { PinnedBuffer dstPtr = PinnedPool.Pin( dest );
        ImageExtensions.ResizeImage( srcPtr, dstPtr, Interpolation.Default );
      }
    }
    return imager;
  }

  /// <summary>
  /// Only 90, 180, 270 and -90 are handled, as a transpose and a flip or as a flip alone. Any other
  /// value, or a 90/270 turn of an image taller than it is wide, returns this.
  /// </summary>
  public RgbImage RotateQuarterTurns( double degrees )
  { RgbTriple<byte>[,] rotated;
    if (degrees == 270 || degrees == -90)
    { if ( Width < Height() ) return this;
      rotated = ArrayTransforms.Flip<RgbTriple<byte>>( ArrayTransforms.Transpose<RgbTriple<byte>>( GetPixels() ), FlipMode.Vertical );
    }
    else if (degrees == 180)
    { rotated = ArrayTransforms.Flip<RgbTriple<byte>>( GetPixels(), FlipMode.Both ); }
    else if (degrees == 90)
    { if ( Width < Height() ) return this;
      rotated = ArrayTransforms.Flip<RgbTriple<byte>>( ArrayTransforms.Transpose<RgbTriple<byte>>( GetPixels() ), FlipMode.Horizontal );
    }
    else
    { return this; }
    return new RgbImage( rotated );
  }

   public RgbImage RotateArbitrary( double angle )
   { RgbImage imager = new RgbImage( Width, Height() );
     using (ArrayBox<RgbTriple<byte>> source = ImageFactory.Wrap<RgbTriple<byte>>( GetPixels() ))
     { PinnedBuffer sourcePtr = PinnedPool.Pin( source );
       using (ArrayBox<RgbTriple<byte>> target = ImageFactory.Wrap<RgbTriple<byte>>( imager.GetPixels() ))
       { PinnedBuffer targetPtr = PinnedPool.Pin( target );
         ImageExtensions.RotateImage( sourcePtr, targetPtr, angle );
       }
     }
     return imager;
   }

   public RgbImage RotateToFit( double angle )
   { var rotated = RotateArbitrary( angle );
     IntRect bounds = ComputeBounds( angle, rotated.Width, rotated.Height() );
     return rotated.CropTo( bounds.X, bounds.Y, bounds.Width, bounds.GetHeight() );
   }

   /// <summary>
   /// Returns a rectangle centred on the image centre. Odd quarter turns are mirrored through π
   /// minus the angle, and the result is reduced into [0, π). outer_x and outer_y give the bounding
   /// box of the turned rectangle, and twice cut_x and cut_y is taken off them. At an angle of 0,
   /// the sine is 0, so both cuts are 0 and the whole image is kept.
   /// </summary>
   private IntRect ComputeBounds( double angle, int width, int height )
   { // angle in degrees
     double radians = angle * (Math.PI / 180);
     double reduced;
     if ((((int)Math.Floor( radians / (Math.PI / 2) )) & 1) != 0)
     { reduced = Math.PI - radians; }
     else { reduced = radians; }
     double flip_angle = (reduced % Math.PI + Math.PI) % Math.PI;

     double outer_x = width * Math.Cos( flip_angle ) + height * Math.Sin( flip_angle );
     double outer_y = width * Math.Sin( flip_angle ) + height * Math.Cos( flip_angle );

     double diagonal;
     if (width < height)
     { diagonal = Math.Atan2( outer_x, outer_y ); }
     else
     { diagonal = Math.Atan2( outer_y, outer_x ); }
     double opposite = Math.PI - flip_angle - diagonal;

     int side = width >= height ? width : height;
     double cut_y = side * Math.Cos( flip_angle ) * Math.Sin( flip_angle ) / Math.Sin( opposite ) * Math.Cos( diagonal );
     double cut_x = cut_y * Math.Tan( diagonal );

     int new_x = (int)( outer_x - 2d * cut_x );
     int new_y = (int)( outer_y - 2d * cut_y );
     return new IntRect( width/2-new_x/2, height/2-new_y/2, new_x, new_y );
   }

 /// <summary>
 /// The region is copied into a new image of width by height, and this image is left as it was.
 /// </summary>
 public RgbImage CropTo( int x, int y, int width, int height )
 { IntRect bounds = new IntRect( x, y, width, height );
   RgbImage cropped = new RgbImage( bounds.Width, bounds.GetHeight() );
   using (ArrayBox<RgbTriple<byte>> region = ImageFactory.WrapRegion<RgbTriple<byte>>( GetPixels(), bounds ))
   using (ArrayBox<RgbTriple<byte>> target = ImageFactory.Wrap<RgbTriple<byte>>( cropped.GetPixels() ))
   { ArrayUnwrapper.Copy<RgbTriple<byte>>( region, target );
   }
   return cropped;
 }

public void Save( string path = "" )
{ }

public void Load( string path )
{ }

#region Nested Types

/// <summary>
/// Holds what the row copier in Paste shares: both grids and the widths that turn flat offsets back
/// into rows and columns.
/// </summary>
private sealed class CopyContext
{ public int TargetWidth;
  public int SourceWidth;
  public RgbaColor<byte>[,] Source;
  public RgbImage Target;

  /// <summary>
  /// Each flat offset is split by its own width: with a TargetWidth of 10, a destPtr of 20 is row
  /// 2, column 0. Alpha is dropped from each pixel.
  /// </summary>
  internal void CopyRow( int destPtr, int srcPtr, int count )
  { int destRow = destPtr / TargetWidth;
    int destCol = destPtr % TargetWidth;
    int srcRow = srcPtr / SourceWidth;
    int srcCol = srcPtr % SourceWidth;
    for (int i = 0; i < count; i++)
    { RgbaColor<byte> color = Source[srcRow, srcCol + i];
      Target.GetPixels()[destRow, destCol + i] = new RgbTriple<byte>( color.Red, color.Green, color.Blue );
    }
  }
}

#endregion
}
}
