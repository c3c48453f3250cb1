/*
 * Renders several vector maps as one map source. Each child holds a vector map, its style theme
 * and its settings, and for each tile this class walks the children in list order. It draws raster
 * tiles into the scene, sends lines and areas to a shared ways renderer, and sends points and
 * labels to a shared marks renderer that is drawn last. Init must run before any rendering,
 * because it creates both renderers that the private accessors cast from the base properties.
 * InitNewRender begins each pass; adding, removing or changing a child or the render detail clears
 * both id-keyed caches, so the next pass rebuilds everything.
 */
using geoPoint = LanraVia.Geo.Coordinate;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Helper;
using LanraVia.Maps.Projection;
using LanraVia.Qmv;
using SylaNor.Maps.Scene;
using SylaNor.Maps.World;
using SylaNor.Maps.World.Shape;
using OpenTK;

namespace SylaNor.Maps.Source
{
    public class MultiQmvReaderVbo : VectorMapSource, IQmvReader
    {
        /// <summary>
        /// When false, any POI or way whose style lookup is marked Unknown is skipped instead of
        /// drawn.
        /// </summary>
        public bool RenderUnknown { get; set; }

        private List<MultiQmvReaderChild> _allQmv;

        /// <summary>
        /// Both accessors return null until Init has assigned the base render objects.
        /// </summary>
        private WaysRenderer _waysRenderer => RenderObjectWorld as WaysRenderer;
        private MapmarksRendererWorld _poisRenderer => RenderObjectWorld2 as MapmarksRendererWorld;

        /// <summary>
        /// Style id of the first way found tagged landuse=nature_reserve while rendering as an
        /// overlay; later ways with this style id are then skipped in overlay mode.
        /// </summary>
        private int _idLandPolygons;

        /// <summary>
        /// Ids of POIs and ways whose marker or label is already queued in the marks renderer, so
        /// later tiles don't queue them again. Both id sets share this one cache.
        /// </summary>
        private ObjectCache<long, bool> _poiCache;
        /// <summary>
        /// Way geometry already fetched by id and simplified, reused across tiles until the render
        /// settings change.
        /// </summary>
        private ObjectCache<long, LanraVia.Qmv.Line> _areaCache;
        /// <summary>
        /// True from InitNewRender until the first child of a pass runs the line-density check.
        /// </summary>
        private bool _firstTile;
        /// <summary>
        /// Number of zoom levels (0, 1 or 2) that the line query is lowered by when an area holds
        /// too many lines. It is also used to scale the simplification tolerance.
        /// </summary>
        private int _tooMuch;
        private Dictionary<string, int> _currentStyleCounts;

        public MultiQmvReaderVbo()
        {
            _allQmv = new List<MultiQmvReaderChild>();
            // Each cache is given a capacity of 100000 entries and a name.
            _poiCache = new ObjectCache<long, bool>(100000, "MultiQmvReaderVbo");
            _areaCache = new ObjectCache<long, LanraVia.Qmv.Line>(100000, "MultiQmvReaderVboArea");
        }

        public override void Init(IMarkEx m, IMapControlQvx1 mapControl, ReportProgressDelegate progress)
        {
            base.Init(m, mapControl, progress);
            RenderObjectWorld = new WaysRenderer(_mapControl);
            RenderObjectWorld2 = new MapmarksRendererWorld(_mapControl);
            RenderObjectWorld2.RenderLast = true;
            // MarkEx resolves to this class's override, so Hidden is read from the freshly built
            // aggregate mark.
            Visible = !MarkEx.Hidden;
        }

        public override void Dispose()
        {
            base.Dispose();
            // Setting the list to null makes a second Dispose call return here instead of
            // disposing the children twice.
            if (_allQmv == null) return;
            foreach (MultiQmvReaderChild m in _allQmv) m.Dispose();
            _allQmv = null;
        }

        public List<IMarkEx> AllQmvAsMarkEx
        {
            get
            {
                List<IMarkEx> l = new List<IMarkEx>();
                foreach (MultiQmvReaderChild m in _allQmv)
                {
                    (m.MarkEx as MapEx).VectorMap = m._vecMap;
                    l.Add(m.MarkEx);
                }
                return l;
            }
        }

        public override IMarkEx MarkEx
        {
            get
            {
                // A new aggregate mark named "Alle" is built on every get, so callers never
                // receive the same instance twice.
                var md = new MapItem {Name = "Alle", Calibration = new CalibrationInfo {DontNeedThis = true}};
                return new MapEx(md);
            }
        }

        public int Count => _allQmv.Count;

        public void RemoveQmv(IMarkEx map)
        {
            // An unknown map is ignored; otherwise the child is disposed before it leaves the
            // list, and the bounds, caches and meshes are refreshed.
            MultiQmvReaderChild qm = _allQmv.Find(q => q.MarkEx.IsSame(map));
            if (qm == null)
                return;
            qm.Dispose();
            _allQmv.Remove(qm);
            BoundingboxRecalc();
            RenderSettingsChanged();
            _mapControl.RenderFlags(eRenderLoopFlags.MeshDirty);
        }

        private void BoundingboxRecalc()
        {
            // The box is reset first; with no children it stays empty and BoundingboxChanged is
            // not raised.
            Boundingbox = new LocationArea();
            if (Count <= 0)
                return;
            foreach (MultiQmvReaderChild child in _allQmv)
            {
                Boundingbox.Join(child._vecMap.Map.Area(0));
            }
            // The level is the lowest MinZoomLevel of all children, so the joined area is reported
            // from the coarsest zoom that any child supports.
            Boundingbox.Level = _allQmv.Min(q => q._vecMap.Map.MinZoomLevel);
            BoundingboxChanged();
        }

        public void Add(MultiQmvReaderChild child)
        {
            // The theme is built from every style in the child's map before InitContext runs and
            // before the child joins the list.
            child._renderTheme = new RenderThemeEx(child._vecMap.GetAllStyles());
            child.InitContext();
            _allQmv.Add(child);
            BoundingboxRecalc();
            RenderSettingsChanged();
            _mapControl.RenderFlags(eRenderLoopFlags.MeshDirty);
        }

        public override async Task UpdatePoiRotationRenderAsync(object parameter, List<IMarkEx> hits)
        {
            // Children are awaited one after another; the shared marks renderer is updated only
            // after all of them finish.
            foreach (MultiQmvReaderChild qmv in _allQmv) await qmv.UpdatePoiRotationRenderAsync(parameter, hits);
            _poisRenderer.UpdateRendering(parameter, hits);
        }

        public override bool Contains(IMarkEx map)
        {
            foreach (MultiQmvReaderChild qm in _allQmv) if (qm.Contains(map)) return true;

            return false;
        }

        public override void WhatsChanged(IMarkEx map, WhatsChanging whatsChanging)
        {
            foreach (MultiQmvReaderChild qm in _allQmv)
            {
                // Every child whose mark matches takes the new mark and rebuilds its context; the
                // caches are then cleared so the change shows on the next pass.
                if (qm.MarkEx.IsSame(map))
                {
                    qm.MarkEx = map;
                    qm.InitContext();
                }
            }
            RenderSettingsChanged();
            base.WhatsChanged(map, whatsChanging);
        }

        public override void InitNewRender()
        {
            // Must run before RenderWay, since AddStyleCounts writes into the dictionary created
            // here.
            RenderStatistic = string.Empty;
            _firstTile = true;
            _currentStyleCounts = new Dictionary<string, int>();
        }
        public override void DoStatistics()
        {
            // The tile count appears only when the density check lowered the query zoom.
            RenderStatistic = $"Poi:{_poiCache.Count} Ways:{_waysRenderer.Statistics} {(_tooMuch != 0 ? $" Tiles {_tooMuch}" : "")}";
        }

        private void RenderSettingsChanged()
        {
            // Clears queued ways and POIs along with both caches, so the next render queues every
            // item again with the current settings.
            _waysRenderer.Redraw();
            _poiCache.Clear();
            _poisRenderer.ReloadPoisPositions();
            _areaCache.Clear();
        }

        protected override void ChangeRenderDetail()
        {
            base.ChangeRenderDetail();
            RenderSettingsChanged();
            // Line layer factor by zoom: below 15 it is 1, and it rises by 0.5 per level up to 3
            // from 18 on. For example, zoom 16.4 gives 2.
            var hull = 1f;
            if (_currentZoom >= 18f)
                hull = 3f;
            else if (_currentZoom >= 17f)
                hull = 2.5f;
            else if (_currentZoom >= 16f)
                hull = 2f;
            else if (_currentZoom >= 15f)
                hull = 1.5f;

            _waysRenderer.LayerFactor = hull;
        }

        protected override async Task RenderTheMapAsync(CancellationToken cancellationtoken, IGraphicsRendererImg32 graphics)
        {
            await base.RenderTheMapAsync(cancellationtoken, graphics);
            foreach (MultiQmvReaderChild child in _allQmv)
            {
                if (child.MarkEx.Hidden)
                    continue;
                if (child._vecMap == null)
                    continue;
                int? backColor = child._renderTheme.BackColor;
                // Overlays and themes without a back color get background 0.
                if (!backColor.HasValue || _isOverlay)
                    _scene.SetBackgroundColor(0);
                else
                    _scene.SetBackgroundColor(backColor.Value);
                VecmapSettings curSettings = (VecmapSettings)child._map.Vecmapsettings;
                _scene.SetNextScene(_tile.Level, curSettings);
                // Each child shifts the shared zoom by its own offset. For example, zoom 3 with
                // offset -3 gives 0, which is raised to the floor of 1.
                float zoom = _currentZoom + curSettings.ZoomOffset;
                if (zoom < 1f)
                    zoom = 1f;
                if (child._vecMap.HasTiles)
                {
                    foreach (LanraVia.Qmv.Tile tile in child._vecMap.GetTilesIntersectingArea(_tile.North, _tile.South, _tile.East, _tile.West, zoom))
                    {
                        RenderTile(tile, child, zoom);
                        if (cancellationtoken.IsCancellationRequested)
                            return;
                    }
                }
                // Runs once per pass, for the first child that gets this far. The result then
                // holds for every later tile and child until the next InitNewRender.
                if (_firstTile)
                {
                    int tryMax = 1000;
                    _firstTile = false;
                    _tooMuch = 0;
                    // If more than 1000 lines fall in the tile, the query drops one zoom level,
                    // and a second level if the next coarser zoom also exceeds 1000. For example,
                    // 1500 lines at zoom 15 and 1200 at 14 give _tooMuch 2, so lines are fetched
                    // at zoom 13.
                    if (child._vecMap.GetLinesInAreaCount(_tile.North, _tile.South, _tile.East, _tile.West, zoom, false, null) > tryMax)
                    {
                        _tooMuch += 1;
                        if (child._vecMap.GetLinesInAreaCount(_tile.North, _tile.South, _tile.East, _tile.West, zoom - 1f, false, null) > tryMax)
                            _tooMuch += 1;
                    }
                }
                // Only the line query uses the lowered zoom; RenderWay still matches styles
                // against the unlowered zoom.
                foreach (LanraVia.Qmv.Line way in child._vecMap.GetLinesInArea(_tile.North, _tile.South, _tile.East, _tile.West, zoom - _tooMuch, false, null, true))
                {
                    RenderWay(way, child, zoom, curSettings.LineFactor, graphics.IsPrinting, child._poiStyleIds);
                    // Cancellation is checked after each item and returns at once, leaving the
                    // remaining children of this tile undrawn.
                    if (cancellationtoken.IsCancellationRequested)
                        return;
                }
                // POIs use their own zoom offset, and this zoom is not raised to a floor of 1 as
                // the line zoom is.
                float zoomPoi = _currentZoom + curSettings.ZoomOffsetPois;
                foreach (LanraVia.Qmv.Poi m in child._vecMap.GetPoisInArea(_tile.North, _tile.South, _tile.East, _tile.West, zoomPoi, child._poiStyleIds, null))
                {
                    RenderPoi(m, child, zoomPoi, curSettings.IconFactor, curSettings.FontFactor);
                    if (cancellationtoken.IsCancellationRequested)
                        return;
                }
            }
        }

        #region StyleCounts

        private void AddStyleCounts(string styles, bool isArea)
        {
            // Only non-area ways are counted, keyed by their tag string.
            if (isArea)
                return;
            string prefix = "";
            string key = prefix + styles;
            if (!_currentStyleCounts.ContainsKey(key))
                _currentStyleCounts.Add(key, 0);
            _currentStyleCounts[key]++;
        }

        public string StyleCounts
        {
            get
            {
                var x = new List<Tuple<int, string>>();
                foreach (var nst in _currentStyleCounts)
                    x.Add(Tuple.Create(nst.Value, nst.Key));

                string tmp = "";
                var orderedEnumerable = x.OrderByDescending(x1 => x1.Item1).ToList();
                foreach (var v in orderedEnumerable)
                {
                    // Only styles seen more than 10 times are listed, most frequent first, one
                    // "count: tags" line each.
                    if (v.Item1 <= 10)
                        continue;
                    tmp = tmp + v.Item1 + ": " + v.Item2 + Environment.NewLine;
                }
                return tmp;
            }
        }
        #endregion

        private void RenderTile(LanraVia.Qmv.Tile tile, MultiQmvReaderChild child, float zoom)
        {
            Style styleRender = child._renderTheme.GetStyleRender(tile);
            // Images are drawn only when the tile has tile styles and its "tiledraw" tag equals
            // "no"; each tile style that is in zoom range draws the bitmap once.
            if (styleRender.HasTileStyles && styleRender.Tags.GetValue("tiledraw") == "no")
            {
                foreach (var singleStyle in styleRender.Styles)
                {
                    if (HelperX.IsBetween(zoom, singleStyle.MinZoom, singleStyle.MaxZoom) && singleStyle.IsTile)
                    {
                        // The tile's top-left and bottom-right corners are projected to scene
                        // coordinates to span the image.
                        GetPoint(new geoPoint(tile.Top, tile.Left), out float x1, out float y1);
                        GetPoint(new geoPoint(tile.Bottom, tile.Right), out float x2, out float y2);
                        _scene.DrawImage(singleStyle.Draworder, x1, y1, y2, x2, tile.Bitmap);
                    }
                }
            }
        }

        private void RenderPoi(LanraVia.Qmv.Poi poi, MultiQmvReaderChild child, float zoom, float iconfactor, float fontfactor)
        {
            // A POI already queued on an earlier tile is skipped before any style lookup.
            if (_poiCache.ContainsKey(poi.Id))
                return;
            Style styleRender = child._renderTheme.GetStyleRender(poi);
            if (styleRender.HasNodeStyles)
            {
                if (styleRender.Unknown && !RenderUnknown)
                    return;
                geoPoint point = new geoPoint(poi.Lat, poi.Lon);
                Vector3 posOnMap = _mapControl.WorldShape.ConvertToOpenTkMappoint(point);
                SingleStyle poistyle = null;
                SingleStyle label = null;
                string key = "";
                // When several styles are in zoom range, the last icon style and the last label
                // style with a non-empty label text are the ones used.
                foreach (SingleStyle x in styleRender.Styles)
                {
                    if (HelperX.IsBetween(zoom, x.MinZoom, x.MaxZoom))
                    {
                        if (x.IsPoi)
                            poistyle = x;
                        else if (x.IsLabel)
                        {
                            key = QmvHelper.GetLabelK(poi, x.K);
                            if (!string.IsNullOrEmpty(key))
                                label = x;
                        }
                    }
                }
                // The id is cached only when something was queued, so a POI with no style in range
                // is checked again on later tiles.
                if (poistyle != null || label != null)
                {
                    _poisRenderer.AddMapmarkRender2Actionlist(poistyle, label, key, point, posOnMap, iconfactor, fontfactor, poi.Info);
                    _poiCache.AddItem(poi.Id, true);
                }
            }
        }

        private void RenderWay(LanraVia.Qmv.Line line, MultiQmvReaderChild child, float zoom, float lineFactor, bool drawDirect, HashSet<int> poiStyleIds)
        {
            // Ways already held by the ways renderer are skipped, except when drawing directly for
            // printing.
            if (_waysRenderer.IsCache(line.Id) && !drawDirect)
                return;
            if (!_areaCache.ContainsKey(line.Id))
            {
                // The full way is fetched by id and simplified to one pixel, or to _tooMuch + 1
                // pixels when the query zoom was lowered (1 level gives 2 pixels, 2 levels give
                // 3). The result is cached.
                line = child._vecMap?.GetLineById(line.Id);
                if (line == null)
                    return;
                int num = _tooMuch == 0 ? 1 : _tooMuch + 1;
                if (num < 15)
                    line.LatLons.Reduce(_latPerPixel * num, _lonPerPixel * num, out int _);
                _areaCache.AddItem(line.Id, line);
            }
            else
                line = _areaCache[line.Id];
            Style styleRender = child._renderTheme.GetStyleRender(line);
            // Because && binds tighter than ||, this returns when the way has no way styles, or
            // when it is Unknown and RenderUnknown is false.
            if (!styleRender.HasWayStyles || styleRender.Unknown && !RenderUnknown)
                return;
            bool zoomCorrect = false;
            foreach (SingleStyle style in styleRender.Styles)
            {
                if (HelperX.IsBetween(zoom, style.MinZoom, style.MaxZoom))
                    zoomCorrect = true;
            }
            if (!zoomCorrect)
                return;
            float[] wayAreaMapPoints = null;
            float[] wayAreaMapPointsForText = null;
            // Screen points are computed only when areas, direct drawing or line text need them;
            // plain lines go to the ways renderer as geometry.
            if (styleRender.HasAreas | drawDirect || styleRender.HasLineText)
                GetMapPoints(line.LatLons, out wayAreaMapPoints, out wayAreaMapPointsForText);
            AddStyleCounts(styleRender.Tags.Tags, styleRender.HasAreas);
            SingleStyle poiStyle = null;
            SingleStyle label = null;
            string key = "";
            List<SingleStyle> linestyle = new List<SingleStyle>();
            bool needsUpdateCache = false;
            foreach (SingleStyle styleRenderStyle in styleRender.Styles)
            {
                if (HelperX.IsBetween(zoom, styleRenderStyle.MinZoom, styleRenderStyle.MaxZoom))
                {
                    if (_isOverlay)
                    {
                        // In overlay mode, filled areas are dropped unless the theme allows
                        // overlay areas, and ways with the remembered nature-reserve style id are
                        // always dropped.
                        if (styleRenderStyle.IsFilledArea && !child._renderTheme.OverlayRenderAreas || line.StyleId == _idLandPolygons)
                            continue;
                        if (styleRender.Tags.Contains("landuse=nature_reserve"))
                        {
                            _idLandPolygons = line.StyleId;
                            continue;
                        }
                    }
                    if (styleRenderStyle.IsLine)
                    {
                        if (drawDirect)
                        {
                            _scene.DrawWay(styleRenderStyle.Draworder, wayAreaMapPoints, wayAreaMapPointsForText, styleRenderStyle, null, line.LatLons.OuterInnerIdx, false);
                        }
                        else
                        {
                            linestyle.Add(styleRenderStyle);
                        }
                    }
                    else if (styleRenderStyle.IsArea)
                    {
                        needsUpdateCache = true;
                        // Unfilled areas are drawn one draw order above filled ones of the same
                        // style.
                        int num2 = styleRenderStyle.IsFilledArea ? 0 : 1;
                        _scene.DrawWay(styleRenderStyle.Draworder + num2, wayAreaMapPoints, wayAreaMapPointsForText, styleRenderStyle, null, line.LatLons.OuterInnerIdx, false);
                    }
                    else if (styleRenderStyle.IsLabel)
                    {
                        key = QmvHelper.GetLabelK(line, styleRenderStyle.K);
                        if (!string.IsNullOrEmpty(key))
                            label = styleRenderStyle;
                    }
                    else if (styleRenderStyle.IsPoi)
                    {
                        // A way gets an icon only when its style id is in the child's POI style
                        // set.
                        if (poiStyleIds.Contains(line.StyleId))
                            poiStyle = styleRenderStyle;
                    }
                }
            }
            if (poiStyle != null || label != null)
            {
                // Icons and labels for a way are placed at its label point with unscaled icon and
                // font factors, and the way's id is cached with the POI ids.
                geoPoint point = line.LabelPoint;
                Vector3 posOnMap = _mapControl.WorldShape.ConvertToOpenTkMappoint(point);
                _poisRenderer.AddMapmarkRender2Actionlist(poiStyle, label, key, point, posOnMap, 1f, 1f, "");
                _poiCache.AddItem(line.Id, true);
            }
            // When printing, lines were already drawn directly, so they are not queued.
            if (linestyle.Count > 0 && !drawDirect)
                _waysRenderer.AddMapmarkRender2Actionlist(line, linestyle, lineFactor);
            // Ways that drew an area are written to the area cache again under their id.
            if (!needsUpdateCache)
                return;
            _areaCache.AddItem(line.Id, line);
        }
    }
}
