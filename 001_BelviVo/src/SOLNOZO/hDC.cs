/*
 * Base product definition with a default name and article numbers, plus two lists that gate
 * features. IsAppCompatible rejects only names in BlockedProducts, which starts empty, so every
 * app passes. IsLivemapCompatible rejects the five ADI values in ProductAdiElements. Subclasses
 * override the virtual members to change the identity or the gating.
 */
using LanraVia;

namespace SOLNOZO;

public class hDC : fDc
{
    public virtual uDj QvArticleNumber { get; }
    public virtual string Name { get; } = "Premium-Kartenpaket (3)";
    public virtual string QvArticleNo => "296";

    public string Bounding => "M024 NoSHP NoPTS";
    private Dg boundingBox;

    public Dg BoundingBox { get => boundingBox; set => boundingBox = value; }

    private readonly List<string> BlockedProducts;
    private readonly List<ADI> ProductAdiElements;

    public hDC()
        : base()
    {
        QvArticleNumber = uDj.Premiumkartenpaket;

        BlockedProducts = new List<string>()
            {};

           ProductAdiElements=new List<ADI>()
            { ADI.Multitracking, ADI.Roadbookeditor,
             ADI.ShapeFormat, ADI.Drawings, ADI.RouteOptimization };
    }

    public override string ToString()
    {
        return Name;
    }

    public virtual bool IsAppCompatible(string item)
    {
        if (BlockedProducts.Contains(item))
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Any listed value gives false, so ADI.Drawings is blocked while an unlisted one passes.
    /// </summary>
    public virtual bool IsLivemapCompatible(ADI item)
    {
        if (ProductAdiElements.Contains(item))
        {
            return false;
        }
        else
        {
            return true;
        }

    }
}
