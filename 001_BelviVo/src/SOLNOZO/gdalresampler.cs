using System;
using System.Collections.Generic;

namespace SOLNOZO {
  abstract class GdalResampler {
    delegate void ResizeHandler(GGQ image, GGQ destImage);
    /// <summary>
    /// Maps the Type returned by a color format's xlj() to the copy routine for that format's
    /// element type; it is filled once by the static constructor and only read afterwards.
    /// </summary>
    static Dictionary<Type, ResizeHandler> resizers;
    static GdalResampler() {
      resizers = new Dictionary<Type, ResizeHandler>();
      // Each handler takes object parameters, and the method group still converts to ResizeHandler
      // because reference-type parameters are contravariant; any format type not added here is
      // rejected in ResizeInto.
      resizers.Add(typeof(xvq.Uyq), ResizeByte);
      resizers.Add(typeof(xvq.SyE), ResizeDouble);
      resizers.Add(typeof(xvq.VyY), ResizeInt16);
      resizers.Add(typeof(xvq.LyS), ResizeSingle);
      resizers.Add(typeof(xvq.TyZ), ResizeInt32);
    }
    /// <summary>
    /// Allocates a fresh destination whose array is sized [size.iG5(), size.Width], then fills it
    /// from image; the caller owns the returned KGt.
    /// </summary>
    internal static KGt<TDepth> Resize<TDepth>(KGt<TDepth> image, UMB size) where TDepth : struct, PgK {
      KGt<TDepth> result = PixelArray.g3G<TDepth>(new TDepth[size.iG5(), size.Width]);
      ResizeInto(image, result);
      return result;
    }
    /// <summary>
    /// Wraps the raw source data and a newly allocated array in KGt views, resizes between them and
    /// returns only the array, so the caller never holds the wrappers.
    /// </summary>
    internal static TDepth[,] ResizeData<TDepth>(object data, UMB size) where TDepth : struct, PgK {
      TDepth[,] result = new TDepth[size.iG5(), size.Width];
      // Both views are disposed before returning, but result is still filled because ResizeInto
      // writes into the array the destination view was built on.
      using (KGt<TDepth> source = PixelArray.g3G<TDepth>(data)) {
        using (KGt<TDepth> destination = PixelArray.g3G<TDepth>(result)) {
          ResizeInto(source, destination);
        }
      }
      return result;
    }
    /// <summary>
    /// Both arguments are cast to GGQ, so anything else fails with an InvalidCastException before
    /// any copying starts.
    /// </summary>
    internal static void ResizeInto(object source, object destination) {
      Type colorType;
      ResizeHandler handler;
      // Jlg must accept the two color formats, since each handler reads and writes the same number
      // and type of elements per pixel and does no conversion.
      if (!((GGQ)source).ColorInfo.Jlg(((GGQ)destination).ColorInfo, xvq.Vxz.Wiq)) {
        throw new Exception("image color format difference not supported");
      } else {
        colorType = ((GGQ)source).ColorInfo.xlj();
        handler = null;
        // A failed lookup throws instead of calling a null handler.
        if (!resizers.TryGetValue(colorType, out handler)) {
          throw new Exception(string.Format("ColorInfo type {0} not supported by image resizer", colorType));
        }
        handler(((GGQ)source), ((GGQ)destination));
      }
    }
    /// <summary>
    /// Nearest-neighbour scaling through raw pointers: each destination pixel copies every element
    /// of the source pixel that its scaled coordinates truncate to.
    /// </summary>
    private static unsafe void ResizeByte(object source, object destination) {
      // Example: source width 10, destination width 4 gives xRatio 2.5, so destination columns 0,
      // 1, 2, 3 read source columns 0, 2, 5, 7; source height 3, destination height 6 gives yRatio
      // 0.5, so destination rows 0 to 5 read source rows 0, 0, 1, 1, 2, 2.
      float xRatio = (float)((GGQ)source).Width / (float)((GGQ)destination).Width, yRatio = (float)((GGQ)source).Height / (float)((GGQ)destination).Height;
      // Set pointer to start of image data output.
      byte* target = (byte*)((GGQ)destination).ImageData.ToPointer(), pixel, row;
      int height = ((GGQ)destination).Height, y = 0;
      while (y < height) {
        // Set pointer to start of nearest neighbor row, from source.
        row = (byte*)((GGQ)source).GetData((int)(y * yRatio)).ToPointer();

        // channels is the per-pixel element count used both to find the source pixel and to step
        // target.
        int x = 0; int width = ((GGQ)destination).Width; int channels = ((GGQ)source).ColorInfo.bl0();
        while (x < width) {
          // Set pointer to start of nearest neighbor pixel.
          pixel = row + channels * (int)(x * xRatio);
          // Copy pixel.
          int channel = 0;
          while (channel < channels) {
            // Elements are copied one at a time, so source and destination must hold the same
            // element type and count per pixel.
            target[channel] = (byte)pixel[channel];
            ++channel;
          }
          target += channels;
          ++x;
        }
        // After a row the pointer has moved past the written pixels; adding Stride minus width
        // times Vl9() bytes puts it at the next row's start whenever width times Vl9() equals the
        // bytes just written.
        target += ((GGQ)destination).Stride - width * ((GGQ)source).ColorInfo.Vl9();

        ++y;
      }
    }
    /// <summary>
    /// Same scheme as ResizeByte with 16-bit elements.
    /// </summary>
    private static unsafe void ResizeInt16(object source, object destination) {
      float xRatio = (float)((GGQ)source).Width / (float)((GGQ)destination).Width, yRatio = (float)((GGQ)source).Height / (float)((GGQ)destination).Height;
      // Set pointer to start of image data output.
      short* target = (short*)((GGQ)destination).ImageData.ToPointer(), pixel, row;
      int height = ((GGQ)destination).Height, y = 0;
      while (y < height) {
        // Set pointer to start of nearest neighbor row, from source.
        row = (short*)((GGQ)source).GetData((int)(y * yRatio)).ToPointer();

        int x = 0; int width = ((GGQ)destination).Width; int channels = ((GGQ)source).ColorInfo.bl0();
        while (x < width) {
          // Set pointer to start of nearest neighbor pixel.
          pixel = row + channels * (int)(x * xRatio);
          // Copy pixel.
          int channel = 0;
          while (channel < channels) {
            target[channel] = (short)pixel[channel];
            ++channel;
          }
          target += channels;
          ++x;
        }
        // The row gap is a byte count, so target is stepped as a byte pointer and then cast back;
        // adding it to a short pointer directly would move twice as far.
        target = (short*)((byte*)target + (((GGQ)destination).Stride - width * ((GGQ)source).ColorInfo.Vl9()));

        ++y;
      }
    }
    /// <summary>
    /// Same scheme with 32-bit integer elements.
    /// </summary>
    private static unsafe void ResizeInt32(object source, object destination) {
      float xRatio = (float)((GGQ)source).Width / (float)((GGQ)destination).Width, yRatio = (float)((GGQ)source).Height / (float)((GGQ)destination).Height;
      // Set pointer to start of image data output.
      int* target = (int*)((GGQ)destination).ImageData.ToPointer(), pixel, row;
      int height = ((GGQ)destination).Height, y = 0;
      while (y < height) {
        // Set pointer to start of nearest neighbor row, from source.
        row = (int*)((GGQ)source).GetData((int)(y * yRatio)).ToPointer();

        int x = 0; int width = ((GGQ)destination).Width; int channels = ((GGQ)source).ColorInfo.bl0();
        while (x < width) {
          // Set pointer to start of nearest neighbor pixel.
          pixel = row + channels * (int)(x * xRatio);
          // Copy pixel.
          int channel = 0;
          while (channel < channels) {
            target[channel] = (int)pixel[channel];
            ++channel;
          }
          target += channels;
          ++x;
        }
        // Stepped through byte* because the row gap is counted in bytes, not ints.
        target = (int*)((byte*)target + (((GGQ)destination).Stride - width * ((GGQ)source).ColorInfo.Vl9()));

        ++y;
      }
    }
    /// <summary>
    /// Same scheme with single-precision elements.
    /// </summary>
    private static unsafe void ResizeSingle(object source, object destination) {
      float xRatio = (float)((GGQ)source).Width / (float)((GGQ)destination).Width, yRatio = (float)((GGQ)source).Height / (float)((GGQ)destination).Height;
      // Set pointer to start of image data output.
      float* target = (float*)((GGQ)destination).ImageData.ToPointer(), pixel, row;
      int height = ((GGQ)destination).Height, y = 0;
      while (y < height) {
        // Set pointer to start of nearest neighbor row, from source.
        row = (float*)((GGQ)source).GetData((int)(y * yRatio)).ToPointer();

        int x = 0; int width = ((GGQ)destination).Width; int channels = ((GGQ)source).ColorInfo.bl0();
        while (x < width) {
          // Set pointer to start of nearest neighbor pixel.
          pixel = row + channels * (int)(x * xRatio);
          // Copy pixel.
          int channel = 0;
          while (channel < channels) {
            target[channel] = (float)pixel[channel];
            ++channel;
          }
          target += channels;
          ++x;
        }
        // Stepped through byte* because the row gap is counted in bytes, not floats.
        target = (float*)((byte*)target + (((GGQ)destination).Stride - width * ((GGQ)source).ColorInfo.Vl9()));

        ++y;
      }
    }
    /// <summary>
    /// Same scheme with double-precision elements; the ratios stay float, as in the other handlers.
    /// </summary>
    private static unsafe void ResizeDouble(object source, object destination) {
      float xRatio = (float)((GGQ)source).Width / (float)((GGQ)destination).Width, yRatio = (float)((GGQ)source).Height / (float)((GGQ)destination).Height;
      // Set pointer to start of image data output.
      double* target = (double*)((GGQ)destination).ImageData.ToPointer(), pixel, row;
      int height = ((GGQ)destination).Height, y = 0;
      while (y < height) {
        // Set pointer to start of nearest neighbor row, from source.
        row = (double*)((GGQ)source).GetData((int)(y * yRatio)).ToPointer();

        int x = 0; int width = ((GGQ)destination).Width; int channels = ((GGQ)source).ColorInfo.bl0();
        while (x < width) {
          // Set pointer to start of nearest neighbor pixel.
          pixel = row + channels * (int)(x * xRatio);
          // Copy pixel.
          int channel = 0;
          while (channel < channels) {
            target[channel] = (double)pixel[channel];
            ++channel;
          }
          target += channels;
          ++x;
        }
        // Stepped through byte* because the row gap is counted in bytes, not doubles.
        target = (double*)((byte*)target + (((GGQ)destination).Stride - width * ((GGQ)source).ColorInfo.Vl9()));

        ++y;
      }
    }
  }
}
