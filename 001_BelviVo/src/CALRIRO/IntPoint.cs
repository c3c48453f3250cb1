/*
 * An integer 2D point with value equality and offsetting by another point or by an FJQ. It
 * converts from FloatPoint by ceiling, rounding or truncation, or from one int that packs both
 * coordinates.
 */
using System;

namespace CALRIRO;

public struct IntPoint
{
	private int x;

	private int y;

	/// <summary>
	/// AJG is never assigned, so it holds the default (0,0). P83 returns it when the distance runs
	/// past the path.
	/// </summary>
	public static readonly IntPoint AJG;

	public static IntPoint HJA(FloatPoint size)
	{
		// The checked casts throw OverflowException when a coordinate, after ceiling, is NaN or
		// outside the int range.
		int x = checked((int)Math.Ceiling(size.X));
		int y = checked((int)Math.Ceiling(size.Y));
		return new IntPoint(x, y);
	}

	public static IntPoint PJM(FloatPoint size)
	{
		// Math.Round uses banker's rounding here, so 2.5 becomes 2 and 3.5 becomes 4.
		int x = checked((int)Math.Round(size.X));
		int y = checked((int)Math.Round(size.Y));
		return new IntPoint(x, y);
	}

	public static IntPoint DJg(FloatPoint size)
	{
		// The cast truncates toward zero, so -1.7 becomes -1.
		int x = checked((int)size.X);
		int y = checked((int)size.Y);
		return new IntPoint(x, y);
	}

	public static IntPoint oJd(IntPoint point, FJQ size)
	{
		return new IntPoint(point.X + size.Width, point.Y + size.jLP());
	}

	public static IntPoint hJi(IntPoint left, IntPoint right)
	{
		return new IntPoint(left.X + right.X, left.Y + right.Y);
	}

	public static IntPoint MJt(IntPoint point, FJQ size)
	{
		return new IntPoint(point.X - size.Width, point.Y - size.jLP());
	}

	public static IntPoint operator +(IntPoint point, FJQ size)
	{
		return oJd(point, size);
	}

	public static IntPoint operator +(IntPoint left, IntPoint right)
	{
		return hJi(left, right);
	}

	public static IntPoint operator -(IntPoint point, FJQ size)
	{
		return MJt(point, size);
	}

	public static bool operator ==(IntPoint left, IntPoint right)
	{
		if (left.X != right.X)
		{
			return false;
		}
		return left.Y == right.Y;
	}

	public static bool operator !=(IntPoint left, IntPoint right)
	{
		if (left.X == right.X)
		{
			return !(left.Y == right.Y);
		}
		return true;
	}

	public static explicit operator FJQ(IntPoint point)
	{
		return new FJQ(point.X, point.Y);
	}

	public static implicit operator FloatPoint(IntPoint point)
	{
		return new FloatPoint(point.X, point.Y);
	}

	/// <summary>
	/// Low 16 bits give X as -32768..32767. The arithmetic shift keeps the sign for Y. Example:
	/// 0x00030005 gives X=5, Y=3.
	/// </summary>
	public IntPoint(int packed)
	{
		x = unchecked((short)(packed & 0xFFFF));
		y = packed >> 16;
	}

	public IntPoint(FJQ size)
	{
		x = size.Width;
		y = size.jLP();
	}

	public IntPoint(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public bool QJK()
	{
		if (x == 0)
		{
			return y == 0;
		}
		return false;
	}

	public int X
	{
		get
		{
			return x;
		}
		set
		{
			x = value;
		}
	}

	public int Y
	{
		get
		{
			return y;
		}
		set
		{
			y = value;
		}
	}

	public override bool Equals(object obj)
	{
		if (obj is IntPoint other)
		{
			return this == other;
		}
		return false;
	}

	public override int GetHashCode()
	{
		// Equal points get equal hashes. Swapped coordinates such as (1,2) and (2,1) share a hash,
		// and every point whose x equals its y hashes to 0.
		return x ^ y;
	}

	/// <summary>
	/// This changes the value in place. Called on a copy, such as one read from a list, it leaves
	/// the stored point unchanged.
	/// </summary>
	public void lJ7(int dx, int dy)
	{
		x += dx;
		y += dy;
	}

	public override string ToString()
	{
		return string.Format("{0}×{1}".X3N(), x, y);
	}
}
