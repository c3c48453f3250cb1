/*
 * Seeds and upgrades the online-map database held by a ViewModel. It first checks that the model's
 * name matches the online maps and POIs resource. For a new file it creates the Meta and MapItem
 * tables, then reads a stored version number through Meta and runs numbered upgrade steps in
 * ascending order, each saving MapItem records into categories fetched or created by name. A local
 * counter follows each step, and its final value is written back to Meta once at the end, so a
 * file already at 12 passes through with no saves. Labels of items added by steps 2 and later are
 * gathered and returned as one comma-separated string, but only for files that existed before the
 * call.
 */
using LanraVia.Localization;
using LanraVia.Portal;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace LanraVia.Db
{
    /// <summary>
    /// Holds no state of its own; the single static method works entirely through the ViewModel
    /// passed in, reading and writing records and the version value only there.
    /// </summary>
    public class OnlineMapsPoisQv
    {
        /// <summary>
        /// Creates content of this viewmodel if needed
        /// </summary>
        /// <param name="vm">viewmodel to check</param>
        /// <param name="didntexistbefore">true: file was just created</param>
        /// <param name="addeditems">items that was added to the existing file</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CheckCreateContent(ViewModel vm, bool didntexistbefore, out string addeditems)
        {
            // Assigned before the early return because an out parameter must be set on every path;
            // callers that hit the return below, or that pass a freshly created file, always
            // receive an empty string.
            addeditems = string.Empty;
            // A null vm yields a null name through the null-conditional operator, and null never
            // equals the resource string, so a null model takes the same early return as any other
            // database and nothing is touched.
            if (vm?.Name != AppResources.DbOnlineMapsPois)
            {
                return;
            }

            // Tables are created only for a file flagged as new; for an existing file the version
            // check below decides which records are still missing.
            if (didntexistbefore)
            {
                // Create Tables
                vm.CreateTable<Meta>();
                // Meta has to exist before the version read below, and MapItem before the first
                // SaveMap call, so this block must stay ahead of both.
                vm.CreateTable<MapItem>();
            }

            // Expand MetaVersion
            int metaVersion;
            // The result of TryParse is ignored: when the stored text does not parse as an int,
            // metaVersion is left at 0, so a new file, or one whose value cannot be parsed, runs
            // every step starting with version 1.
            int.TryParse(Meta.GetValue(vm, Meta.MetaVersion), out metaVersion);
            // Set by each step that runs, so the version value is written only when at least one
            // step changed something.
            bool updateMetaVersion = false;
            // Collects the display labels reported to the caller; the version 1 step adds nothing
            // here, so only items from steps 2 onward can ever appear in the report.
            List<string> addeditemlist = new List<string>();

            // Version 1 seeds the default set of sources. The steps are separate if-blocks, not
            // else-if, so an old file falls through every later step in order: a file at 3 runs
            // steps 4, 5, 6, 10, possibly 11, and 12 in one call.
            if (metaVersion < 1)
            {
                // Add standard contents
                int idTraffic = vm.GetOrCreateCategorieId(DbCategories.TrafficGroupName, EnumsConsts.eDatatypes.Map);
                // Every item up to the next category lookup uses idTraffic; the tile URL keeps its
                // {X}, {Y} and {Z} tokens verbatim, and Flags stores the NoCaching enum as its int
                // value.
                vm.SaveMap(new MapItem()
                {
                    IdCat = idTraffic,
                    Layer = 10,
                    Name = MapItem.ServicePrefixForQvgp + AppResources.MapDisplayTraffic,
                    Flags = (int)EnumsConsts.eOnlineMapFlags.NoCaching,
                    Url = "http://mt1.google.com/vt/lyrs=h@144&src=app&x={X}&y={Y}&z={Z}&s=G",
                    Info = "http://www.google.com/maps",
                    Params = BaseHttpQV.UserAgentParamForQvgp,
                });
                // This and the next three entries share one tile URL, Info and Params and differ
                // only in Name and in having no Flags.
                vm.SaveMap(new MapItem()
                {
                    IdCat = idTraffic,
                    Layer = 0,
                    Name = "Speedcams.com #1",
                    Url = "http://tiles.speedcam.example/speedtraps/speedcams/{Z}/{X}/{Y}.png",
                    Info = "http://www.google.com/maps",
                    Params = BaseHttpQV.UserAgentParamForQvgp,
                });
                vm.SaveMap(new MapItem()
                {
                    IdCat = idTraffic,
                    Layer = 0,
                    Name = "Speedcams.com #2",
                    Url = "http://tiles.speedcam.example/speedtraps/speedcams/{Z}/{X}/{Y}.png",
                    Info = "http://www.google.com/maps",
                    Params = BaseHttpQV.UserAgentParamForQvgp,
                });
                vm.SaveMap(new MapItem()
                {
                    IdCat = idTraffic,
                    Layer = 0,
                    Name = "Speedcams.com #3",
                    Url = "http://tiles.speedcam.example/speedtraps/speedcams/{Z}/{X}/{Y}.png",
                    Info = "http://www.google.com/maps",
                    Params = BaseHttpQV.UserAgentParamForQvgp,
                });
                vm.SaveMap(new MapItem()
                {
                    IdCat = idTraffic,
                    Layer = 0,
                    Name = "Speedcams.com #4",
                    Url = "http://tiles.speedcam.example/speedtraps/speedcams/{Z}/{X}/{Y}.png",
                    Info = "http://www.google.com/maps",
                    Params = BaseHttpQV.UserAgentParamForQvgp,
                });

                // The same DbCategories.Map name is passed again in the version 3 and version 12
                // steps, so those later items are filed under the category this lookup finds or
                // creates.
                int idCat = vm.GetOrCreateCategorieId(DbCategories.Map, EnumsConsts.eDatatypes.Map);

                // Params holds a raw header line ending in a newline, the same form used later for
                // the Referer line in the version 3 step.
                vm.SaveMap(new MapItem()
                {
                    IdCat = idCat,
                    Name = "www.tracks-portal.example - POIs",
                    Url = "https://www.tracks-portal.example/pois/en/get.php?type={TYPE}&lat={Center-Latitude}&lon={Center-Longitude}&range={Radius}&zoom={Z}&limit=100000",
                    Info = "<h3>Layer available from OSM Maps! </h3> " +
                               "This index file Provides access to all support files automatically! parameters that are possible: <br/>{TYPE} (Potion, Other, Accommodation, Parking, RestArea, Traffic, Border) <br/>{Center-Latitude} {Center-Longitude} {Radius} {Boxnorth} {Boxwest} {Boxsouth} {Boxeast} {Z} {Zoom} <br/>Everything additional might change in future",
                    Params = "Accept: */*\n",
                });
                // Only this item sets Visible explicitly; every other record keeps whatever
                // default MapItem gives.
                vm.SaveMap(new MapItem()
                {
                    IdCat = idCat,
                    Name = "www.tracks-portal.example - TRACKS",
                    Url = "https://www.tracks-portal.example/pois/en/getj.php?lat={Center-Latitude}&lon={Center-Longitude}&range={Radius}&zoom={Z}",
                    Info = "<h3>Layer available from OSM Maps! </h3> " +
                               "This index file Provides access to all support files automatically! parameters that are possible: <br/>{TYPE} (Potion, Other, Accommodation, Parking, RestArea, Traffic, Border) <br/>{Center-Latitude} {Center-Longitude} {Radius} {Boxnorth} {Boxwest} {Boxsouth} {Boxeast} {Z} {Zoom} <br/>Everything additional might change in future",
                    Visible = true,
                    Params = "Accept: */*\n",
                });
                vm.SaveMap(new MapItem()
                {
                    IdCat = idCat,
                    Name = "www.tracks-portal.example - WEATHER",
                    Url = "http://www.tracks-portal.example/pois/en/zuege.php?lat={Center-Latitude}&lon={Center-Longitude}&range={Radius}&zoom={Z}",
                    Info = "<h3>Layer available from OSM Maps! </h3> " +
                               "This index file Provides access to all support files automatically! parameters that are possible: {Center-Latitude} {Center-Longitude} {Radius} {Boxnorth} {Boxwest} {Boxsouth} {Boxeast} {Z} {Zoom} <br/>Everything additional might change in future",
                    Params = "Accept: */*\n",
                });
                vm.SaveMap(new MapItem()
                {
                    IdCat = idCat,
                    Name = "www.tracks-portal.example - OVERLAYS",
                    Url = "https://www.tracks-portal.example/overlays/list.php",
                    Info = "List of the available overlays",
                    Params = "Accept: */*\n",
                });
                // Unlike its neighbours this entry has no Params, and its Info joins the two text
                // parts with Environment.NewLine, so the stored text differs by platform line
                // ending.
                vm.SaveMap(new MapItem()
                {
                    IdCat = idCat,
                    Name = "www.tracks-portal.example - Rastplaetze.de.de.POIs",
                    Url = "http://www.tracks-portal.example/pois/en/get.php?type=Rastplätze&lat={Center-Latitude}&lon={Center-Longitude}&range={Radius}&zoom={Z}",
                    Info = "<h3>Layer available from OSM Maps! <br/>{TYPE} (Rastplätze and more)" +
                              System.Environment.NewLine + "This index file Provides access to all support files automatically! parameters that are possible: {Center-Latitude} {Center-Longitude} {Radius} {Boxnorth} {Boxwest} {Boxsouth} {Boxeast} {Z} {Zoom} <br/>Everything additional might change in future",
                });
                vm.SaveMap(new MapItem()
                {
                    IdCat = idCat,
                    Name = "www.tracks-portal.example - WEATHER (de)",
                    Url = "http://www.tracks-portal.example/pois/de/zuege.php?lat={Center-Latitude}&lon={Center-Longitude}&range={Radius}&zoom={Z}",
                    Info = "<h3>Layer available from OSM Maps! </h3> " +
                               "This index file Provides access to all support files automatically! parameters that are possible: {Center-Latitude} {Center-Longitude} {Radius} {Boxnorth} {Boxwest} {Boxsouth} {Boxeast} {Z} {Zoom} <br/>Everything additional might change in future",
                    Params = "Accept: */*\n",
                });
                // The two Radar 2.0 entries below are looked up again by exact Name in the version
                // 10 step, so a change to either Name here means that step no longer finds the
                // record.
                vm.SaveMap(new MapItem()
                {
                    IdCat = idCat,
                    Name = "[Advanced] www.tracks-portal.example - Radar 1.0 OSM.org",
                    Info = "Speed camera overlay radar.example/js/radar.js",
                    Url = "http://radar.example/js/radar_query.php",
                });
                // Bounding box as stored: north 65, south 30, west -10, east 20, with zoom limited
                // to 1 through 16; the version 10 step later widens this box on existing records.
                vm.SaveMap(new MapItem()
                {
                    IdCat = idCat,
                    Name = "[Advanced] www.tracks-portal.example - Radar 2.0 OSM.org",
                    Info = "Speed camera overlay, source: " + HelperX.HtmlLink("http://radar.example/", null, false) + "<br/>",
                    Url = "http://radar.example/ws1/js/radar.js",
                    MinZoomLevel = 1,
                    MaxZoomLevel = 16,
                    AreaNorth = 65,
                    AreaWest = -10,
                    AreaSouth = 30,
                    AreaEast = 20,
                });
                vm.SaveMap(new MapItem()
                {
                    IdCat = idCat,
                    Name = "[Advanced] www.tracks-portal.example - Radar 2.0 Air.org",
                    Info = "Speed camera overlay (air), source: " + HelperX.HtmlLink("http://radar.example/", null, false) + "<br/>",
                    Url = "http://radar.example/ws1/js/radar_acromap.js",
                    MinZoomLevel = 1,
                    MaxZoomLevel = 16,
                    AreaNorth = 65,
                    AreaWest = -10,
                    AreaSouth = 30,
                    AreaEast = 20,
                });
                vm.SaveMap(new MapItem()
                {
                    IdCat = idCat,
                    Name = "[Advanced] Radar 3.0",
                    Info = "Radar overlay, source: " + HelperX.HtmlLink("http://radar3.example/", null, false) + "<br/>",
                    Url = "http://radar3.example/js/radar.js",
                });
                // Layer 20 and a zoom range of 7 to 18; the {APIKEY} token stays in the URL and
                // Info as literal text.
                vm.SaveMap(new MapItem()
                {
                    IdCat = idCat,
                    Layer = 20,
                    Name = "Windy API WEATHER",
                    Url = "https://api.windy.com/api/webcams/v2/list/bbox={BOUNDI},{SOUTHI},{NORTHI},{WESTI}/limit=50/offset=0/orderby=viewCount/properties=title?show=webcams:image,location,player&lang=de&key={APIKEY}",
                    Info = "<h3>Needs APIKEY: https://api.windy.com/api/webcams/v2/list/bbox={BOUNDI},{SOUTHI},{NORTHI},{WESTI}/limit=50/offset=0/orderby=viewCount/properties=title?show=webcams:image,location,player&lang=de&key={APIKEY}",
                    MinZoomLevel = 7,
                    MaxZoomLevel = 18,
                });

                // Looked up by AppResources.TextWeather, while the version 5 step uses
                // DbCategories.WeatherCategory; the two items share a category only if both names
                // resolve to the same entry.
                int idWeather = vm.GetOrCreateCategorieId(AppResources.TextWeather, EnumsConsts.eDatatypes.Map);
                // The four weather overlays below are alike except for Name and the path segment
                // of the tile URL; each carries Layer 10 and NoCaching.
                vm.SaveMap(new MapItem()
                {
                    IdCat = idWeather,
                    Layer = 10,
                    Name = "Weather overlay 1",
                    Info = "Weather overlay",
                    Flags = (int)EnumsConsts.eOnlineMapFlags.NoCaching,
                    Url = "https://weather.example/layer1/{Z}/{X}/{Y}.png",
                });
                vm.SaveMap(new MapItem()
                {
                    IdCat = idWeather,
                    Layer = 10,
                    Name = "Weather overlay 2",
                    Info = "Weather overlay",
                    Flags = (int)EnumsConsts.eOnlineMapFlags.NoCaching,
                    Url = "https://weather.example/layer2/{Z}/{X}/{Y}.png",
                });
                vm.SaveMap(new MapItem()
                {
                    IdCat = idWeather,
                    Layer = 10,
                    Name = "Weather overlay 3",
                    Info = "Weather overlay",
                    Flags = (int)EnumsConsts.eOnlineMapFlags.NoCaching,
                    Url = "https://weather.example/layer3/{Z}/{X}/{Y}.png",
                });
                vm.SaveMap(new MapItem()
                {
                    IdCat = idWeather,
                    Layer = 10,
                    Name = "Weather overlay 4",
                    Info = "Weather overlay",
                    Flags = (int)EnumsConsts.eOnlineMapFlags.NoCaching,
                    Url = "https://weather.example/layer4/{Z}/{X}/{Y}.png",
                });

                // The literal name "Radar" is passed again in the version 4 step, so overlays 6
                // and 7 are filed under the category found or created here.
                int idRadar = vm.GetOrCreateCategorieId("Radar", EnumsConsts.eDatatypes.Map);
                vm.SaveMap(new MapItem()
                {
                    IdCat = idRadar,
                    Name = "Radar overlay 1",
                    Url = "https://radar.example/overlay1/{Z}/{X}/{Y}.png",
                    Info = "Speed camera overlay",
                    Params = BaseHttpQV.UserAgentParamForQvgp,
                });
                vm.SaveMap(new MapItem()
                {
                    IdCat = idRadar,
                    Name = "Radar overlay 2",
                    Url = "https://radar.example/overlay2/{Z}/{X}/{Y}.png",
                    Info = "Speed camera overlay",
                    Params = BaseHttpQV.UserAgentParamForQvgp,
                });
                // Overlays 3 and 5 set Layer 20, while 1, 2 and 4 leave Layer at its default.
                vm.SaveMap(new MapItem()
                {
                    IdCat = idRadar,
                    Layer = 20,
                    Name = "Radar overlay 3",
                    Url = "https://radar.example/overlay3/{Z}/{X}/{Y}.png",
                    Info = "Speed camera overlay",
                    Params = BaseHttpQV.UserAgentParamForQvgp,
                });
                vm.SaveMap(new MapItem()
                {
                    IdCat = idRadar,
                    Name = "Radar overlay 4",
                    Url = "https://radar.example/overlay4/{Z}/{X}/{Y}.png",
                    Info = "Speed camera overlay",
                    Params = BaseHttpQV.UserAgentParamForQvgp,
                });
                vm.SaveMap(new MapItem()
                {
                    IdCat = idRadar,
                    Layer = 20,
                    Name = "Radar overlay 5",
                    Url = "https://radar.example/overlay5/{Z}/{X}/{Y}.png",
                    Info = "Speed camera overlay",
                    Params = BaseHttpQV.UserAgentParamForQvgp,
                });

                // The same business index category name is used by the version 6 step, which adds
                // one more item there.
                int idBusinessIndex = vm.GetOrCreateCategorieId(DbCategories.BusinessIndexGroupName, EnumsConsts.eDatatypes.Map);
                // Zoom range 0 to 12; the URL tokens such as {Keyword} and {Cityname} are stored
                // as written.
                vm.SaveMap(new MapItem()
                {
                    IdCat = idBusinessIndex,
                    Name = "Google Firmen",
                    Url = "http://www.google.com/search?hl=en&gl=in&tbm=lcl&output=search&sa=X&ei=&q={Keyword}&near={Keyword},+{Cityname}&btnG=+Search+",
                    MinZoomLevel = 0,
                    MaxZoomLevel = 12,
                    Info = "Business search near the map center",
                });
                vm.SaveMap(new MapItem()
                {
                    IdCat = idBusinessIndex,
                    Name = "Suma",
                    Url = "http://de.suma-ev.de/suche.html?category=&street=&plz={POSTCODE}&city={CITYNAME}&search={KEYWORD}",
                    Info = "Search by keyword",
                });
                vm.SaveMap(new MapItem()
                {
                    IdCat = idBusinessIndex,
                    Name = "Verzeichnis Telefonbuch",
                    Url = "http://www.phonebook.example/geolocation/geolocation.php?adrtype=coords&lon={Center-Longitude}&lat={Center-Latitude}&radius={Radius}&mod={KEYWORD}&submit=SUCHE",
                    Info = "Search by keyword",
                });
                vm.SaveMap(new MapItem()
                {
                    IdCat = idBusinessIndex,
                    Name = "Vufind Travel Guide",
                    Url = "http://catalog.example/search/Results?jumpto=0&lookfor={Keyword}&type=Keyword",
                    Info = "Search by keyword",
                });

                // Worldwide entry spans the full longitude range of -180 to 180 and latitudes from
                // -85 to 85, with zoom 1 through 19.
                int idWorldwide = vm.GetOrCreateCategorieId("Worldwide", EnumsConsts.eDatatypes.Map);
                vm.SaveMap(new MapItem()
                {
                    IdCat = idWorldwide,
                    Name = "Worldwide POIs",
                    Url = "https://pois.example/get.php?lat={Center-Latitude}&lon={Center-Longitude}&range={Radius}&zoom={Z}",
                    AreaEast = 180,
                    AreaWest = -180,
                    AreaNorth = 85,
                    AreaSouth = -85,
                    MinZoomLevel = 1,
                    MaxZoomLevel = 19,
                });

                // The three North America overlays share zoom 2 to 15 and one box: north 70, south
                // 23, west -170, east -50.
                int idNorthAmerica = vm.GetOrCreateCategorieId("North America", EnumsConsts.eDatatypes.Map);
                vm.SaveMap(new MapItem()
                {
                    IdCat = idNorthAmerica,
                    Name = "North America overlay 1",
                    Url = "https://na-tiles.example/layer1/{Z}/{X}/{Y}.png",
                    MinZoomLevel = 2,
                    MaxZoomLevel = 15,
                    Info = "North America overlay 1",
                    AreaNorth = 70,
                    AreaWest = -170,
                    AreaSouth = 23,
                    AreaEast = -50,
                });
                vm.SaveMap(new MapItem()
                {
                    IdCat = idNorthAmerica,
                    Name = "North America overlay 2",
                    Url = "https://na-tiles.example/layer2/{Z}/{X}/{Y}.png",
                    MinZoomLevel = 2,
                    MaxZoomLevel = 15,
                    Info = "North America overlay 2",
                    AreaNorth = 70,
                    AreaWest = -170,
                    AreaSouth = 23,
                    AreaEast = -50,
                });
                vm.SaveMap(new MapItem()
                {
                    IdCat = idNorthAmerica,
                    Name = "North America overlay 3",
                    Url = "https://na-tiles.example/layer3/{Z}/{X}/{Y}.png",
                    MinZoomLevel = 2,
                    MaxZoomLevel = 15,
                    Info = "North America overlay 3",
                    AreaNorth = 70,
                    AreaWest = -170,
                    AreaSouth = 23,
                    AreaEast = -50,
                });

                // Both route entries below need an {APIKEY} value; their Info is HTML built with
                // HelperX.HtmlLink.
                int idTM = vm.GetOrCreateCategorieId(DbCategories.GpsTracksTravelGuideCategory, EnumsConsts.eDatatypes.Map);
                vm.SaveMap(new MapItem()
                {
                    IdCat = idTM,
                    Name = "TM Route - google.com/maps",
                    Info = "<h3>Needs APIKEY: " + HelperX.HtmlLink("https://openrouteservice.org/sign-up", null, false) + ".",
                    Url = "https://www.google.com/maps/embed/v1/directions?origin={FromLat},{FromLon}&destination={TimeTo}&avoid=tolls%7Chighways%7Cferries&key={APIKEY}",
                });
                vm.SaveMap(new MapItem()
                {
                    IdCat = idTM,
                    Name = "TM Route - openstreetmap.org/directions",
                    Info = "<h3>Needs APIKEY: " + HelperX.HtmlLink("https://openrouteservice.org/sign-up", null, false) + ".",
                    Url = "https://api.openrouteservice.org/directions?api_key={APIKEY}&coordinates={CURRENT-LON},{CURRENT-LAT}%7C{Time-To-LON},{Time-To-LAT}&profile=driving-car&geometry_format=geojson&instructions=true&language=de",
                });

                // The three Central Europe overlays share zoom 6 to 18 and the box north 50, south
                // 46, west 9, east 18.
                int idCentralEurope = vm.GetOrCreateCategorieId("Central Europe", EnumsConsts.eDatatypes.Map);
                vm.SaveMap(new MapItem()
                {
                    IdCat = idCentralEurope,
                    Name = "Central Europe overlay 1",
                    Info = "Regional overlay, source: " + HelperX.HtmlLink("https://regional.example/", null, false) + ".",
                    Url = "https://regional.example/layer1/{Z}/{X}/{Y}.png",
                    MinZoomLevel = 6,
                    MaxZoomLevel = 18,
                    AreaNorth = 50,
                    AreaWest = 9,
                    AreaSouth = 46,
                    AreaEast = 18,
                });
                vm.SaveMap(new MapItem()
                {
                    IdCat = idCentralEurope,
                    Name = "Central Europe overlay 2",
                    Info = "Regional overlay, source: " + HelperX.HtmlLink("https://regional.example/", null, false) + ".",
                    Url = "https://regional.example/layer2/{Z}/{X}/{Y}.png",
                    MinZoomLevel = 6,
                    MaxZoomLevel = 18,
                    AreaNorth = 50,
                    AreaWest = 9,
                    AreaSouth = 46,
                    AreaEast = 18,
                });
                vm.SaveMap(new MapItem()
                {
                    IdCat = idCentralEurope,
                    Name = "Central Europe overlay 3",
                    Info = "Regional overlay, source: " + HelperX.HtmlLink("https://regional.example/", null, false) + ".",
                    Url = "https://regional.example/layer3/{Z}/{X}/{Y}.png",
                    MinZoomLevel = 6,
                    MaxZoomLevel = 18,
                    AreaNorth = 50,
                    AreaWest = 9,
                    AreaSouth = 46,
                    AreaEast = 18,
                });

                // Only the local counter moves here; the stored value changes once, after all
                // steps, at the Meta.SetValue call below.
                metaVersion = 1;
                updateMetaVersion = true;
            }
            // Version 2 saves two predefined MapItem objects taken from static Map properties of
            // other classes instead of building them inline.
            if (metaVersion < 2)
            {
                int IdFrRider = vm.GetOrCreateCategorieId(DbCategories.TourRider, EnumsConsts.eDatatypes.Map);
                MapItem riderMap = TourenfahrerDatabase.Map;
                // IdCat is assigned on the object returned by the Map property itself before
                // saving, so that object now carries this category id.
                riderMap.IdCat = IdFrRider;
                vm.SaveMap(riderMap);
                // The report receives this fixed English label, not the saved item's Name.
                addeditemlist.Add("Tour rider database");

                MapItem overpassMap = OsmPoisOverpass.Map;
                overpassMap.IdCat = IdFrRider;
                vm.SaveMap(overpassMap);
                addeditemlist.Add("OSM POIs (Overpass)");

                // A file that reached 1 in this same call continues into this step at once, so a
                // version 0 file ends the call at 12, or at 12 after 11 on a QVM platform.
                metaVersion = 2;
                updateMetaVersion = true;
            }
            // Version 3 adds one item to the same Map category used by the version 1 defaults.
            if (metaVersion < 3)
            {
                int idMap = vm.GetOrCreateCategorieId(DbCategories.Map, EnumsConsts.eDatatypes.Map);
                // Params carries a Referer header line, and Info joins its text with
                // Environment.NewLine; zoom is 0 to 18.
                vm.SaveMap(new MapItem()
                {
                    IdCat = idMap,
                    Name = "www.autoportal.example",
                    Url = "http://www.autoportal.example/index.php?type={TYPE}&lat={Center-Latitude}&lon={Center-Longitude}&range={Radius}",
                    Info = "<h3>Layer available from OSM Maps! </h3> " +
                               "This index file Provides access to all support files automatically! parameters that are possible: <br/>{TYPE} (Potion, Other, Accommodation, Parking, RestArea, Traffic, Border) <br/>{Center-Latitude} {Center-Longitude} {Radius} {Boxnorth} {Boxwest} {Boxsouth} {Boxeast} {Z} {Zoom} <br/>Everything additional might change in future" +
                               System.Environment.NewLine + "At the moment only a fraction of the index is covered, check again in a couple of weeks." +
                               System.Environment.NewLine + "Everything additional might change in future",
                    Params = "Referer: http://www.autoportal.example/index.php\n",
                    MinZoomLevel = 0,
                    MaxZoomLevel = 18,
                });
                // Label reported for this step, for files that existed before the call.
                addeditemlist.Add("www.autoportal.example POIs");

                metaVersion = 3;
                updateMetaVersion = true;
            }
            // Version 4 adds two more overlays to the "Radar" category; both use Layer 20, and
            // only overlay 6 sets NoCaching.
            if (metaVersion < 4)
            {
                int idRadar = vm.GetOrCreateCategorieId("Radar", EnumsConsts.eDatatypes.Map);
                vm.SaveMap(new MapItem()
                {
                    IdCat = idRadar,
                    Name = "Radar overlay 6",
                    Url = "https://radar.example/overlay6/{Z}/{X}/{Y}.png",
                    Info = "Speed camera overlay",
                    Params = BaseHttpQV.UserAgentParamForQvgp,
                    Flags = (int)(EnumsConsts.eOnlineMapFlags.NoCaching),
                    Layer = 20,
                });
                vm.SaveMap(new MapItem()
                {
                    IdCat = idRadar,
                    Name = "Radar overlay 7",
                    Url = "https://radar.example/overlay7/{Z}/{X}/{Y}.png",
                    Info = "Speed camera overlay",
                    Params = BaseHttpQV.UserAgentParamForQvgp,
                    Layer = 20,
                });

                metaVersion = 4;
                updateMetaVersion = true;
            }
            // Version 5 adds a webcam item at Layer 20 to the weather category named by
            // DbCategories.WeatherCategory.
            if (metaVersion < 5)
            {
                int idWeather = vm.GetOrCreateCategorieId(DbCategories.WeatherCategory, EnumsConsts.eDatatypes.Map);
                vm.SaveMap(new MapItem()
                {
                    IdCat = idWeather,
                    Name = "Windy API WEBCAMS",
                    Url = "https://api.windy.com/api/webcams/v2/list/bbox={BOUNDI},{SOUTHI},{NORTHI},{WESTI}/limit=50/offset=0/orderby=viewCount/properties=title?show=webcams:image,location,player&lang=de&key={APIKEY}",
                    Info = "<h3>Needs APIKEY",
                    Layer = 20,
                });
                addeditemlist.Add("Windy API WEBCAMS (weather)");

                metaVersion = 5;
                updateMetaVersion = true;
            }
            // Version 6 adds a keyword search overlay to the business index category.
            if (metaVersion < 6)
            {
                int idBusinessIndex = vm.GetOrCreateCategorieId(DbCategories.BusinessIndexGroupName, EnumsConsts.eDatatypes.Map);
                vm.SaveMap(new MapItem()
                {
                    IdCat = idBusinessIndex,
                    Name = "Business overlay",
                    Url = "https://business.example/search?q={KEYWORD}&lat={Center-Latitude}&lon={Center-Longitude}",
                    Info = "Search by keyword",
                    Layer = 20,
                });
                addeditemlist.Add("Business overlay (search)");

                metaVersion = 6;
                updateMetaVersion = true;
            }
            // Numbers 7 to 9 are never used as steps: a stored value from 6 to 9 enters this block
            // and ends at 10. This step changes existing records rather than adding any, so it
            // puts nothing into the report.
            if (metaVersion < 10)
            {
                int idGroup = vm.GetOrCreateCategorieId(DbCategories.Map, EnumsConsts.eDatatypes.Map);

                // FindFirstMark searches Map records by exact Name; casting a null result still
                // gives null, so when the record is missing it is simply skipped.
                var url1 = (MapItem)vm.FindFirstMark("[Advanced] www.tracks-portal.example - Radar 2.0 OSM.org", EnumsConsts.eDatatypes.Map, 0);
                if (url1 != null)
                {
                    // Widens the box from north 65, west -10, south 30, east 20 to 75, -40, 20,
                    // 40, replacing whatever area the stored record had.
                    url1.AreaNorth = 75;
                    url1.AreaWest = -40;
                    url1.AreaSouth = 20;
                    url1.AreaEast = 40;
                    vm.SaveMap(url1);
                }
                // Same widening for the Air variant, saved separately; either lookup can fail
                // without affecting the other.
                url1 = (MapItem)vm.FindFirstMark("[Advanced] www.tracks-portal.example - Radar 2.0 Air.org", EnumsConsts.eDatatypes.Map, 0);
                if (url1 != null)
                {
                    url1.AreaNorth = 75;
                    url1.AreaWest = -40;
                    url1.AreaSouth = 20;
                    url1.AreaEast = 40;
                    vm.SaveMap(url1);
                }

                metaVersion = 10;
                updateMetaVersion = true;
            }
            // Step 11 runs only on QVM platforms. Elsewhere it is skipped and step 12 then records
            // 12, so a later call for the same file on a QVM platform will not run step 11.
            if (PlatformDependant.IsQVM)
            {
                if (metaVersion < 11)
                {
                    int idGroup = vm.GetOrCreateCategorieId(AppResources.Info, EnumsConsts.eDatatypes.Map);

                    // Uses Source rather than Url, Layer 10001, and two enum flags merged with
                    // bitwise OR into one int; the box is north 55, west 5, south 47, east 16.
                    var mapRealTime = new MapItem()
                    {
                        IdCat = idGroup,
                        Name = "GenTourMan (PC - laufend aktuell)",
                        Info = "ProgramInfo. Hier das Layout für welches, soll das Programm Tourdaten von der Webseite holen (Alias auf http://www.tour-portal.example/GenTourMan/ )." +
                               System.Environment.NewLine + "Achtung: Das PC Programm GenTourManX wird auf dieser Webseite laufend weiterentwickelt.",
                        Source = "www.upload.tracks-portal.example/getdaten/?allekarten=ja&allepois=ja&ueber=ja",
                        Layer = 10001,
                        Flags = (int)(EnumsConsts.eOnlineMapFlags.NoDownloads | EnumsConsts.eOnlineMapFlags.PcOnly),
                        AreaNorth = 55,
                        AreaWest = 5,
                        AreaSouth = 47,
                        AreaEast = 16,
                    };
                    vm.SaveMap(mapRealTime);
                    // Reported only when this platform branch runs.
                    addeditemlist.Add("GenTourMan (PC)");

                    metaVersion = 11;
                    updateMetaVersion = true;
                }
            }
            // Version 12 adds a raw CSV POI source to the Map category; its Info contains a
            // literal backslash-n newline rather than Environment.NewLine.
            if (metaVersion < 12)
            {
                int idMap = vm.GetOrCreateCategorieId(DbCategories.Map, EnumsConsts.eDatatypes.Map);
                var mnew = new MapItem()
                {
                    IdCat = idMap,
                    Name = "www.tracks-portal.example - Rastplaetze CSV",
                    Url = "http://www.tracks-portal.example/pois/de/getfs.php",
                    Info = "Layer available from OSM Maps! +\nThis index raw POI parket as csv",
                };
                vm.SaveMap(mnew);
                addeditemlist.Add("www.tracks-portal.example - Rastplaetze CSV");

                metaVersion = 12;
                updateMetaVersion = true;
            }
            // Because the version is written only here, an exception in any step leaves the stored
            // value unchanged, and the next call repeats every pending step, including saves that
            // already happened.
            if (updateMetaVersion)
            {
                // Stored as the decimal string of the counter, matching the int.TryParse read at
                // the start.
                Meta.SetValue(vm, Meta.MetaVersion, metaVersion.ToString());
            }

            // A new file reports nothing even though every step ran; an existing file reports only
            // when steps 2 or later added items.
            if (!didntexistbefore && addeditemlist.Count > 0)
            {
                // Labels are joined with a bare comma and no space. For example, an existing file
                // at 4 on a non-QVM platform runs steps 5, 6, 10 and 12 and returns "Windy API
                // WEBCAMS (weather),Business overlay (search)," followed by the Rastplaetze CSV
                // label.
                addeditems = string.Join(",", addeditemlist);
            }
        }
    }
}
