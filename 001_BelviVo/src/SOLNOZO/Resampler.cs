using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace SOLNOZO
{
	/// <summary>
	/// Resamples one image into another with bilinear interpolation, using a scaler chosen by the
	/// type of the source image's color info; the static table holds the scalers by type.
	/// </summary>
	abstract class Resampler
	{
		/// <summary>
		/// Signature of a per-type scaling routine: it reads the first image and writes the second,
		/// and the second image's width and height set the output size.
		/// </summary>
		private delegate void Scaler(GGQ image, GGQ destImage);

		/// <summary>
		/// The static constructor fills this table once, and ResampleImage looks scalers up here by
		/// type. After construction it holds a single entry.
		/// </summary>
		static Dictionary<Type, Scaler> scalers;

		#region Bilinear
		[MethodImpl(MethodImplOptions.NoInlining)]
		static Resampler()
		{
			g3U.X6TCvz();
			scalers = new Dictionary<Type, Scaler>();
			// ScaleParallel takes object parameters, and the GGQ-typed delegate still binds to it
			// through parameter contravariance.
			scalers.Add(TypeFromHandle(T3y.J6TCFJ(16777324)), new Scaler(ScaleParallel));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static KGt<TPixel> Resample<TPixel>(KGt<TPixel> source, UMB destArea)
			where TPixel : struct, PgK
		{
            // The first array dimension comes from destArea.iG5() and the second from its Width,
            // so the array is indexed row first. The wrapper is returned without being disposed,
            // so disposing it is left to the caller.
            KGt<TPixel> result = PixelArray.g3G<TPixel>(new TPixel[destArea.iG5(), destArea.Width]);
			ResampleImage(source, result);
			return result;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static TPixel[,] ResampleToArray<TPixel>(object sourceImage, UMB destArea)
            where TPixel : struct, PgK
        {
            // The caller gets this plain managed array. The two wrappers below are disposed once
            // resampling finishes, and the array stays reachable through result.
            TPixel[,] result = new TPixel[destArea.iG5(), destArea.Width];
            using (KGt<TPixel> source = PixelArray.g3G<TPixel>(sourceImage))
            {
                using (KGt<TPixel> destination = PixelArray.g3G<TPixel>(result))
                {
                    ResampleImage(source, destination);
                }
            }
            return result;
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ResampleImage(object sourceImage, object destImage)
		{
			// The color-info check between source and destination for bilinear mode must pass
			// before any pixel is read or written; if it fails, an exception is thrown.
			if (!((xvq)GetColorInfo(sourceImage)).Jlg((xvq)GetColorInfo(destImage), xvq.Vxz.Bilinear))
				throw new Exception(p31.wPlS(33036));

			// Only the source's color-info type selects the scaler. The destination's color info
			// is consulted only by the check above.
			Type colorInfo = ((GGQ)sourceImage).ColorInfo.xlj();

			Scaler scaler;

			// A type with no registered scaler throws, and the type is formatted into the message.
			if (!scalers.TryGetValue(colorInfo, out scaler))
				throw new Exception(string.Format(
                    (string)GetString(33240),
					colorInfo));

            InvokeScaler(scaler, sourceImage, destImage);
		}
		#endregion

		#region Native

		/// <summary>
		/// Holds all the state one parallel cell needs. ScaleParallel sets every field before
		/// ForEachCell starts. ScalePixel only reads these fields and writes the one destination
		/// pixel at its own row and column.
		/// </summary>
		private sealed class PixelScaler
		{
			public nint SourceData;
			public int SourceStride;
			public int PixelSize;
			public int ChannelCount;
			/// <summary>
			/// Source pixels stepped per destination column, computed as (sourceWidth - 1) /
			/// destWidth.
			/// </summary>
			public float ScaleX;
			public float ScaleY;
			/// <summary>
			/// ScaleParallel binds this to GetPixel, so ScalePixel reads through the source fields.
			/// </summary>
			public Func<int, int, Hvt<byte>> ReadPixel;
			public nint DestinationPixels;
			public int DestinationStride;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public PixelScaler()
			{
				g3U.X6TCvz();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
            internal unsafe Hvt<byte> GetPixel(int row, int col)
            {
                // Address = base + row * stride + col * pixel size. For example, with stride 40,
                // pixel size 4, row 2 and column 3, the offset is 80 + 12 = 92 bytes.
                byte* source = (byte*)(void*)(nuint)((nint)SourceData
                    + row * SourceStride + col * PixelSize);
                Hvt<byte> pixel;
                pixel = default(Hvt<byte>);
                // Bytes are copied in memory order into fm9, nmB and UmZ. A fourth byte is read
                // only when ChannelCount is 4; otherwise QmD keeps its default of 0.
                pixel.fm9 = source[0];
                pixel.nmB = source[1];
                pixel.UmZ = source[2];

                if (ChannelCount == 4)
                    pixel.QmD = source[3];

                return pixel;
            }

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal unsafe void ScalePixel(CellIndex thread)
			{
				int row, col, sourceRow, sourceCol;
				Hvt<byte> topLeft, topRight, bottomLeft, bottomRight, result;
				float xFraction, yFraction;
				byte* destination;

				// The row is taken from the cell's Column and the column from its Row, and both
				// are used that way for the source position and the destination address below.
				row = thread.Column;
				col = thread.Row;

				// Worked example: a source width of 5 and a destination width of 8 give ScaleX = 4
				// / 8 = 0.5. Column 3 maps to 1.5, so sourceCol is 1 and xFraction is 0.5.
				sourceCol = (int)(ScaleX * col);
				sourceRow = (int)(ScaleY * row);
				xFraction = ScaleX * col - sourceCol;
				yFraction = ScaleY * row - sourceRow;

				// Because the scale is (size - 1) / destSize, the last destination column maps
				// below sourceWidth - 1. So sourceCol + 1, and likewise sourceRow + 1, still fall
				// inside the source.
				topLeft = ReadPixel(sourceRow, sourceCol);
				topRight = ReadPixel(sourceRow, sourceCol + 1);
				bottomLeft = ReadPixel(sourceRow + 1, sourceCol);
				bottomRight = ReadPixel(sourceRow + 1, sourceCol + 1);

				result = default(Hvt<byte>);
				// The four weights (1-x)(1-y), x(1-y), y(1-x) and xy add up to 1, so the blend
				// stays within 0 to 255, and the cast truncates any fraction. With both fractions
				// at 0.5, each neighbor contributes a quarter.
				result.UmZ = (byte)(topLeft.UmZ * (1F - xFraction) * (1F - yFraction)
					+ topRight.UmZ * xFraction * (1F - yFraction) + bottomLeft.UmZ * yFraction * (1F - xFraction)
					+ bottomRight.UmZ * (xFraction * yFraction));
				result.nmB = (byte)(topLeft.nmB * (1F - xFraction) * (1F - yFraction)
					+ topRight.nmB * xFraction * (1F - yFraction) + bottomLeft.nmB * yFraction * (1F - xFraction)
					+ bottomRight.nmB * (xFraction * yFraction));
				result.fm9 = (byte)(topLeft.fm9 * (1F - xFraction) * (1F - yFraction)
					+ topRight.fm9 * xFraction * (1F - yFraction) + bottomLeft.fm9 * yFraction * (1F - xFraction)
					+ bottomRight.fm9 * (xFraction * yFraction));
				// The fourth channel is not blended; it is copied from the top-left neighbor.
				result.QmD = topLeft.QmD;

				// The destination address uses the destination stride but the source's pixel size,
				// so both images are assumed to share one pixel layout.
				destination = (byte*)(void*)(nuint)DestinationPixels
                    + row * DestinationStride
                    + col * PixelSize;

                // Bytes go back in the same order GetPixel read them.
                destination[0] = result.fm9;
				destination[1] = result.nmB;
				destination[2] = result.UmZ;
				if (ChannelCount == 4)
					destination[3] = result.QmD;
			}
		}
		#endregion

		#region Memcopy

		/// <summary>
		/// Pixel reader for the single-threaded path. GetPixel always reads four bytes, whatever
		/// the channel count.
		/// </summary>
		private sealed class PixelReader
		{
			public nint Data;
			public int Stride;
			public int PixelSize;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public PixelReader()
			{
				g3U.X6TCvz();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal nint GetAddress(int row, int col)
			{
				// Yields the same address GetPixel computes, built from two Offset steps: the row
				// first, then the column.
				return Offset(Offset(Data, row * Stride), col * PixelSize);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
            internal unsafe Hvt<byte> GetPixel(int row, int col)
            {
                byte* source;
                Hvt<byte> pixel;
                source = (byte*)(void*)(nuint)(((nint)Data
                    + row * Stride + col * PixelSize));
                pixel = default(Hvt<byte>);
                pixel.fm9 = source[0];
                pixel.nmB = source[1];
                pixel.UmZ = source[2];
                pixel.QmD = source[3];
                return pixel;
            }

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static nint Offset(IntPtr address, int offset)
			{
				return address + offset;
			}
        }

		#endregion

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Type TypeFromHandle(RuntimeTypeHandle handle)
		{
			return Type.GetTypeFromHandle(handle);
		}

		/// <summary>
		/// These accessors take object and cast it. Passing anything that is not a GGQ, or an xvq
		/// for the color-info ones, throws InvalidCastException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetColorInfo(object image)
		{
			return ((GGQ)image).ColorInfo;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetString(int id)
		{
			return p31.wPlS(id);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void InvokeScaler(object scaler, object image, object destImage)
		{
            ((Scaler)scaler).Invoke((GGQ)image, (GGQ)destImage);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetWidth(object image)
		{
			return ((GGQ)image).Width;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetHeight(object image)
		{
			return ((GGQ)image).Height;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetChannelCount(object colorInfo)
		{
			return ((xvq)colorInfo).bl0();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static nint GetImageData(object image)
		{
			return ((GGQ)image).ImageData;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetStride(object image)
		{
			return ((GGQ)image).Stride;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetPixelSize(object colorInfo)
		{
			return ((xvq)colorInfo).Vl9();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void ScaleParallel(object image, object destImage)
        {
            PixelScaler scaler = new PixelScaler();
            int destHeight, destWidth;
            destWidth = GetWidth(destImage);
            destHeight = GetHeight(destImage);
            scaler.ChannelCount = GetChannelCount(((GGQ)image).ColorInfo);
            // The scale factors are set up as in the worked example in ScalePixel. A destination
            // width or height of zero gives an infinite scale, but the cell grid is then empty.
            scaler.ScaleX = (float)(GetWidth(image) - 1) / (float)destWidth;
            scaler.ScaleY = (float)(GetHeight(image) - 1) / (float)destHeight;
            scaler.DestinationPixels = GetImageData(destImage);
            scaler.DestinationStride = GetStride(destImage);
            scaler.SourceData = GetImageData(image);
            scaler.SourceStride = GetStride(image);
            scaler.PixelSize = GetPixelSize(((GGQ)image).ColorInfo);
            // This binding must happen before ForEachCell, because ScalePixel calls ReadPixel for
            // all four neighbors.
            scaler.ReadPixel = scaler.GetPixel;

            // Runs ScalePixel once for each cell of a grid that is destHeight by destWidth.
            ParallelRunner.ForEachCell(new Action<CellIndex>(scaler.ScalePixel), destHeight, destWidth);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static unsafe void ScaleSerial(object image, object destImage)
        {
            int destWidth, destHeight;
            float scaleX, scaleY;
            byte* destination;
            Func<int, int, Hvt<byte>> source;

            destWidth = GetWidth(destImage);
            destHeight = GetHeight(destImage);

            int channelCount = GetChannelCount(((GGQ)image).ColorInfo);
            scaleX = (float)(GetWidth(image) - 1) / (float)destWidth;
            scaleY = (float)(GetHeight(image) - 1) / (float)destHeight;

            destination = (byte*)(void*)(nuint)((GGQ)destImage).ImageData;

            {
                PixelReader reader = new PixelReader();

                reader.Data = ((GGQ)image).ImageData;
                reader.Stride = GetStride(image);

                // The pixel size comes from the source color info and is used for reads. Writes
                // step by the destination's pixel size below.
                reader.PixelSize = GetPixelSize(GetColorInfo(image));
                source = reader.GetPixel;
            }

            // This walks the rows in order, one pixel at a time, and writes through a running
            // pointer set at the start of each row.
            for (int y = 0; y < destHeight; ++y)
            {
                // The pointer is recomputed from the stride at the start of each row, so any
                // padding bytes after a row's last pixel are never written.
                destination = (byte*)(void*)(nuint)((GGQ)destImage).ImageData + y * GetStride(destImage);
                for (int x = 0; x < destWidth; ++x)
                {
                    int left, top;
                    float xFraction, yFraction;
                    left = (int)(scaleX * x);
                    top = (int)(scaleY * y);
                    xFraction = scaleX * x - left;
                    yFraction = scaleY * y - top;

                    Hvt<byte> topLeft, topRight, bottomLeft, bottomRight, result;

                    topLeft = source(top, left);
                    topRight = source(top, left + 1);
                    bottomLeft = source(top + 1, left);
                    bottomRight = source(top + 1, left + 1);

                    result = default(Hvt<byte>);
                    result.UmZ = (byte)(topLeft.UmZ * (1F - xFraction) * (1F - yFraction) + topRight.UmZ
                        * xFraction * (1F - yFraction) + bottomLeft.UmZ * yFraction * (1F - xFraction) + bottomRight.UmZ
                            * (xFraction * yFraction));
                    result.nmB = (byte)(topLeft.nmB * (1F - xFraction) * (1F - yFraction) + topRight.nmB
                        * xFraction * (1F - yFraction) + bottomLeft.nmB * yFraction * (1F - xFraction) + bottomRight.nmB
                            * (xFraction * yFraction));
                    result.fm9 = (byte)(topLeft.fm9 * (1F - xFraction) * (1F - yFraction) + topRight.fm9
                        * xFraction * (1F - yFraction) + bottomLeft.fm9 * yFraction * (1F - xFraction) + bottomRight.fm9
                            * (xFraction * yFraction));
                    // As in ScalePixel, the fourth channel comes only from the top-left neighbor.
                    result.QmD = topLeft.QmD;

                    *destination = result.fm9;
                    destination[1] = result.nmB;
                    destination[2] = result.UmZ;
                    if (channelCount == 4)
                        destination[3] = result.QmD;

                    // The pointer moves forward by the destination pixel size per column; each
                    // row starts at its stride.
                    destination += GetPixelSize(GetColorInfo(destImage));
                }
            }
        }
	}
}
