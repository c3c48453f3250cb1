/*
 * Reads pixels from a raster file through a native wrapper and draws them into map tiles at a
 * power-of-two reduction level. The constructor opens the file and records its full pixel size,
 * rendering uses the source rectangle and reprojection flag inherited from the base class, and
 * Dispose closes the wrapper after base cleanup.
 */
#nullable enable
using Eto.Drawing;
using LanraVia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Imaging;
using LanraVia.Db;
using LanraVia.Geo;
using SylaNor.Maps;
using SylaNor.Maps.Scene;

namespace SylaNor.Maps.Source
{
  public class SidMapReader : RasterMapSource
  {
    QvxSidWrapper.SidWrapper _sidInterop;
    public SidMapReader(string file) : base()
    {


        _sidInterop = new QvxSidWrapper.SidWrapper(file);

        BitmapSizePixel = new Rectangle(0, 0, (int)_sidInterop.Width, (int)_sidInterop.Height);
    }
    public override void Dispose()
    {
      base.Dispose();
      _sidInterop?.Close();
     }

    public override void Init(IMarkEx markex, IMapControlQvx1 ctrl, ReportProgressDelegate progress = null)
    {

      
        base.Init(markex, ctrl, progress);

    }

    public override async Task<bool> RenderAreaAsync(  LocationArea tile,  IGraphicsRendererImg32 graphics,  IMapLayer mainlayer, CancellationToken cancellationtoken)
    {
      
            // If the base step fails, rendering stops before any pixels are read.
            if (!await base.RenderAreaAsync(tile, graphics, mainlayer, cancellationtoken).ConfigureAwait(false))
                return false;


            try
            {

            var graphicssize = new Rectangle(0, 0, graphics.Width, graphics.Height);
            // Takes twice the larger output-to-source ratio; for example, a 256-pixel output over
            // a 2048-pixel source gives 0.125 * 2 = 0.25.
            double scalecandidate = Math.Max((double)graphicssize.Width / _sourceRect.Width, (double)graphicssize.Height / _sourceRect.Height) * 2;
            
            var scale = LanraVia.HelperX.ArrayGetClosest(new List<double> { 1.0 / 128.0 , 1.0 / 64.0 , 1.0 / 32.0 , 1.0 / 16.0 , 1.0 / 8.0 , 1.0 / 4.0 , 1.0/2.0, 1.0 }, scalecandidate);
         
            
            // Source coordinates are multiplied by the level so the request is in the reduced
            // image's pixel space.
            var returnbmp = _sidInterop.GetPixels(_sourceRect.Left*scale, _sourceRect.Top*scale, _sourceRect.Width*scale, _sourceRect.Height*scale, scale);
            var bmp = new PixelImage((RgbaColor<byte>[,])ArrayConversions.CoerceToRgbaArray(ArrayBox<RgbTriple<byte>>.FromBytes(returnbmp, (int)_sidInterop.SceneWidth)));
            
            // Reprojected tiles are drawn with transparency; otherwise pixels are copied directly.
            if(_needReproject)
                DrawTileWithTransparency(tile, graphics, _sourceRect, bmp);
            else
            {
            var gr = (PixelImage)graphics.Image;
            gr.CopyTo(bmp);
            }

            return true;
            }
            catch (Exception e)
            {
                
                // Any failure while reading or drawing is reported as an unrendered tile.
                return false;
            }
        }
    }
}
