namespace Imaging;
/// <summary>
/// Interpolation and fill flags of the native warp calls.
/// </summary>
[System.Flags]
public enum WarpFlags
{
    CV_INTER_LINEAR = 1,
    CV_WARP_FILL_OUTLIERS = 8
}
