namespace Imaging;
/// <summary>
/// Which way a pixel array is mirrored: left to right, top to bottom, or both (a half turn).
/// </summary>
public enum FlipMode
{
    Horizontal,
    Vertical,
    Both
}
