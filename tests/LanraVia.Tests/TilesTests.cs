using LanraVia.Tiles;
using Xunit;

namespace LanraVia.Tests
{
    public class TilesTests
    {
        [Fact]
        public void QuadKeyRoundTripsTileAndLevel()
        {
            Assert.Equal("213", BingTiles.TileXYToQuadKey(3, 5, 3));
            BingTiles.QuadKeyToTileXY("213", out int x, out int y, out int level);
            Assert.Equal((3, 5, 3), (x, y, level));
            Assert.Throws<System.ArgumentException>(() => BingTiles.QuadKeyToTileXY("24", out _, out _, out _));
        }
    }
}
