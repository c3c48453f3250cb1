namespace Imaging;
/// <summary>
/// Marks a pixel of several channels.
/// </summary>
public interface IMultiChannel
{
}
