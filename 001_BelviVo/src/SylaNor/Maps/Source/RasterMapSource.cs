using Eto.Drawing;
using Imaging;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using static LanraVia.Geo.Units;
using LanraVia.Maps;
using LanraVia.Maps.Projection;
using LanraVia.Qmv;
using LanraVia.Tiles;
using SylaNor.Maps.Scene;
using SylaNor.Maps.World;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SylaNor.Maps.Source
{
	public class RasterMapSource : IMapLayer, IDisposable
	{
		/// <summary>
		/// transparent color pixels of a map, e.g. png tiles transparency, only WIN wpf. Doesnt work for Linux/Mac GTK, and no solution yet
		/// </summary>
		protected List<RgbaColor<byte>> _transparentColors;

		/// <summary>
		/// can be null
		/// </summary>
		public IRenderObject RenderObjectScreen { get; set; } //dispose at end of app

		/// <summary>
		/// will be disposed at end of app
		/// </summary>
		public List<IRenderObject> RenderObjectsWorld { get; set; } = new List<IRenderObject>();

		public string MetaInfo { get; internal set; }

		/// <summary>
		/// for info
		/// </summary>
		public string Copyright { get; internal set; }

		/// <summary>
		/// for info
		/// </summary>
		public List<string> ModuleIds { get; set; } = null;

		public LocationArea Boundingbox { get; set; }
		public IMapProjection ProjectionMap { get; set; }
		public Rectangle BitmapSizePixel { get; set; } // size of the original map

		public bool Visible { get; set; }

		/// <summary>
		/// add stats info to the displayed trace debug output
		/// </summary>
		public virtual string RenderStatistic { get; internal set; } = null;
		public Size OriginalTilePixelSize { get; protected set; } = new Size(512, 512);

		//zIndex order,  greater= above, low=under
		public int DrawOrder { get; set; }

		/// <summary>
		/// the minLevelScaleOfLayer and maxLevelScaleOfLayer are inclusive
		/// </summary>
		public int MinLevel { get; internal set; } = 0;

		/// <summary>
		/// the minLevelScaleOfLayer and maxLevelScaleOfLayer are inclusive
		/// </summary>
		public int MaxLevel { get; internal set; }
		public IMarkEx MarkEx { get; private set; }
		public IJobQueue TilePreparer { get; private set; }

		protected IMapControlQvx1 _mapControl;
		protected LocationArea _tile;
		protected ReportProgressDelegate _reportProgress;
		protected CalibrationPointInterpolation _calPointInterpolator;
		protected bool _isOverlay;
		protected bool _needReproject;
		protected Rectangle _sourceRect;
		protected LoopActionReprojectTexture _reprojector;
		private MapmarksRendererWorld _calpointsRenderer;
		protected bool _notCalibrated;
		private List<LocationArea> _globeTiles;

		/// <summary>
		/// main Maps-Layer (Maplist 0=basemap)
		/// </summary>
		protected IMapLayer _mainLayer => _mapControl.Layer.Basemap;

		/// <summary>
		/// Stays visible until Init reads the mark's Hidden flag.
		/// </summary>
		public RasterMapSource()
		{
			RenderObjectsWorld = new List<IRenderObject>();
			Visible = true;
		}

		public bool Contains(IMarkEx markex)
		{
			return DbExtensions.IsSame(MarkEx, markex);
		}

		public virtual void Reset()
		{
		}

		public virtual void ClearTiles()
		{
		}

		public void Refresh()
		{
		}

		/// <summary>
		/// sets up the layer from its mark: tile preparer, visibility, bounding box, calibration and the level range
		/// </summary>
		/// <param name="markex"></param>
		/// <param name="mapControl"></param>
		/// <param name="progress"></param>
		public virtual void Init(IMarkEx markex, IMapControlQvx1 mapControl, ReportProgressDelegate progress)
		{
			DebugInfoLayer.DoNothing(null, null);
			_mapControl = mapControl;
			_reportProgress = progress;
			MarkEx = markex;

			// OnDataChanged calls TilePreparer.Start, so Init must run first.
			TilePreparer = new TileCacheManager(this, _mapControl);
			Visible = !MarkEx.Hidden;

			// The bounding box must be set before CalculateMinMaxLevels. UpdateCalibration may
			// replace it for an uncalibrated map.
			Boundingbox = (LocationArea)(markex.Mark as MapItem).Area(0.0);

			UpdateCalibration();
			CalculateMinMaxLevels();
		}

		/// <summary>
		/// level range from the bounding box and the pixel size of the map
		/// </summary>
		void CalculateMinMaxLevels()
		{
			// The level range starts one level above the level fitting the larger box side. It
			// gains one more level per doubling of the tile width until that width reaches the
			// bitmap width. With 512 px tiles and a 3000 px wide bitmap: 1024, 2048, 4096, so
			// MaxLevel = MinLevel + 4.
			MinLevel = TileLevel.GetTileLevel(Math.Max(Boundingbox.Width, Boundingbox.Height));
			MaxLevel = MinLevel + 1;

			var size = OriginalTilePixelSize;

			int x = size.Width;
			while (x < BitmapSizePixel.Width)
			{
				MaxLevel += 1;
				x *= 2;
			}
		}

		public void DebugRender() //only as fallback, e.g if not all maps are loaded, exception case
		{
			CreateWorldMesh();
		}

		/// <summary>
		/// create an outline of the map area on the sphere, Lat/Lat
		/// Used for debugging (exception case) or if the corners lat-lon are missing
		/// </summary>
		void CreateWorldMesh()
		{
			// A global bounding box gets no outline.
			if (Boundingbox.IsGlobal)
				return;

			var quadAreas = GetAreas();
			if (quadAreas == null)
				return;

			var renderer = new WaysRenderer(_mapControl);

			SylaNor.Maps.World.RenderObjectTools.AddUnique(RenderObjectsWorld, renderer);

			var tileLodBox = new LocationArea(quadAreas);
			var leftest = ProjectCoordinate(tileLodBox.Northwest);
			var betw = ProjectCoordinate(tileLodBox.Southwest);
			var betw2 = ProjectCoordinate(tileLodBox.Northeast);
			var rightest = ProjectCoordinate(tileLodBox.Southeast);

			// A closed ring of five points: NW, NE, SE, SW and back to NW.
			var wlatlon = new ListLatLon
			{
				new LatLon{Lat=(float)leftest.Latitude, Lon=(float)leftest.Longitude},
				new LatLon{Lat=(float)betw2.Latitude, Lon=(float)betw2.Longitude},
				new LatLon{Lat=(float)rightest.Latitude, Lon=(float)rightest.Longitude},
				new LatLon{Lat=(float)betw.Latitude, Lon=(float)betw.Longitude},
				new LatLon{Lat=(float)leftest.Latitude, Lon=(float)leftest.Longitude}
			};

			var lineStyle = new SingleStyle
			{
				Color = HelperX.Rgb2Color(0, 150, 0),
				Size = 2,
				Flagstyle = 0
			};
			renderer.AddLine(wlatlon, lineStyle, 1f);
		}

		/// <summary>
		/// sets the projection from the calibration of the map, the calibration point interpolation and the projection id
		/// </summary>
		protected virtual void UpdateCalibration()
		{
			var cali = (CalibrationInfo)(MarkEx.Mark as MapItem).Calibration;

			if (cali.IsCalibrated)
			{
				if (cali.CalMode != CalMode.TiePoints)
				{
					ProjectionMap = new Proj4(cali, 0.0);
				}
				else if (cali.CalMode == CalMode.TiePoints)
				{
					ProjectionMap = new SimpleLatLon();
				}
			}
			else
			{
				// An uncalibrated map uses the bitmap pixels as its coordinates, so the
				// calibration takes the bitmap size and the bounding box is read again.
				ProjectionMap = new Trivial();
				cali.PixelWidth = BitmapSizePixel.Width;
				cali.PixelHeight = BitmapSizePixel.Height;
				Boundingbox = (LocationArea)(MarkEx.Mark as MapItem).Area(0.0);
			}

			_calPointInterpolator = new CalibrationPointInterpolation(cali, ProjectionMap, MarkEx.Mark.Name);

			ProjectionMap.Id = ProjectionMap.Id + StringResources.GetString(158) + MarkEx.Mark.Name;
		}

		/// <summary>
		/// create markers from cal.points
		/// </summary>
		private void CalculateCalpointMarks()
		{
			// Disposes everything in RenderObjectsWorld, including an outline from
			// CreateWorldMesh, before rebuilding.
			RenderObjectTools.DisposeAll(RenderObjectsWorld);

			if ((MarkEx as MapEx).ShowCalpoints)
			{
				_calpointsRenderer = new MapmarksRendererWorld(_mapControl, StringResources.GetString(154904));

				RenderObjectTools.AddUnique(RenderObjectsWorld, _calpointsRenderer);

				int counter = 0;
				Waypoint wp = null;
				var cali = (CalibrationInfo)(MarkEx.Mark as MapItem).Calibration;

				foreach (CalibrationInfo.CalibrationPoint cp in cali.CalibrationPoints)
				{
					// Points without a valid map point are skipped. The counter counts only kept
					// points, so numbering stays consecutive.
					if (cp.MapPoint.IsOk)
					{
						wp = cp.CreateCalWaypoint(counter++);
						wp.Coordinate = (Coordinate)MapSourceExtensions.PointToCoordinate(this, cp.MapPoint);

						_calpointsRenderer.AddMark(new CalpointEx(wp, MarkEx), false, true);
					}
				}

				_mapControl.Render(eRenderLoopFlags.TileMeshCreated);
			}
		}

		public async Task LoadMarksAsync(object parameter, List<IMarkEx> hits)
		{
			if (parameter is LocationArea areasearch)
			{
				var mapex = this.MarkEx as MapEx;
				// While calibration points are shown, a search finds only those points, not the
				// map itself. Nothing is found before the renderer exists.
				if (mapex.ShowCalpoints)
				{
					if (_calpointsRenderer != null)
						_calpointsRenderer.CollectVisibleMarks(parameter, hits);
					return;
				}

				if (this.Boundingbox.IsIntersecting(areasearch))
				{
					hits.Add(this.MarkEx);
				}
				return;
			}

			if (MapSourceExtensions.IsChildOfMark(this, parameter))
			{
				hits.Add(this.MarkEx);
			}
		}

		public virtual void OnDataChanged(IMarkEx markex, WhatsChanging whats)
		{
			MarkEx = markex;
			Visible = !MarkEx.Hidden;
			// Clearing the cache makes the next drawn tile rebuild the transparent colours from
			// the current settings.
			_transparentColors = null;

			// The projection is rebuilt before the marks, which are positioned through it.
			// DrawOrder changes only when neither calibration nor points changed, and the tile
			// preparer restarts in every case.
			if (whats == WhatsChanging.CalibrationChanged)
			{
				UpdateCalibration();
				CalculateCalpointMarks();
				_mapControl.Render(eRenderLoopFlags.CaliOrShapeChanged);
			}
			else if (whats == WhatsChanging.CalipointChanged)
			{
				CalculateCalpointMarks();
			}
			else if (DrawOrder != MarkEx.Mark.Layer)
			{
				DrawOrder = MarkEx.Mark.Layer;
			}

			TilePreparer.Start();
		}

		public virtual void Dispose()
		{
			_reprojector?.Dispose();
			TilePreparer?.Dispose();
			RenderObjectScreen?.Dispose();
			RenderObjectTools.DisposeAll(RenderObjectsWorld);
			Disposed?.Invoke(this, null);
		}


		/// <summary>
		/// screen pixel transformation for loaded tiles
		/// </summary>
		/// <param name="coordinate"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public virtual void ToPixel(Coordinate coordinate, out float x, out float y)
		{
			double mpx_x = coordinate.Longitude,
				mpx_y = coordinate.Latitude;

			// Map-pixel coordinates pass through unchanged. Others go lat/lon to projection XY,
			// then to map pixels through the calibration interpolation.
			if (coordinate.Unit != eUnits.MAPPIXEL)
			{
				ProjectionMap.LatLon2XY(coordinate.Latitude, coordinate.Longitude, out double xs, out double ys);
				_calPointInterpolator.ProjectionXY2MappixelXY(ys, xs, out mpx_x, out mpx_y);
			}

			x = (float)mpx_x;
			y = (float)mpx_y;
		}

		/// <summary>
		/// retrieving lat/lon for screen pixel for a tile
		/// </summary>
		/// <param name="coordinate"></param>
		public virtual Coordinate ProjectCoordinate(Coordinate coordinate)
		{
			var mpx_x = coordinate.Longitude;
			// Map-pixel latitude counts up from the bottom edge, while bitmap rows count down from
			// the top. For a height of 1000, a latitude of 200 becomes row 800.
			var mpx_y = BitmapSizePixel.Height - coordinate.Latitude;
			_calPointInterpolator.MappixelXY2ProjectionXY(mpx_x, mpx_y, out double xs, out double ys);
			return ProjectionMap.XY2LatLon(ys, xs);
		}

		protected virtual bool IsFirstMap
		{
			get
			{
				// In virtual world mode any bitmap map counts as first. Otherwise only the layer
				// after the basemap at index 0 does.
				if (_mapControl.Worldmode == Worldmodes.Virtual)
					return MapSourceExtensions.HasBitmapDatatype(this);

				if (_mapControl.Layer.Count > 1)
					return this == _mapControl.Layer.ElementAt(1);

				return false;
			}
		}

		public virtual async Task<bool> RenderAreaAsync(LocationArea tile, IGraphicsRendererImg32 graphics, IMapLayer main, CancellationToken token)
		{
			// A tile flagged FullyCovering is not drawn by this layer.
			if (tile.FullyCovering)
				return false;

			// Both ReprojectArea and GetPixelRectangle read _needReproject, so it has to be set
			// before they run. Reprojection is needed only when this map's projection differs from
			// the basemap's.
			_needReproject = !ProjectionExtensions.IsSame(ProjectionMap, _mainLayer.ProjectionMap);
			_isOverlay = IsFirstMap == false;
			_tile = tile;
			LocationArea areaCheckRep = null;

			tile = ReprojectArea(tile);
			areaCheckRep = tile;

			_sourceRect = this.GetPixelRectangle(areaCheckRep);

			var checkres = false;

			// In map pixels, an overlay always passes, but the first map passes only where the
			// source rect overlaps the bitmap. In degrees, the bounding box is enlarged by 1.2 so
			// tiles near the edge still pass. Any other unit leaves checkres false.
			if (areaCheckRep.Unit == eUnits.MAPPIXEL)
				checkres = _isOverlay || _sourceRect.Intersects(BitmapSizePixel);
			else if (areaCheckRep.Unit == eUnits.DEGREE)
				checkres = Boundingbox.Scale(1.2, false).IsIntersecting(areaCheckRep);

			if (checkres == false)
				return false;

			// Set only when the layer will draw this tile.
			graphics.NeedBackground = false;
			return true;
		}

		protected LoopActionReprojectTexture GetOrCreateReprojector(int width1, int height1, int segments)
		{
			// One reprojector is kept and given new sizes for each tile. Dispose releases it.
			if (_reprojector == null)
				_reprojector = new LoopActionReprojectTexture();

			_reprojector.SetParameters(width1, height1, segments);

			return _reprojector;
		}

		/// <summary>
		/// area in the units of the main layer, if the projections differ
		/// </summary>
		/// <param name="area"></param>
		/// <returns></returns>
		private LocationArea ReprojectArea(LocationArea area)
		{
			if (_needReproject == false)
				return area;

			return (LocationArea)MapSourceExtensions.ComputeBounds(_mainLayer, area);
		}

		protected Rectangle GetPixelRectangle(LocationArea area)
		{
			Rectangle sourceRect = Rectangle.Empty;

			// With reprojection on, a map-pixel area yields Rectangle.Empty. Otherwise top =
			// height - North, e.g. height 1000 and North 900 give top 100.
			if (area.Unit == eUnits.MAPPIXEL)
			{
				if (_needReproject == false)
				{
					//pboximage is not always left+top
					sourceRect = new Rectangle(
						(int)area.West,
						this.BitmapSizePixel.Height - (int)area.North,
						(int)area.Width,
						(int)area.Height);
				}
			}
			else
			{
				sourceRect = MapSourceExtensions.ToScreenRectangle(this, area);
			}

			return sourceRect;
		}

		protected void DrawTileWithTransparency(LocationArea area, IGraphicsRendererImg32 graphics, RectangleF sourceRect, PixelImage texture)
		{
			PixelImage texToBitmapMesh = texture;

			float[,] uvs = CreateUvMesh(area, sourceRect, graphics);
			var bitmap = GetOrCreateReprojector(graphics.Width, graphics.Height, graphics.Segments)
				.DoJob(new object[] { uvs, texToBitmapMesh });

			// If reprojection gives no bitmap, nothing is drawn for this tile.
			if (bitmap == null)
				return;

			// Built once and reused. Opaque black is always transparent, and the user replacement
			// colour is added only when enabled and nonzero.
			if (_transparentColors == null)
			{
				_transparentColors = new List<RgbaColor<byte>>() { new RgbaColor<byte>(0, 0, 0, 255) };

				var pixSet = (MarkEx.Mark as MapItem).Vecmapsettings;
				if (pixSet.DoReplaceColorTransparent && pixSet.ReplaceColorTransparent != 0)
				{
					var rgb_ = RgbaColor<byte>.FromPackedInt(pixSet.ReplaceColorTransparent);
					_transparentColors.Add(rgb_);
				}
			}

			bitmap.ApplyMask(_transparentColors);

			graphics.Image.CopyTo(bitmap);
		}

		/// <summary>
		/// create a base mesh for the reprojector. Gausian and Textures does work fine and keeps Lat/Lon.
		/// </summary>
		/// <param name="area"></param>
		/// <param name="sourceRect"></param>
		/// <param name="graphics"></param>
		/// <returns>0..1 texture uv values, row by row from north-west</returns>
		private float[,] CreateUvMesh(LocationArea area, RectangleF sourceRect, IGraphicsRendererImg32 graphics)
		{
			// The grid has (segments+1)^2 points, e.g. 25 for 4 segments. Rows start at North and
			// columns at West.
			int segments = graphics.Segments;
			var lonStep = area.Width / segments;

			var latStep = area.Height / segments;

			var uvArray = new float[2, (segments + 1) * (segments + 1)];
			int counter = 0;

			for (int y = 0; y <= segments; ++y)
			{
				double alat = area.North - y * latStep;

				for (int x = 0; x <= segments; ++x)
				{
					double alon = area.West + x * lonStep;

					var latlon = new Coordinate(alat, alon);
					latlon.Unit = area.Unit;

					// Each grid point goes through the basemap projection first and then into this
					// map's pixels, so the texture follows the basemap's geometry.
					var projected = (Coordinate)_mainLayer.ProjectCoordinate(latlon);
					ToPixel(projected, out float px, out float py);

					// Clipping to 0..1 clamps grid points outside the source rect to its edge.
					float u = (px - sourceRect.Left) / sourceRect.Width;
					HelperX.Clip(ref u, 0, 1);

					float v = (py - sourceRect.Top) / sourceRect.Height;
					HelperX.Clip(ref v, 0, 1);

					uvArray[0, counter] = u;
					uvArray[1, counter] = v;
					counter++;
				}
			}

			return uvArray;
		}

		public event EventHandler Disposed;

		public virtual void CheckReady(out bool isAscii)
		{
			isAscii = false;
		}

		/// <summary>
		/// Cache is used here
		/// </summary>
		/// <returns></returns>
		public virtual List<LocationArea> GetAreas()
		{
			// Built from BitmapSizePixel and MinLevel on the first call and never rebuilt
			// afterwards.
			if (_globeTiles == null)
			{
				_globeTiles = new List<LocationArea>();

				var start = new LocationArea(BitmapSizePixel.Height, 0, 0, BitmapSizePixel.Width)
				{
					Level = MinLevel,
					Unit = eUnits.MAPPIXEL
				};
				// The bitmap is split along its longer side by the whole aspect ratio. 3000x1000
				// gives three 1000 px columns, and 1000x2500 gives two 1250 px rows from south to
				// north. A ratio below 2 keeps one area.
				int quadx = (int)(start.Width / start.Height);
				int quady = (int)(start.Height / start.Width);

				if (quadx > 1)
				{
					var wquad = start.Width / quadx;
					for (int i = 0; i < quadx; i++)
					{
						_globeTiles.Add(new LocationArea(start.North, start.West + i * wquad, start.South, start.West + (i + 1) * wquad)
						{
							Unit = start.Unit,
							Level = start.Level
						});
					}
				}
				else if (quady > 1)
				{
					var halfhgt = start.Height / quady;
					for (int i = 0; i < quady; i++)
					{
						_globeTiles.Add(new LocationArea(start.South + (i + 1) * halfhgt, start.West, start.South + (i) * halfhgt, start.East)
						{
							Unit = start.Unit,
							Level = start.Level
						});
					}
				}
				else
				{
					_globeTiles.Add(start);
				}
			}

			return _globeTiles;
		}

		public List<LocationArea> GetTileAreasFor(LocationArea area)
		{
			return new List<LocationArea>
			{
				area.QuadNorthEast, area.QuadNorthWest, area.QuadSouthEast, area.QuadSouthWest
			};
		}

		/// <summary>
		/// another layer that shows a map mark
		/// </summary>
		/// <param name="layer"></param>
		/// <returns></returns>
		private bool IsOtherMapLayer(IMapLayer layer)
		{
			// The layer itself does not count.
			if (layer == this)
				return false;

			return layer.MarkEx is MapEx;
		}
	}
}
