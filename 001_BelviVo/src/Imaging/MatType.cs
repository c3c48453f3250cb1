namespace Imaging;
/// <summary>
/// Element type of a native matrix.
/// </summary>
public enum MatType
{
    CV_32F = 5,
    CV_32FC1 = CV_32F
}
