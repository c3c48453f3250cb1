namespace Imaging;
/// <summary>
/// Marks a colour pixel of three channels of type T.
/// </summary>
public interface IColorModel<T> : IPixelValue where T : struct
{
}
