/*
 * Color as red, green and blue components, one byte each.
 */
namespace Imaging;
public struct RgbColor
{
    public byte Red;
    public byte Green;
    public byte Blue;
}
