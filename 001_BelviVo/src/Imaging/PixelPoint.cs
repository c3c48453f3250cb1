/*
 * Integer x and y position, such as a pixel coordinate.
 */
namespace Imaging;
public struct PixelPoint
{
    public int X;
    public int Y;
}
