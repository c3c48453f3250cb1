/*
 * Combines several child vector-map readers into one map source that renders each web tile into a
 * cached image and then adds the children's POI layers on top. Children are added or removed
 * through AddChildReader and AddMark, and each change rebuilds the render list and empties both
 * caches. RenderTilesAsync draws each tile key only once: RenderTileImageAsync feeds every visible
 * child's bitmap tiles and lines into a Skia scene, rasterises it, and stores the result in the
 * tile cache. Line geometry is simplified once and kept in a shared way cache. Init must run
 * before any child is added, because the tile cache is created there.
 */
using Imaging;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps.Projection;
using LanraVia.Qmv;
using BelviVo;
using SylaNor.Maps.Scene;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SylaNor.Maps.Source
{
    public class QmvReaderMultiSkia : VectorMapSource, IQmvReader
    {
	    /// <summary>
	    /// Child readers in drawing order; the first entry also decides the tile background.
	    /// </summary>
	    private List<QmvReaderChild> _allQmv;
	    /// <summary>
	    /// Style id of the land polygons, learned from the first matching line in overlay mode so
	    /// later lines with that style are skipped without a tag check.
	    /// </summary>
	    private int _idLandPolygons;
	    /// <summary>
	    /// Lines keyed by id after point reduction, shared by every child and tile.
	    /// </summary>
	    private ObjectCache<long, Line> _wayCache;
		private ObjectCache<string, QmvImageTile> _tileCache;

		public QmvReaderMultiSkia()
        {
            _allQmv = new List<QmvReaderChild>();
            // The way cache holds up to 100000 lines; the tile cache is created later, in Init.
            _wayCache = new ObjectCache<long, Line>(100000, "QvZMapDataCache.qmvdata");
		}

        public override void Init(LanraVia.Db.IMarkEx marks, IMapControlQvx1 mapControl, LanraVia.ReportProgressDelegate reportProgress)
        {
            base.Init(marks, mapControl, reportProgress);
			// Keyed by the map control's hash code, so each control gets its own tile cache of up
			// to 1000 images.
			_tileCache = new ObjectCache<string, QmvImageTile>(1000, mapControl.GetHashCode().ToString());
            Visible = true;

            Boundingbox = WebMercator.World;
            InitializeProjection();

			ProjectionMap.Id = ToString();
        }

        public override void Dispose()
        {
            base.Dispose();

            if (_allQmv != null) 
            foreach(QmvReaderChild qmv in _allQmv)
            {
                qmv.Dispose();
            }
            _allQmv = null;
        }

		public List<IMarkEx> AllQmvAsMarkEx
		{
			get 
            {
				// Each child's VectorMap is assigned to its mark here, so reading this property
				// changes those marks.
				List<IMarkEx> l = new List<IMarkEx>();
				foreach (QmvReaderChild qmv in _allQmv)
				{
					(qmv.MarkEx as MapEx).VectorMap = qmv.VecMap;
					l.Add(qmv.MarkEx);
				}
				return l;
			}

		}

        public override LanraVia.Db.IMarkEx MarkEx
        {
            get
            {
                // A new item is built on every read, so two reads never return the same instance.
                MapItem item = new MapItem()
                {
                    Name = GetResource(149758),
                    Calibration = new LanraVia.Maps.Projection.CalibrationInfo()
                    {
                        DontNeedThis = true
                    }
                };
                return new MapEx(item, null);
            }
        }

        public int Count => _allQmv.Count;

        /// <summary>
        /// The child's render theme is set up before it joins the list, because drawing reads it.
        /// </summary>
        public void AddChildReader(QmvReaderChild qmvReaderaqmv)
        {
            qmvReaderaqmv.InitRenderTheme();
            _allQmv.Add(qmvReaderaqmv);
            
            FillRenderList();
		}

		/// <summary>
		/// Despite the name, this removes and disposes the child whose mark matches; an unknown
		/// mark does nothing.
		/// </summary>
		public void AddMark(IMarkEx map)
		{
            QmvReaderChild qmvReader = _allQmv.Find(q => q.MarkEx.IsSame(map));
            if (qmvReader == null)
                return;

            qmvReader.Dispose();
			_allQmv.Remove(qmvReader);
            FillRenderList();
		}

		private void FillRenderList()
		{
            // Called after every add or remove: the render objects are rebuilt, cached lines and
            // tiles are dropped, and a redraw is requested with the mesh marked dirty.
            RenderObjectsWorld = _allQmv.Select(q => q.RenderObject).ToList();
            clearCaches(true);
            _mapControl.Render(SylaNor.Maps.World.eRenderLoopFlags.MeshDirty);
		}

		public override async Task LoadMarksAsync(object parameter, List<LanraVia.Db.IMarkEx> hits)
        {
            try
            {
                // Children are queried one after another, so an exception stops the remaining
                // children and is only written to debug output.
                foreach (QmvReaderChild qmv in _allQmv)
                {
                    await qmv.LoadMarksAsync(parameter, hits);
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine(e);
            }
		}

		public override bool Contains(IMarkEx map)
        {
            bool res = false;

            foreach (QmvReaderChild qmv in _allQmv)
            {
                if (qmv.Contains(map))
                {
                    res = true;
                    break;
                }
            }

            return res;
        }

        public override void OnDataChanged(IMarkEx map, WhatsChanging whats)
        {
            // An order change takes the draw order from the mark's layer before the change is
            // passed on.
            if (whats == WhatsChanging.Order)
            {
                DrawOrder = map.Mark.Layer;
            }

            foreach (var qmv in _allQmv)
            {
                if (qmv.MarkEx.IsSame(map))
                    qmv.OnDataChanged(map, whats);
            }

			// Reset and mode changes drop both caches; a tile-preparer clear drops only the
			// rendered images and keeps the reduced lines.
			if (whats == WhatsChanging.Reset || whats == WhatsChanging.ModeChanged)
            {
				clearCaches(true);
			}
            else if (whats == WhatsChanging.ClearTilePreparers)
            {
                _tileCache.Clear();
			}

            if (TilePreparer != null) TilePreparer.Start();
        }

        public override void Reset()
        {
            RenderStatistic = string.Empty;
        }

        /// <summary>
        /// Nothing is cleared here; in expert edit mode only the statistic text is refreshed.
        /// </summary>
        public override void ClearTiles()
        {
			if (QvxApp.Settings.Maps.QmvExpertEditMode)
            {
                int cntPois = _allQmv.Sum(q => q.PoisLayer._poisRenderer.Count);
                int cntPoisCached = _allQmv.Sum(q => q.PoisLayer._poisRenderer.CountTexturesForRender);
                RenderStatistic = $"`{Units.FormatInt1000(_wayCache.Count)} items; Pois: {Units.FormatInt1000(cntPois)}; Cache: {Units.FormatInt1000(cntPoisCached)}";
			}
		}

		private void clearCaches(bool alsoTileCache)
		{
			_wayCache.Clear();
			if(alsoTileCache)
				_tileCache.Clear();
		}

        public override bool Visible => _allQmv.Any(q => q.Visible);

		protected override void ResetTileCache()
		{
			base.ResetTileCache();
			// Only the way cache is cleared; rendered tile images stay.
			clearCaches(false);
		}

		public override Eto.Drawing.Size OriginalTilePixelSize
		{
			get
			{
				// Needs at least one globe tile; for example, a tile 1 degree high and 2 degrees
				// wide gives ratio 0.5 and a size of 512 by 256.
				LocationArea tile = _globeTiles.First();
				var tileHeightDegs = tile.Height;
				var tilewidthdegs = tile.Width;
				double ratio = tileHeightDegs / tilewidthdegs;

				int width = 512;
				int height = (int)(width * ratio);
				return new Eto.Drawing.Size(width, height);
			}
		}

		protected override async Task RenderTilesAsync(CancellationToken cancellationtoken, SylaNor.Maps.Scene.IGraphicsRendererImg32 graphics)
		{
			await base.RenderTilesAsync(cancellationtoken, graphics);

			if (cancellationtoken.IsCancellationRequested)
				return;

			if (_isOverlay)
				_needReproject = true;

			string key = _tile.LevelKey;

			// A tile is rendered only when its level key is missing; a null result (cancelled
			// rendering) is not stored, so the next call tries again.
			if (!_tileCache.ContainsKey(key))
			{
				QmvImageTile tilebitmap = await RenderTileImageAsync(_tile, _tile.Level, graphics.Width, graphics.Height, cancellationtoken);

				if (tilebitmap != null)
					_tileCache.AddItem(key, tilebitmap);
			}

			if (_tileCache.TryGetValue(key, out QmvImageTile cachedTile))
			{
				AddTileToScene(cachedTile);
			}

			// POIs are drawn on every call and never cached with the tile image.
			foreach (QmvReaderChild qmv in _allQmv)
			{
				if (qmv.MarkEx.Hidden)
					continue;

				await qmv.PoisLayer.RenderSceneTileAsync(_tile, cancellationtoken, graphics, _scene);
			}
		}

		private void AddTileToScene(QmvImageTile tilebitmap)
		{
			int level = 1;
			// The cached image fills the scene from the origin at level 1.
			_scene.AddEntity(level, 0, 0, tilebitmap.Image.GetHeight(), tilebitmap.Image.Width, tilebitmap.Image, true);
		}

		private void DrawTileSkia(Tile tile, QmvReaderChild qmv, float zoom, IRenderScene scene)
		{
			var styleRender = qmv.RenderThemeEx.GetStyleRender(tile);
			if (!styleRender.HasTileStyles)
				return;

			// Bitmap tiles are drawn only when the style tags hold the expected value.
			if ((string)styleRender.Tags.GetValue(GetResource(149834)) != GetResource(149858))
				return;

			foreach (SingleStyle style in styleRender.Styles)
			{
				if (!HelperX.IsBetween(zoom, style.MinZoom, style.MaxZoom))
					continue;

				if (!style.IsTile)
					continue;

				float left, top, right, bottom;
				// The tile's corners are turned into pixels, top-left and bottom-right, to place
				// the image.
				_mainLayer.ToPixel(new Coordinate(tile.Top, tile.Left), out left, out top);
				_mainLayer.ToPixel(new Coordinate(tile.Bottom, tile.Right), out right, out bottom);

				PixelImage image = new PixelImage((byte[])tile.Bitmap, tile.OverzoomRect);
				scene.AddEntity(style.Draworder, left, top, bottom, right, image, false);
			}
		}

		private void DrawLinesSkia(Line line, QmvReaderChild qmv, float zoom, IRenderScene scene, bool renderSurfaces, bool renderareas, bool renderlines)
		{
			if (_wayCache.ContainsKey(line.Id))
			{
				// A cached line is already reduced, so it skips both the lookup and the reduction.
				line = _wayCache[line.Id];
			}
			else
			{
				line = qmv.VecMap?.GetLineById(line.Id);
				if (line == null)
					return;

				float reduceFactor = 1f;
				// Points closer than one pixel's worth of degrees are merged, so the geometry
				// matches the zoom it was first loaded at.
				line.LatLons.Reduce(_degPerPixel * reduceFactor, _degPerPixel * reduceFactor, out int reducedCount);

				// Lines with an id of 1 or less are drawn but never cached.
				if (line.Id > 1)
					_wayCache.AddItem(line.Id, line);
			}

			var styleRender = qmv.RenderThemeEx.GetStyleRender(line);
			if (!styleRender.HasWayStyles)
				return;

			if (styleRender.Unknown && !QvxApp.Settings.Maps.QmvRenderUmknown)
				return;

			// Checking every style's zoom range first avoids converting coordinates for lines that
			// no style will draw.
			bool inZoom = false;
			foreach (SingleStyle style in styleRender.Styles)
			{
				if (HelperX.IsBetween(zoom, style.MinZoom, style.MaxZoom))
					inZoom = true;
			}

			if (!inZoom)
				return;

			float[] x, y;
			ConvertLatLonsToPixels(line.LatLons, out x, out y);

			foreach (SingleStyle style in styleRender.Styles)
			{
				if (!HelperX.IsBetween(zoom, style.MinZoom, style.MaxZoom))
					continue;

				if (style.IsSurface && !renderSurfaces)
					continue;

				if (_isOverlay)
				{
					// In overlay mode filled areas are skipped unless the theme or the child's
					// settings allow them, and land polygons are always skipped.
					if (style.IsFilledArea && !qmv.RenderThemeEx.OverlayRenderAreas && !qmv.VecmapSettings.RenderAreasWhenOverlay)
						continue;

					if (line.StyleId == _idLandPolygons)
						continue;

					if (styleRender.Tags.Contains(new string[] { GetResource(149880) }))
					{
						_idLandPolygons = line.StyleId;
						continue;
					}
				}

				if (style.IsLine)
				{
					if (renderlines)
						scene.AddEntity(style.Draworder, x, y, style, null, line.LatLons.OuterInnerIdx, false);
					continue;
				}

				if (style.IsArea)
				{
					if (renderareas)
						scene.AddEntity(style.Draworder + (!style.IsFilledArea ? 1 : 0), x, y, style, null, line.LatLons.OuterInnerIdx, false);
					continue;
				}

				if (style.IsPoi)
					continue;

				if (style.IsLabel || style.IsPolylineText)
				{
					string label = QmvHelper.GetLabelK(line, style.K, false);
					if (!string.IsNullOrEmpty(label))
						scene.AddEntity(style.Draworder, x, y, style, label, null, false);
				}
			}
		}

		private async Task<QmvImageTile> RenderTileImageAsync(LocationArea webtile, int levelMax, int width, int height, CancellationToken cancellationtoken)
		{
			float left, top, right, bottom;
			// The web tile's north-west and south-east corners define the pixel window of the
			// scene.
			ToPixel(new Coordinate(webtile.North, webtile.West), out left, out top);
			ToPixel(new Coordinate(webtile.South, webtile.East), out right, out bottom);

			SylaNor.Maps.Scene.SkiaRenderer sceneOneTile = new SylaNor.Maps.Scene.SkiaRenderer(left, top, right - left, bottom - top, width, height);

			foreach (QmvReaderChild qmv in _allQmv)
			{
				if (qmv.MarkEx.Hidden)
					continue;

				if (qmv.VecMap == null)
					continue;

				// Only the first child in the list sets the background: its theme colour, or 0 in
				// overlay mode or when it has no colour.
				if (qmv == _allQmv.First())
				{
					int? backColor = qmv.RenderThemeEx.BackColor;
					if (backColor.HasValue && !_isOverlay)
						sceneOneTile.RemoveEntity(backColor.Value);
					else
						sceneOneTile.RemoveEntity(0);
				}

				var jokaSettings = qmv.VecmapSettings;
				sceneOneTile.ApplySettings(_tile.Level, jokaSettings);

				// The child's zoom offset is applied and clamped at 1; zoom 3 with offset -3 gives
				// 0, which becomes 1.
				float zoomx = _currentZoom + jokaSettings.ZoomOffset;
				if (zoomx < 1f)
					zoomx = 1f;

				if (jokaSettings.RenderTiles && qmv.VecMap.HasTiles)
				{
					foreach (Tile tile in qmv.VecMap.GetTilesIntersectingArea(webtile.North, webtile.South, webtile.East, webtile.West, zoomx, true))
					{
						DrawTileSkia(tile, qmv, zoomx, sceneOneTile);

						// Returning null on cancellation keeps a half-drawn tile out of the cache.
						if (cancellationtoken.IsCancellationRequested)
							return null;
					}
				}

				// Children that render neither areas nor roads stop after their bitmap tiles.
				if (!jokaSettings.RenderAreas && !jokaSettings.RenderRoads)
					continue;

				bool renderSurfaces = jokaSettings.VisiblePoiCategories.Contains(PoiGroup.Surfaces.ToString());

				foreach (Line line in qmv.VecMap.GetLinesInArea(webtile.North, webtile.South, webtile.East, webtile.West, zoomx, false, null, true))
				{
					DrawLinesSkia(line, qmv, zoomx, sceneOneTile, renderSurfaces, jokaSettings.RenderAreas, jokaSettings.RenderRoads);

					if (cancellationtoken.IsCancellationRequested)
						return null;
				}
			}

            var graphics = new SylaNor.Maps.Scene.GraphicsRendererImg32OpenCv(width, height, 8, true);
            graphics.NeedBackground = MapSourceExtensions.HasBitmapDatatype(this);

			// Once the scene is filled, rasterising ignores cancellation, so a finished scene
			// always produces an image.
			await sceneOneTile.RenderImageAsync(graphics, CancellationToken.None);

			var tile0 = new QmvImageTile();
			tile0.Left = left;
			tile0.Top = top;
			tile0.Right = right;
			tile0.Bottom = bottom;
			tile0.Image = graphics.Image;

            return tile0;
		}

		private static string GetResource(int id)
		{
			return StringResources.aJl2(id);
		}
    }
}
