namespace Imaging;
/// <summary>
/// Marks a pixel struct whose instance fields are its channels (see TypeLayout).
/// </summary>
public interface IPixelValue
{
}
