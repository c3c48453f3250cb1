/*
 * Reads elevation values from a Global Mapper grid file and exposes the file as a map tile
 * overlay. The constructor opens and loads the grid, then casts its dataset header to MapsInfo,
 * which supplies the bounding box, raster size and cell scale. All altitude lookups, whether
 * single points, arrays or grids, end in one per-point read from the loaded grid. On the overlay
 * side, Init must run first to store the mark and tile preparer; the class returns fixed metadata,
 * does not draw, and throws NotSupportedException for projection and tile listing.
 */
using LanraVia;
using LanraVia.Db;
using LanraVia.Maps.Projection;
using SylaNor.Maps.Dems.Gmg;
using SylaNor.Maps.Scene;
using SylaNor.Maps.World;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Eto.Drawing;
using SylaNor.Maps.Dems;
using id;
using LanraVia.Geo;

namespace SylaNor.Maps.Dems
{
    public class DemGMG : IDemReader, ITilesOverlay, IDisposable
    {
        /// <summary>
        /// Holds the loaded grid reader; Dispose sets it to null, so altitude lookups need an
        /// undisposed instance.
        /// </summary>
        GlobalMapperGridOverlay _gmg;
        /// <summary>
        /// Header of the loaded grid, read once in the constructor; bounds, Columns, Rows and cell
        /// sizes all come from it.
        /// </summary>
        MapsInfo _info;
        string _filename;

        public event EventHandler Disposed;

        public DemGMG(string filename)
        {
            try
            {
                if (!File.Exists(filename)) throw new FileNotFoundException(filename);

                var stream = File.OpenRead(filename);

                // lade die GMG-Karte
                _gmg = new GlobalMapperGridOverlay(stream);
                // When Load returns false, Dispose releases the reader before the exception leaves
                // the constructor, so no half-built instance is returned.
                if (!_gmg.Load())
                {
                    Dispose();
                    throw new Exception("Could not load file: " + filename);
                }

                _filename = filename;

                // A direct cast, so a dataset of any other type throws InvalidCastException here.
                _info = (MapsInfo)_gmg.DataSet;

                // und setzen die Grenzen
                Boundingbox = new LocationArea(_info.north, _info.west, _info.south, _info.east);

            }
            catch (Exception e)
            {
                throw;
            }
        }


        /// <summary>
        /// One random fraction y in [0,1) sets both coordinates, so each sample lies on the line
        /// from the south-west to the north-east corner; the altitudes read are discarded.
        /// </summary>
        void RCP(int count)
        {
            var rand = new Random();

            for (int i = 0; i < count; i++)
            {
                double y = rand.NextDouble();
                double lat = Boundingbox.South + y * Boundingbox.Height;

                double lon = Boundingbox.West + y * Boundingbox.Width;

                GetAltitude(lat, lon);
            }
        }

        /// <summary>
        /// Runs fixed probe reads only when the file name ends with one of the two suffixes; the
        /// results are discarded.
        /// </summary>
        void Test(string file)
        {
            if (file.EndsWith("eudem_dem_5GLL.TIF.GMGDEM"))
            {
                GetAltitude(40.26644, 0.26727); // Parc Naturel d'Orlu
                GetAltitude(51, 7);
                GetAltitude(48, 10);
                GetAltitude(46.01, 10.02);
            }
            else if (file.EndsWith("SRTM3.dem"))
            {
                GetAltitude(-21.125, 14.5);
            }
        }




        /// <summary>
        /// Hilfsmethode cleant Ressourcen auf
        /// </summary>
        public void Dispose()
        {
            if (_gmg != null)
            {
                _gmg.Dispose();
                _gmg = null;
            }

            // Raised on every call, including repeated ones, even though the reader is released
            // only once.
            if (Disposed != null)
            {
                Disposed(this, null);
            }
        }

        LocationArea _boundingbox;
        public LocationArea Boundingbox
        {
            get { return _boundingbox; }
            set { _boundingbox = value; }
        }


        /// <summary>
        /// Raster width in pixels from the grid header; Rows, ColumnWidth and RowHeight come from
        /// the same header.
        /// </summary>
        public int Columns => _info.iWidthPixels;

        public int Rows => _info.iHeightPixels;

        public double ColumnWidth => _info.fTmScaleX;

        public double RowHeight => _info.fTmScaleY;



        public int MinLevel => 6;
        public int MaxLevel => 18;


        /// <summary>
        /// Hilfsmethode misst Werte mit Hilfe des gmg
        /// </summary>
        /// <param name="lat">Lat.</param>
        /// <param name="lon">Lon.</param>
        public float GetAltitude(double lat, double lon)
        {
            float h = 0;
            // A nonzero status from the reader means no value for this point, reported as the
            // sentinel -999 instead of h.
            if ((int)_gmg.ReadValueAtLatLong(lat, lon, ref h) != 0) return -999;
            return h;
        }

        public void GetAltitude(float[] lats, float[] lons, ref float[] alts)
        {
            // Loops over lats only, so lons and alts must each be at least as long as lats.
            int cx = lats.Length;
            for (int i = 0; i < cx; i++)
                alts[i] = GetAltitude(lats[i], lons[i]);
        }

        /// <summary>
        /// Samples (axis+1)² points in row-major order, starting at the south-west corner with
        /// longitude varying fastest. For example, axis = 2 on a box 10 high and 20 wide gives dy =
        /// 5 and dx = 10, nine points, and the point at row i, column j lands at index i*3 + j.
        /// </summary>
        public float[] GetAltitudeGrid(LocationArea boundingbox, int axis)
        {
            var lats = new float[(axis + 1) * (axis + 1)];
            var lons = new float[(axis + 1) * (axis + 1)];
            var alts = new float[(axis + 1) * (axis + 1)];

            double dy = boundingbox.Height / axis;
            double dx = boundingbox.Width / axis;

            int k = 0;

            for (int i = 0; i <= axis; i++)
                for (int j = 0; j <= axis; j++)
                {
                    double lat = boundingbox.South + i * dy;
                    double lon = boundingbox.West + j * dx;

                    // Points outside this file's own bounds are queried at (0,0) instead, so the
                    // result holds whatever the grid returns there.
                    if (this.Boundingbox.IsPointIn(lat, lon, 0))
                    {
                        lats[k] = (float)lat;
                        lons[k] = (float)lon;
                    }
                    else
                    {
                        lats[k] = 0;
                        lons[k] = 0;
                    }

                    k++;
                }

            GetAltitude(lats, lons, ref alts);

            return alts;
        }
        /// <summary>
        /// Hilfsmethode initialisiert den Renderer.
        /// </summary>
        public void Init(IMarkEx markExImg, IMapControlQvx1 markExMap, ReportProgressDelegate reportProgress)
        {
            MarkEx = markExImg;

            // Layer anmelden
            MarkEx.Mark.Layer = 11000;

            // Tile-Preparer anlegen

            TilePreparer = new DemTilePreparer();
        }

        public string Copyright { get; internal set; }
        public List<string> ModuleIds { get; internal set; }
        public int DrawOrder { get; set; } = 0;
        public bool Visible { get; set; } = true;
        public IRenderObject RenderObjectScreen { get; set; }
        public IRenderObject RenderObjectWorld { get; set; }
        public IRenderObject RenderObjectWorld2 { get; set; }

        public TilePreparer TilePreparer { get; set; }

        public IMarkEx MarkEx { get; private set; }

        public bool Contains(IMarkEx mark)
        {
            return MarkEx.IsSame(mark);
        }

        /// <summary>
        /// Builds a new MapItem on each read; it reports zoom levels 1 to 19, which do not depend
        /// on MinLevel and MaxLevel.
        /// </summary>
        public MapItem MapInfo
        {
            get
            {
                var mi = new MapItem();

                mi.Url = _filename;
                mi.Name = Path.GetFileNameWithoutExtension(_filename);
                mi.AreaEast = Boundingbox.East;
                mi.AreaNorth = Boundingbox.North;
                mi.AreaSouth = Boundingbox.South;
                mi.AreaWest = Boundingbox.West;
                mi.MaxZoomLevel = 19;
                mi.MinZoomLevel = 1;

                return mi;
            }
        }

        /// <summary>
        /// Completes at once with false, meaning nothing was drawn.
        /// </summary>
        public async Task<bool> RenderAsync(LocationArea boundingBox, IGraphicsRendererImg32 renderer, ILogger logger, CancellationToken ct)
        {
            await Task.CompletedTask;
            return false;
        }


        /// <summary>
        /// This member and the ones below it, apart from RenderStatistic, throw when used, so
        /// callers must not use the overlay for projection, pixel mapping or tile lists.
        /// </summary>
        public string MetaInfo => throw new NotSupportedException();

        public IMapProjection ProjectionMap { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public Rectangle BitmapSizePixel { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public bool Dirty { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public string RenderStatistic => string.Empty;
        public Size OriginalTilePixelSize => throw new NotSupportedException();

        public void OnMarkChanged(IMarkEx mark, WhatsChanging whatsChanging)
        {
            throw new NotSupportedException();
        }

        public void LatLonToPixel(Coordinate latlon, out float xWpfPixel, out float yWpfPixel)
        {
            throw new NotSupportedException();
        }

        public Coordinate ProjectCoordinate(Coordinate p)
        {
            throw new NotSupportedException();
        }

        public List<LocationArea> GetTileAreas()
        {
            throw new NotSupportedException();
        }

        public List<LocationArea> GetTileAreas(LocationArea location)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Ignores the marks; the overlay keeps no mark list beyond the one set in Init.
        /// </summary>
        public async Task AddMarksAsync(object relevantMarksLock, List<IMarkEx> addedMarks)
        {
            await Task.CompletedTask;
        }

        public virtual void Refresh()
        {
        }

        public virtual void Reset()
        {
        }

        public void Update()
        {
        }

        /// <summary>
        /// Always reports that no update is needed right now.
        /// </summary>
        public void NeedsUpdate(out bool now)
        {
            now = false;
        }
    }
}
