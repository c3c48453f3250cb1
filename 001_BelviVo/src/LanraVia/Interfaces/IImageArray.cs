/*
 * Exposes an image buffer through a raw pointer with its size, row stride and color layout, plus
 * pointers to a pixel or row and sub-rectangle images.
 */
using System;

namespace LanraVia.Interfaces
{
	public interface IImageArray : IDisposable, IEquatable<IImageArray>
	{
		IntPtr ImageData { get; }
		int Width { get; }
		int Height { get; }
		int Stride { get; }           // bytes of one row
		Imaging.IntSize Size { get; }
		Imaging.TypeLayout ColorInfo { get; }

		IntPtr GetData(int x, int y);
		IntPtr GetData(int row);
		IImageArray GetSubRect(Imaging.IntRect rect);
	}

}
