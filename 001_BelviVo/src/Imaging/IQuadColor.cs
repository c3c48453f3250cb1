namespace Imaging;
/// <summary>
/// Marks a pixel of four channels (red, green, blue, alpha).
/// </summary>
public interface IQuadColor
{
}
