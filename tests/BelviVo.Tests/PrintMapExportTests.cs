using System.Linq;
using LanraVia.Geo;
using SylaNor.Maps.Export;
using Xunit;

namespace BelviVo.Tests
{
    /// <summary>
    /// The pages and scales of a map print: an area of about 14.3 x 10.0 km (50.0 to 50.09 N,
    /// 7.0 to 7.2 E) shown on 2000 x 1000 map pixels, printed on 190 x 277 mm pages.
    /// </summary>
    public class PrintMapExportTests
    {
        private static MapExportParameter Print(double realmapscale)
        {
            return new MapExportParameter
            {
                AreaWgs = new LocationArea(50.09, 7.0, 50.0, 7.2),
                PrintRealMapScale = realmapscale,
                Prepare = new Preparation
                {
                    SizeOnePageMM = new LocationArea(277, 0, 0, 190),
                    Limits = Limits.DefaultLimits,
                },
            };
        }

        private static readonly LocationArea MapPixels = new LocationArea(1000, 0, 0, 2000);

        [Fact]
        public void PrintAtAScaleSplitsTheAreaIntoPagesThatCoverIt()
        {
            var parameter = Print(25000);

            parameter.BuildPageGrid(MapPixels);

            // 14.3 km at 1:25000 need 572 mm of paper across (3.01 pages), 10.0 km need 400 mm down
            // (1.45 pages): four columns of two pages.
            var pages = parameter.Prepare.Pages;
            Assert.Equal(8, parameter.Prepare.TotalPages);
            Assert.Equal(25000, parameter.Prepare.out_realmapscale);
            Assert.Equal(1, pages[0].print_fx);
            Assert.Equal(1, pages[0].print_fy);
            // The last column and row are printed only in part, and clipped at the map's edge.
            var last = pages.Last();
            Assert.InRange(last.print_fx, 0.001, 0.1);
            Assert.InRange(last.print_fy, 0.4, 0.5);
            Assert.Equal(2000, last.areapixel.East);
            Assert.Equal(0, last.areapixel.South);
            // The pages of the top row lie side by side across the whole width.
            var toprow = pages.Where(p => p.areapixel.North == 1000).ToList();
            Assert.Equal(4, toprow.Count);
            Assert.Equal(0, toprow[0].areapixel.West);
            Assert.Equal(2000, toprow.Sum(p => p.areapixel.Width), 6);
        }

        [Fact]
        public void FitToPageAndLimitsAndPrintingScale()
        {
            // Without a scale the area is fitted to one page; the axis that needs more decides:
            // 14.3 km on 190 mm is about 1:75000.
            var fit = Print(0);
            fit.BuildPageGrid(MapPixels);
            Assert.Equal(1, fit.Prepare.TotalPages);
            Assert.InRange(fit.Prepare.out_realmapscale, 74000, 76500);
            // A page fitted to the paper is printed as it is.
            fit.Prepare.MaxAreaPixelPage = new LocationArea(2800, 0, 0, 2000);
            fit.ComputePrintingScaleFactor();
            Assert.Equal(1, fit.Prepare.info_printingscalefactor);

            // At 1:2000 the print would need 38 x 19 pages; it stops at the first page over the
            // limit of 30, and the summary says it is too much.
            var large = Print(2000);
            large.BuildPageGrid(MapPixels);
            Assert.Equal(31, large.Prepare.TotalPages);
            Assert.False(large.Prepare.CheckLimits());
            Assert.Contains("Too much", large.Prepare.ToString());

            // A page of 4000 x 4000 rendered pixels on a printer page of 2000 x 2800 dots is
            // printed at half size, so that it fits both ways.
            var print = Print(25000);
            print.BuildPageGrid(MapPixels);
            print.Prepare.MaxAreaPixelPage = new LocationArea(2800, 0, 0, 2000);
            print.Prepare.Pages[0].out_pixel_w = 4000;
            print.Prepare.Pages[0].out_pixel_h = 4000;
            print.ComputePrintingScaleFactor();
            Assert.Equal(0.5, print.Prepare.info_printingscalefactor, 6);
        }

        [Fact]
        public void OriginalQualityPutsWholeTilesOnPages()
        {
            // 13 x 1 tiles of 256 px; a page of 1000 x 1000 px holds 3 x 3 of them, so there are five
            // pages across, the last with the 13th tile only.
            var first = new Preparation.Page { Columns = 13, Rows = 1 };
            for (int i = 0; i < 13; i++)
                first.Tiles.Add(new LocationArea(1, i, 0, i + 1));
            var parameter = new MapExportParameter
            {
                PrintOriginalQuality = true,
                Prepare = new Preparation { TileWidth = 256, TileHeight = 256, MaxAreaPixelPage = new LocationArea(1000, 0, 0, 1000) },
            };
            parameter.Prepare.Pages.Add(first);

            parameter.BuildTilePages();

            var pages = parameter.Prepare.Pages;
            Assert.Equal(5, pages.Count);
            Assert.Equal(768, pages[0].out_pixel_w);
            Assert.Same(first.Tiles[12], pages[4].Tiles.Single());
        }
    }
}
