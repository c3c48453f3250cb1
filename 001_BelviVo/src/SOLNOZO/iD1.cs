/*
 * Product variant of hDC with its own name and article numbers that keeps the base feature gating.
 */
using LanraVia;
using SkiaSharp.Extended.Svg;

namespace SOLNOZO;

public class iD1 : hDC
{
    public override uDj QvArticleNumber { get; }
    public override string Name => "Motorrad-Guide";
    public override string QvArticleNo => "36";

    public iD1() : base()
    {
        QvArticleNumber = uDj.MotorradGuide;
    }

    public override string ToString()
    {
        // With BoundingBox unset, the null-conditional call leaves the parentheses empty.
        return Name + string.Format(" ({0})", BoundingBox?.Hk());
    }
}
