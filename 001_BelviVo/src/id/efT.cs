using System;
using System.Runtime.CompilerServices;

namespace id
{
	/// <summary>
	/// Integer rectangle stored as origin plus size; right and bottom edges are exclusive.
	/// </summary>
	public struct efT
	{
		private int x;

		private int y;

		private int width;

		private int height;

		/// <summary>The empty rectangle</summary>
		public static readonly efT R6n;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public efT(int x, int y, int width, int height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public efT(Vfu location, EfW size)
		{
			x = location.X;
			y = location.Y;
			width = size.Width;
			height = size.AnV();
		}

		/// <summary>The rectangle between the edges left, top, right and bottom</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static efT Wxg(int left, int top, int right, int bottom)
		{
			return new efT(left, top, right - left, bottom - top);
		}

		public int X
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return x; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { x = value; }
		}

		public int Y
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return y; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { y = value; }
		}

		public int Width
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return width; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { width = value; }
		}

		/// <summary>Height</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int K6p() => height;

		/// <summary>Sets the height</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void y64(int value) => height = value;

		/// <summary>Left edge</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int OxG() => x;

		/// <summary>Top edge</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int MxF() => y;

		/// <summary>Right edge (X + Width)</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int rxk() => x + width;

		/// <summary>Bottom edge (Y + height)</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int jxz() => y + height;

		/// <summary>
		/// Replaces this rectangle by its overlap with another, or by R6n when they do not meet.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Pxb(efT other)
		{
			int left = Math.Max(x, other.x);
			int top = Math.Max(y, other.y);
			int right = Math.Min(rxk(), other.rxk());
			int bottom = Math.Min(jxz(), other.jxz());
			this = right < left || bottom < top ? R6n : Wxg(left, top, right, bottom);
		}
	}
}
