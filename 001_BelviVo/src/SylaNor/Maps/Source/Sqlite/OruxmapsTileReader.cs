/*
 * Reads a raster map stored as tiles in an SQLite database and draws it into map areas. Initialize
 * looks for a *.otrk2.xml calibration file beside the database and builds a MapItem with bounds, a
 * lat/lon calibration and the zoom range found in the tiles table. Connection must be set before
 * Initialize. Init then fixes the level range and full pixel size and precomputes the page size of
 * each level. RenderAreaAsync uses those page sizes to find the tiles covering _sourceRect,
 * fetches each through LoadTile and draws it scaled into the target.
 */
using Eto.Drawing;
using Imaging;
using LanraVia;
using LanraVia.Db;
using LanraVia.Export;
using LanraVia.Geo;
using LanraVia.Maps.Projection;
using LanraVia.Tiles;
using SylaNor;
using SylaNor.Maps.Scene;
using SQLite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SylaNor.Maps.Source.Sqlite
{
  public class OruxmapsTileReader : RasterMapSource, ISqliteMapType
  {
    public OruxmapsTileReader()
    {
    }

    SQLite.SQLiteConnectionEx _connection;
    public SQLite.SQLiteConnectionEx Connection { private get => _connection; set => this._connection = value; }


    MapItem _mapInfo;
    public MapItem MapInfo { get => this._mapInfo; private set => this._mapInfo = value; }
    Dictionary<int, Size> _pages;

    public void Initialize()
    {
      MapItem mitem = default;

      // Only the first matching calibration file in the database's own directory is read; when
      // none exists mitem keeps its default value.
      string s = Directory.GetFiles(Path.GetDirectoryName(Connection.DatabasePath), "*.otrk2.xml", SearchOption.TopDirectoryOnly).FirstOrDefault();

      if (s != null)
      {
        OruxTracker tk = HelperX.DeserialiseXmlString<OruxTracker>(File.ReadAllText(s), out Exception ex);
        if (tk != null)
        {
          var maps = tk.MapCalibration;
          // The last calibration entry in the file supplies the name, bounds and pixel size.
          var cm = maps.OruxTracker.LastOrDefault().MapCalibration;

          var layerLevel = ((OruxTrackerMapCalibrationOruxTrackerMapCalibration)cm).layerLevel;
          mitem = new MapItem()
          {
            Name = ((OruxTrackerMapCalibrationOruxTrackerMapCalibration)cm).MapName,
            Layer = 10,
            MinZoomLevel = layerLevel,
            MaxZoomLevel = layerLevel,
            AreaEast = (double)((OruxTrackerMapCalibrationOruxTrackerMapCalibration)cm).MapBounds.maxLon,
            AreaWest = (double)((OruxTrackerMapCalibrationOruxTrackerMapCalibration)cm).MapBounds.minLon,
            AreaNorth = (double)((OruxTrackerMapCalibrationOruxTrackerMapCalibration)cm).MapBounds.maxLat,
            AreaSouth = (double)((OruxTrackerMapCalibrationOruxTrackerMapCalibration)cm).MapBounds.minLat
          };
          var width = (int)((OruxTrackerMapCalibrationOruxTrackerMapCalibration)cm).MapDimensions.width;
          var height = ((OruxTrackerMapCalibrationOruxTrackerMapCalibration)cm).MapDimensions.height;
          // The calibration is fixed to WGS 84 geographic coordinates and is built by
          // CalibrationInfo.Create4 from the map area and the pixel width and height.
          var calibs = new CalibrationInfo()
          {
            CalMode = CalMode.CalibratedLatLon,
            ProjParams = "GEOGCS [\"WGS 84\",DATUM[\"WGS_1984\",SPHEROID[\"WGS 84\",6378137,298.257223563,AUTHORITY[\"EPSG\",7030]],AUTHORITY[\"EPSG\",6326]],PRIMEM[\"Greenwich\",0],UNIT[\"Degree\",0.0174532925199433]]",
            CalibrationPoints = CalibrationInfo.Create4(mitem.Area(0), width, height),
            CalPointsAreLatLon = true,
            PixelHeight = height,
            PixelWidth = width
          };
          mitem.Calibration = calibs;
        }

      }

      // Without a calibration there is no map: MapInfo stays null.
      if (mitem == null)
        return;

      var selectStatement = $"select distinct Z,X,Y from tiles order by Z";

      // The tiles are sorted by zoom, so the first and last rows give the smallest and largest Z.
      List<OruxmapsTile> tiles = Connection.QueryVec<OruxmapsTile>(selectStatement).OrderBy(t => t.z).ToList();
      mitem.MinZoomLevel = tiles.First().z;
      // The minimum zoom is raised to at least 2: a table whose lowest Z is 0 still yields
      // MinZoomLevel 2.
      if (mitem.MinZoomLevel < 2)
      {
      mitem.MinZoomLevel = 2;
      }
      mitem.MaxZoomLevel = tiles.Last().z;

      MapInfo = mitem;
    }

    public bool TryLoadTables(List<TableItem> _tableinfo)
    {
      // The schema is accepted only if it has exactly these two tables, in this order.
      return _tableinfo.Count == 2 && _tableinfo[0].name == "tiles" && _tableinfo[1].name == "android_metadata";
    }

    public override void Init(IMarkEx db, IMapControlQvx1 ctrl, ReportProgressDelegate progress)
    {
      base.Init(db, ctrl, progress);
 
      var map = (MapItem)db.Mark;

      MaxLevel = map.MaxZoomLevel;
      // MinLevel comes from the larger side of Boundingbox, and MaxLevel from the zoom range found
      // by Initialize.
      int levels = TileLevel.GetTileLevel(Math.Max(Boundingbox.Width, Boundingbox.Height));
      MinLevel = levels;
      BitmapSizePixel = new Rectangle(0, 0, map.Calibration.PixelWidth, map.Calibration.PixelHeight);
      this.BuildPageSizes();
    }

    public override async Task<bool> RenderAreaAsync(LocationArea tile, IGraphicsRendererImg32 graphics, IMapLayer mainlayer, CancellationToken cancellationtoken)
    {
      var result = await base.RenderAreaAsync(tile, graphics, mainlayer, cancellationtoken);
      if (!result)
        return false;

      try
      {
        // A level with no entry in _pages throws here; the catch below turns that into a false
        // result.
        Size page = _pages[tile.Level];

        float extract = 1.0f;

        // extract is 1/2^(MaxLevel - tile.Level) and converts full-resolution pixels to this
        // level's pixels. For example, MaxLevel 16 and level 14 give 0.25.
        int level = MaxLevel;
        while (level > tile.Level)
        {
          extract /= 2;
          level--;
        }

        // Tiles are 512 pixels square, so width and height count the tiles on this level's page,
        // a partial last column or row included.
        int _size = 512;
        // For example, a page 1300 pixels wide gives (1300 + 511) / 512 = 3 columns.
        int width = (page.Width + _size - 1) / _size;
        int height = (page.Height + _size - 1) / _size;
        Rectangle xyRectangle = default;
        // _sourceRect is in full-resolution pixels, so scaling by extract and dividing by the tile
        // size gives a tile index. For example, Left 4096 at extract 0.25 gives 1024 / 512 =
        // column 2. The edges are clamped to the tile grid.
        xyRectangle.Left = (int)(_sourceRect.Left * extract / _size);
        if (xyRectangle.Left < 0)
          xyRectangle.Left = 0;
        xyRectangle.Top = (int)(_sourceRect.Top * extract / _size);
        if (xyRectangle.Top < 0)
          xyRectangle.Top = 0;
        xyRectangle.Right = (int)((_sourceRect.Left + _sourceRect.Width) * extract / _size);
        if (xyRectangle.Right >= width)
          xyRectangle.Right = width - 1;
        xyRectangle.Bottom = (int)((_sourceRect.Top + _sourceRect.Height) * extract / _size);
        if (xyRectangle.Bottom >= height)
          xyRectangle.Bottom = height - 1;

        PixelImage image;
        // When reprojecting, the tiles go into a separate image that DrawTileWithTransparency
        // composes into graphics afterwards; otherwise they are drawn straight onto the target
        // image.
        if (_needReproject)
          image = new PixelImage(graphics.Width, graphics.Height);
        else
          image = (PixelImage)graphics.Image;

        for (int x = xyRectangle.Left; x <= xyRectangle.Right; x++)
        {
          for (int y = xyRectangle.Top; y <= xyRectangle.Bottom; y++)
          {
            // Cancellation is checked before each tile, and a cancelled render returns false.
            if (cancellationtoken.IsCancellationRequested)
              return false;

            PixelImage size = LoadTile(x, y, tile.Level);
            if (size != null)
            {
              // This maps the tile index back to full-resolution pixels: column 2 at extract 0.25
              // gives 2 * 512 / 0.25 = 4096. Its offset within _sourceRect, as a fraction of the
              // width, is then scaled to graphics.Width.
              float extractX = x * _size / extract;
              float extractY = y * _size / extract;
              float targetX = (float)((extractX - _sourceRect.Left) / _sourceRect.Width * graphics.Width);
              float targetY = (float)((extractY - _sourceRect.Top) / _sourceRect.Height * graphics.Height);

              // The far edge lies one tile (512 / extract full-resolution pixels) further, so
              // neighbouring tiles share edges in the target.
              float extractX1 = extractX + _size / extract;
              float extractY1 = extractY + _size / extract;
              float targetX1 = (float)((extractX1 - _sourceRect.Left) / _sourceRect.Width * graphics.Width);
              float targetY1 = (float)((extractY1 - _sourceRect.Top) / _sourceRect.Height * graphics.Height);

              RectangleF target = new RectangleF(new PointF(targetX, targetY),
                                                 new PointF(targetX1, targetY1));
              image.DrawScaled(size, target);
            }
          }
        }

        if (_needReproject)
        {
          DrawTileWithTransparency(tile, graphics, (RectangleF)_sourceRect, image);
        }
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }


    /// <summary>
    /// Each level below MaxLevel halves the previous size with integer division, down to MinLevel.
    /// For example, 4000x3000 at level 16 becomes 2000x1500 at level 15. If MinLevel is above
    /// MaxLevel, only MaxLevel gets an entry.
    /// </summary>
    void BuildPageSizes()
    {
      Size size;
      var r = BitmapSizePixel;
      size = r.Size;
      _pages = new Dictionary<int, Size>();
      _pages.Add(MaxLevel, size);
      for (int i = MaxLevel - 1; i >= MinLevel; i--)
      {
        size = new Size(size.Width / 2, size.Height / 2);
        _pages.Add(i, size);
      }
    }

    /// <summary>
    /// The tile is looked up by its X, Y and Z. The first matching row's image bytes become a
    /// PixelImage; without a row, a bitmap from EmptyBitmap.CreateLabeledBitmap for those
    /// coordinates is returned instead.
    /// </summary>
    PixelImage LoadTile(int x, int y, int zoom)
    {
      string selectStatement = string.Format("select * from tiles where X = {0} and Y={1} and Z={2}", x, y, zoom);
      OruxmapsTile tile = Connection.QueryVec<OruxmapsTile>(selectStatement).FirstOrDefault();
      if (tile != null)
      {
        return new PixelImage(tile.image, System.Drawing.Rectangle.Empty);
      }

      return EmptyBitmap.CreateLabeledBitmap(x, y, zoom);
    }
  }
}
