using System;
using Imaging;
using Xunit;

namespace BelviVo.Tests
{
    public class ImagingTests
    {
        [Fact]
        public void PictureIsConvertedToGrayHalvedAndWidened()
        {
            // A 4 x 4 colour picture whose rows are red, green, blue and white.
            var picture = new RgbTriple<byte>[4, 4];
            var rows = new[] { new RgbTriple<byte>(0, 0, 255), new RgbTriple<byte>(0, 255, 0), new RgbTriple<byte>(255, 0, 0), new RgbTriple<byte>(255, 255, 255) };
            for (int y = 0; y < 4; y++)
                for (int x = 0; x < 4; x++)
                    picture[y, x] = rows[y];

            GrayPixel<byte>[,] gray = picture.RgbToGrayArray();
            Assert.Equal(new byte[] { 63, 159, 31, 255 }, new[] { gray[0, 0].Value, gray[1, 3].Value, gray[2, 1].Value, gray[3, 2].Value });

            // One halving step keeps every second row and column (nearest neighbour).
            GrayPixel<byte>[,] half = gray.Scale<GrayPixel<byte>>();
            Assert.Equal(2, half.GetLength(0));
            Assert.Equal(2, half.GetLength(1));
            Assert.Equal(new byte[] { 63, 63, 31, 31 }, new[] { half[0, 0].Value, half[0, 1].Value, half[1, 0].Value, half[1, 1].Value });

            GrayPixel<float>[,] wide = half.ToPixelArray<GrayPixel<byte>, GrayPixel<float>>();
            Assert.Equal(31f, wide[1, 1].Value);
        }

        [Fact]
        public void BilinearResizeWeighsNeighbouringPixels()
        {
            var picture = new RgbTriple<byte>[4, 4];
            var columns = new byte[] { 0, 10, 30, 60 };
            for (int y = 0; y < 4; y++)
                for (int x = 0; x < 4; x++)
                    picture[y, x] = new RgbTriple<byte>(columns[x], 0, 0);

            RgbTriple<byte>[,] half = picture.ResampleByteTyped<RgbTriple<byte>>(new IntSize(2, 2), ResampleMethod.Bilinear);
            // Output column 1 falls half way between source columns 1 and 2.
            Assert.Equal(new byte[] { 0, 20, 0, 20 }, new[] { half[0, 0].Blue, half[0, 1].Blue, half[1, 0].Blue, half[1, 1].Blue });
        }

        [Fact]
        public void OnePixelWideImageIsResizedBilinear()
        {
            var colour = new RgbaColor<byte>(10, 20, 30, 255);
            PixelImage resized = new PixelImage(1, 3, colour).ResizeImage(4, 2);
            Assert.True(resized.GetPixels()[1, 3].IsEqualTo(colour));
        }

        [Fact]
        public void SemiTransparentPixelOverTransparentKeepsItsColour()
        {
            RgbaColor<byte> blended = PixelImage.AlphaBlend(new RgbaColor<byte>(200, 100, 50, 128), RgbaColor<byte>.Transparent);
            Assert.Equal(new byte[] { 200, 100, 50, 128 }, new[] { blended.Red, blended.Green, blended.Blue, blended.Alpha });
        }

        [Fact]
        public void ConversionRulesHoldForSameTypesRegionsAndMixedChannels()
        {
            var gray = new GrayPixel<byte>[3, 5];
            gray[2, 4] = 200;
            // Converting to the same type gives a copy, and no reduction step hands back the source itself.
            GrayPixel<byte>[,] same = gray.ToPixelArray<GrayPixel<byte>, GrayPixel<byte>>();
            Assert.Equal((byte)200, same[2, 4].Value);
            Assert.NotSame(gray, same);
            Assert.Same(gray, gray.Scale<GrayPixel<byte>>(0));
            // A rectangle is converted on its own.
            GrayPixel<short>[,] corner = gray.ToPixelArrayInRect<GrayPixel<byte>, GrayPixel<short>>(new IntRect(3, 1, 2, 2));
            Assert.Equal(2, corner.GetLength(0));
            Assert.Equal((short)200, corner[1, 1].Value);
            // A different channel count is refused.
            Assert.Throws<NotSupportedException>(() => gray.ToPixelArray<GrayPixel<byte>, RgbTriple<float>>());
        }

        [Fact]
        public void PixelTypesOfOneSampleTypeAreCopied()
        {
            var picture = new RgbTriple<byte>[2, 3];
            picture[1, 2] = new RgbTriple<byte>(40, 40, 40);
            RgbPixel<byte>[,] copy = picture.ToPixelArray<RgbTriple<byte>, RgbPixel<byte>>();
            Assert.Equal(new byte[] { 40, 40, 40 }, new[] { copy[1, 2].Red, copy[1, 2].Green, copy[1, 2].Blue });
        }
    }
}
