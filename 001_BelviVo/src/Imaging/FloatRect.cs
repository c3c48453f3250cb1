/*
 * Represents an axis-aligned rectangle with float coordinates, stored as a top-left corner plus
 * width and height, and derives edges, intersections, unions, containment and inflation from those
 * four fields. Left and Top return the stored corner, while Right and Bottom add the extent.
 * Intersect and Union compute edges and turn them back into position and size through FromLTRB.
 * Static members such as Intersect, Union and Inflate return new values, while IntersectWith,
 * ApplyInflation and Offset overwrite this instance. Both constructors call Bootstrap.Initialize
 * before assigning any field.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace Imaging;

public struct FloatRect
{
	/// <summary>
	/// Default value with all four fields zero; Intersect returns it when the rectangles do not
	/// touch at all.
	/// </summary>
	public static readonly FloatRect Empty;

	private float x;
	private float y;
	private float width;
	private float height;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static FloatRect FromLTRB(float left, float top, float right, float bottom)
	{
		// Edges are not reordered, so FromLTRB(5, 0, 2, 4) gives width -3, which IsEmpty then
		// reports as empty.
		return new FloatRect(left, top, right - left, bottom - top);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static FloatRect Inflate(FloatRect rect, float dx, float dy)
	{
		// Works on a copy so the argument is left unchanged; (0,0,10,10) inflated by 2 and 3
		// becomes (-2,-3,14,16).
		FloatRect result = new FloatRect(rect.X, rect.Y, rect.Width, rect.GetHeight());
		result.InflateInPlace(dx, dy);
		return result;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void InflateInPlace(float dx, float dy)
	{
		ApplyInflation(new FloatSize(dx, dy));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ApplyInflation(FloatSize size)
	{
		// Each side moves outward by the size, so width and height grow by twice the amount;
		// negative values shrink the rectangle instead.
		x -= size.Width;
		y -= size.Height();
		width += size.Width * 2f;
		height += size.Height() * 2f;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static FloatRect Intersect(FloatRect a, FloatRect b)
	{
		// Overlaps counts shared edges, so (0,0,10,10) and (10,0,5,5) yield the zero-width
		// rectangle (10,0,0,5) rather than Empty.
		if (a.Overlaps(b))
		{
			return Create(Max(a.Left(), b.Left()), Max(a.Top(), b.Top()), Min(a.Right(), b.Right()), Min(a.Bottom(), b.Bottom()));
		}
		return Empty;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void IntersectWith(FloatRect rect)
	{
		// Replaces this value, so intersecting with a rectangle that does not touch leaves it
		// equal to Empty.
		this = IntersectRects(this, rect);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool IntersectsWith(FloatRect rect)
	{
		// Uses strict comparisons, so rectangles that only share an edge return false here even
		// though Intersect still builds a zero-width result for them.
		return Left() < rect.Right() && Right() > rect.Left() && Top() < rect.Bottom() && Bottom() > rect.Top();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private bool Overlaps(FloatRect rect)
	{
		return Left() <= rect.Right() && Right() >= rect.Left() && Top() <= rect.Bottom() && Bottom() >= rect.Top();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static FloatRect Union(FloatRect a, FloatRect b)
	{
		// Gives the bounding box of both and does not skip empty inputs: Union(Empty, (5,5,1,1))
		// is (0,0,6,6).
		return Create(Min(a.Left(), b.Left()), System.Math.Min(a.Top(), b.Top()), Max(a.Right(), b.Right()), System.Math.Max(a.Bottom(), b.Bottom()));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool operator ==(FloatRect a, FloatRect b)
	{
		// Compares the four stored floats exactly, with no tolerance.
		return a.X == b.X && a.Y == b.Y && a.Width == b.Width && a.GetHeight() == b.GetHeight();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool operator !=(FloatRect a, FloatRect b)
	{
		if (a.X != b.X || a.Y != b.Y || a.Width != b.Width)
		{
			return true;
		}
		return a.GetHeight() != b.GetHeight();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static implicit operator FloatRect(IntRect rect)
	{
		// Each int is cast to float, which is exact only up to 2^24 in magnitude.
		return new FloatRect((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height());
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public FloatRect(FloatPoint location, FloatSize size)
	{
		Bootstrap.Initialize();
		// Clearing this first makes every field assigned, so the property setters and SetHeight
		// can be called inside the struct constructor.
		this = default;
		X = location.X;
		Y = location.Y;
		Width = size.Width;
		SetHeight(size.Height());
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public FloatRect(float x, float y, float width, float height)
	{
		Bootstrap.Initialize();
		this = default;
		X = x;
		Y = y;
		Width = width;
		SetHeight(height);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool IsEmpty()
	{
		// Checks extent only, so a zero-area rectangle at any position counts as empty even when
		// it differs from Empty under ==.
		return width <= 0f || height <= 0f;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public float Left()
	{
		return X;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public float Right()
	{
		return X + Width;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public float Top()
	{
		return Y;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public float Bottom()
	{
		return Y + GetHeight();
	}

	public FloatPoint Location
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return new FloatPoint(x, y);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			x = value.X;
			y = value.Y;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public FloatSize GetSize()
	{
		return new FloatSize(width, height);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetSize(FloatSize size)
	{
		width = size.Width;
		height = size.Height();
	}

	public float Width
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
	public float GetHeight()
	{
		return height;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetHeight(float value)
	{
		height = value;
	}

	public float X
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

	public float Y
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
	public bool Contains(float pointX, float pointY)
	{
		// Half-open test: the left and top edges are inside, but the right and bottom edges are
		// not, so for (0,0,10,10) the point (10,5) is outside.
		return pointX >= Left() && pointX < Right() && pointY >= Top() && pointY < Bottom();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool ContainsPoint(FloatPoint point)
	{
		return Contains(point.X, point.Y);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool ContainsRectangle(FloatRect rect)
	{
		// True when clipping rect to this leaves it unchanged; for example, this (0,0,10,10) and
		// rect (2,2,3,3) intersect to (2,2,3,3).
		return rect == IntersectRects(this, rect);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Offset(float dx, float dy)
	{
		// Moves the corner only; width and height stay the same.
		X += dx;
		Y += dy;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OffsetByPoint(FloatPoint offset)
	{
		Offset(offset.X, offset.Y);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool Equals(object obj)
	{
		// Only boxed FloatRect values can match; any other type, including IntRect, returns false.
		if (obj is FloatRect)
		{
			return this == (FloatRect)obj;
		}
		return false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override int GetHashCode()
	{
		// Sums the fields and truncates the result, so (1.5,2,3,4) hashes to 10; rectangles that
		// are equal under == share a hash.
		return (int)(x + y + width + height);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override string ToString()
	{
		// Formats the four fields with the invariant culture into the format string fetched from
		// StringResources.
		return string.Format((string)GetResource(9596), new object[4]
		{
			x.ToString((IFormatProvider)GetInvariantCulture()),
			y.ToString((IFormatProvider)GetInvariantCulture()),
			width.ToString((IFormatProvider)GetInvariantCulture()),
			height.ToString(CultureInfo.InvariantCulture)
		});
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static float Max(float a, float b)
	{
		return System.Math.Max(a, b);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static float Min(float a, float b)
	{
		return System.Math.Min(a, b);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static FloatRect Create(float left, float top, float right, float bottom)
	{
		return FromLTRB(left, top, right, bottom);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static FloatRect IntersectRects(FloatRect a, FloatRect b)
	{
		return Intersect(a, b);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static object GetResource(int id)
	{
		return StringResources.Lookup(id);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static object GetInvariantCulture()
	{
		return CultureInfo.InvariantCulture;
	}
}
