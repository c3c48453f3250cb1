/*
 * Converts pixel data between the element types byte, short, int, float and double. p7K builds a
 * region that starts at the source origin and passes it to S7W. S7W opens a rOG view of that
 * region through BBD.oFY and hands it to o7P. o7P allocates a TDestination[height, width] array,
 * wraps it with BBD.AF1, and lets ConvertPixels fill it. ConvertPixels checks that both sides
 * report the same Tvy() value, then picks a routine by the pair of element types from rvV(); each
 * routine walks raw memory through the COO accessors at the end, moving to the next row by each
 * image's own stride in bytes.
 */
using System;
using System.Runtime.CompilerServices;
using cq;

namespace eltefen
{
	/// <summary>
	/// ビットマップの変換
	/// </summary>
	public static class PixelDepthConversion
	{
		/// <summary>
		///  指定した型に変換
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public static TDestination[ , ] p7K<TSource, TDestination>( this object a )
			where TSource : struct
			where TDestination : struct
		{
			// The region starts at (0, 0) and takes its other two arguments from BBD.Width and
			// BBD.cF3 for the source. The result is whatever S7W returns, including null when the
			// two generic types match.
			var b = new dGN( 0, 0, BBD.Width<TSource>( a ), BBD.cF3<TSource>( a ) );

			return S7W<TSource, TDestination>( a, b );
		}
		/// <summary>
		///  指定した範囲を指定した型に変換
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public static TDestination[ , ] S7W<TSource, TDestination>( this object a, dGN b )
			where TSource : struct
			where TDestination : struct
		{
			// Stays null when TSource and TDestination are the same type, because o7P then returns
			// null.
			TDestination[ , ] c = null;

			// The view from BBD.oFY is disposed by the using block as soon as o7P returns. The
			// array that o7P returns is newly allocated by o7P, not taken from this view.
			using ( rOG<TSource> d = BBD.oFY<TSource>( a, b ) ) {
				c = o7P<TSource, TDestination>( d );
			}

			return c;
		}
		/// <summary>
		/// 変換
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public static TDestination[ , ] o7P<TSource, TDestination>( this rOG<TSource> a )
			where TSource : struct
			where TDestination : struct
		{
			// Identical generic types return null instead of a copy, so every caller up the chain
			// must handle a null result.
			if ( typeof( TSource ) == typeof( TDestination ) ) {
				return null;
			}

			// Indexed [row, column]: the first dimension is the source Height and the second its
			// Width, so a 640 by 480 source gives new TDestination[480, 640].
			var b = new TDestination[ a.Height, a.Width ];

			// BBD.AF1 wraps the managed array so the routines can write into it through the
			// pointer from DataOf. The wrapper is disposed before b is returned.
			using ( rOG<TDestination> c = BBD.AF1<TDestination>( b ) ) {
				ConvertPixels<TSource, TDestination>( a, c );
			}

			return b;
		}
		/// <summary>
		/// 画素データを変換
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		static void ConvertPixels<TSource, TDestination>( rOG<TSource> a, rOG<TDestination> b )
			where TSource : struct
			where TDestination : struct
		{
			// The routines take the samples-per-pixel count from the source only, so a count the
			// destination doesn't share is rejected here, before any memory is written. The
			// message text comes from QCu.rDrO.
			if ( a.ColorInfo.Tvy() != b.ColorInfo.Tvy() ) {
				throw new NotSupportedException( QCu.rDrO( 17152 ) );
			}

			// Dispatch uses these rvV() element types, not TSource and TDestination, so two
			// different generic types that share an element type still reach CopySameType.
			Type c = a.ColorInfo.rvV();
			Type d = b.ColorInfo.rvV();

			#region
			// The outer checks pick the source element type and the inner checks pick the
			// destination type, so each of the 25 pairs maps to one routine. Any other destination
			// type falls through to a NotSupportedException with no message.
			if ( c == typeof( byte ) ) {
				#region
				if ( d == typeof( byte ) ) {
					// Equal element types need no per-sample conversion, so rows are copied as
					// bytes, with the element size giving each sample's width.
					CopySameType( a, b, sizeof( byte ) );
					return;
				}
				if ( d == typeof( short ) ) {
					ByteToShort( a, b );
					return;
				}
				if ( d == typeof( int ) ) {
					ByteToInt( a, b );
					return;
				}
				if ( d == typeof( float ) ) {
					ByteToFloat( a, b );
					return;
				}
				if ( d == typeof( double ) ) {
					ByteToDouble( a, b );
					return;
				}
				throw new NotSupportedException();
				#endregion
			}
			if ( c == typeof( short ) ) {
				#region
				if ( d == typeof( byte ) ) {
					ShortToByte( a, b );
					return;
				}
				if ( d == typeof( short ) ) {
					CopySameType( a, b, sizeof( short ) );
					return;
				}
				if ( d == typeof( int ) ) {
					ShortToInt( a, b );
					return;
				}
				if ( d == typeof( float ) ) {
					ShortToFloat( a, b );
					return;
				}
				if ( d == typeof( double ) ) {
					ShortToDouble( a, b );
					return;
				}
				throw new NotSupportedException();
				#endregion
			}
			if ( c == typeof( int ) ) {
				#region
				if ( d == typeof( byte ) ) {
					IntToByte( a, b );
					return;
				}
				if ( d == typeof( short ) ) {
					IntToShort( a, b );
					return;
				}
				if ( d == typeof( int ) ) {
					CopySameType( a, b, sizeof( int ) );
					return;
				}
				if ( d == typeof( float ) ) {
					IntToFloat( a, b );
					return;
				}
				if ( d == typeof( double ) ) {
					IntToDouble( a, b );
					return;
				}
				throw new NotSupportedException();
				#endregion
			}
			if ( c == typeof( float ) ) {
				#region
				if ( d == typeof( byte ) ) {
					FloatToByte( a, b );
					return;
				}
				if ( d == typeof( short ) ) {
					FloatToShort( a, b );
					return;
				}
				if ( d == typeof( int ) ) {
					FloatToInt( a, b );
					return;
				}
				if ( d == typeof( float ) ) {
					CopySameType( a, b, sizeof( float ) );
					return;
				}
				if ( d == typeof( double ) ) {
					FloatToDouble( a, b );
					return;
				}
				throw new NotSupportedException();
				#endregion
			}
			if ( c == typeof( double ) ) {
				#region
				if ( d == typeof( byte ) ) {
					DoubleToByte( a, b );
					return;
				}
				if ( d == typeof( short ) ) {
					DoubleToShort( a, b );
					return;
				}
				if ( d == typeof( int ) ) {
					DoubleToInt( a, b );
					return;
				}
				if ( d == typeof( float ) ) {
					DoubleToFloat( a, b );
					return;
				}
				if ( d == typeof( double ) ) {
					CopySameType( a, b, sizeof( double ) );
					return;
				}
				throw new NotSupportedException();
				#endregion
			}
			// Reached only when the source element type is none of the five handled types.
			throw new NotSupportedException();
			#endregion
		}

		/// <summary>
		/// Same element type on both sides: each row's samples are copied byte for byte, and each
		/// image's own stride leads to its next row.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		unsafe static void CopySameType( object a, object b, int elementSize )
		{
			// Bytes of real samples in one row: width 640, 3 samples per pixel and float (4 bytes)
			// give 640 × 3 × 4 = 7680. Any padding between this and the stride is not copied.
			int rowBytes = WidthOf( a ) * ChannelsOf( ColorInfoOf( a ) ) * elementSize;
			byte* src = ( byte* )DataOf( a ).ToPointer();
			byte* dst = ( byte* )DataOf( b ).ToPointer();
			// Only the source height is read, so the destination needs at least as many rows, each
			// holding at least rowBytes bytes.
			for ( int y = 0; y < HeightOf( a ); y++ ) {
				// The destination size passed equals the byte count, so the capacity check inside
				// Buffer.MemoryCopy always passes.
				Buffer.MemoryCopy( src, dst, rowBytes, rowBytes );
				// Strides are byte counts, so they are added to byte pointers as they are; the two
				// images may pad their rows differently.
				src += StrideOf( a );
				dst += StrideOf( b );
			}
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		unsafe static void ByteToShort( object a, object b )
		{
			// Both strides are in bytes. Each typed pointer divides its stride by its element size
			// to step to the next row.
			int srcStride = StrideOf( a );
			int dstStride = StrideOf( b );

			// The samples-per-pixel count comes from the source; ConvertPixels has already checked
			// that the destination reports the same count.
			int ch = ChannelsOf( ColorInfoOf( a ) );

			// a1 is the number of samples per row: width 4 with 3 samples per pixel gives 12, so
			// the inner loop visits j = 0, 3, 6, 9.
			int a1 = WidthOf( a ) * ch;
			int a2 = HeightOf( a );

			byte* p;
			short* q;

			// Each pass covers one channel over the whole image. Offsetting both pointers by c
			// elements makes j = 0, 3, 6, 9 land on samples 1, 4, 7, 10 when c is 1 and ch is 3.
			for ( int c = 0; c < ch; c++ ) {
				p = (byte*)DataOf( a ).ToPointer() + c;
				q = (short*)DataOf( b ).ToPointer() + c;

				for ( int i = 0; i < a2; i++ ) {
					for ( int j = 0; j < a1; j += ch ) {
						// Widening from byte is exact: every value 0–255 fits in a short
						// unchanged.
						q[j] = p[j];
					}

					p += srcStride;
					// Dividing by 2 turns the byte stride into short elements, so the stride must
					// be a multiple of 2 or the integer division drops the remainder.
					q += dstStride / 2;
				}
			}
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		unsafe static void ByteToInt( object a, object b )
		{
			int srcStride = StrideOf( a );
			int dstStride = StrideOf( b );

			int ch = ChannelsOf( ColorInfoOf( a ) );

			int a1 = WidthOf( a ) * ch;
			int a2 = HeightOf( a );

			byte* p;
			int* q;

			for ( int c = 0; c < ch; c++ ) {
				p = (byte*)DataOf( a ).ToPointer() + c;
				q = (int*)DataOf( b ).ToPointer() + c;

				for ( int i = 0; i < a2; i++ ) {
					for ( int j = 0; j < a1; j += ch ) {
						// Every byte value is kept exactly.
						q[j] = p[j];
					}

					p += srcStride;
					// Dividing the byte stride by 4 gives the row step in int elements.
					q += dstStride / 4;
				}
			}
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		unsafe static void ByteToDouble( object a, object b )
		{
			int srcStride = StrideOf( a );
			int dstStride = StrideOf( b );

			int ch = ChannelsOf( ColorInfoOf( a ) );

			int a1 = WidthOf( a ) * ch;
			int a2 = HeightOf( a );

			byte* p;
			double* q;

			for ( int c = 0; c < ch; c++ ) {
				p = (byte*)DataOf( a ).ToPointer() + c;
				q = (double*)DataOf( b ).ToPointer() + c;

				for ( int i = 0; i < a2; i++ ) {
					for ( int j = 0; j < a1; j += ch ) {
						q[j] = p[j];
					}

					p += srcStride;
					// Each double takes 8 bytes, hence the division by 8.
					q += dstStride / 8;
				}
			}
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		unsafe static void ByteToFloat( object a, object b )
		{
			int srcStride = StrideOf( a );
			int dstStride = StrideOf( b );

			int ch = ChannelsOf( ColorInfoOf( a ) );

			int a1 = WidthOf( a ) * ch;
			int a2 = HeightOf( a );

			byte* p;
			float* q;

			for ( int c = 0; c < ch; c++ ) {
				p = (byte*)DataOf( a ).ToPointer() + c;
				q = (float*)DataOf( b ).ToPointer() + c;

				for ( int i = 0; i < a2; i++ ) {
					for ( int j = 0; j < a1; j += ch ) {
						// All values 0–255 are exactly representable as float.
						q[j] = p[j];
					}

					p += srcStride;
					q += dstStride / 4;
				}
			}
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		unsafe static void ShortToByte( object a, object b )
		{
			int srcStride = StrideOf( a );
			int dstStride = StrideOf( b );

			int ch = ChannelsOf( ColorInfoOf( a ) );

			int a1 = WidthOf( a ) * ch;
			int a2 = HeightOf( a );

			short* p;
			byte* q;

			for ( int c = 0; c < ch; c++ ) {
				p = (short*)DataOf( a ).ToPointer() + c;
				q = (byte*)DataOf( b ).ToPointer() + c;

				for ( int i = 0; i < a2; i++ ) {
					for ( int j = 0; j < a1; j += ch ) {
						// In the default unchecked context the cast keeps only the low 8 bits: 300
						// becomes 44 and -1 becomes 255, with no clamping.
						q[j] = (byte)p[j];
					}

					// The source moves stride / 2 short elements per row; the destination moves
					// the full stride because its elements are single bytes.
					p += srcStride / 2;
					q += dstStride;
				}
			}
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		unsafe static void ShortToInt( object a, object b )
		{
			int srcStride = StrideOf( a );
			int dstStride = StrideOf( b );

			int ch = ChannelsOf( ColorInfoOf( a ) );

			int a1 = WidthOf( a ) * ch;
			int a2 = HeightOf( a );

			short* p;
			int* q;

			for ( int c = 0; c < ch; c++ ) {
				p = (short*)DataOf( a ).ToPointer() + c;
				q = (int*)DataOf( b ).ToPointer() + c;

				for ( int i = 0; i < a2; i++ ) {
					for ( int j = 0; j < a1; j += ch ) {
						// Sign-extending widening keeps the value, so -5 stays -5.
						q[j] = p[j];
					}

					p += srcStride / 2;
					q += dstStride / 4;
				}
			}
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		unsafe static void ShortToFloat( object a, object b )
		{
			int srcStride = StrideOf( a );
			int dstStride = StrideOf( b );

			int ch = ChannelsOf( ColorInfoOf( a ) );

			int a1 = WidthOf( a ) * ch;
			int a2 = HeightOf( a );

			short* p;
			float* q;

			for ( int c = 0; c < ch; c++ ) {
				p = (short*)DataOf( a ).ToPointer() + c;
				q = (float*)DataOf( b ).ToPointer() + c;

				for ( int i = 0; i < a2; i++ ) {
					for ( int j = 0; j < a1; j += ch ) {
						// Every short value is exact in float.
						q[j] = p[j];
					}

					p += srcStride / 2;
					q += dstStride / 4;
				}
			}
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		unsafe static void ShortToDouble( object a, object b )
		{
			int srcStride = StrideOf( a );
			int dstStride = StrideOf( b );

			int ch = ChannelsOf( ColorInfoOf( a ) );

			int a1 = WidthOf( a ) * ch;
			int a2 = HeightOf( a );

			short* p;
			double* q;

			for ( int c = 0; c < ch; c++ ) {
				p = (short*)DataOf( a ).ToPointer() + c;
				q = (double*)DataOf( b ).ToPointer() + c;

				for ( int i = 0; i < a2; i++ ) {
					for ( int j = 0; j < a1; j += ch ) {
						// Every short value is exact in double.
						q[j] = p[j];
					}

					p += srcStride / 2;
					q += dstStride / 8;
				}
			}
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		unsafe static void IntToByte( object a, object b )
		{
			int srcStride = StrideOf( a );
			int dstStride = StrideOf( b );

			int ch = ChannelsOf( ColorInfoOf( a ) );

			int a1 = WidthOf( a ) * ch;
			int a2 = HeightOf( a );

			int* p;
			byte* q;

			for ( int c = 0; c < ch; c++ ) {
				p = (int*)DataOf( a ).ToPointer() + c;
				q = (byte*)DataOf( b ).ToPointer() + c;

				for ( int i = 0; i < a2; i++ ) {
					for ( int j = 0; j < a1; j += ch ) {
						// Only the low 8 bits survive in an unchecked context: 256 becomes 0 and
						// 257 becomes 1.
						q[j] = (byte)p[j];
					}

					p += srcStride / 4;
					q += dstStride;
				}
			}
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		unsafe static void IntToShort( object a, object b )
		{
			int srcStride = StrideOf( a );
			int dstStride = StrideOf( b );

			int ch = ChannelsOf( ColorInfoOf( a ) );

			int a1 = WidthOf( a ) * ch;
			int a2 = HeightOf( a );

			int* p;
			short* q;

			for ( int c = 0; c < ch; c++ ) {
				p = (int*)DataOf( a ).ToPointer() + c;
				q = (short*)DataOf( b ).ToPointer() + c;

				for ( int i = 0; i < a2; i++ ) {
					for ( int j = 0; j < a1; j += ch ) {
						// The low 16 bits are kept, so 40000 becomes -25536.
						q[j] = (short)p[j];
					}

					p += srcStride / 4;
					q += dstStride / 2;
				}
			}
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		unsafe static void IntToFloat( object a, object b )
		{
			int srcStride = StrideOf( a );
			int dstStride = StrideOf( b );

			int ch = ChannelsOf( ColorInfoOf( a ) );

			int a1 = WidthOf( a ) * ch;
			int a2 = HeightOf( a );

			int* p;
			float* q;

			for ( int c = 0; c < ch; c++ ) {
				p = (int*)DataOf( a ).ToPointer() + c;
				q = (float*)DataOf( b ).ToPointer() + c;

				for ( int i = 0; i < a2; i++ ) {
					for ( int j = 0; j < a1; j += ch ) {
						// float has a 24-bit significand, so larger integers round to the nearest
						// float: 16777217 becomes 16777216.
						q[j] = p[j];
					}

					p += srcStride / 4;
					q += dstStride / 4;
				}
			}
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		unsafe static void IntToDouble( object a, object b )
		{
			int srcStride = StrideOf( a );
			int dstStride = StrideOf( b );

			int ch = ChannelsOf( ColorInfoOf( a ) );

			int a1 = WidthOf( a ) * ch;
			int a2 = HeightOf( a );

			int* p;
			double* q;

			for ( int c = 0; c < ch; c++ ) {
				p = (int*)DataOf( a ).ToPointer() + c;
				q = (double*)DataOf( b ).ToPointer() + c;

				for ( int i = 0; i < a2; i++ ) {
					for ( int j = 0; j < a1; j += ch ) {
						// Every int is exact in double.
						q[j] = p[j];
					}

					p += srcStride / 4;
					q += dstStride / 8;
				}
			}
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		unsafe static void FloatToByte( object a, object b )
		{
			int srcStride = StrideOf( a );
			int dstStride = StrideOf( b );

			int ch = ChannelsOf( ColorInfoOf( a ) );

			int a1 = WidthOf( a ) * ch;
			int a2 = HeightOf( a );

			float* p;
			byte* q;

			for ( int c = 0; c < ch; c++ ) {
				p = (float*)DataOf( a ).ToPointer() + c;
				q = (byte*)DataOf( b ).ToPointer() + c;

				for ( int i = 0; i < a2; i++ ) {
					for ( int j = 0; j < a1; j += ch ) {
						// The cast truncates toward zero, so 2.7f becomes 2. Values outside 0–255
						// are not clamped, and C# leaves their unchecked result unspecified.
						q[j] = (byte)p[j];
					}

					// float is 4 bytes, so the source steps stride / 4 elements per row; the byte
					// destination steps the full stride.
					p += srcStride / 4;
					q += dstStride;
				}
			}
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		unsafe static void FloatToShort( object a, object b )
		{
			int srcStride = StrideOf( a );
			int dstStride = StrideOf( b );

			int ch = ChannelsOf( ColorInfoOf( a ) );

			int a1 = WidthOf( a ) * ch;
			int a2 = HeightOf( a );

			float* p;
			short* q;

			for ( int c = 0; c < ch; c++ ) {
				p = (float*)DataOf( a ).ToPointer() + c;
				q = (short*)DataOf( b ).ToPointer() + c;

				for ( int i = 0; i < a2; i++ ) {
					for ( int j = 0; j < a1; j += ch ) {
						// Truncates toward zero as well; values outside the short range give an
						// unspecified result.
						q[j] = (short)p[j];
					}

					p += srcStride / 4;
					q += dstStride / 2;
				}
			}
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		unsafe static void FloatToInt( object a, object b )
		{
			int srcStride = StrideOf( a );
			int dstStride = StrideOf( b );

			int ch = ChannelsOf( ColorInfoOf( a ) );

			int a1 = WidthOf( a ) * ch;
			int a2 = HeightOf( a );

			float* p;
			int* q;

			for ( int c = 0; c < ch; c++ ) {
				p = (float*)DataOf( a ).ToPointer() + c;
				q = (int*)DataOf( b ).ToPointer() + c;

				for ( int i = 0; i < a2; i++ ) {
					for ( int j = 0; j < a1; j += ch ) {
						// Truncates toward zero: -1.9f becomes -1 and 3.99f becomes 3.
						q[j] = (int)p[j];
					}

					p += srcStride / 4;
					q += dstStride / 4;
				}
			}
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		unsafe static void FloatToDouble( object a, object b )
		{
			int srcStride = StrideOf( a );
			int dstStride = StrideOf( b );

			int ch = ChannelsOf( ColorInfoOf( a ) );

			int a1 = WidthOf( a ) * ch;
			int a2 = HeightOf( a );

			float* p;
			double* q;

			for ( int c = 0; c < ch; c++ ) {
				p = (float*)DataOf( a ).ToPointer() + c;
				q = (double*)DataOf( b ).ToPointer() + c;

				for ( int i = 0; i < a2; i++ ) {
					for ( int j = 0; j < a1; j += ch ) {
						// Widening from float to double is exact.
						q[j] = p[j];
					}

					p += srcStride / 4;
					q += dstStride / 8;
				}
			}
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		unsafe static void DoubleToByte( object a, object b )
		{
			int srcStride = StrideOf( a );
			int dstStride = StrideOf( b );

			int ch = ChannelsOf( ColorInfoOf( a ) );

			int a1 = WidthOf( a ) * ch;
			int a2 = HeightOf( a );

			double* p;
			byte* q;

			for ( int c = 0; c < ch; c++ ) {
				p = (double*)DataOf( a ).ToPointer() + c;
				q = (byte*)DataOf( b ).ToPointer() + c;

				for ( int i = 0; i < a2; i++ ) {
					for ( int j = 0; j < a1; j += ch ) {
						// Truncates toward zero like the float routines, with no clamping to
						// 0–255.
						q[j] = (byte)p[j];
					}

					// double is 8 bytes, so the source steps stride / 8 elements per row.
					p += srcStride / 8;
					q += dstStride;
				}
			}
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		unsafe static void DoubleToShort( object a, object b )
		{
			int srcStride = StrideOf( a );
			int dstStride = StrideOf( b );

			int ch = ChannelsOf( ColorInfoOf( a ) );

			int a1 = WidthOf( a ) * ch;
			int a2 = HeightOf( a );

			double* p;
			short* q;

			for ( int c = 0; c < ch; c++ ) {
				p = (double*)DataOf( a ).ToPointer() + c;
				q = (short*)DataOf( b ).ToPointer() + c;

				for ( int i = 0; i < a2; i++ ) {
					for ( int j = 0; j < a1; j += ch ) {
						// Values beyond the short range are not clamped; only in-range values
						// truncate predictably.
						q[j] = (short)p[j];
					}

					p += srcStride / 8;
					q += dstStride / 2;
				}
			}
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		unsafe static void DoubleToInt( object a, object b )
		{
			int srcStride = StrideOf( a );
			int dstStride = StrideOf( b );

			int ch = ChannelsOf( ColorInfoOf( a ) );

			int a1 = WidthOf( a ) * ch;
			int a2 = HeightOf( a );

			double* p;
			int* q;

			for ( int c = 0; c < ch; c++ ) {
				p = (double*)DataOf( a ).ToPointer() + c;
				q = (int*)DataOf( b ).ToPointer() + c;

				for ( int i = 0; i < a2; i++ ) {
					for ( int j = 0; j < a1; j += ch ) {
						// 1e10 lies outside the int range, so its unchecked result is unspecified;
						// in-range values drop their fraction.
						q[j] = (int)p[j];
					}

					p += srcStride / 8;
					q += dstStride / 4;
				}
			}
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		unsafe static void DoubleToFloat( object a, object b )
		{
			int srcStride = StrideOf( a );
			int dstStride = StrideOf( b );

			int ch = ChannelsOf( ColorInfoOf( a ) );

			int a1 = WidthOf( a ) * ch;
			int a2 = HeightOf( a );

			double* p;
			float* q;

			for ( int c = 0; c < ch; c++ ) {
				p = (double*)DataOf( a ).ToPointer() + c;
				q = (float*)DataOf( b ).ToPointer() + c;

				for ( int i = 0; i < a2; i++ ) {
					for ( int j = 0; j < a1; j += ch ) {
						// Rounds to the nearest float; doubles beyond the float range become
						// infinity.
						q[j] = (float)p[j];
					}

					p += srcStride / 8;
					q += dstStride / 4;
				}
			}
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		internal static object ColorInfoOf( object a )
		{
			// Each accessor casts its argument, so anything that is not a COO at runtime throws
			// InvalidCastException. The routines pass rOG views here as plain objects.
			return ( (COO)a ).ColorInfo;
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		internal static int WidthOf( object a )
		{
			return ( (COO)a ).Width;
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		internal static int StrideOf( object a )
		{
			return ( (COO)a ).Stride;
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		internal static IntPtr DataOf( object a )
		{
			// The routines call this once per channel pass and rebuild their pointers from it, so
			// the address must not change during a conversion.
			return ( (COO)a ).ImageData;
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		internal static int ChannelsOf( object a )
		{
			// The color info must be an S5Y. Tvy() serves everywhere in this class as the number
			// of samples per pixel.
			return ( (S5Y)a ).Tvy();
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		internal static int HeightOf( object a )
		{
			// Only the source height is read, and it bounds the row loop in every routine.
			return ( (COO)a ).Height;
		}
	}
}
