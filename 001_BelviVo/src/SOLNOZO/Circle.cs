/*
 * Integer circle stored as centre coordinates and radius, with derived area, circumference and
 * diameter, a point-to-edge measure, and an implicit conversion to the float CircleF.
 */
using System;

namespace SOLNOZO;

public struct Circle
{
    public int X;

    public int Y;

    public int Radius;

    public IntPoint Center
    {
        get
        {
            return new IntPoint(X, Y);
        }
        set
        {
            X = value.X;
            Y = value.Y;
        }
    }

    public double Area
    {
        get
        {
            return Radius * Radius * 3.1415926535897931;
        }
    }

    public double Circumference
    {
        get
        {
            return 2 * Radius * 3.1415926535897931;
        }
    }

    public int Diameter
    {
        get
        {
            return 2 * Radius;
        }
    }

    public double DistanceToEdge(IntPoint point)
    {
        // The absolute value keeps the result non-negative on either side of the edge: a joJ
        // result of 3 with Radius 5 gives 2.
        return Math.Abs(PointExtensions.joJ(Center, point) - Radius);
    }

    public static implicit operator CircleF(Circle circle)
    {
        return new CircleF { X = circle.X, Y = circle.Y, Radius = circle.Radius };
    }
}
