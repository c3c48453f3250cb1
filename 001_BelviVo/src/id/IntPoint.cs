/*
 * An integer 2-D point that adds and subtracts EfW sizes and adds other IntPoints, and converts to
 * EfW and vfg. It can be built from a vfg by ceiling, by rounding or by truncation. The operators
 * forward to the named static methods, and equality compares both coordinates. Every vfg
 * conversion is checked, so a coordinate outside int range throws OverflowException.
 */
using System;
using System.Runtime.CompilerServices;

namespace id
{
	public struct IntPoint
	{
		private int x;

		private int y;

		/// <summary>
		/// Never assigned, so it stays (0, 0); Dxx returns it when the distance reaches no segment.
		/// </summary>
		public static readonly IntPoint SA0;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IntPoint MAb(vfg point)
		{
			int newX = checked((int)Math.Ceiling(point.X));
			int newY = checked((int)Math.Ceiling(point.Y));
			return new IntPoint(newX, newY);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IntPoint HAu(vfg point)
		{
			// Math.Round rounds halves to even by default, so 2.5 becomes 2 and 3.5 becomes 4,
			// while MAb turns 2.1 into 3.
			int newX = checked((int)Math.Round(point.X));
			int newY = checked((int)Math.Round(point.Y));
			return new IntPoint(newX, newY);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IntPoint gA2(vfg point)
		{
			// The cast truncates toward zero: -1.7 becomes -1 here, -1 in MAb and -2 in HAu.
			int newX = checked((int)point.X);
			int newY = checked((int)point.Y);
			return new IntPoint(newX, newY);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IntPoint JAf(IntPoint point, EfW size)
		{
			// Adds Width to X and the value of AnV to Y; fA5 subtracts the same two.
			return new IntPoint(point.X + size.Width, point.Y + size.AnV());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IntPoint mAT(IntPoint first, IntPoint second)
		{
			return new IntPoint(first.X + second.X, first.Y + second.Y);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IntPoint fA5(IntPoint point, EfW size)
		{
			return new IntPoint(point.X - size.Width, point.Y - size.AnV());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IntPoint operator +(IntPoint a, EfW b)
		{
			return JAf(a, b);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IntPoint operator +(IntPoint a, IntPoint b)
		{
			return mAT(a, b);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IntPoint operator -(IntPoint a, EfW b)
		{
			return fA5(a, b);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool operator ==(IntPoint a, IntPoint b)
		{
			if (a.X == b.X)
			{
				return a.Y == b.Y;
			}
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool operator !=(IntPoint a, IntPoint b)
		{
			// The exact negation of ==: true as soon as either coordinate differs.
			if (a.X == b.X)
			{
				return a.Y != b.Y;
			}
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static explicit operator EfW(IntPoint a)
		{
			return new EfW(a.X, a.Y);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static implicit operator vfg(IntPoint a)
		{
			return new vfg(a.X, a.Y);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IntPoint(int packed)
		{
			// Low 16 bits give X with sign (-32768..32767); the arithmetic shift gives Y with sign.
			// Packed 0x0002FFFF gives (-1, 2).
			x = unchecked((short)(packed & 0xFFFF));
			y = packed >> 16;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IntPoint(EfW size)
		{
			x = size.Width;
			y = size.AnV();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IntPoint(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public bool eAh()
		{
			// True only at (0, 0), the value SA0 holds.
			if (x == 0)
			{
				return y == 0;
			}
			return false;
		}

		public int X
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return x;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				x = value;
			}
		}

		public int Y
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return y;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				y = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool Equals(object obj)
		{
			if (!(obj is IntPoint))
			{
				return false;
			}
			return this == (IntPoint)obj;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetHashCode()
		{
			// XOR gives (1, 2) and (2, 1) the same hash 3 and every (n, n) the hash 0; Equals
			// still tells them apart.
			return x ^ y;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void aAq(int deltaX, int deltaY)
		{
			// Changes this value in place; because IntPoint is a struct, a copy taken earlier,
			// such as a list element read by index, keeps its old coordinates.
			x += deltaX;
			y += deltaY;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			return string.Format(Kc9.XpSl(34966), x, y);
		}
	}
}
