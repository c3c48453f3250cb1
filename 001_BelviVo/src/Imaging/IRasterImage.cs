/*
 * Disposable, equatable raster over a native data pointer, with width, height, stride, addressing
 * by x/y or offset, and sub-rectangles.
 */
using System;
namespace Imaging;
public interface IRasterImage : IDisposable, IEquatable<IRasterImage>
{
    public nint ImageData { get; }
    int Width { get; }
    int Height { get; }
    int Stride { get; }
    IntSize Size { get; }
    TypeLayout ColorInfo { get; }
    public nint GetData(int x, int y);
    public nint GetData(int offset);

    public IRasterImage GetSubRect(IntRect rect);
}
