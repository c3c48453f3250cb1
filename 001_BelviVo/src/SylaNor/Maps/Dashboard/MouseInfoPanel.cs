/*
 * Builds the text shown in the dashboard's mouse panel. ExecutePopupFunc takes a reference
 * coordinate and the mouse coordinate, appends parts chosen by the panel's ElementInfos flags, and
 * passes the joined string to SetText. Elevation and distance/course parts are added only when the
 * mouse coordinate is in degrees and IsOk.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using LanraVia;
using LanraVia.Geo;
using Imaging;

namespace SylaNor.Maps.Dashboard {
    public class MouseInfoPanel : DashTextPanel {
        private readonly DashElement element = DashElement.Mouse;

        private readonly List<DashElementInfos> availableInfos = new List<DashElementInfos>() {
            DashElementInfos.Coordinates, DashElementInfos.Elevation, DashElementInfos.DistMouseCursor
	    };

        public override DashElement Element { get { return element; } }
        public override List<DashElementInfos> AvailableInfos { get { return availableInfos; } }

        public override async Task ExecutePopupFunc(params object[] parameter) {
            var panel = this;
            var coordinate = parameter[0] as Coordinate;
            var mouseCoordinate = parameter[1] as Coordinate;
            // A null mouse coordinate returns before SetText, so the panel keeps its previous
            // text.
            if (mouseCoordinate == null)
                return;
            var isDegreeOk = mouseCoordinate.Unit == Units.eUnits.deg && mouseCoordinate.IsOk;

            string infoStr = "";
            // The coordinate part is forced whenever the point isn't a valid degree coordinate, so
            // such a point still shows its coordinate text; an altitude of exactly zero counts as
            // absent and is not appended.
            if (panel.ElementInfos.HasFlag(DashElementInfos.Coordinates) || !isDegreeOk)
                HelperX.AddToString(ref infoStr, StringResources.aJl2(588),
                    Coordinatesystems.ToStringCoo(mouseCoordinate)
                    + (mouseCoordinate.Altitude == 0 ? "" : StringResources.aJl2(588) + Units.ToStringAlt(mouseCoordinate.Altitude, false, false)));
            if (isDegreeOk) {
                if (panel.ElementInfos.HasFlag(DashElementInfos.Elevation))
                    HelperX.AddToString(ref infoStr, StringResources.aJl2(588),
                        Units.ToStringAlt(mouseCoordinate.Altitude, false, false));
                if (panel.ElementInfos.HasFlag(DashElementInfos.DistMouseCursor)) {
                    double distance = Calculations.CalcDistanceMeter(coordinate, mouseCoordinate);
                    double course = Calculations.CalcCourse(coordinate, mouseCoordinate);
                    string distCourseStr = Units.ToStringDistCourse(distance, course, true);
                    // The difference is shown only if both altitudes are non-zero; for example,
                    // mouse 500 and reference 200 gives 300 formatted by ToStringAlt.
                    string altitudeDiffStr = mouseCoordinate.Altitude == 0 || coordinate.Altitude == 0
                        ? ""
                        : Units.ToStringAlt(mouseCoordinate.Altitude - coordinate.Altitude, false, false);
                    // Unlike the other parts, this one is passed to AddToString with resource 1378
                    // instead of 588.
                    HelperX.AddToString(ref infoStr, StringResources.aJl2(1378),
                        distCourseStr + StringResources.aJl2(588) + altitudeDiffStr);
                }
            }
            panel.SetText(infoStr);
        }
    }
}
