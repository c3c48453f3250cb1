/*
 * Loads images from files, saves them back, and encodes them to byte arrays, using native calls on
 * gHZ and header conversions on FKR. Loading runs through LoadFile: gHZ.eai returns a pointer that
 * a NativeImageHolder keeps, and the dereferenced header goes to FKR.eQu together with the
 * holder's Release, so the native buffer can later be freed through gHZ.I3V. Saving builds a bKA
 * header with FKR.RQ2 and passes its address to gHZ.oag. The object overloads first convert the
 * image to the requested pixel type with A8u.k1J. Encoding checks a quality or compression
 * argument, builds an int parameter array and hands everything to eaT along with a format string.
 */
using System;

namespace nP {

	public static partial class ImageFileExtensions
	{
		/// <summary>
		/// Read only by IsMarkerUnset, which reports whether it is still null.
		/// </summary>
		static object marker;

		/// <summary>
		/// Shared loader behind Load, LoadColor and LoadGray. It returns null when gHZ.eai yields
		/// no image, so callers never receive a wrapper around a null pointer.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static unsafe LHH LoadFile(object fileName, lHE mode)
		{
			// Creating the holder first runs EnsureRuntime, so wqj.KAwEMz() executes before the
			// native load call.
			NativeImageHolder holder = new NativeImageHolder();
			holder.Image = gHZ.eai((string)fileName, mode);
			// A null pointer means the native load produced nothing. No holder release is
			// registered in that case because there is nothing to free.
			if (holder.Image == null)
			{
				return null;
			}
			// The struct is copied out of native memory by the dereference. The Release delegate
			// captures the holder, which keeps the holder and its pointer reachable for as long as
			// the delegate is held.
			return FKR.eQu(*holder.Image, new Action<object>(holder.Release));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static LHH Load(this object fileName)
		{
			// Loads with lHE.Unchanged via LoadRaw, which forwards to LoadFile. A failed load
			// yields null, which this cast passes through.
			return (LHH)LoadRaw(fileName, lHE.Unchanged);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static zHb<FCA<byte>> LoadColor(this object fileName)
		{
			// The `as` cast returns null both when loading fails and when the loaded object is not
			// a zHb<FCA<byte>>.
			return (object)LoadFile(fileName, lHE.Color) as zHb<FCA<byte>>;
		}

		/// <summary>
		/// Same as LoadColor but requests lHE.Grayscale and expects zHb&lt;I79&lt;byte&gt;&gt;. Any
		/// other result type comes back as null.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static zHb<I79<byte>> LoadGray(this object fileName)
		{
			return (object)LoadFile(fileName, lHE.Grayscale) as zHb<I79<byte>>;
		}

		/// <summary>
		/// Returns false only when FKR.RQ2 throws, and every exception type is swallowed there.
		/// Exceptions from gHZ.oag are not caught, so true means the header was built and the write
		/// call returned.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static unsafe bool TrySave(object image, object fileName)
		{
			bKA header;
			try
			{
				header = FKR.RQ2(image);
			}
			catch
			{
				return false;
			}
			// The header is a local struct, so its address stays valid for the whole synchronous
			// call. The third argument is passed as IntPtr.Zero.
			gHZ.oag((string)fileName, &header, IntPtr.Zero);
			return true;
		}

		/// <summary>
		/// Writes an image that already has the pixel type TColor, so no conversion step is needed
		/// before building the header.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static unsafe void Save<TColor>(this zHb<TColor> image, object fileName) where TColor : struct, c7j
		{
			bKA header = FKR.RQ2(image);
			gHZ.oag((string)fileName, &header, IntPtr.Zero);
		}

		/// <summary>
		/// Converts any image to zHb&lt;TColor&gt; first. The using block disposes that converted
		/// copy once the write returns or throws.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static unsafe void Save<TColor>(this object image, object fileName)
			where TColor : struct, c7j
		{
			// A8u.k1J<TColor> produces the converted image. The header from RQ2 is used only while
			// `converted` is still alive, inside the using block.
			using (zHb<TColor> converted = A8u.k1J<TColor>(image))
			{
				bKA header = FKR.RQ2(converted);
				gHZ.oag((string)fileName, &header, IntPtr.Zero);
			}
		}

		/// <summary>
		/// The default save converts to I79&lt;byte&gt;. Because image is typed as object, this
		/// call binds to the converting overload, not the zHb one.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void Save(this object image, object fileName)
		{
			image.Save<I79<byte>>(fileName);
		}

		/// <summary>
		/// Each SaveGray* and SaveColor* wrapper below only fixes TColor to I79 or FCA with a given
		/// element type, for example short or double, and delegates to the converting Save.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void SaveGraySByte(this object image, object fileName)
		{
			image.Save<I79<sbyte>>(fileName);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void SaveGrayInt16(this object image, object fileName)
		{
			image.Save<I79<short>>(fileName);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void SaveGrayUInt16(this object image, object fileName)
		{
			image.Save<I79<ushort>>(fileName);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void SaveGrayInt32(this object image, object fileName)
		{
			image.Save<I79<int>>(fileName);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void SaveGraySingle(this object image, object fileName)
		{
			image.Save<I79<float>>(fileName);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void SaveGrayDouble(this object image, object fileName)
		{
			image.Save<I79<double>>(fileName);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void SaveColor(this object image, object fileName)
		{
			image.Save<FCA<byte>>(fileName);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void SaveColorSByte(this object image, object fileName)
		{
			image.Save<FCA<sbyte>>(fileName);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void SaveColorInt16(this object image, object fileName)
		{
			image.Save<FCA<short>>(fileName);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void SaveColorUInt16(this object image, object fileName)
		{
			image.Save<FCA<ushort>>(fileName);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void SaveColorInt32(this object image, object fileName)
		{
			image.Save<FCA<int>>(fileName);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void SaveColorSingle(this object image, object fileName)
		{
			image.Save<FCA<float>>(fileName);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void SaveColorDouble(this object image, object fileName)
		{
			image.Save<FCA<double>>(fileName);
		}
		/// <summary>
		/// The SaveColorAlpha* wrappers do the same with S7H element types.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void SaveColorAlpha(this object image, object fileName)
		{
			image.Save<S7H<byte>>(fileName);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void SaveColorAlphaSByte(this object image, object fileName)
		{
			image.Save<S7H<sbyte>>(fileName);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void SaveColorAlphaInt16(this object image, object fileName)
		{
			image.Save<S7H<short>>(fileName);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void SaveColorAlphaUInt16(this object image, object fileName)
		{
			image.Save<S7H<ushort>>(fileName);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void SaveColorAlphaInt32(this object image, object fileName)
		{
			image.Save<S7H<int>>(fileName);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void SaveColorAlphaSingle(this object image, object fileName)
		{
			image.Save<S7H<float>>(fileName);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void SaveColorAlphaDouble(this object image, object fileName)
		{
			image.Save<S7H<double>>(fileName);
		}
		/// <summary>
		/// The EncodeGray/EncodeColor family uses EncodeWithQuality with a default quality of 95.
		/// The 16 variants pick ushort element types.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static byte[] EncodeGray(this object image, int quality = 95) { return EncodeWithQuality<I79<byte>>(image, quality); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static byte[] EncodeColor(this object image, int quality = 95) { return EncodeWithQuality<FCA<byte>>(image, quality); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static byte[] EncodeGray16(this object image, int quality = 95) { return EncodeWithQuality<I79<ushort>>(image, quality); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static byte[] EncodeColor16(this object image, int quality = 95) { return EncodeWithQuality<FCA<ushort>>(image, quality); }
		/// <summary>
		/// The EncodeCompressed* family uses EncodeWithCompression, whose default level is 3 and
		/// whose valid range is 0 to 9.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static byte[] EncodeCompressedGray(this object image, int compression = 3) { return EncodeWithCompression<I79<byte>>(image, compression); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static byte[] EncodeCompressedColor(this object image, int compression = 3) { return EncodeWithCompression<FCA<byte>>(image, compression); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static byte[] EncodeCompressedColorAlpha(this object image, int compression = 3) { return EncodeWithCompression<S7H<byte>>(image, compression); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static byte[] EncodeCompressedGray16(this object image, int compression = 3) { return EncodeWithCompression<I79<ushort>>(image, compression); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static byte[] EncodeCompressedColor16(this object image, int compression = 3) { return EncodeWithCompression<FCA<ushort>>(image, compression); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static byte[] EncodeCompressedColorAlpha16(this object image, int compression = 3) { return EncodeWithCompression<S7H<ushort>>(image, compression); }
		/// <summary>
		/// The *As wrappers pass the caller's format straight to eaT with a null parameter array,
		/// so neither quality nor compression is checked or set.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static byte[] EncodeGrayAs(this object image, object format) { return eaT<I79<byte>>(image, format, null); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static byte[] EncodeColorAs(this object image, object format) { return eaT<FCA<byte>>(image, format, null); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static byte[] EncodeColorAlphaAs(this object image, object format) { return eaT<S7H<byte>>(image, format, null); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static byte[] EncodeGray16As(this object image, object format) { return eaT<I79<ushort>>(image, format, null); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static byte[] EncodeColor16As(this object image, object format) { return eaT<FCA<ushort>>(image, format, null); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static byte[] EncodeColorAlpha16As(this object image, object format) { return eaT<S7H<ushort>>(image, format, null); }
		/// <summary>
		/// Builds a parameter array for eaT and uses a fixed format string from GqN.tDvw(414).
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static byte[] EncodeWithQuality<TColor>(object image, int quality = 95) where TColor : struct, c7j
		{
			// Both bounds are inclusive. For example, 0 and 100 pass, while -1 and 101 throw
			// before any encoding starts.
			if (quality < 0 || quality > 100)
				throw new ArgumentOutOfRangeException(GqN.tDvw(18152));
			// The quality sits at index 1 between the fixed entries 1 and 0. With quality 95 the
			// array is {1, 95, 0}.
			int[] parameters = new int[] { 1, quality, 0 };
			return eaT<TColor>(image, GqN.tDvw(414), parameters);
		}
		/// <summary>
		/// Mirrors EncodeWithQuality, but with a separate range check and the format string
		/// GqN.tDvw(440).
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static byte[] EncodeWithCompression<TColor>(object image, int compression = 3) where TColor : struct, c7j
		{
			if (compression < 0 || compression > 9)
				throw new ArgumentOutOfRangeException(GqN.tDvw(18230));
			// With the default compression of 3 the array is {16, 3, 0}. Values outside 0 to 9
			// have already thrown.
			int[] parameters = new int[] { 16, compression, 0 };
			return eaT<TColor>(image, GqN.tDvw(440), parameters);
		}
		/// <summary>
		/// Both array helpers call DaU, pairing the element type with the matching lHE mode: Color
		/// for FCA&lt;byte&gt;, Grayscale for I79&lt;byte&gt;.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static FCA<byte>[,] ToColorArray(this object image) { return DaU<FCA<byte>>(image, lHE.Color); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static I79<byte>[,] ToGrayArray(this object image) { return DaU<I79<byte>>(image, lHE.Grayscale); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool IsMarkerUnset() { return marker == null; }
		/// <summary>
		/// Returns object, not LHH, so callers such as Load must cast the result. The value is null
		/// when loading fails.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object LoadRaw(object fileName, lHE mode) { return LoadFile(fileName, mode); }
		/// <summary>
		/// Passes all arguments unchanged to HKT.LQp. No width, height or stride checks happen
		/// here.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static HKT CreateHeader(IntPtr data, int width, int height, int stride, HKT.fcw format, int channels) { return HKT.LQp(data, width, height, stride, format, channels); }
		/// <summary>
		/// Forwards to B87.dBY without any checks of its own.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object ConvertImage(object image) { return B87.dBY(image); }
		/// <summary>
		/// Owns the native pointer returned by gHZ.eai. Its Release method is the callback handed
		/// to FKR.eQu in LoadFile.
		/// </summary>
		private sealed class NativeImageHolder
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public NativeImageHolder()
			{
				EnsureRuntime();
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal unsafe void Release(object state)
			{
				// The null check makes Release a no-op when no image was stored. The pointer goes
				// to I3V by ref, so the callee can update the field.
				if (Image != null)
				{
					gHZ.I3V(ref Image);
				}
			}
			/// <summary>
			/// Both holder classes run this from their constructors, which makes wqj.KAwEMz() run
			/// before any pointer is stored.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static void EnsureRuntime() { wqj.KAwEMz(); }
			/// <summary>
			/// Raw native pointer. It is null until LoadFile assigns the result of gHZ.eai.
			/// </summary>
			public unsafe bKA* Image;
		}
		/// <summary>
		/// Same shape as NativeImageHolder: its constructor runs EnsureRuntime, and its Release
		/// frees a non-null pointer through gHZ.I3V.
		/// </summary>
		private sealed class NativeImageReference
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public NativeImageReference()
			{
				EnsureRuntime();
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal unsafe void Release(object state)
			{
				if (Image != null)
				{
					gHZ.I3V(ref Image);
				}
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static void EnsureRuntime() { wqj.KAwEMz(); }
			public unsafe bKA* Image;
		}
	}
}
