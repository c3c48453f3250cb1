using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using LanraVia;
using LanraVia.Db;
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
    }
}
