/*
 * Rectangle described by centre, size and angle. GetCorners builds the four axis-aligned corners
 * around Center, moves them so Center is the origin, passes each with Angle to UMu.Hoz and moves
 * them back; GetBounds reduces those corners to the smallest axis-aligned QMT that contains them.
 */
using System.Linq;

namespace SOLNOZO;

public partial struct RotatedRect
{
    public static readonly RotatedRect Empty;

    public VMo Center;

    public bMh Size;

    public float Angle;

    public bool IsEmpty()
    {
        // Uses Equals below, so an instance is empty when its Angle, Center and Size all match
        // those of Empty.
        return Equals(Empty);
    }

    public QMT GetBounds()
    {
        VMo[] corners = GetCorners();
        float minX = corners.Min((VMo x) => x.X);
        float maxX = corners.Max((VMo x) => x.X);
        float minY = corners.Min((VMo x) => x.Y);
        float maxY = corners.Max((VMo x) => x.Y);
        // Corners spanning X 1..5 and Y 2..4 give a QMT at (1, 2) with width 4 and height 2.
        return new QMT(minX, minY, maxX - minX, maxY - minY);
    }

    public VMo[] GetCorners()
    {
        VMo center = Center;
        float angle = Angle;
        return GetUnrotatedCorners()
            .Select((VMo x) => new VMo(x.X - center.X, x.Y - center.Y))
            .Select((VMo x) => UMu.Hoz(x, angle))
            .Select((VMo x) => new VMo(x.X + center.X, x.Y + center.Y))
            .ToArray();
    }

    public static implicit operator RotatedRect(PixelRect rect)
    {
        // Goes through the QMT conversion, so both implicit conversions give an angle of 0.
        return new RotatedRect((QMT)rect, 0f);
    }

    public static implicit operator RotatedRect(QMT rect)
    {
        return new RotatedRect(rect, 0f);
    }

    private VMo[] GetUnrotatedCorners()
    {
        float halfWidth = Size.Width / 2f;
        float halfHeight = Size.jGX() / 2f;
        return new VMo[4]
        {
            new VMo(Center.X - halfWidth, Center.Y - halfHeight),
            new VMo(Center.X + halfWidth, Center.Y - halfHeight),
            new VMo(Center.X + halfWidth, Center.Y + halfHeight),
            new VMo(Center.X - halfWidth, Center.Y + halfHeight)
        };
    }

    public override bool Equals(object obj)
    {
        return obj is RotatedRect && ((RotatedRect)obj).Angle.Equals(Angle) && ((RotatedRect)obj).Center.Equals(Center) && ((RotatedRect)obj).Size.Equals(Size);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}
