/*
 * Holds an integer width and height and supplies arithmetic, comparison and conversions to and
 * from the float size type. The three FromSizeF methods differ only in how each float is brought
 * to a whole number before a checked cast to int. The + and - operators go through AddSizes and
 * SubtractSizes to Add and Subtract. The constructor calls Bootstrap.Initialize through Initialize
 * before setting either field.
 */
using System;
using System.Runtime.CompilerServices;

namespace Imaging;

public struct IntSize
{
	/// <summary>
	/// Default value with both fields zero.
	/// </summary>
	public static readonly IntSize Empty;

	private int width;

	private int height;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static IntSize Add(IntSize a, IntSize b)
	{
		return new IntSize(a.Width + b.Width, a.GetHeight() + b.GetHeight());
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static IntSize Subtract(IntSize a, IntSize b)
	{
		return new IntSize(a.Width - b.Width, a.GetHeight() - b.GetHeight());
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static IntSize operator +(IntSize a, IntSize b)
	{
		return AddSizes(a, b);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static IntSize operator -(IntSize a, IntSize b)
	{
		return SubtractSizes(a, b);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static IntSize FromSizeFCeiling(FloatSize size)
	{
		// Rounds up, so (2.1, 3.0) gives (3, 3); the checked cast throws OverflowException for NaN
		// or for values outside int range.
		int width = checked((int)Ceiling(size.Width));
		int height = checked((int)System.Math.Ceiling((double)size.Height()));
		return new IntSize(width, height);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static IntSize FromSizeFRound(FloatSize size)
	{
		// Math.Round rounds halves to the even neighbour, so 2.5 becomes 2 and 3.5 becomes 4.
		int width = checked((int)RoundValue(size.Width));
		int height = checked((int)RoundValue(size.Height()));
		return new IntSize(width, height);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static IntSize FromSizeFTruncate(FloatSize size)
	{
		// The cast drops the fraction toward zero, so -1.7 gives -1 and 1.7 gives 1.
		int width = checked((int)size.Width);
		int height = checked((int)size.Height());
		return new IntSize(width, height);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool operator ==(IntSize a, IntSize b)
	{
		// Two sizes are equal only when both width and height match.
		if (a.Width != b.Width)
		{
			return false;
		}
		return a.GetHeight() == b.GetHeight();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool operator !=(IntSize a, IntSize b)
	{
		if (a.Width != b.Width)
		{
			return true;
		}
		return a.GetHeight() != b.GetHeight();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static explicit operator IntPoint(IntSize size)
	{
		return new IntPoint(size.Width, size.GetHeight());
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static implicit operator FloatSize(IntSize size)
	{
		// Every int converts to float without failing, but values beyond 2^24 in magnitude lose
		// precision.
		return new FloatSize((float)size.Width, (float)size.GetHeight());
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public IntSize(int w, int h)
	{
		Initialize();
		this = default;
		Width = w;
		SetHeight(h);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool IsZeroSize()
	{
		// Both fields must be zero, so (0, 5) is not a zero size.
		return width == 0 && height == 0;
	}

	public int Width
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return width;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			width = value;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int GetHeight()
	{
		return height;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetHeight(int value)
	{
		height = value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool Equals(object obj)
	{
		if (obj is IntSize)
		{
			return AreEqual(this, (IntSize)obj);
		}
		return false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override int GetHashCode()
	{
		// XOR of the two fields, so (3,5) and (5,3) both hash to 6.
		return width ^ height;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override string ToString()
	{
		// Formats width and height into the format string fetched from StringResources.
		return (string)FormatString(GetResource(9676), width, height);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static IntSize AddSizes(IntSize a, IntSize b)
	{
		return Add(a, b);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static IntSize SubtractSizes(IntSize a, IntSize b)
	{
		return Subtract(a, b);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static double Ceiling(double value)
	{
		return System.Math.Ceiling(value);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static double RoundValue(double value)
	{
		// Returns a double; the FromSizeFRound caller casts the result to int.
		return System.Math.Round(value);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void Initialize()
	{
		Bootstrap.Initialize();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static bool AreEqual(IntSize a, IntSize b)
	{
		return a == b;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static object GetResource(int id)
	{
		return StringResources.Lookup(id);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static object FormatString(object format, object arg0, object arg1)
	{
		return string.Format((string)format, arg0, arg1);
	}
}
