/*
 * A raster map source that draws map tiles from pixels it gets through a LoopActionVmi reader.
 * Init takes the MapItem from the mark, sizes the bitmap from its calibration, opens the map file
 * in a new reader and only then calls the base Init. UpdateCalibration uses that same reader as
 * the projection. RenderAreaAsync lets the base prepare the source rectangle, asks the reader for
 * a stamp the size of the target, and then either reprojects it or copies it straight in.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Eto.Drawing;
using Imaging;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps.Projection;
using SylaNor.Maps.Scene;

namespace SylaNor.Maps.Source
{
    #region VmiMapReader

    public class VmiMapReader : RasterMapSource
    {
        private MapItem _map;
        private LoopActionVmi _vmiThread;

        /// <summary>
        /// Uses its own new reader, separate from _vmiThread, so it does not need Init to have run.
        /// </summary>
        public MapItem Import(string mapfile)
        {
            var vmiThread = new LoopActionVmi();

            return vmiThread.ReadMapItem(mapfile);
        }

        public override void Dispose()
        {
            base.Dispose();

            if (_vmiThread != null)
            {
                _vmiThread.Dispose();
            }
        }

        public override void Init(IMarkEx mark, IMapControlQvx1 map, ReportProgressDelegate progress)
        {
            _map = mark.Mark as MapItem;

            BitmapSizePixel = new Rectangle(0, 0, _map.Calibration.PixelWidth, _map.Calibration.PixelHeight);

            // A zero pixel width stops Init before any file is opened or the base is set up.
            if (_map.Calibration.PixelWidth == 0)
                throw new Exception("VmiMapReader.Init is not thread safe");

            _vmiThread = new LoopActionVmi();

            _vmiThread.OpenFile(_map.Url);

            // UpdateCalibration reads _vmiThread, so the reader is opened before base.Init.
            base.Init(mark, map, progress);
        }

        protected override void UpdateCalibration()
        {
            ProjectionMap = _vmiThread;
            _calPointInterpolator = CalibrationPointInterpolation.CreateEmpty(MarkEx.Mark.Name);
        }

        #region public async Task<bool> RenderAreaAsync(...)

        /// <summary>
        /// just draw one section
        /// </summary>
        /// <param name="tile"></param>
        /// <param name="graphics"></param>
        /// <param name="mainlayer"></param>
        /// <param name="cancellationtoken"></param>
        /// <returns></returns>
        public async override Task<bool> RenderAreaAsync(LocationArea tile, IGraphicsRendererImg32 graphics, IMapLayer mainlayer, CancellationToken cancellationtoken)
        {
            if (!await base.RenderAreaAsync(tile, graphics, mainlayer, cancellationtoken))
                return false;

            // _sourceRect comes from the base call above.
            PixelImage stamp = _vmiThread.DoJob(_sourceRect, graphics.Width, graphics.Height);

            if (stamp == null)
                return false;

            // Without reprojection the stamp already matches the tile, so it is copied whole.
            if (_needReproject)
                DrawTileWithTransparency(tile, graphics, _sourceRect, stamp);
            else
                graphics.Image.CopyTo(stamp);

            return true;
        }

        #endregion


    }
    #endregion
}
