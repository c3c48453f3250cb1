/*
 * Holds a color as hue, saturation and value, one byte each.
 */
namespace Imaging;
public struct HsvColor
{
    public byte Hue;
    public byte Saturation;
    public byte Value;
}
