/*
 * Keeps a right-aligned dashboard text panel that shows the map scale. ExecutePopupFunc reads a
 * mode from parameter[0]. Mode 0 marks the panel stale. Mode 2 sets the text it is given and marks
 * the panel stale. Mode 1 recomputes the text and width only while the panel is stale, then clears
 * the flag. Any other mode does nothing.
 */
using System;
using LanraVia;
using LanraVia.Geo;
using System.Threading.Tasks;
using Imaging;

namespace SylaNor.Maps.Dashboard
{
    public class MapScalePanel : DashTextPanel
    {
        readonly DashElement _element = DashElement.Scale;

        /// <summary>
        /// Mode 1 calls return early while this is false, so view changes cost nothing until mode 0
        /// or 2 sets it.
        /// </summary>
        bool _needUpdate = false;

        public MapScalePanel()
        {
            this._backColor = RgbaColor<byte>.LightCyan;
            this.Allign = PanelAllign.Right | PanelAllign.DynamicHeight | PanelAllign.CenterTextHorizontally | PanelAllign.CenterTextVertically;
            this.X = 0;
            this.Y = 0;
            this.Height = 16;
            this.Width = 100;
            this.FontSize = 15;
        }

        public override DashElement Element => _element;

        internal static MapScalePanel Instance = null;

        async public override Task ExecutePopupFunc(params object[] parameter)
        {
            if ((int)parameter[0] == 0) // All enabled Renderer should be removed first
            {
              _needUpdate = true;
              return;
            }

            if ((int)parameter[0] == 1) // ViewMove, ViewPosition or Zoom change
            {
              if (_needUpdate == false) return;
            }

            if ((int)parameter[0] == 2)
            {
                this.SetText((string)parameter[1]);
                _needUpdate = true;
                return;
            }

            if ((int)parameter[0] != 1) return;

            var vs = ViewportSize;
            // The scale bar aims for one seventh of the viewport width; a 700 px viewport gives q
            // = 100.
            var q = vs.Width/7;

            string s = "";

            double scale = (double)parameter[1];

            int px = (int)parameter[2];

            if (scale > 0)
            {
                var ra = Units.RoundScaleValue(scale * q);

                s = Units.ToStringDist(ra, false, true, false, true);

                // Width becomes the pixel length of the rounded distance, computed as ra divided
                // by the scale.
                this.Width = (int)(ra / scale);

                if (px > 0)
                {
                    s = s + StringResources.aJl2(1378) + Units.ToStringMapscale(px);
                }
            }
            else if (px > 0)
            {
                s = px.ToString() + StringResources.aJl2(158860);
                this.Width = 80;
            }

            // A bar that is too narrow, too wide or has no text falls back to a fixed 80 px width
            // and a localized label.
            if (this.Width < 10 || this.Width > ViewportSize.Width / 2 || s == "")
            {
                this.Width = 80;
                s = LanraVia.Localization.AppResources.MapScale1.Replace(StringResources.aJl2(227794), "");
            }

            this.SetText(s);
            _needUpdate = false;
        }
    }
}
