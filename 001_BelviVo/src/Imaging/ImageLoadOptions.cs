namespace Imaging;
/// <summary>
/// How the native library loads a picture file: as stored, as gray or as colour.
/// </summary>
public enum ImageLoadOptions
{
    Unchanged = -1,
    Grayscale = 0,
    Color = 1
}
