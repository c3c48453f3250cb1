using System.Runtime.CompilerServices;

namespace Imaging;

/// <summary>
/// A width and a height in floating point.
/// </summary>
public struct FloatSize
{
	public static readonly FloatSize Empty;

	private float width;

	private float height;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public FloatSize(float w, float h)
	{
		width = w;
		height = h;
	}

	public float Width
	{
		get { return width; }
		set { width = value; }
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public float Height()
	{
		return height;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public float GetHeight()
	{
		return height;
	}

	/// <summary>
	/// Only both dimensions being zero counts.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool IsZeroSize()
	{
		return width == 0f && height == 0f;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetHeight(float value)
	{
		height = value;
	}
}
