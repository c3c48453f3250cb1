using SylaNor.Maps.World;
using SylaNor.Maps.Scene;
using SylaNor.Maps;
using Eto.Drawing;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps.Projection;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace mp
{
    /// <summary>
    /// Renders one map layer and reports state for it; callers must dispose it, and Disposed
    /// signals that disposal.
    /// </summary>
    public interface IMarkLayerRenderer : IDisposable
    {
        event EventHandler Disposed;
        /// <summary>
        /// Awaitable so the renderer can rebuild its data before the caller continues.
        /// </summary>
        Task MarksChanged(object sender, List<IMarkEx> markExes);
        j8g TilePreparer { get; }
        void Init(IMarkEx markEx, IMapControlQvx1 mapAccess, ReportProgressDelegate progressCallback);
        void Invalidate();
        void Update(IMarkEx markEx, WhatsChanging whatToUpdate);
        void Prepare();
        void Release();
        /// <summary>
        /// Reports the state through an out parameter instead of a return value.
        /// </summary>
        void GetState(out bool bv);
        string RenderStatistic { get; }
        bool Contains(IMarkEx markEx);
        /// <summary>
        /// Create a render object in screen-coordinates.
        /// After it was drawn it is released immediately.
        /// </summary>
        IRenderObject RenderObjectScreen { get; set; }
        /// <summary>
        /// All kind (map, vector, ...) render objects in world-coordinates.The returned list will be cleared if new render objects are created.
        /// After it was drawn it is released.
        /// </summary>
        List<IRenderObject> RenderObjectsWorld { get; set; }
        /// <summary>
        /// Returns a Task&lt;bool&gt; and accepts a CancellationToken so the caller can abandon a
        /// render in progress.
        /// </summary>
        Task<bool> RenderAsync(LocationArea locationArea, IGraphicsRendererImg32 graphics, IMarkLayerRenderer markLayerRenderer, CancellationToken cancellationToken);
        string MetaInfo { get; }
        string Copyright { get; }
        List<string> ModuleIds { get; }
        /// <summary>
        /// Converts a WGS coordinate to pixel coordinates and returns them as floats so sub-pixel
        /// positions are kept.
        /// </summary>
        void WgsToPixel(Coordinate wgsTrackPoint, out float x, out float y);
        Coordinate ToMapCoordinate(Coordinate trackPoint);
        IMapProjection ProjectionMap { get; set; }
        Rectangle BitmapSizePixel { get; set; }
        bool Visible { get; set; }
        /// <summary>
        /// Compared against the DrawOrderRender values to decide the layer stacking order.
        /// </summary>
        int DrawOrder { get; set; }
        int MinLevel { get; }
        int MaxLevel { get; }
        IMarkEx MarkEx { get; }
        LocationArea Boundingbox { get; set; }
        List<LocationArea> GetAreas();
        /// <summary>
        /// Unlike GetAreas, returns only the areas within the given location area.
        /// </summary>
        List<LocationArea> GetAreasIn(LocationArea locationArea);
        Size OriginalTilePixelSize { get; }
    }
}
