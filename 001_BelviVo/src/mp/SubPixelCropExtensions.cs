/*
 * Crops a region whose origin may fall between pixels, using bilinear interpolation on float
 * channel data. Each public overload allocates a fresh array sized from the region and wraps
 * source and destination in bnK views disposed by using blocks. It then passes both views to
 * InterpolateRegion, which blends each output pixel from four neighbouring source pixels. The
 * blend weights come only from the fractional part of the region origin.
 */
using System;
using System.Runtime.CompilerServices;
namespace mp
{
	public static class SubPixelCropExtensions
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static z0b<float>[,] CropBilinear(this object that, LfQ region)
		{
			// The array is indexed as [first, second], taking the first dimension from
			// region.YjI() and the second from region.Width, both truncated to int.
			z0b<float>[,] array = new z0b<float>[(int)region.YjI(), (int)region.Width];
			using (bnK<z0b<float>> source = gbd.l9R<z0b<float>>(that))
			{
				using (bnK<z0b<float>> destination = gbd.l9R<z0b<float>>(array))
				{
					InterpolateRegion<z0b<float>>(source, region.Location, destination);
				}
			}
			return array;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TColor[,] CropBilinear<TColor>(this object that, LfQ region) where TColor : struct, H0P<float>
		{
			TColor[,] array = new TColor[(int)region.YjI(), (int)region.Width];
			using (bnK<TColor> source = gbd.l9R<TColor>(that))
			{
				using (bnK<TColor> destination = gbd.l9R<TColor>(array))
				{
					InterpolateRegion<TColor>(source, region.Location, destination);
				}
			}
			return array;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TColor[,] CropBilinear<TColor>(this bnK<TColor> that, LfQ region) where TColor : struct, H0P<float>
		{
			TColor[,] array = new TColor[(int)region.YjI(), (int)region.Width];
			using (bnK<TColor> destination = gbd.l9R<TColor>(array))
			{
				InterpolateRegion<TColor>(that, region.Location, destination);
			}
			return array;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private unsafe static void InterpolateRegion<TColor>(bnK<TColor> source, xfZ location, bnK<TColor> destination) where TColor : struct
		{
			int left = (int)location.X;
			int top = (int)location.Y;
			// Every output pixel shares one set of weights. For example, X = 2.25 and Y = 3.0 give
			// left 2, fractionX 0.25, fractionY 0, and weights topLeft 0.75 and topRight 0.25,
			// with both bottom weights 0.
			float fractionX = location.X - left;
			float fractionY = location.Y - top;
			float inverseX = 1f - fractionX;
			float inverseY = 1f - fractionY;
			float weightTopLeft = inverseX * inverseY;
			float weightTopRight = fractionX * inverseY;
			float weightBottomRight = fractionX * fractionY;
			float weightBottomLeft = inverseX * fractionY;
			int width = destination.Width;
			int height = destination.Height;
			// The region must fit inside the source. If its right or bottom edge lands exactly on
			// the source edge, the last column or row is skipped because it has no right or lower
			// neighbour, and that destination column or row keeps its default zero value.
			if (left + width > source.Width || top + height > source.Height)
			{
				throw new Exception(B6X.rmQz(37902));
			}
			if (left + width == source.Width)
			{
				width--;
			}
			if (top + height == source.Height)
			{
				height--;
			}
			int channels = source.ColorInfo.jQy();
			int sourceStride = source.Stride;
			// Each row gap is the byte count left in a row after width pixels. It is added after
			// each row so the pointer lands at the start of the next row.
			int sourceRowGap = source.Stride - width * source.ColorInfo.yQA();
			int destinationRowGap = destination.Stride - width * destination.ColorInfo.yQA();
			for (int channel = 0; channel < channels; channel++)
			{
				// Channels are handled in separate passes. Pointers start at the channel's index
				// and step by the channel count, so pixels are read as interleaved floats.
				float* sourcePtr = (float*)(void*)(IntPtr)source.GetData(top, left) + channel;
				float* destinationPtr = (float*)(void*)(IntPtr)destination.ImageData + channel;
				for (int row = 0; row < height; row++)
				{
					for (int column = 0; column < width; column++)
					{
						// The lower neighbours are one source stride further in bytes, and the
						// right neighbours are one pixel, or channels floats, ahead.
						float* belowPtr = (float*)((byte*)sourcePtr + sourceStride);
						float topLeft = *sourcePtr;
						float topRight = sourcePtr[channels];
						float bottomLeft = *belowPtr;
						float bottomRight = belowPtr[channels];
						*destinationPtr = weightTopLeft * topLeft + weightTopRight * topRight + weightBottomRight * bottomRight + weightBottomLeft * bottomLeft;
						sourcePtr += channels;
						destinationPtr += channels;
					}
					sourcePtr = (float*)((byte*)sourcePtr + sourceRowGap);
					destinationPtr = (float*)((byte*)destinationPtr + destinationRowGap);
				}
			}
		}
	}
}
