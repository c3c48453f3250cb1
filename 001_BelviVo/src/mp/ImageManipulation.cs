using System;
using System.Collections.Generic;


namespace mp
{
	abstract class ImageManipulation
	{

		/// <summary>
		/// Maps a pixel type to its resizer; any other type makes Resize throw.
		/// </summary>
		static Dictionary<Type, Action<MapNavigation.MapImage, MapNavigation.MapImage>> Types = new Dictionary<Type, Action<MapNavigation.MapImage, MapNavigation.MapImage>>()
		{
			{ typeof(PixelFormats.RgbPixel), Rgb_24bits},
		};

		/// <summary>
		/// Copies the given image into a new image of the size given by the rectangle, resizing it on the way.
		/// </summary>
		public static PixelImage<T> CopyImage<T>(PixelImage<T> image, PixelRect rect) where T : struct, IImagePixel
		{
			var copy = PixelImage.FromArray<T>(new T[rect.GetHeight(), rect.Width]);
			Resize(image, copy);
			return copy;
		}

		/// <summary>
		/// Converts the given image data into a pixel array of the size given by the rectangle, resizing it on the way.
		/// </summary>
		public static T[,] ToArray<T>(object image, PixelRect rect) where T : struct, IImagePixel
		{
			T[,] array = new T[rect.GetHeight(), rect.Width];
			using (var sourceData = PixelImage.FromArray<T>(image))
				using (var destData = PixelImage.FromArray<T>(array))
				{
					Resize(sourceData, destData);
				}
			return array;
		}

		/// <summary>
		/// An internal method of copying one inmage bitmap onto another in the same format, with possibility of resizing.
		/// </summary>
		internal static void Resize(object image, object destImage)
		{
			var source = (MapNavigation.MapImage)image;
			var destination = (MapNavigation.MapImage)destImage;
			// Only the channel layout must match; the resizer is then picked by the source pixel
			// type.
			if (!source.ColorInfo.Matches(destination.ColorInfo, ColorFormat.MatchMode.Layout))
				throw new Exception("Image formats differ at image resizing.");

			Type pixelType = source.ColorInfo.GetPixelType();
			Action<MapNavigation.MapImage, MapNavigation.MapImage> resizer;
			if (!Types.TryGetValue(pixelType, out resizer))
				throw new Exception(String.Format("Unsupported type '{0}' at image resizing.", pixelType));

			resizer(source, destination);
		}

		/// <summary>
		/// An internal resizing image function, to resize the given image (p0) to desitination image (p1). The desitnation is to be created before.
		/// </summary>
		private static unsafe void Rgb_24bits(MapNavigation.MapImage image, MapNavigation.MapImage destImage)
		{
			int dstw = destImage.Width;
			int dsth = destImage.Height;
			int channels = image.ColorInfo.GetChannelCount();
			// Dividing by the destination size, not size minus one, keeps x1 + 1 inside the
			// source: for a 5-wide source scaled to 4, ratiox is 4 / 4 = 1, and the last column (w
			// = 3) reads x1 = 3 and 4.
			float ratiox = (float)(image.Width - 1) / (float)dstw;
			float ratioy = (float)(image.Height - 1) / (float)dsth;
			IntPtr dstData = destImage.ImageData;
			int dstStride = destImage.Stride;
			IntPtr srcData = image.ImageData;
			int srcStride = image.Stride;
			int pixelSize = image.ColorInfo.GetPixelSize();

			Func<int, int, Bgra<byte>> getPixel = (row, col) =>
			{
				// Addresses are computed from the stride, so padded rows are handled; the lambda
				// reads BGR order, plus alpha only for four channels.
				byte* src = (byte*)srcData.ToPointer() + row * srcStride + col * pixelSize;
				Bgra<byte> pixel = default(Bgra<byte>);
				pixel.B = src[0];
				pixel.G = src[1];
				pixel.R = src[2];
				if (channels == 4)
					pixel.A = src[3];
				return pixel;
			};

			ParallelGrid.For((cell) =>
			{
				int h = cell.Row;
				int w = cell.Column;

				// Do bilinear interpolation on four neighbors
				int x1 = (int)(ratiox * w);
				int y1 = (int)(ratioy * h);
				// px and py are the fractional offsets (0 to below 1) that weight the right and
				// lower neighbours.
				float px = ratiox * w - x1;
				float py = ratioy * h - y1;

				Bgra<byte> p00 = getPixel(y1, x1);
				Bgra<byte> p01 = getPixel(y1, x1 + 1);
				Bgra<byte> p10 = getPixel(y1 + 1, x1);
				Bgra<byte> p11 = getPixel(y1 + 1, x1 + 1);

				Bgra<byte> color = default(Bgra<byte>);
				// The four weights sum to one, so the blend stays within 0..255 and the cast
				// truncates rather than rounds.
				color.R = (byte)(p00.R * (1f - px) * (1f - py) + p01.R * px * (1f - py) + p10.R * py * (1f - px) + p11.R * (px * py));
				color.G = (byte)(p00.G * (1f - px) * (1f - py) + p01.G * px * (1f - py) + p10.G * py * (1f - px) + p11.G * (px * py));
				color.B = (byte)(p00.B * (1f - px) * (1f - py) + p01.B * px * (1f - py) + p10.B * py * (1f - px) + p11.B * (px * py));
				// Alpha is not blended; it is taken from the top-left neighbour.
				color.A = p00.A;

				// The source pixel size is also used for the destination, which relies on the
				// layout check in Resize.
				byte* dst = (byte*)dstData.ToPointer() + h * dstStride + w * pixelSize;
				dst[0] = color.B;
				dst[1] = color.G;
				dst[2] = color.R;
				if (channels == 4)
					dst[3] = color.A;
			}, dsth, dstw);
		}
	}
}
