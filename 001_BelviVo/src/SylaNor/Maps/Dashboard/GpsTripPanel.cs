/*
 * A dashboard text panel that shows the current trip. The constructor fixes its colours, placement
 * and trip info kind, and ExecutePopupFunc replaces the text with the distance travelled and the
 * time elapsed since the trip mark was set.
 */
using Imaging;
using LanraVia.Db;
using LanraVia.Geo;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SylaNor.Maps.Dashboard
{
    public class GpsTripPanel : DashTextPanel
    {
        private readonly DashElement _dashElement;
        private readonly List<DashElementInfos> _availableDashElementInfos;
        private string _textc;
        private string _texts;

        public GpsTripPanel()
        {
            _dashElement = DashElement.GpsTrip;
            _availableDashElementInfos = new List<DashElementInfos>() {DashElementInfos.Trip};
            _textc = string.Empty;
            _texts = string.Empty;

            SetText(StringResources.aJl2(149462));
            _backColor = RgbaColor<byte>.LightCyan;
            _foreColor = RgbaColor<byte>.Black;

            FontSize = 20;
            Allign = PanelAllign.Top | PanelAllign.DynamicWidth | PanelAllign.DynamicHeight;
            ElementInfos = DashElementInfos.Trip;

            X = 0;
            Y = 300;
            TopOffset = 300;
            Width = 300;
            Height = 45;
        }

        public override DashElement Element { get { return _dashElement; } }

        public override List<DashElementInfos> AvailableInfos {  get { return _availableDashElementInfos; } }


        /// <summary>
        /// Reads the first parameter as a TrackEx and its Mark as a Track; if either cast fails or
        /// a value is null, the text stays as it was.
        /// </summary>
        public override async Task ExecutePopupFunc(params object[] parameter)
        {
            var me = this;

            var track = parameter[0] as TrackEx;
            var mark = track?.Mark as Track;
            if (mark == null)
                return;

            // Elapsed time is measured against UtcNow, so the mark's Datetime is treated as a UTC
            // time.
            var duration = DateTime.UtcNow - mark.Datetime;
            var s = Units.ToStringDist(mark.LengthMeters, false, false, false, false) + StringResources.aJl2(1378) + Units.ToStringDuration(duration.TotalSeconds, true);

            me.SetText(s);
        }
    }
}
