/*
 * Product variant of hDC with its own name and article numbers that overrides both checks to
 * report every app and live-map feature as compatible.
 */
using LanraVia;

namespace SOLNOZO;

public class CDV : hDC
{
    public override uDj QvArticleNumber { get; }

    public override string Name => "CityDrive";
    public override string QvArticleNo => "440";

    public CDV()
        : base()
    {
        QvArticleNumber = uDj.CityDrive7;
    }


    public override bool IsAppCompatible(string item)
    {
        return true;
    }

    public override bool IsLivemapCompatible(ADI item)
    {
        return true;
    }
}
