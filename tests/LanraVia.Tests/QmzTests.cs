using System.IO;
using System.Threading;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Tiles;
using Xunit;

namespace LanraVia.Tests
{
    public class QmzTests
    {
        static byte[] WritePackage(string key, byte[] tile)
        {
            var map = new MapItem { Name = "Alps", MinZoomLevel = 1, MaxZoomLevel = 3, Params = TileSimpleCrypter.CheckSum(key), Flags = 1 };   // as the QMZ export marks a keyed package
            var ms = new MemoryStream();
            using (var writer = new QmzManager(ms, key, map, null))
            {
                writer.AddTile((byte[])tile.Clone(), new WebTile(2, 1, 3));
            }
            return ms.ToArray();
        }

        [Fact]
        public async Task TilePackageIsReadBackWithItsKey()
        {
            var tile = new byte[] { 0x89, 0x50, 0x4e, 0x47, 1, 2, 3 };
            var bytes = WritePackage("serial-42", tile);

            using (var reader = new QmzManager(new MemoryStream(bytes), (MapItem)null, "serial-42", null))
            {
                Assert.Equal("Alps", reader.MapInfo.Name);
                Assert.Equal(tile, await reader.GetTile(1, 3, 2, CancellationToken.None));
                Assert.Null(await reader.GetTile(0, 0, 2, CancellationToken.None));   // no such tile
                Assert.Null(await reader.GetTile(1, 3, 5, CancellationToken.None));   // beyond the zoom range
            }
            Assert.Throws<QmzKeyNoMatchException>(() => new QmzManager(new MemoryStream(bytes), (MapItem)null, "other", null));
        }
    }
}
