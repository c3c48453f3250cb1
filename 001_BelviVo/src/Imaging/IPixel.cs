namespace Imaging;
/// <summary>
/// Marks a pixel struct whose channels are of type T.
/// </summary>
public interface IPixel<T> where T : struct
{
}
