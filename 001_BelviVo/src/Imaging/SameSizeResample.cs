namespace Imaging;

/// <summary>
/// How a pixel array is handed on at its own size: as it is (bilinear sampling at the same size
/// gives the same pixels) or mirrored top to bottom.
/// </summary>
public enum ResampleMode
{
    Bilinear,
    FlipVertical
}

/// <summary>
/// Pixel array steps that keep the size of the picture.
/// </summary>
public static class SameSizeResample
{
    public static T[,] iwA<T>(object pixels, ResampleMode mode)
    {
        return mode == ResampleMode.FlipVertical ? ArrayTransforms.Flip<T>(pixels, FlipMode.Vertical) : (T[,])pixels;
    }
}
