/*
 * Shows information about the map cursor position in a dashboard text panel. The constructor sets
 * the panel's default layout and colours, the info kinds it offers and the ones enabled at start.
 * ExecutePopupFunc takes the cursor coordinate and related values from its parameter array. It
 * first builds and shows the offline text: coordinates, elevation, magnetic variation, and
 * distance and course to a second coordinate. For a valid degree coordinate it then awaits the
 * online lookups in turn (time zone, address, road, online elevation), and after each one that
 * succeeds it extends the text and requests a map re-render.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Db;
using LanraVia.Dems;
using LanraVia.Geo;
using LanraVia.Portal;
using LanraVia.Portal.Geonames;
using BelviVo;
using BelviVo.UI.Maps;
using SylaNor.Maps.World;

namespace SylaNor.Maps.Dashboard
{
    public class CursorInfoPanel : DashTextPanel {

        readonly DashElement _element;

        public CursorInfoPanel() {
            // Runs first, so the bootstrap is done before the constructor reads any lookup string.
            EnsureInitialized();
            _element = DashElement.Cursor;
            AvailableInfos = new List<DashElementInfos>() {
                DashElementInfos.Coordinates,
                DashElementInfos.Elevation,
                DashElementInfos.MagneticVariation,
                DashElementInfos.AddresseOnline,
                DashElementInfos.RoadsurfaceOnline,
                DashElementInfos.TimeZoneOnline,
                DashElementInfos.ElevationOnline,
                DashElementInfos.DistLocationCursor
            };
            SetText(LookupString(33006));
            Allign = PanelAllign.DynamicWidth|PanelAllign.DynamicHeight;
            // Only these four flags start enabled, a subset of AvailableInfos.
            ElementInfos = DashElementInfos.Coordinates | DashElementInfos.AddresseOnline | DashElementInfos.ElevationOnline | DashElementInfos.RoadsurfaceOnline;
            X = 0;
            // The offset is scaled by the screen DPI factor and truncated, e.g. 45 * 1.5 = 67.5
            // gives 67, while Height stays at 45.
            Y = (int)((float)45 * BelviVo.UI.EtoHelper.ScreenDpiFactor);
            Width = 300;
            Height = 45;
            FontSize = 11;
            _backColor = Imaging.RgbaColor<byte>.LightMagenta;
            _foreColor = Imaging.RgbaColor<byte>.Black;
        }

        public override DashElement Element => _element;
        public override List<DashElementInfos> AvailableInfos { get; }

        internal static void EnsureInitialized() {
            Imaging.Bootstrap.HvQyAz();
        }

        internal static string LookupString(int id) {
            return Imaging.StringResources.aJl2(id);
        }

        /// <summary>
        /// The parameter array is read as follows: [0] is the cursor Coordinate, [2] an int passed
        /// to both searches, [3] an IMarkPoint that receives online elevation, and [4] a second
        /// Coordinate for distance. If any element equals LookupString(982), the call only flags a
        /// texture update.
        /// </summary>
        public async override Task ExecutePopupFunc(params object[] parameter)
        {
            if (parameter.Contains(LookupString(982))) {
                _needTextureUpdate = true;
                return;
            }

            Coordinate? cursorLocation = parameter[0] as Coordinate;
            if (cursorLocation == null)
                return;

            // Coordinates are written whenever the location is invalid, even if that flag is off,
            // so an invalid position still produces text.
            bool isValid = cursorLocation.Unit == Units.eUnits.Degree && cursorLocation.IsOk;
            string text = "";
            if (ElementInfos.HasFlag(DashElementInfos.Coordinates) || !isValid)
                HelperX.AddToString(ref text, LookupString(588), Coordinatesystems.ToStringCoo(cursorLocation));

            if (isValid) {
                if (ElementInfos.HasFlag(DashElementInfos.Elevation) || ElementInfos.HasFlag(DashElementInfos.ElevationOnline)) {
                    HelperX.AddToString(ref text, LookupString(588), Units.ToStringAlt(cursorLocation.Altitude, false, false));
                }

                if (ElementInfos.HasFlag(DashElementInfos.MagneticVariation)) {
                    var magVar = QvxApp.MagVarCalculator.SGMagVar(cursorLocation.Latitude, cursorLocation.Longitude);
                    HelperX.AddToString(ref text, LookupString(588), LookupString(227734) + magVar.ToString(LookupString(158850)));
                }

                if (ElementInfos.HasFlag(DashElementInfos.DistLocationCursor)) {
                    Coordinate? location = parameter[4] as Coordinate;
                    if (Coordinate.IsCoordinateOk(location)) {
                        double distance = Calculations.CalcDistanceMeter(cursorLocation, location);
                        double course = Calculations.CalcCourse(cursorLocation, location);
                        string distCourse = Units.ToStringDistCourse(distance, course, true);
                        // An altitude of zero on either point leaves the difference empty;
                        // otherwise e.g. 350 - 120 gives 230, formatted as an altitude.
                        string altDiff = location.Altitude == 0 || cursorLocation.Altitude == 0
                            ? ""
                            : Units.ToStringAlt(location.Altitude - cursorLocation.Altitude, false, false);
                        HelperX.AddToString(ref text, LookupString(1378), distCourse + LookupString(588) + altDiff);
                    }
                }
            }

            // The offline text is shown before any await; the online steps below run only for a
            // valid coordinate.
            SetText(text);
            if (!isValid)
                return;

            if (ElementInfos.HasFlag(DashElementInfos.TimeZoneOnline)) {
                // Each lookup is awaited before the next starts, so a slow service delays the
                // later ones. On success the offset is formatted from cursorLocation.
                var online = await GeoNamesTimezones.GetTimezone(cursorLocation);
                if (online) {
                    HelperX.AddToString(ref text, LookupString(588), Units.ToStringTimeOffset(cursorLocation));
                    SetText(text);
                    QvxApp.MapsManager.RequestRenderAll(eRenderLoopFlags.Render);
                }
            }

            if (ElementInfos.HasFlag(DashElementInfos.AddresseOnline))
            {
                var address = await MultiSearch.SearchAddress(cursorLocation, (int)parameter[2], null);
                if (address != null) {
                    // The address is kept on the coordinate's More data, and its long form is cut
                    // to 50 characters on a new line.
                    cursorLocation.More.Address = address;
                    HelperX.AddLine(ref text, Extensions.Ellipse(cursorLocation.More.Address.Long, 50, false, true));
                    SetText(text);
                    QvxApp.MapsManager.RequestRenderAll(eRenderLoopFlags.Render);
                }
            }

            if (ElementInfos.HasFlag(DashElementInfos.RoadsurfaceOnline))
            {
                IMark mark = await MultiSearch.SearchHighway(cursorLocation, (int)parameter[2]);
                if (mark != null) {
                    // The road name is left out if the text already contains it, for example from
                    // the address line, so it is not repeated.
                    string markText = text.Contains(mark.Name) ? "" : mark.Name;
                    HelperX.AddToString(ref markText, LookupString(8468), mark.Info);
                    HelperX.AddLine(ref text, markText);
                    SetText(text);
                    QvxApp.MapsManager.RequestRenderAll(eRenderLoopFlags.Render);
                }
            }

            // An altitude of zero is treated as missing, so only then is the online elevation
            // fetched.
            if (cursorLocation.Altitude == 0 && ElementInfos.HasFlag(DashElementInfos.ElevationOnline))
            {
                var online = await DemTools.GetElevation(cursorLocation);
                if (online)
                {
                    (parameter[3] as IMarkPoint).Alt = cursorLocation.Altitude;
                    string placeholder;
                    // The first of three placeholder strings found in the text is replaced by the
                    // elevation; if the last one is also absent, Replace leaves the text
                    // unchanged.
                    if (text.Contains(LookupString(227754)))
                        placeholder = LookupString(227754);
                    else if (text.Contains(LookupString(227764)))
                        placeholder = LookupString(227764);
                    else
                        placeholder = LookupString(227776);
                    text = text.Replace(placeholder, LookupString(588) + Units.ToStringAlt(cursorLocation.Altitude, false, false));
                    SetText(text);
                    QvxApp.MapsManager.RequestRenderAll(eRenderLoopFlags.Render);
                }
            }
        }
    }
}
