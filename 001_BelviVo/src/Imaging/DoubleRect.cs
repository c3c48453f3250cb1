/*
 * Axis-aligned rectangle stored as minimum and maximum coordinates in doubles.
 */
namespace Imaging;
internal struct DoubleRect
{
    public double MinX;

    public double MinY;

    public double MaxX;

    public double MaxY;
}
