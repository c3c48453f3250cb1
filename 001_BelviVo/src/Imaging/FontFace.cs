namespace Imaging;
/// <summary>
/// Fonts of the native text drawing.
/// </summary>
public enum FontFace
{
    CV_FONT_HERSHEY_SIMPLEX = 0,
    CV_FONT_HERSHEY_DUPLEX = 2
}
