/*
 * Serves one striped image file as a raster map. Init builds a page cache over the file, records
 * the bitmap size, and shrinks the first area's size into the tile size before base
 * initialization. RenderAreaAsync lets the base class decide whether to draw, then fetches a
 * cached page for the source rectangle. It either draws that page with transparency when
 * reprojection is needed or copies it straight into the target image. Init must run before
 * rendering, because the cache is created there.
 */
using System;
using Eto.Drawing;
using System.Threading;
using System.Threading.Tasks;
using Imaging;
using LanraVia;
using LanraVia.Geo;
using LanraVia.Db;
using SylaNor.Maps;
using SylaNor.Maps.Scene;

namespace SylaNor.Maps.Source
{
    public class StandardRasterMapReader : RasterMapSource
    {
        BitmapPageCache _cache;
        protected string _sourceBitmapPath;
        int _bpp;

        /// <summary>
        /// A map of one image file (striped, not tiled) with the given bits per sample.
        /// </summary>
        public StandardRasterMapReader(string sourceBitmapPath, int bitsPerSample)
        {
            _sourceBitmapPath = sourceBitmapPath;
            _bpp = bitsPerSample;
        }

        public void ApplyCalibration(MapItem m)
        {
            // Maps that are already calibrated are left as they are, so the image file is only
            // opened when pixel dimensions are needed.
            if (m.Calibration.IsCalibrated) return;

            IRasterImage bmp = ImageFileExtensions.ToImage(_sourceBitmapPath);

            m.Calibration.PixelWidth = bmp.Width;
            m.Calibration.PixelHeight = bmp.Height;

            MapSourceExtensions.ApplyCalibration(m);
        }

        public override void Dispose()
        {
            base.Dispose();
            // The cache stays null if Init never ran, hence the null check.
            _cache?.Dispose();
        }

        public override void Init(IMarkEx mktemp, IMapControlQvx1 map, ReportProgressDelegate reportProgressDelegate)
        {
            _cache = new BitmapPageCache(_sourceBitmapPath, map, reportProgressDelegate, this, _bpp, 1000);
            BitmapSizePixel = new Rectangle(_cache.BitmapSize);
            var tiles = GetAreas();
            OriginalTilePixelSize= new Size((int)tiles[0].Width, (int)tiles[0].Height);
            // Both sides are halved together until neither exceeds 500. For example, 2000x1200
            // becomes 1000x600, then 500x300, and stops.
            while (OriginalTilePixelSize.Width > 500 || OriginalTilePixelSize.Height > 500)
            {
                OriginalTilePixelSize /= 2;
            }
            base.Init(mktemp, map, reportProgressDelegate);
        }

        public async override Task<bool> RenderAreaAsync(LocationArea tile, IGraphicsRendererImg32 graphics,
            IMapLayer mainlayer, CancellationToken cancellationtoken)
        {
            if (!await base.RenderAreaAsync(tile, graphics, mainlayer, cancellationtoken))
            {
                return false;
            }

            var bitmap = _cache.GetPage((RectangleF)_sourceRect, _isOverlay, out var factor);
            // A missing page reports the tile as not drawn instead of throwing.
            if (bitmap == null)
            {
                return false;
            }

            if (_needReproject)
            {
                DrawTileWithTransparency(tile, graphics, (RectangleF)_sourceRect, bitmap);
            }
            else
            {
                ((PixelImage)graphics.Image).CopyTo(bitmap);
            }

            DebugInfoLayer.DrawDebugRects(OriginalTilePixelSize.Width, _sourceRect.Left + ", " + _sourceRect.Top + ", " + _sourceRect.Width, graphics.Image);
            tile.Factor = factor;
            return true;
        }

    }
}
