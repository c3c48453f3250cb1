using System.Linq;
using Eto.Drawing;
using LanraVia.Db;
using LanraVia.Db.Style;

namespace BelviVo.UI.Xplorer
{
    internal static class SegmentColorsLegend
    {
        /// <summary>
        /// A strip of the colours the mark's points get, from its first point on the left to its
        /// last on the right; null when its style gives the points no colours.
        /// </summary>
        internal static Image CreateSegmentColorsLegend(this IMarkEx markex)
        {
            ISegmentColors colors = null;
            if (!SegmentColors.Create(markex.Mark, markex.Track, true, ref colors))
                return null;
            int count = markex.Track.Sum(s => s.Count);
            var bitmap = new Bitmap(100, 12, PixelFormat.Format32bppRgba);
            using (var g = new Graphics(bitmap))
            {
                for (int x = 0; x < bitmap.Width; x++)
                    g.FillRectangle(Color.FromArgb(colors.GetColor1(x * count / bitmap.Width)), x, 0, 1, bitmap.Height);
            }
            return bitmap;
        }
    }
}
