/*
 * Exposes an image held in native memory: a pointer to its pixels, dimensions and row stride,
 * address lookup and sub-rectangle extraction. Callers must dispose it.
 */
namespace nP;

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;

public interface IImageBuffer : IDisposable, IEquatable<IImageBuffer>
{
	nint ImageData { get; }
	int Width { get; }
	int Height { get; }
	int Stride { get; }
	MbK Size { get; }
	KCn ColorInfo { get; }
	nint GetData(int i0, int i1);
	nint GetData(int i);
	IImageBuffer GetSubRect(Tbt rect);
}
