/*
 * Float version of Circle with the same derived measures; Center packs X and Y into a VMo, and
 * assigning it overwrites both fields.
 */
using System;

namespace SOLNOZO;

public struct CircleF
{
    public float X;

    public float Y;

    public float Radius;

    public VMo Center
    {
        get
        {
            return new VMo(X, Y);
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
            return 2f * Radius * 3.1415926535897931;
        }
    }

    public float Diameter
    {
        get
        {
            return 2f * Radius;
        }
    }

    public double DistanceToEdge(VMo point)
    {
        // Same edge measure as Circle, but using UMu.xo2 instead of joJ; it gives 0 when xo2
        // returns exactly Radius.
        return Math.Abs(UMu.xo2(Center, point) - Radius);
    }
}
