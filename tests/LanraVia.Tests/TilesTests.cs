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

        [Fact]
        public void ZoomLevelFollowsMetersPerPixel()
        {
            // 100 m/pixel lies between level 10 (152.746) and 11 (76.373), nearer to 11
            Assert.Equal(11, ZoomLevel.FromMeterpixel(100).Level);
            Assert.InRange(ZoomLevel.FromMeterpixelWithFraction(100), 10.6f, 10.8f);
            // fewer meters per pixel: past level 11 towards 12
            Assert.InRange(ZoomLevel.FromMeterpixelWithFraction(60), 11.3f, 11.5f);
            Assert.Equal(20, ZoomLevel.FromMeterpixelWithFraction(0.01), 3);
            Assert.Equal(5, ZoomLevel.FromLevel(5).Level);
            Assert.Equal(20, ZoomLevel.FromLevel(25).Level);
        }
    }
}
