using Imaging;
using LanraVia;
using LanraVia.Db;

namespace SylaNor.Maps.Source
{
    /// <summary>
    /// A map of one .png image, read like the other single-image maps; the image file is the
    /// map's Url.
    /// </summary>
    public class QbrMapReader : StandardRasterMapReader
    {
        public QbrMapReader() : base(null, 0)
        {
        }

        /// <summary>Gives an uncalibrated map the pixel size of its image.</summary>
        public void ApplyQbr(string mapfile, MapItem m)
        {
            _sourceBitmapPath = mapfile;
            ApplyCalibration(m);
        }

        public override void Init(IMarkEx mktemp, IMapControlQvx1 map, ReportProgressDelegate reportProgressDelegate)
        {
            _sourceBitmapPath = ((MapItem)mktemp.Mark).Url;
            base.Init(mktemp, map, reportProgressDelegate);
        }
    }
}
