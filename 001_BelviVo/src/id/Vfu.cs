using System;
using System.Runtime.CompilerServices;

namespace id
{
	/// <summary>
	/// Integer screen point.
	/// </summary>
	public struct Vfu
	{
		private int x;

		private int y;

		public static readonly Vfu SA0;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Vfu MAb(vfg point)
		{
			// Rounds up. Conversions throw OverflowException when a coordinate lies outside the
			// int range.
			int newX = checked((int)Math.Ceiling(point.X));
			int newY = checked((int)Math.Ceiling(point.Y));
			return new Vfu(newX, newY);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Vfu HAu(vfg point)
		{
			// Math.Round rounds halves to even: 2.5 gives 2, 3.5 gives 4.
			int newX = checked((int)Math.Round(point.X));
			int newY = checked((int)Math.Round(point.Y));
			return new Vfu(newX, newY);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Vfu gA2(vfg point)
		{
			// Casting truncates toward zero, so -1.7 becomes -1, not -2.
			int newX = checked((int)point.X);
			int newY = checked((int)point.Y);
			return new Vfu(newX, newY);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Vfu JAf(Vfu point, EfW size)
		{
			return new Vfu(point.X + size.Width, point.Y + size.AnV());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Vfu mAT(Vfu first, Vfu second)
		{
			return new Vfu(first.X + second.X, first.Y + second.Y);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Vfu fA5(Vfu point, EfW size)
		{
			return new Vfu(point.X - size.Width, point.Y - size.AnV());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Vfu operator +(Vfu a, EfW b)
		{
			return JAf(a, b);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Vfu operator +(Vfu a, Vfu b)
		{
			return mAT(a, b);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Vfu operator -(Vfu a, EfW b)
		{
			return fA5(a, b);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool operator ==(Vfu a, Vfu b)
		{
			if (a.X == b.X)
			{
				return a.Y == b.Y;
			}
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool operator !=(Vfu a, Vfu b)
		{
			// Kept as the exact negation of ==.
			if (a.X == b.X)
			{
				return a.Y != b.Y;
			}
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static explicit operator EfW(Vfu a)
		{
			return new EfW(a.X, a.Y);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static implicit operator vfg(Vfu a)
		{
			return new vfg(a.X, a.Y);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Vfu(int packed)
		{
			// Low 16 bits give X with sign (-32768..32767); the arithmetic shift gives Y with sign.
			// Packed 0x0002FFFF gives (-1, 2).
			x = unchecked((short)(packed & 0xFFFF));
			y = packed >> 16;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Vfu(EfW size)
		{
			x = size.Width;
			y = size.AnV();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Vfu(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public bool eAh()
		{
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
			if (!(obj is Vfu))
			{
				return false;
			}
			return this == (Vfu)obj;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetHashCode()
		{
			// XOR makes (a,b) and (b,a) collide and every (n,n) hash to zero.
			return x ^ y;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void aAq(int deltaX, int deltaY)
		{
			// Only changes a mutable variable; calling it on a copy leaves the original untouched.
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
