/*
 * Debug overlay layer drawn above the main layer: it takes its zoom range and bounds from the main
 * layer, draws late because of its high draw order, and outlines each tile's edge in magenta after
 * the base rendering. A static helper writes a path string onto an image when the debug-rectangle
 * setting is on.
 */
using System;
using System.Threading.Tasks;
using SylaNor.Maps.Scene;
using Eto.Drawing;
using LanraVia.Qmv;
using BelviVo;
using LanraVia;
using Imaging;
using SkiaSharp;

namespace SylaNor.Maps.Source
{
    public class DebugInfoLayer : VectorMapSource
    {
        public override int MinLevel => _mainLayer.MinLevel;

        public override int MaxLevel => _mainLayer.MaxLevel;

        public override int DrawOrder => 1000;

        public override LanraVia.Geo.LocationArea Boundingbox => _mainLayer.Boundingbox;


        public static void DoNothing(object parameter, object image)
        {

        }

        public static void DrawDebugRects(int xMiddle, object path, object scene)
        {
            if (!QvxApp.Settings.Maps.TestDebug.DebugRects)
                return;
            if (string.IsNullOrEmpty((string)path))
                return;

            // The text height is a fifteenth of xMiddle and also serves as the vertical centre;
            // for an xMiddle of 300 the text is 20 high, centred at x 150, y 20.
            float ySMiddle = xMiddle / 15f;

            var g = (PixelImage)SkiaRenderer.RenderText((string)path, ySMiddle, null);

            ((PixelImage)scene).DrawCentered(g, xMiddle / 2, (int)ySMiddle, true);
        }

        async protected override Task RenderTilesAsync(System.Threading.CancellationToken cancellationtoken, IGraphicsRendererImg32 graphics)
        {
            await base.RenderTilesAsync(cancellationtoken, graphics);



            var size = _mainLayer.OriginalTilePixelSize;

            // With offset 0 the outline lies on the tile's outer edges; the fifth point repeats
            // the first to close the rectangle.
            float offset = 0;
            float width = 2 * offset;

            var xS = new float[] { offset, size.Width - width, size.Width - width, offset, offset };
            var yS = new float[] { offset, offset, size.Height - width, size.Height - width, offset };

            _scene.AddEntity(0, xS, yS, SampleStyles._styleMagenta, (string)null, (int[])null, true);

            int txtH = (int)(size.Height / 25f);

            var st = new SingleStyle() { Color = HelperX.Rgb2Color(0, 0, 0), Color2 = HelperX.Rgb2Color(255, 255, 255), Size=txtH, Size2=5, Flagstyle=2, Dy=30 };

        }
    }
}
