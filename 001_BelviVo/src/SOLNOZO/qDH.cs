/*
 * Product definition that implements fDc directly instead of deriving from hDC, repeating its
 * members with a larger block list. IsLivemapCompatible rejects twenty-one ADI values, including
 * the five that hDC also blocks. IsAppCompatible accepts every name because BlockedProducts is
 * empty.
 */
namespace SOLNOZO;

public class qDH : fDc
{
    public uDj QvArticleNumber { get; }
    public string Name { get; } = "City3D_v201.07 up";
    public string QvArticleNo => "20";

    public string Bounding => "M024 NoSHP NoPTS";
    private Dg boundingBox;

    public Dg BoundingBox { get => boundingBox; set => boundingBox = value; }

    private readonly List<string> BlockedProducts;
    private readonly List<ADI> ProductAdiElements;

    public qDH()
        : base()
    {
        QvArticleNumber = uDj.City3DV2;

        BlockedProducts = new List<string>()
            {};

           ProductAdiElements=new List<ADI>()
            {ADI.ImportOther, ADI.MapExport, ADI.OnlinePoiLayer, ADI.PlanningTrsWps, ADI.DownloadTours, ADI.DownloadMaps,
             ADI.GpsOnline, ADI.Navi, ADI.Live, ADI.Connections, ADI.Projects,
             ADI.MultiMapwindows, ADI.NetDrop, ADI.CalibrateMaps, ADI.QmvrCompiler, ADI.Multitracking, ADI.Roadbookeditor,
             ADI.ShapeFormat, ADI.Drawings, ADI.RouteOptimization, ADI.DemShader };
    }

    public override string ToString()
    {
        // BoundingBox must be set before this runs, because Hk is called on it directly.
        return Name + string.Format(" ({0})", BoundingBox.Hk());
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
    /// A listed value gives false; for example, ADI.Navi is blocked here even though hDC allows it.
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
