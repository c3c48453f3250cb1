/*
 * Seeds and upgrades a database's catalogue of map layers and online POI sources, using a stored
 * content version so that each block of inserts runs only once per database. CheckCreateContent
 * creates the Meta and MapItem tables when the caller reports a new database, then reads the
 * stored version. It runs numbered blocks in ascending order, each guarded by "version < step" and
 * each raising version when it finishes. Blocks 3 to 6 run only when PlatformDependant.IsQvX is
 * true. At the end the reached version is written back once, and labels for some added items are
 * returned when an existing database was upgraded.
 */
using LanraVia.Localization;
using LanraVia.Portal;
using LanraVia.Qmv;
using System;
using System.Collections.Generic;

#region LanraVia.Db

namespace LanraVia.Db
{
    /// <summary>
    /// Holds only the static seeding routine and keeps no state, so all reads and writes go through
    /// the ViewModel passed in.
    /// </summary>
    public class OnlineMapsPois
    {
        /// <summary>
        /// The attribute tells the JIT never to inline this method, so it always runs as its own
        /// frame rather than being folded into a caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static public void CheckCreateContent(ViewModel vm, bool didntexistbefore, out string addeditems)
        {
            // Tables are created only when the caller says the database is new, before the version
            // lookup below and before any SaveMap call touches them.
            if (didntexistbefore)
            {
                vm.CreateTable<Meta>();
                vm.CreateTable<MapItem>();
            }
            #region Version check
            int version;
            // A missing, empty or non-numeric stored version leaves version at 0 from TryParse, so
            // every step below runs as if on a fresh catalogue.
            int.TryParse(Meta.GetValue(vm, MetaKeys.MapsContentVersion), out version);

            // Records whether any block ran, so the single Meta write at the end happens only when
            // something was added and an up-to-date database is left untouched.
            bool versionHasChanged = false;
            // Only blocks 2, 3, 5 and 6 add labels here; blocks 1 and 4 save entries without
            // reporting them. The labels are fixed short strings, not the entries' Name values.
            var addedItems = new List<string>();
            // The out parameter must be assigned on every path. It stays null for a new database,
            // and for an upgrade in which no labelled block ran.
            addeditems = null;

            // Each block compares the running version against its own step number, so steps must
            // keep increasing. Example: a stored version of 1 skips this block, runs block 2, and
            // version becomes 2; on a non-QvX platform "2" is then stored.
            int step = 1;
            if (version < step)
            {
                int cat;

                #region Map Categories

                // The id returned here becomes IdCat for every following SaveMap until cat is
                // reassigned for the next group.
                cat = vm.GetOrCreateCategorieId(MetaKeys.SpecialCategParkingVehicle, EnumsConsts.eDatatypes.Map);
                // Names taken from AppResources are resolved in the current UI language when the
                // block runs and are stored as plain text. Since the block never runs again, a
                // later language change does not rewrite them.
                vm.SaveMap(new MapItem { IdCat = cat, Layer = 10, Name = "1 " + AppResources.MapDisplayTraffic, Flags = Mapitemflags.Cache_false, Url = "asset:///Traffic2.htm", Info = "Google", Params = "mxn.service=multideck" });
                // The Url is picked by HelperX.IsGerman at seeding time, so the stored value
                // depends on the language active on first run.
                vm.SaveMap(new MapItem { IdCat = cat, Layer = 0, Name = AppResources.MapDisplayConstruc, Info = "Google", Url = HelperX.IsGerman ? "PreDef|/13|32 Baustellen|77D1010001C1382D38876BC13632BBC9" : "PreDef|/12|32 Construc|77D1010001C1382D38876BC13632BBC9", Params = "mxn.service=multideck" });
                vm.SaveMap(new MapItem { IdCat = cat, Layer = 0, Name = AppResources.TrafficMap + " (Alerts)", Url = HelperX.IsGerman ? "PreDef|/13|33 Alerts|01E960703F1792AFE9E00A1AB88F85EC" : "PreDef|/12|33 Alerts|01E960703F1792AFE9E00A1AB88F85EC", Info = "Google", Params = "mxn.service=multideck" });

                // Most entries in this group share one raster Url template with {tilex}, {tiley}
                // and {zoom} tokens, which are stored here unchanged.
                cat = vm.GetOrCreateCategorieId(MetaKeys.Mapxtreme, EnumsConsts.eDatatypes.Map);
                vm.SaveMap(new MapItem { IdCat = cat, Name = "Infrarot", Url = "mxn.raster.service:http://203.0.113.9:30000/wms.axl/?mapName=world.imagery&session=YOUR_SESSION_ID&tileX={tilex}&tileY={tiley}&zoomLevel={zoom}", Info = "Google", Params = "mxn.service=multideck" });
                vm.SaveMap(new MapItem { IdCat = cat, Name = "Infrared", Url = "mxn.raster.service:http://203.0.113.9:30000/wms.axl/?mapName=world.imagery.colorinfrared&session=YOUR_SESSION_ID&tileX={tilex}&tileY={tiley}&zoomLevel={zoom}", Info = "Google", Params = "mxn.service=multideck" });
                vm.SaveMap(new MapItem { IdCat = cat, Name = "Imagery Panchromatic", Url = "mxn.raster.service:http://203.0.113.9:30000/wms.axl/?mapName=world.imagery.panchromatic&session=YOUR_SESSION_ID&tileX={tilex}&tileY={tiley}&zoomLevel={zoom}", Info = "Google", Params = "mxn.service=multideck" });
                vm.SaveMap(new MapItem { IdCat = cat, Name = "Imagery Colorized", Url = "mxn.raster.service:http://203.0.113.9:30000/wms.axl/?mapName=world.imagery.colorized&session=YOUR_SESSION_ID&tileX={tilex}&tileY={tiley}&zoomLevel={zoom}", Info = "Google", Params = "mxn.service=multideck" });
                // Unlike its neighbours, this entry sets no Params, and its Info spans two lines
                // joined with Environment.NewLine.
                vm.SaveMap(new MapItem { IdCat = cat, Name = "Nautic", Url = "mxn.raster.service:http://203.0.113.9:30000/wms.axl/?mapName=world.publisher.nautical.gcm100&session=YOUR_SESSION_ID&tileX={tilex}&tileY={tiley}&zoomLevel={zoom}", Info = "Google" + Environment.NewLine + "Service is fee-based by Mapxtreme" });
                vm.SaveMap(new MapItem { IdCat = cat, Name = "World Drive2", Url = "mxn.raster.service:http://203.0.113.9:30000/wms.axl/?mapName=world.publisher.worldatlas&session=YOUR_SESSION_ID&tileX={tilex}&tileY={tiley}&zoomLevel={zoom}", Info = "Google", Params = "mxn.service=multideck" });
                vm.SaveMap(new MapItem { IdCat = cat, Name = LanraVia.Localization.AppResources.TerrafApis, Info = "Quellen-Angabe: \r\nVeranstalter für Mitglieder", Url = "http://members.example/a4y/files/x_a4y_kml/kml/a4myrrmaps.kml" });
                // This entry and the next limit themselves to zoom 1 to 18 and to the bounds North
                // 65, South 30, West -10 and East 20.
                vm.SaveMap(new MapItem { IdCat = cat, Name = "Motorradtreffs (Hungar)", Info = "Quellen-Angabe: www.motorradtreffs.eu" + HelperX.HtmlLink("http://www.motorradtreffs.eu", null, false) + " für Mitglieder", Url = "http://http://kml.example/Download/Google_Earth_Files/MzAzNjAzNg==/a4y/files/x_a4y_kml/kml/,www.motorradtreffs.eu/private/GoogleEarth/Motorrad-Treffs.kmz.skm.kml", MinZoomLevel = 1, MaxZoomLevel = 18, AreaNorth = 65, AreaWest = -10, AreaSouth = 30, AreaEast = 20 });
                vm.SaveMap(new MapItem { IdCat = cat, Name = "Htreffs (Motorradalarm)", Info = "Quellen-Angabe: www.motorradalarm.de" + HelperX.HtmlLink("http://www.motorradtreffs.eu", null, false) + " für Mitglieder", Url = "http://http://kml.example/Download/Google_Earth_Files/MzAzNjAzNg==/a4y/files/x_a4y_kml/kml/,www.motorradalarm.de/community/mgmap2.kmz.skm.kml", MinZoomLevel = 1, MaxZoomLevel = 18, AreaNorth = 65, AreaWest = -10, AreaSouth = 30, AreaEast = 20 });
                vm.SaveMap(new MapItem { IdCat = cat, Name = "Biketreffs ?", Info = "Quellen-Angabe: www.m-biketreffs.de" + HelperX.HtmlLink("http://maps.google.de/maps/ms?ie=UTF8&hl=de&t=h&msa=0&msid=103936760245438348172.00045d2619f39016954f2&z=7", null, false) + " für Mitglieder", Url = "http://http://kml.example/Download/Google_Earth_Files/MzAzNjAzNg==/a4y/files/x_a4y_kml/kml/,m-biketreffs.de/kml/Membershop_Biketreffs_Mitglieder1.kml" });
                vm.SaveMap(new MapItem { IdCat = cat, Name = "Alpen (Biker-Treffs)", Url = "http://bikertreffs.example/biker/kml/Alpen_Biker-Treffs.kml", Info = "Quellen-Angabe: http://bikertreffs.example/" });
                // The Name comes from a resource format string filled with a fixed argument. Url
                // and Info are empty strings, and the zoom range is 7 to 18.
                vm.SaveMap(new MapItem { IdCat = cat, Layer = 20, Name = string.Format(AppResources.NoScaleRightsProtectedXandY, "(Web) Mobil-funk-netz"), Url = "", Info = "", MinZoomLevel = 7, MaxZoomLevel = 18 });

                // This category name is a localized resource rather than a MetaKeys value, so the
                // name passed to GetOrCreateCategorieId depends on the language at seeding time.
                cat = vm.GetOrCreateCategorieId(AppResources.TextWeather, EnumsConsts.eDatatypes.Map);
                vm.SaveMap(new MapItem { IdCat = cat, Layer = 10, Name = "Wetter 2-TTl-non transp", Info = "MM", Flags = Mapitemflags.Cache_false, Url = "https://maps.hereapi.com/v3/background/mc/12/1847/1261/png8?style=logistics.day&size=512&apikey=YOUR_HERE_API_KEY" });
                vm.SaveMap(new MapItem { IdCat = cat, Layer = 10, Name = "Wetter 2-TTl-hidddden 03", Info = "MM", Flags = Mapitemflags.Cache_false, Url = "https://maps.hereapi.com/v3/base/mc/12/1847/1261/png8?style=normal.day.grey&size=512&hidden=transport,border,region,background&apikey=YOUR_HERE_API_KEY" });
                vm.SaveMap(new MapItem { IdCat = cat, Layer = 10, Name = "Wetter 2-TTl-hidddden xx", Info = "MM", Flags = Mapitemflags.Cache_false, Url = "https://maps.hereapi.com/v3/base/mc/12/1847/1261/png8?style=normal.day&size=512&hidden=transport,border,region,background&apikey=YOUR_HERE_API_KEY" });
                vm.SaveMap(new MapItem { IdCat = cat, Layer = 10, Name = "Wetter 2-TTl-hidddden yy", Info = "MM", Flags = Mapitemflags.Cache_false, Url = "https://-maps.hereapi.com/v3/background/mc/12/1847/1261/png8?style=logistics.day&size=512&apikey=YOUR_HERE_API_KEY" });

                // Block 4 passes the same MetaKeys.HereMap key, so its entries are filed under
                // whatever id that call returns for this key.
                cat = vm.GetOrCreateCategorieId(MetaKeys.HereMap, EnumsConsts.eDatatypes.Map);
                vm.SaveMap(new MapItem { IdCat = cat, Name = "Infrarot", Url = "https://maps.ls.hereapi.com/maptile/2.1/maptile/newest/satellite/{zoom}/{tilex}/{tiley}/256/gif?apikey=YOUR_HERE_API_KEY", Info = "here.com (jan. 2016)", Params = "mxn.service=multideck" });
                vm.SaveMap(new MapItem { IdCat = cat, Name = "Terrain", Url = "https://maps.ls.hereapi.com/maptile/2.1/maptile/newest/terrain.day/{zoom}/{tilex}/{tiley}/256/gif?apikey=YOUR_HERE_API_KEY", Info = "here.com (jan. 2016)", Params = "mxn.service=multideck" });
                // These Traffic entries end their Url with an empty "bbox=" parameter and use
                // Layer 20, while the tile entries around them keep the default layer.
                vm.SaveMap(new MapItem { IdCat = cat, Layer = 20, Name = "Traffic", Url = "https://traffic.ls.hereapi.com/traffic/6.3/flow/json?apikey=YOUR_HERE_API_KEY&bbox=", Info = "here.com (jan. 2016)", Params = "mxn.service=multideck" });
                vm.SaveMap(new MapItem { IdCat = cat, Name = "Pedestrian", Url = "https://maps.ls.hereapi.com/maptile/2.1/maptile/newest/pedestrian.day/{zoom}/{tilex}/{tiley}/256/jpg?apikey=YOUR_HERE_API_KEY", Info = "here.com (jan. 2016)", Params = "mxn.service=multideck" });
                vm.SaveMap(new MapItem { IdCat = cat, Layer = 20, Name = "Traffic-V3.0", Url = "https://traffic.ls.hereapi.com/traffic/6.0/flow/json?apikey=YOUR_HERE_API_KEY&bbox=", Info = "here.com (jan. 2016)", Params = "mxn.service=multideck" });

                // Block 6 reuses this key to add one more entry to the same group.
                cat = vm.GetOrCreateCategorieId(MetaKeys.Openstreetmap, EnumsConsts.eDatatypes.Map);
                // Of the three entries in this group, only this one sets a zoom range, 0 to 12.
                vm.SaveMap(new MapItem { IdCat = cat, Name = "OpenStreetMap", Url = "http://[abc].tile.openstreetmap.org/{zoom}/{tilex}/{tiley}.png", MinZoomLevel = 0, MaxZoomLevel = 12, Info = "provided by osm.org and precision" });
                vm.SaveMap(new MapItem { IdCat = cat, Name = "OpenCycleMap", Url = "http://[ab].tile.opencyclemap.org/transport/{zoom}/{tilex}/{tiley}.png", Info = "provided by osm.org and precision" });
                vm.SaveMap(new MapItem { IdCat = cat, Name = "OpenPisteMap", Url = "http://openpistemap.org/tiles/contours/{zoom}/{tilex}/{tiley}.png", Info = "provided by osm.org and precision" });

                cat = vm.GetOrCreateCategorieId(MetaKeys.Cartodirect, EnumsConsts.eDatatypes.Map);
                // This entry's bounds span the full range 180/-180 east-west and 85/-85
                // north-south, with zoom 1 to 19.
                vm.SaveMap(new MapItem { IdCat = cat, Name = "OSM CycleMap", Url = "http://mapque.cartodirect.org/tiles/{zoom}/{tilex}/{tiley}.png", AreaEast=180, AreaWest=-180, AreaNorth=85, AreaSouth=-85, MinZoomLevel=1, MaxZoomLevel=19 });


                // These entries use {xmin},{ymin},{xmax},{ymax} bounding-box tokens instead of
                // tile tokens. They share zoom 2 to 15 and the bounds North 70, South 23, West
                // -170 and East -50.
                cat = vm.GetOrCreateCategorieId(AppResources.DparksHuackberg, EnumsConsts.eDatatypes.Map);
                vm.SaveMap(new MapItem { IdCat = cat, Name = "Dparks Culture", Url = "http://maps.example:3000/api/maps/culture/rest/services/culture/MapServer/export?size=256,256&format=png&bboxSR=102100&layers=show:0,1,2,3,4,5,6,7,19,20,22,23,25,26,37,38,39&dpi=96&imageSR=102100&transparent=false&bbox={xmin},{ymin},{xmax},{ymax}&f=image", MinZoomLevel = 2, MaxZoomLevel = 15, Info = "Drivers USA", AreaNorth = 70, AreaWest = -170, AreaSouth = 23, AreaEast = -50 });
                vm.SaveMap(new MapItem { IdCat = cat, Name = "Dparks Parkland Nature", Url = "http://maps.example:3000/api/maps/parkland_nature/rest/services/parkland_nature/MapServer/export?size=256,256&format=png&bboxSR=102100&layers=show:1,2&imageSR=4326&bbox={xmin},{ymin},{xmax},{ymax}&f=image", MinZoomLevel = 2, MaxZoomLevel = 15, Info = "Drivers USA", AreaNorth = 70, AreaWest = -170, AreaSouth = 23, AreaEast = -50 });
                vm.SaveMap(new MapItem { IdCat = cat, Name = "Dparks Parkland PUSA", Url = "http://maps.example:3000/api/maps/parkland_pusa/rest/services/parkland_pusa/MapServer/export?size=256,256&format=png&layers=show:1,4&bboxSR=102100&imageSR=4326&bbox={xmin},{ymin},{xmax},{ymax}&f=image", MinZoomLevel = 2, MaxZoomLevel = 15, Info = "Drivers USA", AreaNorth = 70, AreaWest = -170, AreaSouth = 23, AreaEast = -50 });

                cat = vm.GetOrCreateCategorieId(AppResources.EsriMap, EnumsConsts.eDatatypes.Map);
                // In these templates {tiley} comes before {tilex}, the reverse of most other
                // groups, so token order is part of each stored Url.
                vm.SaveMap(new MapItem { IdCat = cat, Name = "Topo Esri", Info = "Quellen-Angabe: Sources: Esri, DeLorme, NAVTEQ, TomTom, Intermap, iPC, USGS FAO, NPS, NRCAN, GeoBase, Kadaster NL, Ordnance Survey, all rights reserved " + HelperX.HtmlLink("http://server.arcgisonline.com/ArcGIS/rest/services/World_Topo_Map/MapServer", null, false) + "", Url = "http://server.arcgisonline.com/ArcGIS/rest/services/World_Topo_Map/MapServer/tile/{zoom}/{tiley}/{tilex}.png" });
                vm.SaveMap(new MapItem { IdCat = cat, Name = "World Street Esri", Info = "Quellen-Angabe: Sources: Esri, DeLorme, NAVTEQ, TomTom, Intermap, iPC, USGS FAO, NPS, NRCAN, GeoBase, Kadaster NL, Ordnance Survey, all rights reserved " + HelperX.HtmlLink("http://server.arcgisonline.com/ArcGIS/rest/services/World_Topo_Map/MapServer", null, false) + "", Url = "http://server.arcgisonline.com/ArcGIS/rest/services/World_Street_Map/MapServer/tile/{zoom}/{tiley}/{tilex}.png" });

                // This category name is a literal string, used neither through MetaKeys nor
                // through a resource.
                cat = vm.GetOrCreateCategorieId("Esri (Tiles)", EnumsConsts.eDatatypes.Map);
                // All three entries in this group share zoom 6 to 18 and the bounds North 50,
                // South 46, West 9 and East 18.
                vm.SaveMap(new MapItem { IdCat = cat, Name = "MapTiles Esri", Info = "Quellen-Angabe:Tiles © Esri — Source: Esri " + HelperX.HtmlLink("http://services.arcgisonline.com/ArcGIS/rest/services/World_Street_Map/MapServer", null, false) + "", Url = "http://services.arcgisonline.com/ArcGIS/rest/services/World_Street_Map/MapServer/tile/{zoom}/{tiley}/{tilex}.png", MinZoomLevel = 6, MaxZoomLevel = 18, AreaNorth = 50, AreaWest = 9, AreaSouth = 46, AreaEast = 18 });
                vm.SaveMap(new MapItem { IdCat = cat, Name = "MapImages Esri", Info = "Quellen-Angabe:Tiles © Esri — Source: Esri " + HelperX.HtmlLink("http://services.arcgisonline.com/ArcGIS/rest/services/World_Street_Map/MapServer", null, false) + "", Url = "http://server.arcgisonline.com/ArcGIS/rest/services/World_Imagery/MapServer/tile/{zoom}/{tiley}/{tilex}.png", MinZoomLevel = 6, MaxZoomLevel = 18, AreaNorth = 50, AreaWest = 9, AreaSouth = 46, AreaEast = 18 });
                vm.SaveMap(new MapItem { IdCat = cat, Name = "MapTrail Esri", Info = "Quellen-Angabe:Tiles © Esri — Source: Esri " + HelperX.HtmlLink("http://services.arcgisonline.com/ArcGIS/rest/services/World_Street_Map/MapServer", null, false) + "", Url = "http://server.arcgisonline.com/ArcGIS/rest/services/World_Topo_Map/MapServer/tile/{zoom}/{tiley}/{tilex}.png", MinZoomLevel = 6, MaxZoomLevel = 18, AreaNorth = 50, AreaWest = 9, AreaSouth = 46, AreaEast = 18 });

                #endregion
                // Raising version right after a block is what lets the next block decide whether it
                // still has to run in this same call; from 0 all blocks run in sequence and version
                // ends at the highest step reached.
                version = step;
                versionHasChanged = true;
            }
            // Step 2 adds two POI sources to one category, with Layer 1000 and the flags
            // Predefined, Cache_true and Poi_online.
            step = 2;
            if (version < step)
            {
                int cat = vm.GetOrCreateCategorieId(MetaKeys.Tourenfahrer, EnumsConsts.eDatatypes.Map);
                // Source stores the enum member's name via ToString, so renaming that member
                // changes what future seeds store but not rows already saved. VisiblePoiCategories
                // takes the DefaultCategories value as it is when this block runs.
                vm.SaveMap(new MapItem { IdCat = cat, Layer = 1000, Name = "Touren-/Motorrad-Zentrum", Info = "http://www.motorradzentrum.de" + Environment.NewLine + "Bereits eingefügte Geo-Referenzen bleiben wirksam, Änderungen/Ergänzungen sind" + Environment.NewLine + "ohne Einschränkung möglich.", Flags = Mapitemflags.Predefined | Mapitemflags.Cache_true | Mapitemflags.Poi_online, Source = eSearchWhere.TourenfahrerDB.ToString(), Url = "http://www.motorradzentrum.de", Vecmapsettings = new VecmapSettings { VisiblePoiCategories = TourenfahrerDatabase.DefaultCategories } });
                addedItems.Add("TierenfahrerDb");
                vm.SaveMap(new MapItem { IdCat = cat, Layer = 1000, Name = "Touren-/Motorrad-Zentrum Alt", Info = "http://www.motorradzentrum.de" + Environment.NewLine + "Nur Orginal-Referenzpunkte, keine Kalendereinträge, Änderungen nicht zulässig", Flags = Mapitemflags.Predefined | Mapitemflags.Cache_true | Mapitemflags.Poi_online, Source = eSearchWhere.OsmOverpass.ToString(), Url = "http://www.motorradzentrum.de", Vecmapsettings = new VecmapSettings { VisiblePoiCategories = OsmPoisOverpass.DefaultCategories } });
                addedItems.Add("OsmPoisOverpass");

                version = step;
                versionHasChanged = true;
            }
            // On platforms other than QvX, blocks 3 to 6 are skipped and version stays at most 2.
            // If the same database is later opened where IsQvX is true, those blocks still run,
            // because version is below 3.
            if (PlatformDependant.IsQvX)
            { 
                // QvX steps share the single version counter with the common steps. A later shared
                // block numbered 3 to 6 would therefore be skipped on any database that already
                // reached that number here.
                int qvxStep = 3;
                if (version < qvxStep)
                {
                    // Adds to the category keyed by MetaKeys.Mapxtreme from block 1. This entry's
                    // Params carries a different key from the other entries in that group.
                    int cat2 = vm.GetOrCreateCategorieId(MetaKeys.Mapxtreme, EnumsConsts.eDatatypes.Map);
                    vm.SaveMap(new MapItem { IdCat = cat2, Name = "😊 #24 Yandex Дорожная ситуация и пробки (testing only)", Url = "http://jgo.maps.yandex.net/1.1/tiles?l=trf&x={tilex}&y={tiley}&z={zoom}&lang=ru_RU&tm=1490182668&scale=1&projection=web_mercator&callback=jQuery111306789796321839688_1490182667712&_=1490182667713", Info = "Google" + Environment.NewLine + "Yandex" + Environment.NewLine + "Demo per Yandex", Params = "yandex.jsonp=true", MinZoomLevel = 0, MaxZoomLevel = 18 });
                    addedItems.Add("Yandex");

                    version = qvxStep;
                    versionHasChanged = true;
                }
                qvxStep = 4;
                if (version < qvxStep)
                {
                    // Block 4 adds two Layer 20 entries and records no label, so an upgrade that
                    // runs only this block leaves addeditems null.
                    int cat = vm.GetOrCreateCategorieId(MetaKeys.HereMap, EnumsConsts.eDatatypes.Map);
                    vm.SaveMap(new MapItem { IdCat = cat, Name = "Traffic", Url = "https://maps.ls.hereapi.com/maptile/2.1/traffictile/newest/normal.day/{zoom}/{tilex}/{tiley}/256/png8?apikey=YOUR_HERE_API_KEY", Info = "here.com (jan. 2016)", Params = "mxn.service=multideck", Flags = Mapitemflags.Cache_false, Layer = 20 });
                    vm.SaveMap(new MapItem { IdCat = cat, Name = "Traffic_old", Url = "https://1.traffic.maps.api.here.com/maptile/2.1/traffictile/newest/normal.day/{zoom}/{tilex}/{tiley}/200/png8?app_id=YOUR_HERE_APP_ID&app_code=YOUR_HERE_APP_CODE", Info = "here.com (jan. 2016)", Params = "mxn.service=multideck", Layer = 20 });

                    version = qvxStep;
                    versionHasChanged = true;
                }
                qvxStep = 5;
                if (version < qvxStep)
                {
                    // Step 5 adds one Layer 20 image tile source under its own category and
                    // reports it with a label.
                    int cat = vm.GetOrCreateCategorieId(MetaKeys.Mapillary, EnumsConsts.eDatatypes.Map);
                    vm.SaveMap(new MapItem { IdCat = cat, Name = "Mapillary Bilder", Url = "https://d1cuyjsrcm0gby.cloudfront.net/YOUR_MAPILLARY_KEY/{zoom}/{tilex}/{tiley}.jpg", Info = "Mapillary.com", Layer = 20 });
                    addedItems.Add("Mapillary");

                    version = qvxStep;
                    versionHasChanged = true;
                }
                qvxStep = 6;
                if (version < qvxStep)
                {
                    // Step 6 adds one Layer 20 entry to the category keyed by
                    // MetaKeys.Openstreetmap used in block 1.
                    int cat = vm.GetOrCreateCategorieId(MetaKeys.Openstreetmap, EnumsConsts.eDatatypes.Map);
                    vm.SaveMap(new MapItem { IdCat = cat, Name = "HikeBikeMap", Url = "http://[abc].tiles.wmflabs.org/hikebike/{zoom}/{tilex}/{tiley}.png", Info = "provided by osm.org and precision", Layer = 20 });
                    addedItems.Add("OsmMap");

                    version = qvxStep;
                    versionHasChanged = true;
                }
            }
            // The version is written once, after every block has run. If a SaveMap throws partway
            // through, nothing is stored, and the next call repeats all pending blocks, including
            // entries already saved.
            if (versionHasChanged)
            {
                // The version is stored as a decimal string, which the int.TryParse above reads
                // back on the next call.
                Meta.SetValue(vm, MetaKeys.MapsContentVersion, version.ToString());
            }
            // Labels are reported only when an existing database was upgraded, so a new one
            // receives all its items silently. Example: an existing QvX database at version 4 runs
            // blocks 5 and 6, which yields "Mapillary, OsmMap".
            if (!didntexistbefore && addedItems.Count > 0)
            {
                addeditems = string.Join(", ", addedItems);
            }
            #endregion
            return;
        }
    }
}
#endregion
