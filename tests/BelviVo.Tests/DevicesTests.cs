using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Gps;
using ZensaLix.Usb;
using Xunit;

namespace BelviVo.Tests
{
    /// <summary>
    /// A GPS receiver's sentences read from its stream, and a photo's metadata read from a JPEG the
    /// test makes.
    /// </summary>
    public class DevicesTests : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "belvivo-devices-" + Guid.NewGuid().ToString("N"));

        public DevicesTests()
        {
            Directory.CreateDirectory(_dir);
            if (QvxApp.Settings == null)
                QvxApp.Settings = new BelviVo.Settings.Settings();
        }

        public void Dispose()
        {
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        sealed class SerialPortDevice : IDevice
        {
            public object Source => "COM99,4800";
            public string Name => "GPS mouse";
            public DeviceType Devicetype => DeviceType.Com;
        }

        static string Sentence(string body) => "$" + body + "*" + body.Aggregate(0, (sum, c) => sum ^ c).ToString("X2");

        [Fact]
        public void SentencesFromTheReceiverBecomePositions()
        {
            var receiver = new NMEAReceiver(new SerialPortDevice());
            var raw = new List<string>();
            var positions = new List<Coordinate>();
            receiver.OnRawData += raw.Add;
            receiver.OnGpsLocationChanged += positions.Add;
            // The port is not there: the receiver's own reading loop ends with that error.
            receiver.GpsOnlineActive = true;

            string[] lines =
            {
                Sentence("GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,"),
                Sentence("GPRMC,123519,A,4807.038,N,01131.000,E,022.4,084.4,230394,003.1,W"),
                Sentence("GPRMC,123520,V,4807.038,N,01131.000,E,,,230394,,"),
                Sentence("GPRMC,123522,A,3352.128,S,15112.558,W,000.0,000.0,230394,,")
            };
            receiver.ReadNmea(new StringReader(string.Join("\r\n", lines)));

            Assert.Equal(lines, raw);
            // A sentence without fix (V) gives no position; GGA's altitude and fix go with the next RMC.
            Assert.Equal(2, positions.Count);
            Assert.Equal(48.1173, positions[0].Latitude, 4);
            Assert.Equal(11.5167, positions[0].Longitude, 4);
            Assert.Equal(545.4, positions[0].Altitude, 6);
            Assert.Equal(Fix.Fix3d, positions[0].More.Fix);
            Assert.Equal(22.4 * 1.852, positions[0].Speed, 6);
            Assert.Equal(84.4, positions[0].Course, 6);
            Assert.Equal(new DateTime(1994, 3, 23, 12, 35, 19, DateTimeKind.Utc), positions[0].Datetime.ToUniversalTime());
            Assert.Equal(-33.8688, positions[1].Latitude, 4);
            Assert.Equal(-151.2093, positions[1].Longitude, 4);
        }

        static void U16(List<byte> b, int v) { b.Add((byte)v); b.Add((byte)(v >> 8)); }
        static void U32(List<byte> b, long v) { for (int i = 0; i < 4; i++) b.Add((byte)(v >> (8 * i))); }
        static byte[] Ascii(string s) => Encoding.ASCII.GetBytes(s + "\0");
        static byte[] Short(int v) => new[] { (byte)v, (byte)(v >> 8) };
        static byte[] Rationals(params int[] values) => values.SelectMany(v => BitConverter.GetBytes(v).Concat(BitConverter.GetBytes(1))).ToArray();
        // The place of another block of the file (Exif and GPS pointers): its index among the blocks.
        static byte[] Block(int index) => new[] { (byte)index, (byte)0, (byte)0, (byte)0 };

        /// <summary>A JPEG holding only an EXIF segment of the given blocks (tag, type, count, value).</summary>
        string Jpeg(string name, params (int tag, int type, int count, byte[] value)[][] blocks)
        {
            var offsets = new int[blocks.Length];
            int at = 8;
            for (int i = 0; i < blocks.Length; i++)
            {
                offsets[i] = at;
                at += 6 + 12 * blocks[i].Length + blocks[i].Sum(e => e.value.Length > 4 ? e.value.Length : 0);
            }
            var tiff = new List<byte> { (byte)'I', (byte)'I', 42, 0 };
            U32(tiff, 8);
            for (int i = 0; i < blocks.Length; i++)
            {
                var data = new List<byte>();
                int dataAt = offsets[i] + 6 + 12 * blocks[i].Length;
                U16(tiff, blocks[i].Length);
                foreach (var (tag, type, count, value) in blocks[i])
                {
                    U16(tiff, tag); U16(tiff, type); U32(tiff, count);
                    if (tag == 0x8769 || tag == 0x8825)
                        U32(tiff, offsets[value[0]]);
                    else if (value.Length > 4)
                    {
                        U32(tiff, dataAt + data.Count);
                        data.AddRange(value);
                    }
                    else
                        tiff.AddRange(value.Concat(new byte[4 - value.Length]));
                }
                U32(tiff, 0);
                tiff.AddRange(data);
            }
            var exif = Encoding.ASCII.GetBytes("Exif\0\0").Concat(tiff).ToList();
            var jpeg = new List<byte> { 0xFF, 0xD8, 0xFF, 0xE1, (byte)((exif.Count + 2) >> 8), (byte)(exif.Count + 2) };
            jpeg.AddRange(exif);
            jpeg.AddRange(new byte[] { 0xFF, 0xD9 });
            var file = Path.Combine(_dir, name);
            File.WriteAllBytes(file, jpeg.ToArray());
            return file;
        }

        [Fact]
        public void APhotosTimePositionAndTurnAreReadFromItsExif()
        {
            string file = Jpeg("summit.jpg",
                new[] { (0x0112, 3, 1, Short(6)), (0x0132, 2, 20, Ascii("2024:06:01 14:30:00")), (0x8769, 4, 1, Block(1)), (0x8825, 4, 1, Block(2)) },
                new[] { (0x9003, 2, 20, Ascii("2024:06:01 14:00:00")), (0x9011, 2, 7, Ascii("+02:00")) },
                new[] { (1, 2, 2, Ascii("S")), (2, 5, 3, Rationals(47, 25, 12)), (3, 2, 2, Ascii("W")), (4, 5, 3, Rationals(10, 58, 48)), (6, 5, 1, Rationals(545)) });
            var photo = new Photo();

            MeltaLia.MediaDataExtractor.Tools.ExifInfos(file, photo);

            // The capture time less its zone; the position with its hemispheres; orientation 6 is a turn of 270 degrees.
            Assert.Equal(new DateTime(2024, 6, 1, 12, 0, 0), photo.Datetime);
            Assert.Equal(-47.42, photo.Lat, 6);
            Assert.Equal(-10.98, photo.Lon, 6);
            Assert.Equal(545.0, photo.Alt, 6);
            Assert.Equal(270, photo.PhotoDataEx.Rotation);
            Assert.Equal(new FileInfo(file).Length, photo.SizeBytes);
            Assert.StartsWith(file, photo.Exif);

            // Without its original time: the time the file was written, with the zone of the settings.
            QvxApp.Settings.PhotoSettings.DefaultTimeZoneHours = 1;
            file = Jpeg("street.jpg", new[] { (0x0132, 2, 20, Ascii("2024:06:01 14:30:00")) });
            MeltaLia.MediaDataExtractor.Tools.ExifInfos(file, photo = new Photo());
            Assert.Equal(new DateTime(2024, 6, 1, 13, 30, 0), photo.Datetime);
            Assert.Equal(0, photo.PhotoDataEx.Rotation);
        }
    }
}
