/*
 * Opens tiled TIFF maps and draws the tiles that cover a requested map area. OpenReader briefly
 * opens the file to see whether it is tiled and returns this reader or a striped reader. The
 * constructor keeps the native handle open, and ReadMetaInfo records each directory's page and
 * tile size along with a text summary; FillMapItem later turns GeoTIFF tags into calibration. Init
 * must run before rendering because it creates the tile cache. RenderAreaAsync treats each later
 * directory as half the size of the one before, picks one, fetches its tiles through a cache keyed
 * by column and row, and scales them into the output.
 */
using Eto.Drawing;
using Eto.Forms;
using GeoLibTiffNet;
using Imaging;
using LibTiffNet;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps.Projection;
using BelviVo;
using SylaNor.Maps.Scene;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace SylaNor.Maps.Source
{
    public partial class TiffMapReader : RasterMapSource
    {
        /// <summary>
        /// Native handle that stays open for the reader's lifetime and is closed in Dispose. Its
        /// current directory is shared state: both ReadMetaInfo and RenderAreaAsync move it with
        /// SetDirectory.
        /// </summary>
        IntPtr _tiff;
        Dictionary<string, object> _tags;
        /// <summary>
        /// Image size per directory, indexed by directory number; _tiles holds the matching tile
        /// sizes at the same indices.
        /// </summary>
        List<Size> _pages;
        List<Size> _tiles;
        /// <summary>
        /// Width limit that RenderAreaAsync compares the halved source width against when choosing
        /// a page.
        /// </summary>
        int _maxWidthPage;

        /// <summary>
        /// Decoded tiles of the page in _lastPage only; Get_Tile disposes the cache whenever the
        /// page changes.
        /// </summary>
        ObjectCache<long, PixelImage> _cache;
        int _lastPage;

        /// <summary>
        /// The source must be a file path string. The handle is closed again before a reader is
        /// constructed, and each reader opens the file itself.
        /// </summary>
        public static RasterMapSource OpenReader(object source)
        {
            // Check if the file is tiled or striped and choose the right MapReader            
            var tiffin = LibTIFF.Open((string)source, "r");
            var IsTiled = LibTIFF.IsTiled(tiffin);

            int BitsPerSample;
            LibTIFF.GetField(tiffin, (int)TIFFTAG.BITSPERSAMPLE, out BitsPerSample);

            LibTIFF.Close(tiffin);

            if (IsTiled)
                return new TiffMapReader((string)source);
            else
                return new StandardRasterMapReader((string)source, BitsPerSample);
        }

        /// <summary>
        /// Opens a tiled TIFF file and reads its tags, pages and tiles.
        /// </summary>
        public TiffMapReader(string source)
        {
            _tiff = LibTIFF.Open(source, "r");
            ReadMetaInfo();
        }

        public void FillMapItem(MapItem item)
        {
            CreateCalibrationFromTags(item);

            if (string.IsNullOrEmpty(item.Name))
                item.Name = Path.GetFileNameWithoutExtension(item.Url);

            if (!string.IsNullOrEmpty(item.Info))
                item.Info += Environment.NewLine + MetaInfo;
            else
                item.Info = MetaInfo;
        }

        public override void Dispose()
        {
            base.Dispose();
            LibTIFF.Close(_tiff);
            _cache?.Dispose();
        }

        /// <summary>
        /// Get_Tile depends on the cache created here, so this must run before RenderAreaAsync. The
        /// bitmap size comes from page 0, the full-resolution page.
        /// </summary>
        public override void Init(IMarkEx pMarkup, IMapControlQvx1 mapView, ReportProgressDelegate reportProgress)
        {
            _cache = new ObjectCache<long, PixelImage>(50, "TiffMapReader");
            BitmapSizePixel = new Rectangle(_pages[0]);

            base.Init(pMarkup, mapView, reportProgress);
        }

        public override async Task<bool> RenderAreaAsync(LocationArea tile, IGraphicsRendererImg32 graphics, IMapLayer mainlayer, CancellationToken cancellationtoken)
        {
            // The base call decides whether anything is drawn; the code below reads _sourceRect
            // and _needReproject after it.
            if (!await base.RenderAreaAsync(tile, graphics, mainlayer, cancellationtoken))
                return false;

            var pg = 0;
            // Picks the coarsest page still wider than the limit. Example: with a source width of
            // 8000 and a limit of 2048, the widths 8000 and 4000 exceed it and 2000 does not, so
            // pg becomes 2. The clip keeps pg within the existing pages.
            while ((_sourceRect.Width >> pg) > _maxWidthPage)
                pg++;
            HelperX.Clip(ref pg, 0, _pages.Count - 1);

            LibTIFF.SetDirectory(_tiff, (ushort)pg);

            // scale is 1/2^pg, for example 0.25 for pg 2, and converts full-resolution pixels into
            // page pixels.
            var scale = 1f;
            for (var i = 0; i < pg; i++)
                scale /= 2f;

            var tileWidth = _tiles[pg].Width;
            var tileHeight = _tiles[pg].Height;
            // Ceiling division counts a partial last tile. Example: (1000 + 255) / 256 gives 4
            // tiles for a 1000-pixel page with 256-pixel tiles.
            var tilesX = (_pages[pg].Width + tileWidth - 1) / tileWidth;
            var tilesY = (_pages[pg].Height + tileHeight - 1) / tileHeight;

            var rc = new Rectangle();
            // Tile index of the first column. Example: a Left of 3000 at scale 0.25 gives 750, and
            // 750 / 256 gives column 2.
            rc.Left = (int)(_sourceRect.Left * scale / tileWidth);
            if (rc.Left < 0)
                rc.Left = 0;
            rc.Top = (int)(_sourceRect.Top * scale / tileHeight);
            if (rc.Top < 0)
                rc.Top = 0;

            // Right and Bottom are inclusive tile indices, clamped so no tile past the page's last
            // tile is read.
            rc.Right = (int)((_sourceRect.Left + _sourceRect.Width) * scale / tileWidth);
            if (rc.Right >= tilesX)
                rc.Right = tilesX - 1;
            rc.Bottom = (int)((_sourceRect.Top + _sourceRect.Height) * scale / tileHeight);
            if (rc.Bottom >= tilesY)
                rc.Bottom = tilesY - 1;

            PixelImage bmp = null;

            // When reprojecting, tiles go into a separate bitmap the size of the output, which is
            // then warped. Otherwise they are drawn straight into the target image.
            if (_needReproject)
                bmp = new PixelImage(graphics.Width, graphics.Height);
            else
                bmp = (PixelImage)graphics.Image;

            for (var x = rc.Left; x <= rc.Right; x++)
                for (var y = rc.Top; y <= rc.Bottom; y++)
                {
                    // Cancelling returns false and leaves whatever tiles were already drawn.
                    if (cancellationtoken.IsCancellationRequested) return false;

                    var ftile = Get_Tile(x, y, pg);
                    if (ftile == null)
                        continue;

                    // Converts the tile's bounds back to full-resolution pixels. Example: column 2
                    // with 256-pixel tiles at scale 0.25 spans 2048 to 3072.
                    var left = x * tileWidth / scale;
                    var top = y * tileHeight / scale;
                    var right = left + tileWidth / scale;
                    var bottom = top + tileHeight / scale;

                    // Maps the bounds into output pixels relative to _sourceRect. Example: left
                    // 2048, source left 3000, source width 4000 and output width 1000 give -238,
                    // so the tile starts off the left edge and is clipped by the draw.
                    PointF p1 = new PointF(
                        (left - _sourceRect.Left) / _sourceRect.Width * graphics.Width,
                        (top - _sourceRect.Top) / _sourceRect.Height * graphics.Height);

                    PointF p2 = new PointF(
                        (right - _sourceRect.Left) / _sourceRect.Width * graphics.Width,
                        (bottom - _sourceRect.Top) / _sourceRect.Height * graphics.Height);
                    RectangleF dest = new RectangleF(p1, p2);

                    bmp.DrawScaled(ftile, dest);
                }

            // reproject drawing
            if (_needReproject)
                DrawTileWithTransparency(tile, graphics, (RectangleF)_sourceRect, bmp);

            return true;
        }

        /// <summary>
        /// Follows the same cache logic as Get_Tile, but reads into a pinned managed array. The
        /// PixelImage wraps that array together with its GCHandle.
        /// </summary>
        PixelImage Get_Tile_Exact(int x, int y, int currentPage)
        {
            if (_lastPage != currentPage)
            {
                // Keys encode only column and row, so tiles from another page must be dropped
                // before reuse.
                _cache.Dispose();
                _lastPage = currentPage;
            }

            // Example: column 3, row 7 gives key 30007. Keys stay distinct only while the row is
            // below 10000.
            var key = x * 10000 + y;
            if (!((ConcurrentDictionary<long, PixelImage>)_cache).ContainsKey(key))
            {
                Size sizeTile = _tiles[currentPage];

                var width = sizeTile.Width;
                var height = sizeTile.Height;

                // Source buffer
                var img32Data = new int[width * height];
                var img32Gch = GCHandle.Alloc(img32Data, GCHandleType.Pinned);

                var img32Ptr = img32Gch.AddrOfPinnedObject();


                // ReadTileRGBA takes the pixel position of the tile's top-left corner in the
                // directory that is currently set.
                LibTIFF.ReadTileRGBA(_tiff, x * width, y * height, img32Ptr);

                var tileImage = new PixelImage(img32Gch, img32Data, width, height, true, true);

                _cache.AddItem(key, tileImage);
            }
            return _cache.GetItem(key);
        }

        /// <summary>
        /// Used by RenderAreaAsync, which sets the matching directory before calling it.
        /// </summary>
        private PixelImage Get_Tile(int x, int y, int currentPage)
        {
            if (_lastPage != currentPage)
            {
                _cache.Dispose();
                _lastPage = currentPage;
            }

            var key = x * 10000 + y;
            if (!((ConcurrentDictionary<long, PixelImage>)_cache).ContainsKey(key))
            {
                Size sizeTile = _tiles[currentPage];

                var width = sizeTile.Width;
                var height = sizeTile.Height;

                PixelImage source = new PixelImage(width, height);

                // The wrapper exposes the PixelImage's own pixel buffer, so LibTIFF writes the
                // tile directly into it. The wrapper is released right after the read.
                using (var img32 = ImageFactory.Wrap<RgbaColor<byte>>(source.GetPixels()))
                {
                    LibTIFF.ReadTileRGBA(_tiff, x * width, y * height, img32.ImageData);
                }
                source.ApplyOptions(true, true);
                _cache.AddItem(key, source);
            }

            return _cache.GetItem(key);
        }

        /// <summary>
        /// Exchanges the red and blue channels and copies green and alpha unchanged.
        /// </summary>
        private void SwapRedBlue(RgbaColor<byte> source, ref RgbaColor<byte> dest)
        {
            dest.Red = source.Blue;
            dest.Green = source.Green;
            dest.Blue = source.Red;
            dest.Alpha = source.Alpha;
        }

        void ReadMetaInfo()
        {
            _tags = new Dictionary<string, object>();
            var info = new StringBuilder();
            var b = LibTIFF.IsTiled(_tiff);
            info.AppendLine("IsTiled: " + b);
            _pages = new List<Size>();
            _tiles = new List<Size>();

            // Walks the directories until SetDirectory fails. This leaves the handle on the last
            // directory, so the ROWSPERSTRIP, BITSPERSAMPLE and SAMPLESPERPIXEL values below come
            // from that directory.
            for (ushort p = 0; LibTIFF.SetDirectory(_tiff, p); p++)
            {
                int w, h, x, y;
                LibTIFF.GetField(_tiff, (int)TIFFTAG.IMAGEWIDTH, out x);
                LibTIFF.GetField(_tiff, (int)TIFFTAG.IMAGELENGTH, out y);
                Size ssz = new Size(x, y);
                _pages.Add(ssz);
                LibTIFF.GetField(_tiff, (int)TIFFTAG.TILEWIDTH, out w);
                LibTIFF.GetField(_tiff, (int)TIFFTAG.TILELENGTH, out h);
                Size szz = new Size(w, h);
                _tiles.Add(szz);

                // Tiled files also list the tile size for each page. Page numbers in the text
                // start at 1.
                if (b)
                    info.AppendLine(string.Format("Page={0}, IMAGEWIDTH=={1}, IMAGELENGTH={2}, TILEWIDTH={3}, TILELENGTH={4}", p + 1, x, y, w, h));
                else
                    info.AppendLine(string.Format("Page={0}, Width={1}, Height={2}", p + 1, x, y));
            }

            uint rowsPerStrip;
            LibTIFF.GetField(_tiff, (int)TIFFTAG.ROWSPERSTRIP, out rowsPerStrip);
            info.AppendLine(string.Format("ROWSPERSTRIP={0}", rowsPerStrip));

            ushort bitsPerSample;
            LibTIFF.GetField(_tiff, (int)TIFFTAG.BITSPERSAMPLE, out bitsPerSample);
            info.AppendLine(string.Format("BITSPERSAMPLE={0}", bitsPerSample));

            ushort samplesPerPixel;
            LibTIFF.GetField(_tiff, (int)TIFFTAG.SAMPLESPERPIXEL, out samplesPerPixel);
            info.AppendLine(string.Format("SAMPLESPERPIXEL={0}", samplesPerPixel));

            // FillMapItem appends this text to the map item's info.
            MetaInfo = info.ToString();
        }

        void CreateCalibrationFromTags(MapItem item)
        {
            // Returns early when no directory was read.
            if (_pages?.Count == 0)
                return;

            var width = _pages[0].Width;
            var height = _pages[0].Height;

            string ssparams = null;
            List<List<double>> tiePoints = null;
            var latLon = false;
            int EpsgCode = 0, GCSCode = 0, datumCode = 0, ellipsoidCode = 0;
            string error = null;

            // On success, GetGeoInfos fills the projection string, tie points, coordinate flag and
            // EPSG codes through the ref arguments.
            if (GeoLibTIFF.GetGeoInfos(item.Url, width, height, ref ssparams, ref tiePoints, ref latLon, ref EpsgCode, ref GCSCode, ref datumCode, ref ellipsoidCode, ref error))
            {
                ProjParamsEx pparams = new ProjParamsEx((ProjParams)null, QvxApp.DatabaseFactory.ProjectionsDb);
                var cParams = (ProjParams)pparams.FindEpsg(EpsgCode);

                // A non-empty projection definition from the EPSG database replaces the string
                // read from the file.
                if (!string.IsNullOrEmpty((string)cParams.Source))
                    ssparams = (string)cParams.Source;

                var ParamsText = "";

                // An unusable projection only adds an error line at the top of the text;
                // calibration still proceeds.
                if (Proj4CSharp.Proj4CSharp.ProjectionFactory(ssparams) == null)
                    ParamsText = "Projection error: " + Proj4CSharp.Proj4CSharp.ProjectionFactoryError;

                HelperX.AddLine(ref ParamsText, "Projection: " + cParams.Info);
                HelperX.AddLine(ref ParamsText, "GCS: " + ((ProjParams)pparams.FindEpsg(GCSCode)).Info);
                HelperX.AddLine(ref ParamsText, "Datum: " + ((ProjParams)pparams.FindEpsg(datumCode)).Info);
                HelperX.AddLine(ref ParamsText, "Ellipsoid: " + ((ProjParams)pparams.FindEpsg(ellipsoidCode)).Info);
                // This replaces the existing Info. FillMapItem appends MetaInfo only after this
                // call.
                item.Info = ParamsText;

                // The tie points' elements 2 and 3 give the bounding box. Example: 3 values of 10,
                // 12 and 11 make top 12 and bottom 10.
                var top = tiePoints.Max(p => p[3]);
                var bottom = tiePoints.Min(p => p[3]);
                var right = tiePoints.Max(p => p[2]);
                var left = tiePoints.Min(p => p[2]);
                var area = new LocationArea(top, left, bottom, right);

                item.Calibration = new CalibrationInfo
                {
                    CalMode = CalMode.Auto,
                    ProjParams = ssparams,
                    CalibrationPoints = CalibrationInfo.Create4(area, width, height),
                    CalPointsAreLatLon = latLon,
                };
            }
            else if (!string.IsNullOrEmpty(error))
            {
                Helper.ShowMessage("GeoTIFF error:" + Environment.NewLine + Environment.NewLine + error, MessageBoxType.Information);
            }

            // Both paths reach this point, so the pixel size is always taken from the first page.
            item.Calibration.PixelWidth = width;
            item.Calibration.PixelHeight = height;

            // A calibrated item gets its map area computed directly; otherwise the generic
            // calibration step is applied.
            if (item.Calibration.IsCalibrated)
                item.Calibration.ComputeMapArea(item);
            else
                MapSourceExtensions.ApplyCalibration(item);
        }

    }
}
