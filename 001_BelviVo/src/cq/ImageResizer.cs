/*
 * Resizes an image to a requested size by bilinear interpolation, choosing the routine through a
 * table keyed by the element type of the source's color information. Resize and ResizeToArray
 * allocate a destination array sized from the requested size, wrap it as an image, and hand both
 * images to ResizeInto. ResizeInto checks that source and destination color information agree,
 * looks up the handler and invokes it. The registered handler fills a BilinearSampler with both
 * buffers' pointers and strides and passes its per-pixel method to LOy.gdn, which receives the
 * destination height and width.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace cq
{
	internal abstract class ImageResizer
	{
		/// <summary>
		/// Filled only by the static constructor, so a lookup in ResizeInto succeeds only for the
		/// one type registered there.
		/// </summary>
		private static Dictionary<Type, ResizeHandler> resizers;

		[MethodImpl(MethodImplOptions.NoInlining)]
		static ImageResizer()
		{
			// Runs before the table is built, so the type-handle resolution on the next lines
			// happens after it.
			InitializeRuntime();
			resizers = new Dictionary<Type, ResizeHandler>();
			resizers.Add(Type.GetTypeFromHandle(ResolveTypeHandle(16777348)), new ResizeHandler(ResizeBilinear));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static rOG<TColor> Resize<TColor>(rOG<TColor> source, QGw size) where TColor : struct, BUe
		{
			// The array's first dimension comes from size.Q1m() and its second from size.Width;
			// the returned image wraps that new array and belongs to the caller.
			rOG<TColor> result = BBD.AF1<TColor>(new TColor[size.Q1m(), size.Width]);
			ResizeInto(source, result);
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static TColor[,] ResizeToArray<TColor>(object source, QGw size) where TColor : struct, BUe
		{
			// The wrapping images are disposed on return, but the array they wrote into is what
			// the caller keeps.
			TColor[,] array = new TColor[size.Q1m(), size.Width];
			using (rOG<TColor> sourceImage = BBD.AF1<TColor>(source))
			{
				using (rOG<TColor> targetImage = BBD.AF1<TColor>(array))
				{
					ResizeInto(sourceImage, targetImage);
				}
			}
			return array;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ResizeInto(object source, object destination)
		{
			// Both images must pass the Fvw comparison with mode 3 before any pixel is touched;
			// otherwise nothing is written and an exception is thrown.
			if (!((COO)source).ColorInfo.Fvw(((COO)destination).ColorInfo, (S5Y.CEt)3))
			{
				throw new Exception(QCu.rDrO(15790));
			}
			Type type = GetElementType(GetColorInfo(source));
			ResizeHandler handler = null;
			// An element type with no registered handler fails here with a formatted message
			// naming the type rather than falling back to another routine.
			if (!resizers.TryGetValue(type, out handler))
			{
				throw new Exception(string.Format((string)GetString(15994), (object)type));
			}
			InvokeResizer(handler, source, destination);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void ResizeBilinear(object source, object destination)
		{
			BilinearSampler sampler = new BilinearSampler();
			int width = GetWidth(destination);
			int height = GetHeight(destination);
			sampler.ChannelCount = ((COO)source).ColorInfo.Tvy();
			// Using width minus one keeps the right-hand neighbour in range: a source 101 wide
			// resized to 50 gives ratio 2, so destination column 49 samples source columns 98 and
			// 99.
			sampler.XRatio = (float)(GetWidth(source) - 1) / (float)width;
			sampler.YRatio = (float)(((COO)source).Height - 1) / (float)height;
			sampler.DestinationData = GetImageData(destination);
			sampler.DestinationStride = ((COO)destination).Stride;
			sampler.SourceData = GetImageData(source);
			sampler.SourceStride = ((COO)source).Stride;
			// The sampler later uses this source pixel size as the destination column step too, so
			// both images are expected to share a pixel layout.
			sampler.PixelSize = ((S5Y)GetColorInfo(source)).JvN();
			sampler.ReadPixel = new Func<int, int, gUO<byte>>(sampler.GetPixel);
			// Rows and columns are not looped here; each destination pixel is produced by one
			// ProcessPixel call made through LOy.gdn.
			LOy.gdn(new Action<iwz>(sampler.ProcessPixel), height, width);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private unsafe static void ResizeBilinearSequential(object source, object destination)
		{
			PixelReader reader = new PixelReader();
			int width = ((COO)destination).Width;
			int height = GetHeight(destination);
			// The row and column mapping below matches ProcessPixel, but every pixel is written
			// from this single loop.
			int channelCount = GetChannelCount(GetColorInfo(source));
			float xRatio = (float)(GetWidth(source) - 1) / (float)width;
			float yRatio = (float)(GetHeight(source) - 1) / (float)height;
			byte* target = (byte*)(void*)((COO)destination).ImageData;
			reader.Data = GetImageData(source);
			reader.Stride = GetStride(source);
			reader.PixelSize = ((S5Y)GetColorInfo(source)).JvN();
			Func<int, int, gUO<byte>> readPixel = new Func<int, int, gUO<byte>>(reader.GetPixel);
			for (int row = 0; row < height; row++)
			{
				// The pointer is recomputed from the stride at each row so row padding in the
				// destination is skipped.
				target = (byte*)(void*)((COO)destination).ImageData + row * GetStride(destination);
				for (int col = 0; col < width; col++)
				{
					int sourceCol = (int)(xRatio * col);
					int sourceRow = (int)(yRatio * row);
					float dx = xRatio * col - sourceCol;
					float dy = yRatio * row - sourceRow;
					gUO<byte> topLeft = readPixel(sourceRow, sourceCol);
					gUO<byte> topRight = readPixel(sourceRow, sourceCol + 1);
					gUO<byte> bottomLeft = readPixel(sourceRow + 1, sourceCol);
					gUO<byte> bottomRight = readPixel(sourceRow + 1, sourceCol + 1);
					gUO<byte> color = default(gUO<byte>);
					// The four weights always sum to 1; with dx 0.25 and dy 0.5 they are 0.375,
					// 0.125, 0.375 and 0.125, and the cast to byte truncates the fraction.
					color.qrR = (byte)(topLeft.qrR * (1f - dx) * (1f - dy) + topRight.qrR * dx * (1f - dy) + bottomLeft.qrR * dy * (1f - dx) + bottomRight.qrR * (dx * dy));
					color.Arl = (byte)(topLeft.Arl * (1f - dx) * (1f - dy) + topRight.Arl * dx * (1f - dy) + bottomLeft.Arl * dy * (1f - dx) + bottomRight.Arl * (dx * dy));
					color.qrN = (byte)(topLeft.qrN * (1f - dx) * (1f - dy) + topRight.qrN * dx * (1f - dy) + bottomLeft.qrN * dy * (1f - dx) + bottomRight.qrN * (dx * dy));
					// The fourth channel is copied from the top-left neighbour, not interpolated.
					color.Wri = topLeft.Wri;
					*target = color.qrN;
					target[1] = color.Arl;
					target[2] = color.qrR;
					// For three-channel images the fourth byte of the destination is left
					// untouched.
					if (channelCount == 4)
					{
						target[3] = color.Wri;
					}
					// The target pointer advances by the destination pixel size; each row starts
					// at its stride.
					target += ((S5Y)GetColorInfo(destination)).JvN();
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void InitializeRuntime()
		{
			vCe.mmEtMz();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static RuntimeTypeHandle ResolveTypeHandle(int token)
		{
			return AC4.DmEtk8(token);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetColorInfo(object image)
		{
			return ((COO)image).ColorInfo;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Type GetElementType(object colorInfo)
		{
			return ((S5Y)colorInfo).rvV();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetString(int id)
		{
			return QCu.rDrO(id);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void InvokeResizer(object handler, object image, object destImage)
		{
			((ResizeHandler)handler).Invoke((COO)image, (COO)destImage);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetWidth(object image)
		{
			return ((COO)image).Width;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetHeight(object image)
		{
			return ((COO)image).Height;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static IntPtr GetImageData(object image)
		{
			return ((COO)image).ImageData;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetChannelCount(object colorInfo)
		{
			return ((S5Y)colorInfo).Tvy();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetStride(object image)
		{
			return ((COO)image).Stride;
		}

		/// <summary>
		/// Holds everything ProcessPixel needs, because it receives only a position and must reach
		/// the buffers through these fields.
		/// </summary>
		private sealed class BilinearSampler
		{
			public IntPtr SourceData;

			public int SourceStride;

			public int PixelSize;

			public int ChannelCount;

			public float XRatio;

			public float YRatio;

			public Func<int, int, gUO<byte>> ReadPixel;

			public IntPtr DestinationData;

			public int DestinationStride;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal unsafe gUO<byte> GetPixel(int row, int col)
			{
				// The byte offset is row times stride plus column times pixel size; at stride 300
				// and pixel size 3, pixel (2, 5) starts at byte 615.
				byte* ptr = (byte*)(void*)(SourceData + row * SourceStride + col * PixelSize);
				gUO<byte> result = default(gUO<byte>);
				result.qrN = *ptr;
				result.Arl = ptr[1];
				result.qrR = ptr[2];
				// The fourth byte is read only for four-channel images, leaving that member at its
				// default of zero otherwise.
				if (ChannelCount == 4)
				{
					result.Wri = ptr[3];
				}
				return result;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal unsafe void ProcessPixel(iwz thread)
			{
				// The destination row comes from the wdg member and the column from YdC of the
				// value LOy.gdn passes in.
				int row = thread.wdg;
				int col = thread.YdC;
				int sourceCol = (int)(XRatio * col);
				int sourceRow = (int)(YRatio * row);
				float dx = XRatio * col - sourceCol;
				float dy = YRatio * row - sourceRow;
				gUO<byte> topLeft = ReadPixel(sourceRow, sourceCol);
				gUO<byte> topRight = ReadPixel(sourceRow, sourceCol + 1);
				gUO<byte> bottomLeft = ReadPixel(sourceRow + 1, sourceCol);
				gUO<byte> bottomRight = ReadPixel(sourceRow + 1, sourceCol + 1);
				gUO<byte> color = default(gUO<byte>);
				color.qrR = (byte)(topLeft.qrR * (1f - dx) * (1f - dy) + topRight.qrR * dx * (1f - dy) + bottomLeft.qrR * dy * (1f - dx) + bottomRight.qrR * (dx * dy));
				color.Arl = (byte)(topLeft.Arl * (1f - dx) * (1f - dy) + topRight.Arl * dx * (1f - dy) + bottomLeft.Arl * dy * (1f - dx) + bottomRight.Arl * (dx * dy));
				color.qrN = (byte)(topLeft.qrN * (1f - dx) * (1f - dy) + topRight.qrN * dx * (1f - dy) + bottomLeft.qrN * dy * (1f - dx) + bottomRight.qrN * (dx * dy));
				color.Wri = topLeft.Wri;
				// The column offset uses PixelSize, which ResizeBilinear set from the source's
				// color information.
				byte* target = (byte*)(void*)DestinationData + row * DestinationStride + col * PixelSize;
				*target = color.qrN;
				target[1] = color.Arl;
				target[2] = color.qrR;
				if (ChannelCount == 4)
				{
					target[3] = color.Wri;
				}
			}
		}

		private sealed class PixelReader
		{
			public IntPtr Data;

			public int Stride;

			public int PixelSize;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal IntPtr GetPixelAddress(int row, int col)
			{
				return Offset(Offset(Data, row * Stride), col * PixelSize);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal unsafe gUO<byte> GetPixel(int row, int col)
			{
				IntPtr address = Data + row * Stride + col * PixelSize;
				gUO<byte> result = default(gUO<byte>);
				byte* ptr = (byte*)(void*)address;
				result.qrN = *ptr;
				result.Arl = ptr[1];
				result.qrR = ptr[2];
				// Unlike BilinearSampler.GetPixel, this reads four bytes whatever the channel
				// count.
				result.Wri = ptr[3];
				return result;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static IntPtr Offset(IntPtr address, int offset)
			{
				return address + offset;
			}
		}

		/// <summary>
		/// The signature every entry in the resizer table must have: the source image first, the
		/// destination second.
		/// </summary>
		private delegate void ResizeHandler(COO image, COO destImage);
	}
}
