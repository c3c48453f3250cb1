using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using LanraVia.Dems;
using LanraVia.Geo;
using LanraVia.Dems.Gmg;
using SylaNor.Maps.Dems.Gmg;
using Xunit;

namespace LanraVia.Tests
{
    public class DemTests
    {
        // A grid of 4 x 2 samples (0.1 degree each, north-west sample at 50N and the given west) in two tiles of 2 x 2:
        // the west tile constant, the east tile delta packed.
        static string WriteGmg(sbyte elevunits, double west = 10.0)
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".gmg");
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write(91); w.Write(195934928u);
            w.Write(west); w.Write(50.0); w.Write(0.1); w.Write(0.1);
            w.Write(4); w.Write(2);
            w.Write((byte)1); w.Write((byte)1); w.Write(elevunits);
            w.Write(0); w.Write(300);
            w.Write(0u); w.Write(0u);            // no projection text
            w.Write(91u); w.Write(13u); w.Write(13u);
            w.Write(104u); w.Write(2u); w.Write(108u);
            w.Write((byte)1); w.Write(0u); w.Write(2u); w.Write(1u);   // one layer, 2 x 1 tiles
            var constant = new List<byte> { 0 };
            constant.AddRange(BitConverter.GetBytes(100));
            var packed = new List<byte> { 14 };
            packed.AddRange(BitConverter.GetBytes(200));
            packed.AddRange(Bits((0, 4), (0, 1), (5, 4), (1, 1), (3, 4), (0, 1), (10, 4)));
            w.Write((ushort)(constant.Count - 1)); w.Write((ushort)(packed.Count - 1));
            w.Write(constant.ToArray()); w.Write(packed.ToArray());
            File.WriteAllBytes(path, ms.ToArray());
            return path;
        }

        static byte[] Bits(params (int value, int count)[] fields)
        {
            var bytes = new byte[8];
            int pos = 0;
            foreach (var (value, count) in fields)
                for (int i = 0; i < count; i++, pos++)
                    if (((value >> i) & 1) != 0) bytes[pos / 8] |= (byte)(1 << (pos % 8));
            return bytes;
        }

        static float Elevation(MultiGmgs gmgs, double lat, double lon, ElevationResult expected = ElevationResult.Ok)
        {
            float elev = -1;
            Assert.Equal(expected, gmgs.GetElevationMeter(lat, lon, ref elev));
            return elev;
        }

        [Fact]
        public void ElevationIsReadFromLocalGmgFile()
        {
            var path = WriteGmg(0);
            using (var gmgs = new MultiGmgs(new List<FileStream> { File.OpenRead(path) }))
            {
                Assert.Equal(100, Elevation(gmgs, 49.9, 10.1));
                Assert.Equal(200, Elevation(gmgs, 50.0, 10.2));
                Assert.Equal(205, Elevation(gmgs, 50.0, 10.3));
                // odd rows of a tile run from east to west
                Assert.Equal(202, Elevation(gmgs, 49.9, 10.3));
                Assert.Equal(212, Elevation(gmgs, 49.9, 10.2));
            }
            File.Delete(path);
        }
    
        [Fact]
        public void ElevationUnitsAndSearchAcrossGrids()
        {
            var meters = WriteGmg(0);
            var decimeters = WriteGmg(1, 20.0);
            var streams = new List<FileStream> { File.OpenRead(meters), File.OpenRead(decimeters) };
            using (var gmgs = new MultiGmgs(streams))
            {
                // the second grid answers where the first has no samples; its values are decimeters
                Assert.Equal(10, Elevation(gmgs, 49.9, 20.1));
                Assert.Equal(100, Elevation(gmgs, 49.9, 10.1));
                Assert.Equal(0, Elevation(gmgs, 49.9, 30.1, ElevationResult.OutOfBounds));
                Assert.Equal(0, Elevation(gmgs, 60.0, 10.1, ElevationResult.OutOfBounds));
            }
            streams.ForEach(s => s.Dispose());
            File.Delete(meters);
            File.Delete(decimeters);
        }

        [Fact]
        public async Task ActiveLocalDemGivesAltitudesAndGrids()
        {
            var path = WriteGmg(0);
            var dem = new LocalDem { LocalPath = path, Name = "grid" };
            DemTools.LocalDems = new List<LocalDem> { new LocalDem { LocalPath = "other.gmg" }, dem };
            DemTools.SetActive(dem);
            Assert.Same(dem, DemTools.ActiveDem);

            var c = new Coordinate(50.0, 10.3);
            Assert.True(await DemTools.GetElevation(c));
            Assert.Equal(205, c.Altitude);

            // 2 x 2 cells over the east tile, rows from the north: the cell centers are its samples
            var grid = DemTools.CalcElevations(new LocationArea(50.05, 10.15, 49.85, 10.35), 2, 2, dem.Reader);
            Assert.Equal(new float[] { 200, 205, 212, 202 }, grid);
            Assert.Throws<NotSupportedException>(() => DemTools.CreateDemReader("map.jpg"));

            dem.Reader.Dispose();
            DemTools.LocalDems = null;
            File.Delete(path);
        }
    }
}
