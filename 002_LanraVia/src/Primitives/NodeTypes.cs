/*
 * Point2d and Point3d hold plain coordinates; Rect2d and Box3d are axis-aligned regions whose
 * Contains tests each axis with HelperX.IsBetween and succeeds only when every axis passes.
 */
namespace LanraVia.Primitives;

public class Point2d
{
    public double X { get; set; }
    public double Y { get; set; }
}

public class Point3d
{
    public double X { get; set; }
    public double Y { get; set; }
    public double Z { get; set; }
}


public class Rect2d
{
    public double X1 { get; set; }
    public double X2 { get; set; }
    public double Y1 { get; set; }
    public double Y2 { get; set; }

    /// <summary>
    /// Passing a null point throws when X is read.
    /// </summary>
    public bool Contains(Point2d point)
    {
        return HelperX.IsBetween(point.X, X1, X2) && HelperX.IsBetween(point.Y, Y1, Y2);
    }
}

public class Box3d
{
    public double X1 { get; set; }
    public double X2 { get; set; }
    public double Y1 { get; set; }
    public double Y2 { get; set; }
    public double Z1 { get; set; }
    public double Z2 { get; set; }

    /// <summary>
    /// Same test as the Point3d overload, for callers holding loose coordinates.
    /// </summary>
    public bool Contains(double x, double y, double z)
    {
        return HelperX.IsBetween(x, X1, X2) && HelperX.IsBetween(y, Y1, Y2) && HelperX.IsBetween(z, Z1, Z2);
    }
    public bool Contains(Point3d point)
    {
        return HelperX.IsBetween(point.X, X1, X2) && HelperX.IsBetween(point.Y, Y1, Y2) && HelperX.IsBetween(point.Z, Z1, Z2);
    }
}
