using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using BitMiracle.LibTiff.Classic;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps.Projection;
using LanraVia.Tiles;
using SQLite;
using SylaNor.Maps.Dems;
using SylaNor.Maps.Source;
using Xunit;

namespace BelviVo.Tests
{
    /// <summary>
    /// The map engine's jobs that run without a window, on data the tests make.
    /// </summary>
    public class SylaNorTests
    {
        static string TempDir()
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void TilesAreReadFromALocalTileFolder()
        {
            var dir = TempDir();
            Directory.CreateDirectory(Path.Combine(dir, "12", "2200"));
            var tile = new byte[] { 137, 80, 78, 71, 1, 2, 3 };
            File.WriteAllBytes(Path.Combine(dir, "12", "2200", "1343.png"), tile);
            var map = new MapItem { Url = Path.Combine(dir, "{0}", "{1}", "{2}.png") };

            using (var source = new LocalWebTileManager(map))
            {
                Assert.Equal(tile, source.GetTile(2200, 1343, 12, CancellationToken.None).Result);
                // a tile the folder does not hold reads as none
                Assert.Null(source.GetTile(2201, 1343, 12, CancellationToken.None).Result);
                Assert.Same(map, source.MapInfo);
            }
            Directory.Delete(dir, true);
        }

        [Fact]
        public void OnlineTilesComeFromTheirServerUnlessTheCacheHoldsThem()
        {
            // a tile server on this machine that answers every request with one tile
            var tile = new byte[] { 137, 80, 78, 71, 9 };
            var requests = new List<string>();
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = await listener.GetContextAsync(); } catch (Exception) { return; }
                    lock (requests) requests.Add(ctx.Request.Url.PathAndQuery);
                    await ctx.Response.OutputStream.WriteAsync(tile, 0, tile.Length);
                    ctx.Response.Close();
                }
            });
            HelperWeb.Server = new Uri($"http://127.0.0.1:{port}/");
            try
            {
                var map = new MapItem { Url = "http://{0}.tiles.example/{3}/{1}/{2}.png?key={apikey}", Params = "apikey=K1" };
                var dir = TempDir();
                var mapCache = Path.Combine(dir, "map.qvmdb");
                using (var online = new WebTileManager(map, new ViewModel(new SQLiteConnectionEx(mapCache, false), mapCache, "map", EnumsConsts.eDatatypes.MapTile), null, false))
                {
                    Assert.Equal(tile, online.GetTile(2200, 1343, 12, CancellationToken.None).Result);
                    Assert.Equal("/12/2200/1343.png?key=K1", requests.Single());
                    // the map's tile cache keeps the tile: read again without asking the server
                    Assert.Equal(tile, online.GetTile(2200, 1343, 12, CancellationToken.None).Result);
                }

                // a tile cache database answers without asking the server
                var cachePath = Path.Combine(dir, "cache.qvmdb");
                var cached = new byte[] { 1, 2, 3 };
                using (var db = new SQLiteConnection(cachePath))
                {
                    db.CreateTable<MapTile>();
                    db.Insert(new MapTile { Z = 12, X = 2200, Y = 1343, Tile = cached });
                }
                using (var cache = new SQLiteConnectionEx(cachePath, true))
                using (var fromCache = new WebTileManager(cache))
                {
                    Assert.Equal(cached, fromCache.GetTile(2200, 1343, 12, CancellationToken.None).Result);
                    Assert.Null(fromCache.GetTile(2201, 1343, 12, CancellationToken.None).Result);
                }
                Assert.Single(requests);
            }
            finally
            {
                HelperWeb.Server = null;
                listener.Stop();
            }
        }

        // A map of 1000 x 800 pixels from 50N 10E (top left) to 49N 11E, in plain degrees.
        static CalibrationInfo Calibration(params (double lat, double lon, double x, double y)[] points)
        {
            var calibration = new CalibrationInfo { CalPointsAreLatLon = true };
            foreach (var p in points)
                calibration.CalibrationPoints.Add(CalibrationInfo.CalibrationPoint.Create(p.lat, p.lon, p.x, p.y));
            return calibration;
        }

        static void AssertRoundTrip(CalibrationPointInterpolation interpolation, IMapProjection projection)
        {
            // as a raster map source does it: lat/lon to projected coordinates to map pixels, and back
            projection.LatLon2XY(49.5, 10.25, out double x, out double y);
            interpolation.ProjectionXY2MappixelXY(y, x, out double px, out double py);
            Assert.Equal(250, px, 6);
            Assert.Equal(400, py, 6);
            interpolation.MappixelXY2ProjectionXY(1000, 0, out double n, out double e);
            Coordinate corner = projection.XY2LatLon(e, n);
            Assert.Equal(50, corner.Latitude, 6);
            Assert.Equal(11, corner.Longitude, 6);
        }

        [Fact]
        public void MapPixelsFollowTheCalibrationPoints()
        {
            var projection = new SimpleLatLon();
            // four corners: the fitted affine transform
            AssertRoundTrip(new CalibrationPointInterpolation(Calibration((50, 10, 0, 0), (50, 11, 1000, 0), (49, 10, 0, 800), (49, 11, 1000, 800)), projection, "map"), projection);
            // two opposite corners: scale and shift along each axis
            AssertRoundTrip(new CalibrationPointInterpolation(Calibration((50, 10, 0, 0), (49, 11, 1000, 800)), projection, "map"), projection);
            // no calibration: pixels are the projected coordinates
            var empty = CalibrationPointInterpolation.CreateEmpty("map");
            empty.ProjectionXY2MappixelXY(3, 4, out double ex, out double ey);
            Assert.Equal((3.0, 4.0), (ex, ey));
            // points in metres (northing, easting) are taken as they are, not as degrees
            var metres = Calibration((5500000, 600000, 0, 0), (5400000, 700000, 1000, 800));
            metres.CalPointsAreLatLon = false;
            new CalibrationPointInterpolation(metres, projection, "map").ProjectionXY2MappixelXY(5450000, 625000, out double mx, out double my);
            Assert.Equal((250.0, 400.0), (Math.Round(mx, 6), Math.Round(my, 6)));

            // a tiled GeoTIFF of 1000 x 800 pixels, calibrated as its tags give it (mode Auto): a
            // pixel 600 rows up from its bottom edge lies at 49.75N
            var dir = TempDir();
            var tif = Path.Combine(dir, "map.tif");
            using (var t = Tiff.Open(tif, "w"))
            {
                t.SetField(TiffTag.IMAGEWIDTH, 1000); t.SetField(TiffTag.IMAGELENGTH, 800);
                t.SetField(TiffTag.TILEWIDTH, 256); t.SetField(TiffTag.TILELENGTH, 256);
                t.SetField(TiffTag.BITSPERSAMPLE, 8); t.SetField(TiffTag.SAMPLESPERPIXEL, 1);
                for (int i = 0; i < t.NumberOfTiles(); i++) t.WriteEncodedTile(i, new byte[256 * 256], 256 * 256);
            }
            var geotiff = new MapItem { Url = tif, Name = "map", AreaNorth = 50, AreaWest = 10, AreaSouth = 49, AreaEast = 11 };
            geotiff.Calibration = new CalibrationInfo { CalMode = CalMode.Auto, ProjParams = "+proj=longlat +datum=WGS84", CalPointsAreLatLon = true,
                CalibrationPoints = CalibrationInfo.Create4(new LocationArea(50, 10, 49, 11), 1000, 800) };
            using (var reader = new TiffMapReader(tif))
            {
                reader.Init(new MapEx(geotiff, null), System.Reflection.DispatchProxy.Create<SylaNor.Maps.IMapControlQvx1, SylaNorWorldTests.NoLayer>(), null);
                Assert.Equal(49.75, reader.ProjectCoordinate(new Coordinate(600, 250)).Latitude, 6);
            }

            // a calibration file of nine points, a 3 x 3 grid in degrees (mode geogrid): each row
            // keeps its own latitude, so the map reaches down to 49N
            var lines = new List<string> { "Datum=18=WGS 84", "Mode=18=geogrid" };
            for (int i = 0; i < 9; i++)
                lines.AddRange(new[] { $"Point{i + 1}.bin=14={i % 3 * 500}", $"Point{i + 1}.y=14={i / 3 * 400}", $"Point{i + 1}.lat=14={50 - i / 3 * 0.5}", $"Point{i + 1}.lon=14={10 + i % 3 * 0.5}" });
            File.WriteAllLines(Path.Combine(dir, "map.jpg.bil"), lines);
            Assert.Equal(49, SylaNor.Maps.Source.Cal.CalConverter.OpenMap(Path.Combine(dir, "map.jpg")).AreaSouth, 6);
            Directory.Delete(dir, true);
        }

        // A Global Mapper grid of 4 x 2 samples, 0.1 degree each, north-west sample at 50N 10E,
        // in two tiles of 2 x 2 (the west tile constant, the east tile delta packed).
        static string WriteGmg(string dir)
        {
            var path = Path.Combine(dir, "alps.gmg");
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write(91); w.Write(195934928u);
            w.Write(10.0); w.Write(50.0); w.Write(0.1); w.Write(0.1);
            w.Write(4); w.Write(2);
            w.Write((byte)1); w.Write((byte)1); w.Write((sbyte)0);
            w.Write(0); w.Write(300);
            w.Write(0u); w.Write(0u);
            w.Write(91u); w.Write(13u); w.Write(13u);
            w.Write(104u); w.Write(2u); w.Write(108u);
            w.Write((byte)1); w.Write(0u); w.Write(2u); w.Write(1u);
            var constant = new List<byte> { 0 };
            constant.AddRange(BitConverter.GetBytes(100));
            var packed = new List<byte> { 14 };
            packed.AddRange(BitConverter.GetBytes(200));
            packed.AddRange(new byte[] { 160, 14, 5, 0, 0, 0, 0, 0 });
            w.Write((ushort)(constant.Count - 1)); w.Write((ushort)(packed.Count - 1));
            w.Write(constant.ToArray()); w.Write(packed.ToArray());
            File.WriteAllBytes(path, ms.ToArray());
            return path;
        }

        [Fact]
        public void ElevationModelIsReadIntoAMap()
        {
            var dir = TempDir();
            var path = WriteGmg(dir);
            var reports = new List<eReportStatus>();
            ReportProgressDelegate progress = (text, status, percent) => { reports.Add(status); return true; };

            MapItem map = DemManager.ReadMapItem(path, progress);

            Assert.Equal("alps", map.Name);
            Assert.Equal(path, map.Url);
            // the map covers the cells around the samples: half a cell beyond the outer ones
            Assert.Equal(9.95, map.AreaWest, 6);
            Assert.Equal(50.05, map.AreaNorth, 6);
            Assert.Equal(10.35, map.AreaEast, 6);
            Assert.Equal(49.85, map.AreaSouth, 6);
            Assert.Equal(new[] { eReportStatus.Start, eReportStatus.Succeeded }, reports);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void TheLocationMarkIsKnownByItsFlags()
        {
            Assert.True(SylaNor.Maps.StandardMaps.IsLocationMarkInMap(SylaNor.Maps.StandardMaps.LocationMarkInMap.Mark));
            // a map's calibration point is no location mark
            Assert.False(SylaNor.Maps.StandardMaps.IsLocationMarkInMap(CalibrationInfo.CalibrationPoint.Create(47, 11, 0, 0).CreateCalWaypoint(0)));
        }

        [Fact]
        public void CovidValueOfADayIsTheCountOfTheShownMode()
        {
            // a day of 200 cases, 50 healed and 10 deaths, 25 % more cases than the day before
            var day = new Tuple<DateTime, int, int, int, double, double, double>(new DateTime(2020, 4, 1), 200, 50, 10, 25, 0, 0);

            // the layer starts in the cases mode
            Assert.Equal(200, SylaNor.Maps.Source.Covid19.GlobalCasesLayer.GetModeValue(day));
        }
    }
}
