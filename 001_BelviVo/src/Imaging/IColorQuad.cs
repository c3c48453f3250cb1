namespace Imaging;
/// <summary>
/// Marks a colour pixel of four channels of type T.
/// </summary>
public interface IColorQuad<T> : IPixelValue where T : struct
{
}
