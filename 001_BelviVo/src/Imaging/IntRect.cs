using System;
using System.Runtime.CompilerServices;

namespace Imaging;

/// <summary>
/// A rectangle of whole pixels: its top-left corner and its size.
/// </summary>
public struct IntRect
{
	public static readonly IntRect Empty;

	private int x;
	private int y;
	private int width;
	private int height;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public IntRect(int x, int y, int width, int height)
	{
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public IntRect(IntPoint location, IntSize size) : this(location.X, location.Y, size.Width, size.GetHeight())
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static IntRect FromLTRB(int left, int top, int right, int bottom)
	{
		return new IntRect(left, top, right - left, bottom - top);
	}

	public int X { get { return x; } set { x = value; } }

	public int Y { get { return y; } set { y = value; } }

	public int Width { get { return width; } set { width = value; } }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int GetHeight() => height;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int Height() => height;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetHeight(int value) => height = value;

	/// <summary>True for a pixel inside the rectangle (the right and bottom edges are outside).</summary>
	public bool Contains(int px, int py) => px >= x && px < x + width && py >= y && py < y + height;

	public int Left() => x;

	public int Top() => y;

	public int Right() => x + width;

	public int Bottom() => y + height;

	public int TopEdge() => Top();

	public int RightEdge() => Right();

	public int BottomEdge() => Bottom();

	/// <summary>
	/// Becomes the overlap of this and rect; no overlap leaves the empty rectangle.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void IntersectWith(IntRect rect)
	{
		int left = Math.Max(Left(), rect.Left()), top = Math.Max(Top(), rect.Top());
		int right = Math.Min(Right(), rect.Right()), bottom = Math.Min(Bottom(), rect.Bottom());
		this = right >= left && bottom >= top ? FromLTRB(left, top, right, bottom) : Empty;
	}
}
