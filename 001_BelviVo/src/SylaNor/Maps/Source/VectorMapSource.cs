/*
 * Draws one map layer's vector content into tile bitmaps and converts geographic positions to
 * layer pixels. Init ties the layer to its map control and mark and creates a tile cache manager.
 * Each RenderAreaAsync call then works out the requested area in this layer's coordinates, builds
 * a new Skia scene for it, lets RenderTilesAsync fill the scene and draws it into the given
 * graphics. ToPixel and ProjectCoordinate work uncalibrated (plain projection, or deferring to the
 * base map) until InitializeProjection switches them to calibration-point interpolation. The
 * segment, lat/lon and label helpers all convert through ToPixel, so they follow whichever mode is
 * active.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Eto.Drawing;
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Geo;
using static LanraVia.Geo.Units;
using LanraVia.Qmv;
using LanraVia.Tiles;
using SylaNor.Maps.Scene;
using SylaNor.Maps.World;
using LanraVia.Maps.Projection;
using Imaging;

namespace SylaNor.Maps.Source
{
    /// <summary>
    /// The base RenderTilesAsync adds nothing to the scene; it only tracks zoom changes, so derived
    /// layers supply the actual content.
    /// </summary>
    public class VectorMapSource : IMapLayer, IDisposable
    {
        protected IMapControlQvx1 _mapControl;

        /// <summary>
        /// Area of the current render request in lat/lon, converted from pixels when the request
        /// came in pixel units.
        /// </summary>
        protected LocationArea _tile;
        /// <summary>
        /// The request exactly as passed to RenderAreaAsync.
        /// </summary>
        protected LocationArea _tile0;

        protected ReportProgressDelegate _reportProgress;

        protected VecmapSettings _vmapSettings;
        protected IRenderScene _scene;
        protected ISegmentColors _segmentColors;

        protected float _currentZoom;
        /// <summary>
        /// Degrees per screen pixel, recomputed on every render and used by the label fit test.
        /// </summary>
        protected double _degPerPixel;


        /// <summary>
        /// The control's base map; its projection decides whether this layer needs reprojecting,
        /// and it converts pixel tiles to lat/lon.
        /// </summary>
        protected IMapLayer _mainLayer => _mapControl.Layer.Basemap;


        #region members needed for projected calibration

        protected List<LocationArea> _globeTiles;
        // A layer stays uncalibrated, in plain lat/lon, until InitializeProjection calibrates it.
        bool _noproj = true;
        /// <summary>
        /// Created only by InitializeProjection and read only once _noproj is false.
        /// </summary>
        CalibrationPointInterpolation _calPointInterpolator;

        protected bool _isOverlay;
        protected bool _needReproject;

        #endregion


        #region Implement interface IMapLayer

        public event EventHandler Disposed;

        public string Copyright { get; internal set; }

        public List<string> ModuleIds { get; internal set; }

        public IRenderObject RenderObjectScreen { get; set; }

        public List<IRenderObject> RenderObjectsWorld { get; set; } = new List<IRenderObject>();

        /// <summary>
        /// Read/Write
        /// </summary>
        public virtual LocationArea Boundingbox { get; set; }

        public IMapProjection ProjectionMap { get; set; } = new SimpleLatLon();

        public Rectangle BitmapSizePixel { get; set; }

        public virtual bool Visible
        {
            get { return !RenderObjectTools.IsFirstHidden(RenderObjectsWorld); }
            set
            {
                RenderObjectTools.SetHidden(RenderObjectsWorld, !value);
            }
        }

        public virtual int DrawOrder { get; set; }

        public virtual int MinLevel { get; internal set; }
        public virtual int MaxLevel { get; internal set; }

        public virtual IMarkEx MarkEx { get; internal set; }

        public string MetaInfo { get; private set; }

        public IJobQueue TilePreparer { get; set; }

        public virtual Size OriginalTilePixelSize { get; protected set; }

        public virtual void Init(IMarkEx markEx, IMapControlQvx1 mapControl, ReportProgressDelegate reportProgress)
        {
            _mapControl = mapControl;
            _reportProgress = reportProgress;
            MarkEx = markEx;
            TilePreparer = new TileCacheManager(this, _mapControl);
            // A layer without bitmap data counts as an overlay, and overlays are never calibrated.
            _isOverlay = !MapSourceExtensions.HasBitmapDatatype(this);

            // With no mark, visibility, bounding box and levels keep their defaults.
            if (markEx == null)
            {
                return;
            }
            Visible = !MarkEx.Hidden;
            Boundingbox = markEx.BoundingBox?.Clone();

            if (markEx.Datatype != EnumsConsts.eDatatypes.Map)
            {
                return;
            }
            MapItem mItem = MarkEx.Mark as MapItem;
            var max = mItem.MaxZoomLevel;
            // MinLevel comes from the larger side of the bounding box; MaxLevel comes from the map
            // item's own maximum zoom.
            MinLevel = TileLevel.GetTileLevel(Math.Max(Boundingbox.Width, Boundingbox.Height));
            MaxLevel = max;
        }
        
        public void Refresh()
        {
        }

        public virtual void CheckReady(out bool cachingIsEnable)
        {
            cachingIsEnable = false;
        }

        public virtual void Reset()
        {

        }

        public virtual void ClearTiles()
        {

        }



        public virtual string RenderStatistic { get; internal set; }

        public virtual async Task LoadMarksAsync(object ob, List<IMarkEx> edgeMarks)
        {
        }

        public virtual bool Contains(IMarkEx markEx)
        {
            return markEx.IsSame(MarkEx);
        }

        public virtual void OnDataChanged(IMarkEx markEx, WhatsChanging whatsChanging)
        {
            // A points-only change keeps the current MarkEx object and swaps in its Mark; any
            // other change replaces MarkEx entirely.
            if (whatsChanging != WhatsChanging.Points)
                MarkEx = markEx;
            else
                MarkEx.Mark = markEx.Mark;

            Visible = !markEx.Hidden;

            // Drops the cached segment colours and restarts tile preparation, if a preparer
            // exists.
            _segmentColors = null;

            if (TilePreparer == null)
                return;
            TilePreparer.Start();
        }

        public virtual void Dispose()
        {
            ((IDisposable)TilePreparer).Dispose();
            if (RenderObjectScreen != null)
                RenderObjectScreen.Dispose();
            RenderObjectTools.DisposeAll(RenderObjectsWorld);
            Disposed?.Invoke(this, null);
        }

        #endregion

        public async Task<bool> RenderAreaAsync(LocationArea tile, IGraphicsRendererImg32 graphics, IMapLayer layer, CancellationToken cancellationToken)
        {
            if (!Visible)
            {
                return false;
            }

            // The raw request is stored before Factor and WebTile are written into it below.
            _tile0 = tile;

            if (BitmapSizePixel.Width > 0)
            {
                // Example: width 4096, MaxLevel 10, level 7 gives a shift of 2, tileWidth 1024 and
                // Factor 0.25; levels 9 and above give a shift of 0 and Factor 1.
                int tileWidth = BitmapSizePixel.Width >> Math.Max(0, MaxLevel - tile.Level - 1);
                tile.Factor = tileWidth / (double)BitmapSizePixel.Width;
            }

            // The intersection early-out only applies when both areas use the same unit; otherwise
            // rendering goes ahead.
            if (tile.Unit == Boundingbox.Unit && !Boundingbox.IsIntersecting(tile))
            {
                return false;
            }

            // Recomputed on every render because it compares against whatever projection the base
            // map currently has.
            _needReproject = !ProjectionMap.IsSame(_mainLayer.ProjectionMap);
            _isOverlay = !MapSourceExtensions.HasBitmapDatatype(this);

            double west, north, width, height;
            if (tile.Unit == eUnits.Pixel)
            {
                west = tile.West;
                // For pixel tiles, north is measured from the opposite edge of the base map's
                // bitmap, and the lat/lon area is taken from the base map's projection of the
                // corners.
                north = _mainLayer.BitmapSizePixel.Height - tile.North;
                width = tile.Width;
                height = tile.Height;
                Coordinate nw = _mainLayer.ProjectCoordinate(tile.Northwest);
                Coordinate se = _mainLayer.ProjectCoordinate(tile.Southeast);
                _tile = new LocationArea(nw.Latitude, nw.Longitude, se.Latitude, se.Longitude);
                _tile.Level = tile.Level;
            }
            else
            {
                // Geographic requests are projected into this layer's map coordinates for the
                // scene, and _tile keeps the geographic area.
                LocationArea projected = ProjectionMap.ProjectedArea(tile);
                west = projected.West;
                north = projected.North;
                width = projected.Width;
                height = projected.Height;
                _tile = tile;
            }

            // The web tile index is taken from the centre of the geographic area at the request's
            // level.
            tile.WebTile = WebTiles.FromLatLngToTile(_tile.Center.Latitude, _tile.Center.Longitude, _tile.Level);
            // A new scene is built for each request, sized to the target graphics.
            _scene = new SkiaRenderer(west, north, width, height,
                graphics.Width, graphics.Height);
            _scene.ApplySettings(_tile.Level, _vmapSettings);

            await RenderTilesAsync(cancellationToken, graphics);
            await _scene.RenderImageAsync(graphics, cancellationToken);
            return true;
        }

        protected virtual async Task RenderTilesAsync(CancellationToken cancellationToken, IGraphicsRendererImg32 graphics)
        {
            // Example: a 768-pixel-high viewport with 256-pixel tiles gives 3 + 1 = 4 tiles, so
            // _degPerPixel is four tile heights spread over 768 pixels.
            float tilesPerViewport = _mapControl.ViewportSize.Y / OriginalTilePixelSize.Height + 1f;
            _degPerPixel = _tile.Height * tilesPerViewport / _mapControl.ViewportSize.Y;

            // On a zoom level change, background preparation stops and the tile cache is cleared
            // before anything is drawn at the new level.
            if (_currentZoom != _tile.Level)
            {
                _currentZoom = _tile.Level;
                TilePreparer.Stop();
                ResetTileCache();
            }
        }

        protected virtual void ResetTileCache()
        {
        }

        public virtual List<LocationArea> GetAreas()
        {
            // While uncalibrated, a single PixelTile area covering the bounding box at MinLevel is
            // built once and cached. After calibration, the list set by InitializeProjection is
            // returned instead.
            if (_noproj && _globeTiles == null)
            {
                var t = Boundingbox.Clone();
                t.Level = MinLevel;
                t.Unit = eUnits.PixelTile;
                _globeTiles = new List<LocationArea>() { t };
            }
            return _globeTiles;
        }

        public List<LocationArea> GetTileAreasFor(LocationArea area)
        {
            // Quadrants are returned in the order NE, NW, SE, SW.
            return new List<LocationArea>() { area.QuadNorthEast, area.QuadNorthWest, area.QuadSouthEast, area.QuadSouthWest };
        }

        public void ToPixel(Coordinate pos, out float mapX, out float mapY)
        {
            // When uncalibrated, the base map does the conversion if the projections differ;
            // otherwise this layer's own projection converts directly.
            if (_noproj)
            {
                if (_needReproject)
                {
                    _mainLayer.ToPixel(pos, out mapX, out mapY);
                    return;
                }
                double a, b;
                ProjectionMap.LatLon2XY(pos.Latitude, pos.Longitude, out a, out b);
                mapX = (float)a;
                mapY = (float)b;
                return;
            }
            // Positions already in pixels pass through unchanged, with longitude as x and latitude
            // as y.
            if (pos.Unit == eUnits.Pixel)
            {
                mapX = (float)pos.Longitude;
                mapY = (float)pos.Latitude;
                return;
            }
            double x, y, mapx, mapy;
            ProjectionMap.LatLon2XY(pos.Latitude, pos.Longitude, out y, out x);
            _calPointInterpolator.ProjectionXY2MappixelXY(x, y, out mapx, out mapy);
            mapX = (float)mapx;
            mapY = (float)mapy;
        }

        public Coordinate ProjectCoordinate(Coordinate pos)
        {
            if (_noproj)
                return pos;

            double x, y;
            // The y value is flipped against the bitmap height before the interpolator maps pixels
            // back to projected coordinates.
            _calPointInterpolator.MappixelXY2ProjectionXY(pos.Longitude, BitmapSizePixel.Height - pos.Latitude, out x, out y);
            return ProjectionMap.XY2LatLon(y, x);
        }

        protected void InitializeProjection()
        {
            // Each early return leaves the layer uncalibrated: overlays, and bounding boxes
            // reaching past ±85.05112878 latitude.
            if (_isOverlay)
            {
                return;
            }
            if (Boundingbox.North > 85.05112878)
            {
                return;
            }
            if (Boundingbox.South < -85.05112878)
            {
                return;
            }
            // MinLevel is recomputed from the bounding box, and MaxLevel is fixed at 19 for
            // calibrated layers.
            MinLevel = TileLevel.GetTileLevel(Math.Max(Boundingbox.Width, Boundingbox.Height));
            MaxLevel = 19;

            // The bitmap size is the projected extent of the bounding box, truncated to whole
            // units.
            var emarea = new Proj4(StringResources.aJl2(155480)).ProjectedArea(Boundingbox);
            int width = (int)emarea.Width;
            int height = (int)emarea.Height;
            BitmapSizePixel = new Rectangle(0, 0, width, height);

            _globeTiles = new List<LocationArea>();
            // The single global tile spans the whole calibrated bitmap, from 0 to width and from 0
            // to height.
            var globetile = new LocationArea(height, 0, 0, width);
            globetile.Level = MinLevel;
            globetile.Unit = eUnits.Pixel;
            _globeTiles.Add(globetile);

            CalibrationInfo ci = new CalibrationInfo();
            ci.CalMode = CalMode.LatLon;
            ci.ProjParams = StringResources.aJl2(155480);
            // The calibration points are derived from the bounding box and the bitmap size, given
            // as lat/lon.
            ci.CalibrationPoints = CalibrationInfo.Create4(Boundingbox, width, height);
            ci.CalPointsAreLatLon = true;
            ProjectionMap = new Proj4(ci, 0);
            _calPointInterpolator = new CalibrationPointInterpolation(ci, ProjectionMap, MarkEx.Mark.Name);
            // Set last, so ToPixel and ProjectCoordinate switch modes only once the interpolator
            // exists.
            _noproj = false;
        }

        protected void ConvertSegmentToPixels(Segment points, out float[] xs, out float[] ys)
        {
            // The output arrays are parallel: index i holds the x and y of point i.
            int count = points.Count;
            xs = new float[count];
            ys = new float[count];
            for (int i = 0; i < count; i++)
            {
                ToPixel(new Coordinate(points[i].Lat, points[i].Lon), out xs[i], out ys[i]);
            }
        }

        protected void ConvertLatLonsToPixels(ListLatLon qmvpoints, out float[] xs, out float[] ys)
        {
            int count = qmvpoints.Count;
            xs = new float[count];
            ys = new float[count];
            for (int i = 0; i < count; i++)
            {
                ToPixel(new Coordinate(qmvpoints[i]), out xs[i], out ys[i]);
            }
        }

        protected bool TryGetLabelAnchor(ListLatLon pathlatlons, string styleId, string layerId, bool clipped, out float centerX, out float centerY)
        {
            centerX = centerY = 0;
            int count = pathlatlons.Count;
            // No label is placed without a style id or with fewer than two points.
            if (string.IsNullOrEmpty(styleId))
                return false;
            if (count < 2)
                return false;
            // Clipped paths are anchored at the centre of the point list; unclipped paths at their
            // middle vertex.
            if (clipped)
            {
                LatLon linecenter = pathlatlons.Center;
                ToPixel(new Coordinate(linecenter), out centerX, out centerY);
                return true;
            }
            ToPixel(new Coordinate(pathlatlons[count / 2]), out centerX, out centerY);
            // Only for the two specially matched layer ids must the path be long enough for its
            // label; other layers accept the middle vertex as is.
            if (!layerId.Equals(StringResources.aJl2(152656), System.StringComparison.CurrentCultureIgnoreCase)
                && !layerId.ContainsCaseInvariant(StringResources.aJl2(152582)))
                return true;

            // The path's bounding size, converted to pixels, must exceed ten pixels per character
            // of styleId. Example: a 5-character id needs more than 50 pixels.
            double pixelDis = pathlatlons.Boundingbox.Size / (_degPerPixel + _degPerPixel);
            int len = styleId.Length * 10;
            return pixelDis > len;
        }

    }
}
