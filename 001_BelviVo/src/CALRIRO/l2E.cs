using System;

namespace CALRIRO;

public struct l2E
{
	private int x;

	private int y;

	public static readonly l2E AJG;

	public static l2E HJA(E2I size)
	{
		// Rounds up. A checked conversion throws OverflowException for NaN, infinity or values
		// outside int.
		int x = checked((int)Math.Ceiling(size.X));
		int y = checked((int)Math.Ceiling(size.Y));
		return new l2E(x, y);
	}

	public static l2E PJM(E2I size)
	{
		// Math.Round defaults to banker's rounding, so 2.5 becomes 2 and 3.5 becomes 4.
		int x = checked((int)Math.Round(size.X));
		int y = checked((int)Math.Round(size.Y));
		return new l2E(x, y);
	}

	public static l2E DJg(E2I size)
	{
		// Truncates toward zero, so -1.7 becomes -1.
		int x = checked((int)size.X);
		int y = checked((int)size.Y);
		return new l2E(x, y);
	}

	public static l2E oJd(l2E point, FJQ size)
	{
		return new l2E(point.X + size.Width, point.Y + size.jLP());
	}

	public static l2E hJi(l2E left, l2E right)
	{
		return new l2E(left.X + right.X, left.Y + right.Y);
	}

	public static l2E MJt(l2E point, FJQ size)
	{
		return new l2E(point.X - size.Width, point.Y - size.jLP());
	}

	public static l2E operator +(l2E point, FJQ size)
	{
		return oJd(point, size);
	}

	public static l2E operator +(l2E left, l2E right)
	{
		return hJi(left, right);
	}

	public static l2E operator -(l2E point, FJQ size)
	{
		return MJt(point, size);
	}

	public static bool operator ==(l2E left, l2E right)
	{
		if (left.X != right.X)
		{
			return false;
		}
		return left.Y == right.Y;
	}

	public static bool operator !=(l2E left, l2E right)
	{
		if (left.X == right.X)
		{
			return !(left.Y == right.Y);
		}
		return true;
	}

	public static explicit operator FJQ(l2E point)
	{
		return new FJQ(point.X, point.Y);
	}

	public static implicit operator E2I(l2E point)
	{
		return new E2I(point.X, point.Y);
	}

	/// <summary>
	/// Low 16 bits give X as -32768..32767. The arithmetic shift keeps the sign for Y. Example:
	/// 0x00030005 gives X=5, Y=3.
	/// </summary>
	public l2E(int packed)
	{
		x = unchecked((short)(packed & 0xFFFF));
		y = packed >> 16;
	}

	public l2E(FJQ size)
	{
		x = size.Width;
		y = size.jLP();
	}

	public l2E(int x, int y)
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
		if (obj is l2E other)
		{
			return this == other;
		}
		return false;
	}

	/// <summary>
	/// Swapped coordinates collide, e.g. (1,2) and (2,1). Equal points always hash alike, which
	/// matches ==.
	/// </summary>
	public override int GetHashCode()
	{
		return x ^ y;
	}

	/// <summary>
	/// Changes this value in place. Struct copies are not affected.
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
