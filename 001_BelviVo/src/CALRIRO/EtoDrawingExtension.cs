/*
 * Copies pixels between Eto bitmaps and two-dimensional pixel tables whose element type is chosen
 * by bit depth (8, 24 or 32 bits per pixel). To read a bitmap, the code locks it, reads
 * BitsPerPixel, copies its rows into a new table through a buffer from VMv.MOE, and releases the
 * lock in a finally block. To write one, it wraps a table or buffer, creates a Bitmap of the
 * matching PixelFormat, and copies rows into that bitmap's locked data. After the lock is
 * released, SetupIndexedBitmap runs, but only for the indexed format.
 */
using System;
using System.Runtime.CompilerServices;
using Eto.Drawing;

namespace CALRIRO
{
	public static class EtoDrawingExtension
	{
		/// <summary>
		/// This value is not one of the named PixelFormat members. It is passed to the Bitmap
		/// constructor for indexed output, and the two creation helpers compare against it to
		/// decide whether to call SetupIndexedBitmap.
		/// </summary>
		const Eto.Drawing.PixelFormat Format8bppIndexed = ( Eto.Drawing.PixelFormat )999;

		[MethodImpl (MethodImplOptions.NoInlining)]
		static T [,] CreateImageTable<T> (object bitmap_data_)
			where T : struct, teW
		{
			// The first dimension is the row. A 640×480 image therefore gives new T[480, 640].
			var table = new T [( ( Eto.Drawing.BitmapData )bitmap_data_ ).Image.Height, ( ( Eto.Drawing.BitmapData )bitmap_data_ ).Image.Width];

			using ( var buf = VMv.MOE<T> ( table ) )
			{
				// The copy gets the source rows (ScanWidth bytes apart) and the destination rows
				// (buf.Stride bytes apart), and covers Image.Height rows. The table is returned
				// after the buffer is disposed.
				Memory.qOU (
					( ( Eto.Drawing.BitmapData )bitmap_data_ ).Data,
					buf.ImageData,
					( ( Eto.Drawing.BitmapData )bitmap_data_ ).ScanWidth,
					buf.Stride,
					( ( Eto.Drawing.BitmapData )bitmap_data_ ).Image.Height );
			}

			return table;
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public static Array ToImageTable (this object bitmap_)
		{
			// The element type of the returned Array depends on the bit depth. Callers such as
			// CreateImageTableU444_8 cast it to the type they expect.
			Array image_table = null;
			Eto.Drawing.BitmapData bitmap_data = null;
			int int_bitdepth_ = 0;
			try
			{
				bitmap_data = ( ( Eto.Drawing.Bitmap )bitmap_ ).Lock ();
				int_bitdepth_ = bitmap_data.BitsPerPixel;

				switch ( int_bitdepth_ )
				{
					case 8:
						image_table = CreateImageTable<@ref<byte>> ( bitmap_data );
						break;

					case 24:
						image_table = CreateImageTable<uj4<byte>> ( bitmap_data );
						break;

					case 32:
						image_table = CreateImageTable<wem<byte>> ( bitmap_data );
						break;

					default:
						// Any depth other than 8, 24 or 32 throws here. The finally block still
						// releases the lock.
						throw new System.NotSupportedException ();
				}
			}
			finally
			{
				if ( bitmap_data != null )
				{
					bitmap_data.Dispose ();
				}
			}

			return image_table;
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public static uj4<byte>[,] CreateImageTableU444_8 (this object bitmap_)
		{
			// The result of ArrayConversions.fEu is cast to uj4<byte>[,]. If the object has any
			// other type, the cast throws InvalidCastException.
			return ( uj4<byte>[,] )ArrayConversions.fEu ( ToImageTable ( bitmap_ ) );
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public static wem<byte>[,] CreateImageTableWesa_8888 (this object bitmap_)
		{
			return _image_table_to_wesa_8888_ ( ArrayConversions.rEw ( bitmap_.ToImageTable () ) );
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public static BitmapHelp CreateBgraImage (this object bitmap_)
		{
			return new BitmapHelp ( bitmap_.CreateImageTableWesa_8888 () );
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public static gm5 CreateRgbImageTable (this object bitmap_)
		{
			return new gm5 ( bitmap_.CreateImageTableU444_8 () );
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public static wem<byte>[,] CreateBgrImageTable (this object bitmap_)
		{
			// Unlike ToImageTable, this method turns every supported depth into the same wem<byte>
			// table. The 8-bit case uses a palette lookup instead of a direct copy.
			bCA<@ref<byte>, wem<byte>> func_;
			Eto.Drawing.Palette palette_;
			int bit_depth_;
			wem<byte>[,] bitmap_table_;
			Eto.Drawing.BitmapData bitmap_data;

			bitmap_data = ( ( Eto.Drawing.Bitmap )bitmap_ ).Lock ();
			try
			{
				bit_depth_ = bitmap_data.BitsPerPixel;

				switch ( bit_depth_ )
				{
					case 8:
						// The palette is read before the conversion delegate is built, and the
						// delegate captures it. Each pixel's index is then resolved against this
						// single palette.
						palette_ = bitmap_.ToEtoPalette ();

						func_ = ( @ref<byte> palette_index_, ref wem<byte> bgra_ ) =>
						{
							// The pixel's dQu value is used as the palette index. The entry's byte
							// components Bb, Gb and Rb go into XQc, XQp and UQG, and VQ9 is set to
							// 255.
							var index_ = palette_index_.dQu;

							bgra_.XQc = ( byte )palette_ [index_].Bb;
							bgra_.XQp = ( byte )palette_ [index_].Gb;
							bgra_.UQG = ( byte )palette_ [index_].Rb;
							bgra_.VQ9 = 255;
						};

						bitmap_table_ = ECx.XOb<@ref<byte>, wem<byte>> ( CreateImageTable<@ref<byte>> ( bitmap_data ), func_ );

						break;

					case 24:
						bitmap_table_ = ( wem<byte>[,] )ArrayConversions.kEO ( CreateImageTable<uj4<byte>> ( bitmap_data ) );
						break;

					case 32:
						bitmap_table_ = ( wem<byte>[,] )ArrayConversions.rEw ( CreateImageTable<wem<byte>> ( bitmap_data ) );
						break;

					default:
						// For other depths the bitmap is re-encoded as JPEG and decoded into a new
						// Bitmap. This method then runs again on that decoded copy.
						bitmap_table_ = new Eto.Drawing.Bitmap ( ( ( Eto.Drawing.Bitmap )bitmap_ ).ToByteArray ( Eto.Drawing.ImageFormat.Jpeg ) ).CreateBgrImageTable ();
						break;
				}
			}
			finally
			{
				if ( bitmap_data != null )
				{
					bitmap_data.Dispose ();
				}
			}

			return bitmap_table_;
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public static int GetBitDepth (this object bitmap_)
		{
			Eto.Drawing.BitmapData bitmap_data = null;
			int ret_;

			try
			{
				// Locking is used here only to read BitsPerPixel. The lock is released in the
				// finally block.
				bitmap_data = ( ( Eto.Drawing.Bitmap )bitmap_ ).Lock ();

				ret_ = bitmap_data.BitsPerPixel;
			}
			finally
			{
				if ( bitmap_data != null )
				{
					bitmap_data.Dispose ();
				}
			}

			return ret_;
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public static Eto.Drawing.Palette ToEtoPalette (this object bitmap_)
		{
			var palette = new Eto.Drawing.Palette ();

			// The palette comes from the WPF WriteableBitmap behind the Eto widget's
			// ControlObject, not from Eto itself.
			var writeableBitmap = ( ( ( Eto.Widget )bitmap_ ).ControlObject as System.Windows.Media.Imaging.WriteableBitmap );

			foreach ( var bgra in writeableBitmap.Palette.Colors )
			{
				// Each byte channel is scaled into the 0–1 range Eto expects, with alpha fixed at
				// 1. For example, R = 51 gives 0.2 and R = 255 gives 1.0.
				palette.Add ( new Eto.Drawing.Color ( (float)bgra.R / 255, (float)bgra.G / 255, (float)bgra.B / 255, 1 ) );
			}

			return palette;
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		static Eto.Drawing.Bitmap _unsafe_create_bitmap_ ( object buffer_, Eto.Drawing.PixelFormat pixel_format_ )
		{
			// The buffer must be a y2m, because its Width, Height, Stride and ImageData describe
			// the source. The new bitmap takes its size from those values.
			var image_buffer_ = ( y2m )buffer_;
			var ret_bitmap_ = new Eto.Drawing.Bitmap ( image_buffer_.Width, image_buffer_.Height, pixel_format_ );
			var ret_bitmap_data_ = ret_bitmap_.Lock ();
			try
			{
				// Rows are copied from the buffer's stride into the bitmap's ScanWidth, covering
				// the buffer's height. The lock is disposed before indexed setup runs.
				Memory.qOU (
					image_buffer_.ImageData,
					ret_bitmap_data_.Data,
					image_buffer_.Stride,
					ret_bitmap_data_.ScanWidth,
					image_buffer_.Height );
			}
			finally
			{
				if ( ret_bitmap_data_ != null )
				{
					ret_bitmap_data_.Dispose ();
				}
			}

			if ( pixel_format_ == Format8bppIndexed )
			{
				ret_bitmap_.SetupIndexedBitmap ();
			}

			return ret_bitmap_;
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public static Eto.Drawing.Bitmap ToBitmap_8bpp_indexed ( this A2j<@ref<byte>> buffer_ )
			=> _unsafe_create_bitmap_ ( buffer_, Format8bppIndexed );

		[MethodImpl (MethodImplOptions.NoInlining)]
		public static Eto.Drawing.Bitmap ToBitmap_Bgr_888 ( this A2j<uj4<byte>> buffer_ )
			=> _unsafe_create_bitmap_ ( buffer_, Eto.Drawing.PixelFormat.Format24bppRgb );

		[MethodImpl (MethodImplOptions.NoInlining)]
		public static Eto.Drawing.Bitmap ToBitmap_Bgra_8888 ( this A2j<wem<byte>> buffer_ )
			=> _unsafe_create_bitmap_ ( buffer_, Eto.Drawing.PixelFormat.Format32bppRgba );

		[MethodImpl (MethodImplOptions.NoInlining)]
		public static Eto.Drawing.Bitmap TableToBitmap_8bpp_indexed ( this object image_table_ )
		{
			Eto.Drawing.Bitmap ret_bitmap_ = null;

			// The table is wrapped only while the bitmap is created. The returned Bitmap holds its
			// own copy of the pixels.
			using ( var buffer_ = VMv.MOE<@ref<byte>> ( image_table_ ) )
			{
				ret_bitmap_ = _unsafe_create_bitmap_ ( buffer_, Format8bppIndexed );
			}

			return ret_bitmap_;
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public static Eto.Drawing.Bitmap TableToBitmap_Bgr_888 ( this object image_table_ )
		{
			Eto.Drawing.Bitmap ret_bitmap_ = null;

			using ( var buffer_ = VMv.MOE<uj4<byte>> ( image_table_ ) )
			{
				ret_bitmap_ = _unsafe_create_bitmap_ ( buffer_, Eto.Drawing.PixelFormat.Format24bppRgb );
			}

			return ret_bitmap_;
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public static Eto.Drawing.Bitmap TableToBitmap_Bgra_8888 ( this object image_table_ )
		{
			Eto.Drawing.Bitmap ret_bitmap_ = null;

			// The table is first cast to wem<byte>[,]. A table of any other element type fails
			// here, before any bitmap is created.
			using ( var buffer_ = VMv.MOE<wem<byte>> ( _image_table_to_wesa_8888_ ( image_table_ ) ) )
			{
				ret_bitmap_ = _unsafe_create_bitmap_ ( buffer_, Eto.Drawing.PixelFormat.Format32bppRgba );
			}

			return ret_bitmap_;
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		static wem<byte>[,] _image_table_to_wesa_8888_ ( this object image_table_ )
		{
			// This only casts the object; no pixels are converted. It throws InvalidCastException
			// when the table has a different element type.
			return ( wem<byte>[,] )image_table_;
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		static Eto.Drawing.Bitmap _unsafe_convert_bitmap_ ( object buffer_, Eto.Drawing.PixelFormat pixel_format_ )
		{
			var image_buffer_ = ( y2m )buffer_;
			// The steps match _unsafe_create_bitmap_, except that the copy goes through
			// Memory.lO9, which also receives the pixel width.
			var ret_bitmap_ = new Eto.Drawing.Bitmap ( image_buffer_.Width, image_buffer_.Height, pixel_format_ );
			var ret_bitmap_data_ = ret_bitmap_.Lock ();
			try
			{
				Memory.lO9 (
					image_buffer_.ImageData,
					ret_bitmap_data_.Data,
					image_buffer_.Stride,
					ret_bitmap_data_.ScanWidth,
					image_buffer_.Width,
					image_buffer_.Height );
			}
			finally
			{
				if ( ret_bitmap_data_ != null )
				{
					ret_bitmap_data_.Dispose ();
				}
			}

			if ( pixel_format_ == Format8bppIndexed )
			{
				ret_bitmap_.SetupIndexedBitmap ();
			}

			return ret_bitmap_;
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public static Eto.Drawing.Bitmap ConvertToBitmap_8bpp_indexed ( this A2j<@ref<byte>> buffer_ )
			=> _unsafe_convert_bitmap_ ( buffer_, Format8bppIndexed );

		[MethodImpl (MethodImplOptions.NoInlining)]
		public static Eto.Drawing.Bitmap ConvertToBitmap_Bgr_888 ( this A2j<uj4<byte>> buffer_ )
			=> _unsafe_convert_bitmap_ ( buffer_, Eto.Drawing.PixelFormat.Format24bppRgb );

		[MethodImpl (MethodImplOptions.NoInlining)]
		public static Eto.Drawing.Bitmap ConvertToBitmap_Bgra_8888 ( this A2j<wem<byte>> buffer_ )
			=> _unsafe_convert_bitmap_ ( buffer_, Eto.Drawing.PixelFormat.Format32bppRgba );

		[MethodImpl (MethodImplOptions.NoInlining)]
		public static void SetupIndexedBitmap ( this object bitmap_ )
		{
		}
	}
}
