/*
 * Reads image files or encoded byte arrays through NativeMethods and writes typed pixel arrays
 * back out as files or encoded bytes. Loading runs through Decode (file path) or DecodeBytes (byte
 * array), each of which wraps the native result with PinnedPool.CreateImage plus a callback that
 * calls ReleaseImage. Saving and encoding first wrap the array with ImageFactory.WrapArray, build
 * a PinnedBuffer header over it, and pass its address to SaveImage or EncodeImage. The public
 * wrappers only fix the pixel type, the load mode or the encoder options before calling a shared
 * generic helper.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace Imaging;

public static partial class ImageFileExtensions
{

	/// <summary>
	/// Loads the file named by image in the given mode and returns null when LoadImage gives back a
	/// null pointer. A non-string image throws InvalidCastException at the cast.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private unsafe static IRasterImage Decode(object image, ImageLoadOptions mode)
	{
		PinnedBuffer* pointer = NativeMethods.LoadImage((string)image, mode);
		if (pointer == null)
		{
			return null;
		}
		// The wrapper gets a copy of the native header plus a callback that captures pointer, so
		// ReleaseImage gets the same native image that LoadImage returned.
		return PinnedPool.CreateImage(*pointer, delegate
		{
			if (pointer != null)
			{
				NativeMethods.ReleaseImage(ref pointer);
			}
		});
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static IRasterImage ToImage(this object image)
	{
		return Decode(image, ImageLoadOptions.Unchanged);
	}

	/// <summary>
	/// Uses Color mode. The `as` cast returns null when the decoded image is not an ArrayBox of
	/// RgbTriple&lt;byte&gt;, and also when Decode returned null.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static ArrayBox<RgbTriple<byte>> AsByteGrayImage(this object image)
	{
		return Decode(image, ImageLoadOptions.Color) as ArrayBox<RgbTriple<byte>>;
	}

	/// <summary>
	/// Uses Grayscale mode and gives null, as above, unless the result is an ArrayBox of
	/// GrayPixel&lt;byte&gt;.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static ArrayBox<GrayPixel<byte>> AsByteColorImage(this object image)
	{
		return Decode(image, ImageLoadOptions.Grayscale) as ArrayBox<GrayPixel<byte>>;
	}

	/// <summary>
	/// Returns false only when CreateHeader throws for the given image. An exception thrown by
	/// SaveImage is not caught, and true is returned once the save call has run.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public unsafe static bool TryValidate(object image, object fileName)
	{
		PinnedBuffer buffer;
		try
		{
			buffer = PinnedPool.CreateHeader(image);
		}
		catch
		{
			return false;
		}
		// The header lives in this stack frame, so its address stays valid for the whole native
		// call.
		NativeMethods.SaveImage((string)fileName, &buffer, IntPtr.Zero);
		return true;
	}

	/// <summary>
	/// Builds the header straight from an existing box and neither wraps nor disposes it, so the
	/// caller keeps ownership of image.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private unsafe static void Save<TColor>(this ArrayBox<TColor> image, object fileName) where TColor : struct, IPixelValue
	{
		PinnedBuffer buffer = PinnedPool.CreateHeader(image);
		NativeMethods.SaveImage((string)fileName, &buffer, IntPtr.Zero);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private unsafe static void Save<TColor>(this object image, object fileName) where TColor : struct, IPixelValue
	{
		// WrapArray adapts the raw array to an ArrayBox of TColor. The finally block disposes that
		// box even when header creation or the save throws.
		ArrayBox<TColor> converted = ImageFactory.WrapArray<TColor>(image);
		try
		{
			PinnedBuffer buffer = PinnedPool.CreateHeader(converted);
			NativeMethods.SaveImage((string)fileName, &buffer, IntPtr.Zero);
		}
		finally
		{
			((IDisposable)converted)?.Dispose();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void Save(this object image, object fileName)
	{
		// image is typed object here, so this binds to the object overload of Save<TColor>, which
		// wraps the array. Each wrapper below differs only in the pixel type it passes.
		Save<GrayPixel<byte>>(image, fileName);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SaveSByteRgbaPixels(this object image, object fileName)
	{
		Save<GrayPixel<sbyte>>(image, fileName);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SaveInt16RgbaPixels(this object image, object fileName)
	{
		Save<GrayPixel<short>>(image, fileName);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SaveUInt16RgbaPixels(this object image, object fileName)
	{
		Save<GrayPixel<ushort>>(image, fileName);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SaveInt32RgbaPixels(this object image, object fileName)
	{
		Save<GrayPixel<int>>(image, fileName);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SaveSingleRgbaPixels(this object image, object fileName)
	{
		Save<GrayPixel<float>>(image, fileName);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SaveDoubleRgbaPixels(this object image, object fileName)
	{
		Save<GrayPixel<double>>(image, fileName);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SaveByteGrayPixels(this object image, object fileName)
	{
		Save<RgbTriple<byte>>(image, fileName);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SaveSByteGrayPixels(this object image, object fileName)
	{
		Save<RgbTriple<sbyte>>(image, fileName);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SaveInt16GrayPixels(this object image, object fileName)
	{
		Save<RgbTriple<short>>(image, fileName);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SaveUInt16GrayPixels(this object image, object fileName)
	{
		Save<RgbTriple<ushort>>(image, fileName);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SaveInt32GrayPixels(this object image, object fileName)
	{
		Save<RgbTriple<int>>(image, fileName);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SaveSingleGrayPixels(this object image, object fileName)
	{
		Save<RgbTriple<float>>(image, fileName);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SaveDoubleGrayPixels(this object image, object fileName)
	{
		Save<RgbTriple<double>>(image, fileName);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SaveBytePackedPixels(this object image, object fileName)
	{
		Save<RgbaColor<byte>>(image, fileName);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SaveSBytePackedPixels(this object image, object fileName)
	{
		Save<RgbaColor<sbyte>>(image, fileName);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SaveInt16PackedPixels(this object image, object fileName)
	{
		Save<RgbaColor<short>>(image, fileName);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SaveUInt16PackedPixels(this object image, object fileName)
	{
		Save<RgbaColor<ushort>>(image, fileName);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SaveInt32PackedPixels(this object image, object fileName)
	{
		Save<RgbaColor<int>>(image, fileName);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SaveSinglePackedPixels(this object image, object fileName)
	{
		Save<RgbaColor<float>>(image, fileName);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SaveDoublePackedPixels(this object image, object fileName)
	{
		Save<RgbaColor<double>>(image, fileName);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static byte[] ToJpegBytes(this object image, int quality = 95)
	{
		// The four JPEG wrappers use a default quality of 95 and choose the pixel type. Range
		// checking happens in EncodeJpeg.
		return EncodeJpeg<GrayPixel<byte>>(image, quality);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static byte[] ToJpegGrayBytes(this object image, int quality = 95)
	{
		return EncodeJpeg<RgbTriple<byte>>(image, quality);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static byte[] ToJpeg16Bytes(this object image, int quality = 95)
	{
		return EncodeJpeg<GrayPixel<ushort>>(image, quality);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static byte[] ToJpegGray16Bytes(this object image, int quality = 95)
	{
		return EncodeJpeg<RgbTriple<ushort>>(image, quality);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static byte[] ToPngBytes(this object image, int compression = 3)
	{
		// The PNG wrappers use a default compression of 3, and EncodePng checks it against 0..9.
		return EncodePng<GrayPixel<byte>>(image, compression);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static byte[] ToPngGrayBytes(this object image, int compression = 3)
	{
		return EncodePng<RgbTriple<byte>>(image, compression);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static byte[] ToPngPackedBytes(this object image, int compression = 3)
	{
		return EncodePng<RgbaColor<byte>>(image, compression);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static byte[] ToPng16Bytes(this object image, int compression = 3)
	{
		return EncodePng<GrayPixel<ushort>>(image, compression);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static byte[] ToPngGray16Bytes(this object image, int compression = 3)
	{
		return EncodePng<RgbTriple<ushort>>(image, compression);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static byte[] ToPngPacked16Bytes(this object image, int compression = 3)
	{
		return EncodePng<RgbaColor<ushort>>(image, compression);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static byte[] EncodeRgbaBytes(this object image, object extension)
	{
		// Passes a null option list, so the native encoder gets a null pointer and uses whatever
		// format the extension string names.
		return hTX<GrayPixel<byte>>(image, extension, null);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static byte[] EncodeGrayBytes(this object image, object extension)
	{
		return hTX<RgbTriple<byte>>(image, extension, null);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static byte[] EncodePackedBytes(this object image, object extension)
	{
		return hTX<RgbaColor<byte>>(image, extension, null);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static byte[] EncodeRgba16Bytes(this object image, object extension)
	{
		return hTX<GrayPixel<ushort>>(image, extension, null);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static byte[] EncodeGray16Bytes(this object image, object extension)
	{
		return hTX<RgbTriple<ushort>>(image, extension, null);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static byte[] EncodePacked16Bytes(this object image, object extension)
	{
		return hTX<RgbaColor<ushort>>(image, extension, null);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static byte[] EncodeJpeg<TColor>(object image, int quality = 95) where TColor : struct, IPixelValue
	{
		// Accepts 0 to 100 inclusive: 100 passes, while 101 or -1 throws before anything is
		// wrapped.
		if (quality < 0 || quality > 100)
		{
			throw new ArgumentOutOfRangeException(StringResources.Lookup(8042));
		}
		// The quality sits in the middle slot, between two fixed codes, and the trailing zero ends
		// the list.
		int[] array = new int[3] { 1, quality, 0 };
		return hTX<TColor>(image, StringResources.Lookup(414), array);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static byte[] EncodePng<TColor>(object image, int compression = 3) where TColor : struct, IPixelValue
	{
		// Accepts 0 to 9 inclusive, so a compression of 10 throws.
		if (compression < 0 || compression > 9)
		{
			throw new ArgumentOutOfRangeException(StringResources.Lookup(8120));
		}
		// Same three-slot layout as the JPEG option list, with compression in the middle slot.
		int[] array = new int[3] { 16, compression, 0 };
		return hTX<TColor>(image, StringResources.Lookup(438), array);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static RgbTriple<byte>[,] ToGrayPixelGrid(this object image)
	{
		// Decodes in Color mode and returns null unless the result holds RgbTriple<byte> pixels.
		// The next method does the same in Grayscale mode with GrayPixel<byte>.
		return NTi<RgbTriple<byte>>(image, ImageLoadOptions.Color);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static GrayPixel<byte>[,] ToRgbaPixelGrid(this object image)
	{
		return NTi<GrayPixel<byte>>(image, ImageLoadOptions.Grayscale);
	}

	/// <summary>
	/// Encodes the pixel array (of TColor) into the file format the extension names, with the
	/// encoder's option list (or none).
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private unsafe static byte[] hTX<TColor>(object image, object extension, int[] parameters) where TColor : struct, IPixelValue
	{
		using ArrayBox<TColor> box = ImageFactory.WrapArray<TColor>(image);
		// box is disposed only when the method exits, so the pixels it wraps stay alive through
		// EncodeImage and the copy below.
		PinnedBuffer buffer = PinnedPool.CreateHeader(box);
		NativeMethods.EncodedMatrix* matrix;
		// Pinning a null parameters array gives a null pointer, which is how the Encode*Bytes
		// wrappers send no options.
		fixed (int* options = parameters)
		{
			matrix = NativeMethods.EncodeImage((string)extension, &buffer, options);
		}
		try
		{
			// The encoded output is read as Rows × Cols bytes. For example, a 1 × 5000 result
			// gives a 5000-byte array.
			byte[] result = new byte[matrix->Rows * matrix->Cols];
			Marshal.Copy(matrix->Data, result, 0, result.Length);
			return result;
		}
		finally
		{
			// Runs after the managed copy has been made, and also runs when allocating or copying
			// throws.
			NativeMethods.ReleaseMat(ref matrix);
		}
	}

	/// <summary>
	/// Decodes a picture file's bytes (as stored) into a new array of RGBA pixels.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static RgbaColor<byte>[,] DecodeRgba(object data)
	{
		using IRasterImage image = DecodeBytes((byte[])data, ImageLoadOptions.Unchanged);
		// data must be a byte array, or the cast throws. The decoded image is disposed when the
		// method returns, after the conversion.
		return ArrayConversions.CoerceToRgbaArray(image);
	}

	/// <summary>
	/// Decodes a picture file's bytes (as stored) in the given mode, as Decode loads a file.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private unsafe static IRasterImage DecodeBytes(byte[] bytes, ImageLoadOptions mode)
	{
		PinnedBuffer* pointer;
		// bytes stays pinned only inside this block, so the matrix's Data pointer is valid just
		// for the DecodeImage call.
		fixed (byte* start = bytes)
		{
			// A one-row matrix of bytes (continuous, one 8-bit channel) over the file's bytes.
			NativeMethods.EncodedMatrix matrix = new NativeMethods.EncodedMatrix { Type = 0x42424000, Step = bytes.Length, Data = (IntPtr)start, Rows = 1, Cols = bytes.Length };
			// For example, a 2048-byte file is described as 1 row × 2048 columns with a step of
			// 2048.
			pointer = NativeMethods.DecodeImage(&matrix, mode);
		}
		// A null result is passed straight back, so callers get null rather than an exception.
		if (pointer == null)
		{
			return null;
		}
		return PinnedPool.CreateImage(*pointer, delegate
		{
			// No null check is needed here, because a null pointer has already returned above.
			NativeMethods.ReleaseImage(ref pointer);
		});
	}

	/// <summary>
	/// Loads the picture file (its path, or its bytes as stored) in the given mode into a new
	/// array of TColor; null when it is not of that pixel type.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static TColor[,] NTi<TColor>(object image, ImageLoadOptions mode) where TColor : struct
	{
		using IRasterImage decoded = image is byte[] bytes ? DecodeBytes(bytes, mode) : Decode(image, mode);
		// Returns null when decoding gave null or an image of another pixel type. A non-byte[],
		// non-string image throws in Decode's cast.
		return decoded is ArrayBox<TColor> box ? ArrayUnwrapper.ToArray<TColor>(box) : null;
	}
}
