namespace Imaging;
/// <summary>
/// How the native library draws lines.
/// </summary>
public enum LineType
{
    LINE_8 = 8
}
