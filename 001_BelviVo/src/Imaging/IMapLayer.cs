using Eto.Drawing;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps.Projection;
using SylaNor.Maps;
using SylaNor.Maps.Scene;
using SylaNor.Maps.World;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
namespace Imaging;
public interface IMapLayer : IDisposable
{
    event EventHandler? Disposed;

    Task LoadMarksAsync(object sender, List<IMarkEx> marks);

    IJobQueue TilePreparer { get; }

    void Init(IMarkEx markEx, IMapControlQvx1 mapControl, ReportProgressDelegate reportProgress);

    void Refresh();

    void OnDataChanged(IMarkEx markEx, WhatsChanging whatChanged);

    void Reset();

    void ClearTiles();

    /// <summary>
    /// Readiness comes back through the out parameter rather than a return value.
    /// </summary>
    void CheckReady(out bool ready);

    string RenderStatistic { get; }

    bool Contains(IMarkEx markEx);

    IRenderObject RenderObjectScreen { get; set; }

    List<IRenderObject> RenderObjectsWorld { get; set; }

    /// <summary>
    /// Awaiting yields the bool result; the token lets callers cancel a render in progress.
    /// </summary>
    Task<bool> RenderAreaAsync(LocationArea area, IGraphicsRendererImg32 renderer, IMapLayer layer, CancellationToken cancellationToken);

    string MetaInfo { get; }

    string Copyright { get; }

    List<string> ModuleIds { get; }

    /// <summary>
    /// Gives the pixel position as two float out values rather than a point.
    /// </summary>
    void ToPixel(Coordinate coordinate, out float x, out float y);

    Coordinate ProjectCoordinate(Coordinate coordinate);

    IMapProjection ProjectionMap { get; set; }

    Rectangle BitmapSizePixel { get; set; }

    bool Visible { get; set; }

    int DrawOrder { get; set; }

    int MinLevel { get; }

    int MaxLevel { get; }

    IMarkEx MarkEx { get; }

    LocationArea Boundingbox { get; set; }

    List<LocationArea> GetAreas();

    List<LocationArea> GetTileAreasFor(LocationArea area);

    Size OriginalTilePixelSize { get; }
}
