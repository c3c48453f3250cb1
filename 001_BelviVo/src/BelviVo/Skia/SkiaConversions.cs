/*
 * Renders SVG data into square PNG images and turns those into SkiaSharp or Eto bitmaps. Every
 * public entry point routes through RenderSvgBytes to RenderSvgToPng, which parses the SVG, fits
 * it centered on a transparent square canvas and encodes a snapshot. The entry points differ only
 * in where the SVG comes from (a file path or a byte array) and what they wrap the PNG bytes in.
 * Any exception along the way, including a failed cast of the object argument, is caught and
 * turned into a null result.
 */
using System;
using System.IO;
using SkiaSharp;
using SkiaSharp.Extended.Svg;

namespace BelviVo.Skia {
  class SkiaConversions {

  public static byte[] SvgFileToPngBytes(object streamObj, int nDim) {
    byte[] rc = null;
    try {
      FileStream fs = File.OpenRead((string)streamObj);
      try { rc = (byte[])RenderSvgBytes(fs, nDim); } finally { if (fs != null) ((IDisposable)fs).Dispose(); }
    } catch (Exception e) { rc = null; }
    return rc;
  }
  public static SkiaSharp.SKBitmap DecodeScaledBitmap(object bytes, float zoom, float nMaxIconSize) {
    // A zero zoom falls back to 20, and the pixel edge is nMaxIconSize times zoom truncated to an
    // int, so an nMaxIconSize of 16 at zoom 0 gives 320.
    if (zoom == 0) zoom = 20; 
    SKBitmap rc = null;
    try {
      byte[] bytes2 = (byte[])bytes;
      MemoryStream ms = new MemoryStream(bytes2);
      try {
        rc = (SKBitmap)DecodeBitmap(RenderSvgBytes(ms, (int)(nMaxIconSize * zoom)));
      } finally { if (ms != null) ((IDisposable)ms).Dispose(); }
    } catch (Exception e) { rc = null; }
    return rc;
  }
  public static byte[] SvgBytesToPngScaled(object bytes, float zoom, float nMaxIconSize) {
    if (zoom == 0) zoom = 20; 
    byte[] rc = null;
    try {
      byte[] bytes2 = (byte[])bytes;
      MemoryStream ms = new MemoryStream(bytes2);
      try {
        rc = (byte[])RenderSvgBytes(ms, (int)(nMaxIconSize * zoom));
      } finally { if (ms != null) ((IDisposable)ms).Dispose(); }
    } catch (Exception e) { rc = null; }
    return rc;
  }
  public static byte[] RenderSvgToPng(object streamObj, int nDim) {
    byte[] rc = null;
    try {
      SKSvg svgfile = new SKSvg();
      svgfile.Load((Stream)streamObj);
      using (var surface = SKSurface.Create(new SKImageInfo(nDim, nDim))) {
        using (SKCanvas c = surface.Canvas) {
          c.Clear(SKColors.Transparent);
          SKMatrix matrix;
          // The uniform scale keeps the aspect ratio by fitting the larger side; for a 100x50 SVG
          // at nDim 64, the scale is 0.64, giving a 64x32 picture.
          float scale = Math.Min((float)nDim / svgfile.CanvasSize.Width, (float)nDim / svgfile.CanvasSize.Height);

          matrix = SKMatrix.CreateScale(scale, scale);
          // These offsets center the fitted picture; in the 64x32 example TransX is 0 and TransY
          // is (64-32)/2 = 16.
          matrix.TransX = ((float)nDim - svgfile.CanvasSize.Width * scale) / 2;
          matrix.TransY = ((float)nDim - svgfile.CanvasSize.Height * scale) / 2;
          c.DrawPicture(svgfile.Picture, ref matrix);
          c.Flush();

          // The snapshot is encoded with the default Encode, which produces PNG, and copied into a
          // managed array.
          rc = (byte[])ToByteArray(EncodeImage(surface.Snapshot()));
        }
      }
    } catch (Exception e) { rc = null; }
    return rc;
  }
  public static Eto.Drawing.Bitmap RenderSvgToBitmap(object binArr, int nDim) {
    Eto.Drawing.Bitmap rc = null;
    try {
      // binArr is passed straight to RenderSvgToPng, which casts it to Stream, so it must be a
      // Stream rather than a byte array; the bitmap is then built from the returned PNG bytes.
      rc = new Eto.Drawing.Bitmap((byte[])RenderSvgBytes(binArr, nDim));
    } catch (Exception e) { rc = null; }
    return rc;
  }
  internal static object RenderSvgBytes(object a, int b) { return SkiaConversions.RenderSvgToPng(a, b); }
  internal static void DisposeObject(object a) { ((IDisposable)a).Dispose(); }
  internal static object DecodeBitmap(object a) { return SkiaSharp.SKBitmap.Decode((byte[])a); }
  internal static SKSize GetSvgCanvasSize(object a) { return ((SKSvg)a).CanvasSize; }
  internal static SKMatrix CreateScaleMatrix(float a, float b) { return SKMatrix.CreateScale(a, b); }
  internal static object GetSvgPicture(object a) { return ((SKSvg)a).Picture; }
  internal static void FlushCanvas(object a) { ((SKCanvas)a).Flush(); }
  internal static object EncodeImage(object a) { return ((SKImage)a).Encode(); }
  internal static object ToByteArray(object a) { return ((SKData)a).ToArray(); }
  }
}
