using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using BelviVo.Packages;
using LanraVia.Db;
using LanraVia.Exif;
using QvFit;
using Xunit;

namespace BelviVo.Tests
{
    /// <summary>
    /// The readers the import hands photos and FIT activities to, on files the test makes.
    /// </summary>
    public class ImportTests : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "belvivo-import-" + Guid.NewGuid().ToString("N"));

        public ImportTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        static void U16(List<byte> b, int v) { b.Add((byte)v); b.Add((byte)(v >> 8)); }
        static void U32(List<byte> b, long v) { for (int i = 0; i < 4; i++) b.Add((byte)(v >> (8 * i))); }

        /// <summary>A JPEG that holds only an EXIF block with the GPS position given in degrees, minutes and seconds.</summary>
        string Photo(string name, int[] lat, int[] lon)
        {
            var tiff = new List<byte> { (byte)'I', (byte)'I', 42, 0 };
            U32(tiff, 8);
            // IFD0: the GPS block's place
            U16(tiff, 1); U16(tiff, 0x8825); U16(tiff, 4); U32(tiff, 1); U32(tiff, 26); U32(tiff, 0);
            // GPS block: references N and E, latitude and longitude as three rationals each
            U16(tiff, 4);
            U16(tiff, 1); U16(tiff, 2); U32(tiff, 2); tiff.AddRange(new byte[] { (byte)'N', 0, 0, 0 });
            U16(tiff, 2); U16(tiff, 5); U32(tiff, 3); U32(tiff, 80);
            U16(tiff, 3); U16(tiff, 2); U32(tiff, 2); tiff.AddRange(new byte[] { (byte)'E', 0, 0, 0 });
            U16(tiff, 4); U16(tiff, 5); U32(tiff, 3); U32(tiff, 104);
            U32(tiff, 0);
            foreach (var v in lat.Concat(lon)) { U32(tiff, v); U32(tiff, 1); }
            var exif = new List<byte> { (byte)'E', (byte)'x', (byte)'i', (byte)'f', 0, 0 };
            exif.AddRange(tiff);
            var jpeg = new List<byte> { 0xFF, 0xD8, 0xFF, 0xE1, (byte)((exif.Count + 2) >> 8), (byte)(exif.Count + 2) };
            jpeg.AddRange(exif);
            jpeg.AddRange(new byte[] { 0xFF, 0xD9 });
            var file = Path.Combine(_dir, name);
            File.WriteAllBytes(file, jpeg.ToArray());
            return file;
        }

        [Fact]
        public void APhotoWithItsPositionBecomesAWaypointThere()
        {
            Assert.True(new ExifFile(Photo("summit.jpg", new[] { 47, 25, 12 }, new[] { 10, 58, 48 })).TryCreateWp(out WaypointEx wp));
            var waypoint = (Waypoint)wp.Mark;
            Assert.Equal("summit", waypoint.Name);
            Assert.Equal(47.42, waypoint.Lat, 6);
            Assert.Equal(10.98, waypoint.Lon, 6);

            // a photo at 0/0 carries no position
            Assert.False(new ExifFile(Photo("nowhere.jpg", new[] { 0, 0, 0 }, new[] { 0, 0, 0 })).TryCreateWp(out wp));
            Assert.Null(wp);
        }

        [Fact]
        public async Task AFitActivityBecomesATrackOfItsRecords()
        {
            // a definition of record messages (time, latitude, longitude, altitude), then two records
            var data = new List<byte> { 0x40, 0, 0 };
            U16(data, 20);
            data.AddRange(new byte[] { 4, 253, 4, 0x86, 0, 4, 0x85, 1, 4, 0x85, 2, 2, 0x84 });
            foreach (var (time, lat, lon, alt) in new[] { (1000000000L, 47.5, 11.25, 600.0), (1000000010L, 47.501, 11.251, 610.0) })
            {
                data.Add(0);
                U32(data, time);
                U32(data, (long)Math.Round(lat / 180.0 * 2147483648.0));
                U32(data, (long)Math.Round(lon / 180.0 * 2147483648.0));
                U16(data, (int)((alt + 500) * 5));
            }
            var file = new List<byte> { 14, 0x10, 0, 0 };
            U32(file, data.Count);
            file.AddRange(new byte[] { (byte)'.', (byte)'F', (byte)'I', (byte)'T', 0, 0 });
            file.AddRange(data);
            file.AddRange(new byte[] { 0, 0 });
            var path = Path.Combine(_dir, "ride.fit");
            File.WriteAllBytes(path, file.ToArray());

            var fit = new FitManager();
            await fit.ReadFit(path);

            var track = Assert.IsType<TrackEx>(fit.Marks.Single());
            Assert.Equal("ride", track.Mark.Name);
            var points = track.Track.Single().Cast<Trackpoint>().ToList();
            Assert.Equal(2, points.Count);
            Assert.Equal(47.5, points[0].Lat, 6);
            Assert.Equal(11.251, points[1].Lon, 6);
            Assert.Equal(610.0, points[1].Alt, 6);
            Assert.Equal(new DateTime(1989, 12, 31, 0, 0, 0, DateTimeKind.Utc).AddSeconds(1000000010), points[1].Datetime);

            File.WriteAllBytes(path, new byte[] { 12, 0x10, 0, 0, 0, 0, 0, 0, (byte)'.', (byte)'G', (byte)'P', (byte)'X' });
            await Assert.ThrowsAsync<Exception>(() => new FitManager().ReadFit(path));
        }

        [Fact]
        public async Task AMapPackageWithItsInfoFileAtTheRootImports()
        {
            // no module catalogue on this machine
            Imaging.ModuleSyncService.Load(_dir);
            var zip = Path.Combine(_dir, "0123_alps.zip");
            using (var archive = ZipFile.Open(zip, ZipArchiveMode.Create))
            {
                foreach (var name in new[] { "Info_" + LanraVia.Localization.AppResources.ResourceLanguage + ".txt", "readme.txt" })
                    using (var writer = new StreamWriter(archive.CreateEntry(name).Open()))
                        writer.Write("alps");
            }

            Assert.True(await QvMapSetup.ImportFromPath(zip));
            Assert.True(await QvMapSetup.Import(Path.Combine(_dir, "maps"), (file, name) => Task.FromResult(true), (text, status, percent) => true));
        }
    }
}
