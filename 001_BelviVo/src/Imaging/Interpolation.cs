namespace Imaging;
/// <summary>
/// How the native library interpolates when it resizes; Undefined lets ResizeImage choose.
/// </summary>
public enum Interpolation
{
    CV_INTER_UNDEFINED = -1,
    Default = CV_INTER_UNDEFINED,
    CV_INTER_LINEAR = 1,
    CV_INTER_CUBIC = 2,
    CatmullRom = CV_INTER_CUBIC,
    CV_INTER_AREA = 3
}
