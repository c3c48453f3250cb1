/*
 * Resizes two-dimensional pixel arrays to a target size or by a scale factor, using
 * nearest-neighbour or bilinear sampling chosen by an fF1 value. The public extension classes only
 * fix the colour type constraint and forward to RasterResize, which sends Nearest to
 * ScalerRegistry and Bilinear to BilinearResampler. The bilinear path wraps the source and result
 * arrays and checks that both share channels and depth. It then picks a handler by element type
 * from a static table. The byte handler blends four neighbouring source pixels for each
 * destination pixel through raw pointers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Wj;

internal static class RasterResize
{
	/// <summary>
	/// Any fF1 value other than Nearest and Bilinear throws NotSupportedException, so a new mode
	/// needs its own arm in this switch.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static TColor[,] Resize<TColor>(this object pixels, si0 size, fF1 interpolation) where TColor : struct, Y1h
		=> interpolation switch {
			fF1.Nearest		=> ScalerRegistry.gcL<TColor>(pixels, size),
			fF1.Bilinear	=> BilinearResampler.ResizeArray<TColor>(pixels, size),
			_   => throw new NotSupportedException(),
		};

	/// <summary>
	/// Each target dimension is the source dimension times factor, rounded with Math.Round's
	/// default to-even rule. A width of 101 at factor 0.5 gives 50.5, which becomes 50. The second
	/// dimension is set through Bm3 after the initializer.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static TColor[,] Scale<TColor>(this object pixels, float factor, fF1 interpolation) where TColor : struct, Y1h
	{
		si0 size = new si0 {
			Width	= (int)Math.Round(CCS.Width<TColor>(pixels) * factor),
		};
		size.Bm3((int)Math.Round(CCS.skA<TColor>(pixels) * factor));
		return Resize<TColor>(pixels, size, interpolation);
	}
}

/// <summary>
/// Fixes the colour type to b14&lt;byte&gt; so callers pass no type argument.
/// </summary>
public static class ByteRasterResize
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static b14<byte>[,] ResizeToBytes(this object pixels, si0 size, fF1 interpolation)
		=> RasterResize.Resize<b14<byte>>(pixels, size, interpolation);

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static b14<byte>[,] ScaleToBytes(this object pixels, float factor, fF1 interpolation)
		=> RasterResize.Scale<b14<byte>>(pixels, factor, interpolation);
}

/// <summary>
/// Both overload pairs forward to the same RasterResize code and differ only in the constraint,
/// H1r&lt;byte&gt; or O1A&lt;byte&gt;.
/// </summary>
public static class ColorRasterResize
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static TColor[,] ResizePixels<TColor>(this object pixels, si0 size, fF1 interpolation) where TColor : struct, H1r<byte>
		=> RasterResize.Resize<TColor>(pixels, size, interpolation);

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static TColor[,] ScalePixels<TColor>(this object pixels, float factor, fF1 interpolation) where TColor : struct, H1r<byte>
		=> RasterResize.Scale<TColor>(pixels, factor, interpolation);

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static TColor[,] ResizeColors<TColor>(this object pixels, si0 size, fF1 interpolation) where TColor : struct, O1A<byte>
		=> RasterResize.Resize<TColor>(pixels, size, interpolation);

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static TColor[,] ScaleColors<TColor>(this object pixels, float factor, fF1 interpolation) where TColor : struct, O1A<byte>
		=> RasterResize.Scale<TColor>(pixels, factor, interpolation);
}

internal abstract class BilinearResampler
{
	/// <summary>
	/// Every handler in the table must match this signature, taking the wrapped source and
	/// destination.
	/// </summary>
	private delegate void ResampleHandler(zpt image, zpt destImage);

	/// <summary>
	/// Keyed by the element type that ColorInfo.aHt reports, and filled once in the static
	/// constructor with byte as its only entry.
	/// </summary>
	private static Dictionary<Type, ResampleHandler> resamplers;

	[MethodImpl(MethodImplOptions.NoInlining)]
	static BilinearResampler()
	{
		resamplers = new Dictionary<Type, ResampleHandler>();
		resamplers.Add(typeof(byte), ResampleBytes);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static gp0<TColor> ResizeImage<TColor>(gp0<TColor> image, si0 size) where TColor : struct, Y1h
	{
		// The array is sized imI() first and Width second, the same order ResizeArray uses.
		gp0<TColor> result = CCS.Oku<TColor>(new TColor[size.imI(), size.Width]);
		Resample(image, result);
		return result;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static TColor[,] ResizeArray<TColor>(object pixels, si0 size) where TColor : struct, Y1h
	{
		TColor[,] result = new TColor[size.imI(), size.Width];
		// Both wrappers are disposed before the method returns, so only the plain array leaves it.
		using (var src = CCS.Oku<TColor>(pixels))
		using (var dst = CCS.Oku<TColor>(result))
		{
			Resample(src, dst);
		}
		return result;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void Resample(object image, object destImage)
	{
		// Channels and depth must match because the byte handler uses one pixel size for both the
		// source and destination addresses.
		if (!((zpt)image).ColorInfo.fH6(((zpt)destImage).ColorInfo, j4r.QHq.ChannelsAndDepth)) throw new Exception( $"Use '{nameof(zpt)}' please." );

		ResampleHandler fndGit = null;
		Type colorType = ((zpt)image).ColorInfo.aHt();

		// Element types without an entry fail here with a plain Exception naming the type.
		if(!resamplers.TryGetValue(colorType, out fndGit))
		{
			throw new Exception( string.Format( "We didn't implement '{0}' support.", colorType ) );
		}

		fndGit((zpt)image, (zpt)destImage);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	unsafe static void ResampleBytes(object image, object destImage) // both images are byte array image
	{
		int widthD = ((zpt)destImage).Width;
		int heightD = ((zpt)destImage).Height;
		int chnlD = ((zpt)image).ColorInfo.oH4();
		// The scale divides source extent minus one by the destination extent, which keeps scale
		// times index below the last source column for a source at least two wide. With a source 5
		// wide and a destination 8 wide, colScale is 0.5 and x=7 gives 3.5, so col 3 and its
		// neighbour col 4 both lie inside the row.
		float colScale = (float)(((zpt)image).Width - 1) / widthD;
		float rowScale = (float)(((zpt)image).Height - 1) / heightD;
		nint destData = ((zpt)destImage).ImageData;
		int destStride = ((zpt)destImage).Stride;
		nint srcData = ((zpt)image).ImageData;
		int srcStride = ((zpt)image).Stride;
		// pixelSize comes from the source but also addresses destination pixels, which works
		// because Resample matched channels and depth.
		int pixelSize = ((zpt)image).ColorInfo.aHx();

		L40<byte> Interpolate(int row, int col)
		{
			// Rows are reached through the stride, so any row padding is skipped, and channels are
			// read as consecutive bytes.
			byte* sourcePixel = (byte*)(srcData + row * srcStride + col * pixelSize);

			L40<byte> p0 = default;

			p0.dQx = *(sourcePixel + 0);
			p0.XQZ = *(sourcePixel + 1);
			p0.KQz = *(sourcePixel + 2);
			// The fourth byte is read only for four-channel images, and otherwise MnN keeps its
			// default.
			if (chnlD == 4) p0.MnN = *(sourcePixel + 3);

			return p0;
		}

		// The callback reads only captured locals and writes only its own destination pixel, so no
		// two invocations share mutable state. BJI serves as the destination row and FJ3 as the
		// column, over heightD and widthD.
		spR.VJV(thread =>
		{
			int row = (int)(rowScale * thread.BJI);
			int col = (int)(colScale * thread.FJ3);

			float colBlend = colScale * thread.FJ3 - col;
			float rowBlend = rowScale * thread.BJI - row;

			L40<byte> p0 = Interpolate(row, col);
			L40<byte> p1 = Interpolate(row, col + 1);
			L40<byte> p2 = Interpolate(row + 1, col);
			L40<byte> p3 = Interpolate(row + 1, col + 1);

			L40<byte> p4 = default;

			// The four weights sum to one. At colBlend 0.5 and rowBlend 0.25 they are 0.375,
			// 0.375, 0.125 and 0.125. The byte cast truncates instead of rounding.
			p4.KQz = (byte)(p0.KQz * (1 - colBlend) * (1 - rowBlend) +
							p1.KQz *      colBlend  * (1 - rowBlend) +
							p2.KQz *      rowBlend  * (1 - colBlend) +
							p3.KQz * (colBlend * rowBlend));

			p4.XQZ = (byte)(p0.XQZ * (1 - colBlend) * (1 - rowBlend) +
							p1.XQZ *      colBlend  * (1 - rowBlend) +
							p2.XQZ *      rowBlend  * (1 - colBlend) +
							p3.XQZ * (colBlend * rowBlend));

			p4.dQx = (byte)(p0.dQx * (1 - colBlend) * (1 - rowBlend) +
							p1.dQx *      colBlend  * (1 - rowBlend) +
							p2.dQx *      rowBlend  * (1 - colBlend) +
							p3.dQx * (colBlend * rowBlend));

			// The fourth channel is not blended; it copies the top-left neighbour.
			p4.MnN = p0.MnN;

			// The destination row is located with the destination stride and the column with the
			// source pixel size.
			byte* destination = (byte*)(destData + thread.BJI * destStride + thread.FJ3 * pixelSize);

			destination[0] = p4.dQx;
			destination[1] = p4.XQZ;
			destination[2] = p4.KQz;

			if (chnlD == 4) destination[3] = p4.MnN;

		}, heightD, widthD);
	}

	/// <summary>
	/// Uses the same sampling as ResampleBytes, but walks the pixels in nested loops inside one
	/// call.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	static unsafe void ResampleBytesSequential(object image, object destImage)
	{
		int widthD = ((zpt)destImage).Width;
		int heightD = ((zpt)destImage).Height;
		int chnlD = ((zpt)image).ColorInfo.oH4();
		float colScale = (float)(((zpt)image).Width - 1) / widthD;
		float rowScale = (float)(((zpt)image).Height - 1) / heightD;
		// This pointer moves forward by chnlD per pixel and never by stride, so destination rows
		// are treated as packed end to end.
		byte* destination = (byte*)((zpt)destImage).ImageData;
		nint srcData = ((zpt)image).ImageData;
		int srcStride = ((zpt)image).Stride;
		int pixelSize = ((zpt)image).ColorInfo.aHx();

		// Computes a source pixel address from the row, column, source stride and pixel size.
		void* Function(int row, int col)
			=> (void*)(srcData + row * srcStride + col * pixelSize);

		L40<byte> Interpolate(int row, int col)
		{
			byte* sourcePixel = (byte*)Function(row, col);

			L40<byte> p0 = default;

			p0.dQx = *(sourcePixel + 0);
			p0.XQZ = *(sourcePixel + 1);
			p0.KQz = *(sourcePixel + 2);
			p0.MnN = *(sourcePixel + 3);

			return p0;
		}

		for (int y = 0; y < heightD; ++y)
		{
			for (int x = 0; x < widthD; ++x)
			{
				int col = (int)(colScale * x);
				int row = (int)(rowScale * y);

				float colBlend = colScale * x - col;
				float rowBlend = rowScale * y - row;

				L40<byte> p0 = Interpolate(row, col);
				L40<byte> p1 = Interpolate(row, col + 1);
				L40<byte> p2 = Interpolate(row + 1, col);
				L40<byte> p3 = Interpolate(row + 1, col + 1);

				L40<byte> p4 = default;

				p4.KQz = (byte)(p0.KQz * (1 - colBlend) * (1 - rowBlend) +
								p1.KQz * colBlend * (1 - rowBlend) +
								p2.KQz * rowBlend * (1 - colBlend) +
								p3.KQz * (colBlend * rowBlend));

				p4.XQZ = (byte)(p0.XQZ * (1 - colBlend) * (1 - rowBlend) + 
								p1.XQZ * colBlend * (1 - rowBlend) +
								p2.XQZ * rowBlend * (1 - colBlend) + 
								p3.XQZ * (colBlend * rowBlend));

				p4.dQx = (byte)(p0.dQx * (1 - colBlend) * (1 - rowBlend) +
								p1.dQx * colBlend * (1 - rowBlend) +
								p2.dQx * rowBlend * (1 - colBlend) +
								p3.dQx * (colBlend * rowBlend));

				p4.MnN = p0.MnN;

				destination[0] = p4.dQx;
				destination[1] = p4.XQZ;
				destination[2] = p4.KQz;

				if (chnlD == 4) destination[3] = p4.MnN;

				destination += chnlD;
			}
		}
	}
}
