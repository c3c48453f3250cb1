/*
 * Declares the contracts for map tiles. A tile creator is set up through Init with map data, a map
 * control and a progress callback. It then takes updates and change notices, and renders a
 * bounding box asynchronously into an image renderer under a cancellation token. Through
 * TilePreparer it exposes a preparer that is started and stopped, runs jobs as tasks, and reports
 * total, done and pending counts.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using OpenTK;
using OpenTK.Graphics;
using LanraVia.Geo;
using LanraVia.Report;
using SylaNor;
using SylaNor.Maps;
using SylaNor.Maps.Polygons;
using SylaNor.Maps.Scene;
using SylaNor.Maps.World;
using PixelFormat = SylaNor.Maps.Scene.PixelFormat;
using LanraVia.Db;

#pragma warning disable 618

namespace cq
{

    /// <summary>
    /// The counts are read-only, so callers can poll progress while Start and Stop drive the work;
    /// Enabled is a separate settable flag.
    /// </summary>
    public interface ITilePreparer : IDisposable
    {
        void Start();
        void Stop();
        Int32 TotalCount { get; }
        Int32 DoneCount { get; }
        Int32 PendingCount { get; }
        nNo GetField( String fieldName );
        void SetFields( Dictionary<String , LocationArea> fields );
        Task DoJob( TGg job );
        ICollection<TGg> Jobs { get; }
        Boolean Enabled { get; set; }
    }

    public interface ITileCreator : IDisposable
    {
        event EventHandler Disposed;

        Task OnMarkExChanged( object source , List<IMarkEx> changedItems );
        ITilePreparer TilePreparer
        {
            get;

        }

        void Init( IMarkEx markEx , IMapControlQvx1 mapControl , LanraVia.ReportProgressDelegate reportProgress );

        void Clear();

        void Update( IMarkEx markEx , WhatsChanging whatsChanging );

        void Invalidate();

        void Refresh();

        void CheckReady( out Boolean ready );

        string RenderStatistic { get; }

        /// <summary>
        /// For automatic collection of Garbage-Collection!
        /// </summary>
        /// <param name="m_MarkEx"></param>
        /// <returns>if TileCreator next 
        /// can cope with Selection from MarkEx</returns>
        Boolean Contains( IMarkEx m_MarkEx );

        IRenderObject RenderObjectScreen { get; set; }
        List<IRenderObject> RenderObjectsWorld { get; set; }

        /// <summary>
        /// Takes the parent creator as an argument; the Boolean result arrives through the awaited
        /// task.
        /// </summary>
        Task<Boolean> Render( LocationArea boundingbox , IGraphicsRendererImg32 renderer , ITileCreator parent , CancellationToken cancellationToken );

        String MetaInfo { get; }
        String Copyright { get; }
        List<String> ModuleIds { get; }
        /// <summary>
        /// ToScreen hands back screen x and y through out parameters, while Transform returns a
        /// Coordinate value.
        /// </summary>
        void ToScreen( Coordinate coordinate , out float x , out float y );
        Coordinate Transform( Coordinate coordinate );
        LanraVia.Maps.Projection.IMapProjection ProjectionMap { get; set; }

        /// <summary>
        /// Qualified with Eto.Drawing because System.Drawing is also imported, which would make
        /// Rectangle and Size ambiguous.
        /// </summary>
        Eto.Drawing.Rectangle BitmapSizePixel { get; set; }

        Boolean Visible { get; set; }

        Int32 DrawOrder { get; set; }

        Int32 MinLevel { get; }

        Int32 MaxLevel { get; }

        IMarkEx MarkEx { get; }

        LocationArea Boundingbox { get; set; }

        List<LocationArea> GetTileAreas();
        List<LocationArea> GetTileAreas( LocationArea area );
        Eto.Drawing.Size OriginalTilePixelSize { get; }

    }
}
