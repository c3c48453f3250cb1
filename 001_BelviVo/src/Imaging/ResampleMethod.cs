namespace Imaging;
/// <summary>
/// How a picture is resampled to another size.
/// </summary>
public enum ResampleMethod
{
    Nearest,
    Bilinear
}
