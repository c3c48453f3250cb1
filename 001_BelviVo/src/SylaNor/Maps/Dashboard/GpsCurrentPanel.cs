/*
 * Shows the latest GPS reading as a dashboard text panel. ExecutePopupFunc takes a Coordinate or a
 * string as its first argument. A Coordinate rebuilds both the readings line and the status line,
 * while a string replaces only the status line, so the readings from the last Coordinate stay on
 * screen. The two cached strings are then joined, status first, and passed to SetText.
 */
using Imaging;
using LanraVia;
using LanraVia.Geo;
using System.Collections.Generic;
using System.Threading.Tasks;
namespace SylaNor.Maps.Dashboard
{
    public class GpsCurrentPanel:DashTextPanel
    {
        DashElement element = DashElement.NaviCurrent;
        
        /// <summary>
        /// Info kinds offered through AvailableInfos; which of them actually appear is decided by
        /// the ElementInfos flags tested in ExecutePopupFunc.
        /// </summary>
        List<DashElementInfos> available = new List<DashElementInfos> { DashElementInfos.GpsSpeed,DashElementInfos.GpsCourse,DashElementInfos.GpsAlt, DashElementInfos.GpsTime, DashElementInfos.GpsHorizontalAccuracy,
        DashElementInfos.GpsVerticalAccuracy,DashElementInfos.GpsSatellites,DashElementInfos.GpsOkFix };
        public override DashElement Element => element;
        
        public override List<DashElementInfos> AvailableInfos => available;
        public override async Task ExecutePopupFunc(params object[] parameter)
        {
            if (parameter[0] is Coordinate)
            {
                // Cleared first so each Coordinate rebuilds the readings from scratch; each
                // enabled flag below appends one piece, in this fixed order, with aJl2(1378)
                // passed as the joining string.
                readingsText = string.Empty;
                Coordinate coordinate = parameter[0] as Coordinate;
                if (ElementInfos.HasFlag(DashElementInfos.GpsSpeed))
                {
                    HelperX.AddToString(ref readingsText, StringResources.aJl2(1378), coordinate.Speed.ToStringSpeed(false, false));
                }
                if (ElementInfos.HasFlag(DashElementInfos.GpsCourse))
                {
                    HelperX.AddToString(ref readingsText, StringResources.aJl2(1378), coordinate.Course.ToStringCourse());
                }
                if (ElementInfos.HasFlag(DashElementInfos.GpsAlt))
                {
                    HelperX.AddToString(ref readingsText, StringResources.aJl2(1378), coordinate.Altitude.ToStringAlt(false, false));
                }
                if (ElementInfos.HasFlag(DashElementInfos.GpsTime))
                {
                    HelperX.AddToString(ref readingsText, StringResources.aJl2(1378), coordinate.Datetime.ToLocalTime().ToLongTimeString());
                }
                if (ElementInfos.HasFlag(DashElementInfos.GpsHorizontalAccuracy))
                {
                    HelperX.AddToString(ref readingsText, StringResources.aJl2(1378), StringResources.aJl2(227688) + coordinate.More.HorizontalAccuracy.ToStringAlt(false, false));
                }
                if (ElementInfos.HasFlag(DashElementInfos.GpsVerticalAccuracy))
                {
                    HelperX.AddToString(ref readingsText, StringResources.aJl2(1378), StringResources.aJl2(227700) + coordinate.More.VerticalAccuracy.ToStringAlt(false, false));
                }
                if (ElementInfos.HasFlag(DashElementInfos.GpsSatellites))
                {
                    HelperX.AddToString(ref readingsText, StringResources.aJl2(1378), StringResources.aJl2(227712));
                }
                statusText = coordinate.More.Fix.ToString();
                // Fix values below 6 add the GPS name after the fix name; at 6 or above the status
                // line is kept only when GpsOkFix is selected, and is emptied otherwise.
                if ((int)coordinate.More.Fix < 6)
                {
                    statusText = statusText + StringResources.aJl2(1378) + coordinate.More.GpsName;
                }
                else if (!ElementInfos.HasFlag(DashElementInfos.GpsOkFix))
                {
                    statusText = string.Empty;
                }
            }
            else if (parameter[0] is string)
            {
                statusText = parameter[0] as string;
                // A status string equal to resource 12280 hides the status line instead of showing
                // it.
                if (statusText == StringResources.aJl2(12280))
                {
                    statusText = string.Empty;
                }
            }
            // Reached for a Coordinate, a string or any other first argument; in the last case the
            // panel is just redrawn from the cached strings.
            string text = statusText;
            HelperX.AddToString(ref text, StringResources.aJl2(1378), readingsText);
            SetText(text);
        }
        /// <summary>
        /// Both strings are kept between calls so that a string-only update keeps the last
        /// readings.
        /// </summary>
        string readingsText = string.Empty;
        string statusText = string.Empty;
        public GpsCurrentPanel()
        {
            SetText(StringResources.aJl2(31454));
            _foreColor = RgbaColor<byte>.Black;
            _backColor = RgbaColor<byte>.LightCyan;
            FontSize = 20;
            Allign = PanelAllign.Top | PanelAllign.DynamicWidth | PanelAllign.DynamicHeight;
            // By default speed, course, altitude, time and GpsOkFix are shown; accuracies and
            // satellites start off.
            ElementInfos = DashElementInfos.GpsSpeed | DashElementInfos.GpsCourse | DashElementInfos.GpsAlt | DashElementInfos.GpsTime | (DashElementInfos.GpsOkFix);
            X = 0;
            Y = 300;
            Width = 300;
            Height = 45;
            TopOffset = 120;
        }
    }
}
