/*
 * Seeds a sample database with a fixed set of map tile sources the first time it is opened empty.
 * AddSampleMaps first looks up or creates each category through the view model. It then saves one
 * MapItem per source, filed under the id of its category. The platform check chooses between a
 * Bing group and a Google group, and a shared list of online sources follows for every platform.
 * CheckSampleTablesExist looks for marker category names among the Map categories.
 */
using System;




namespace LanraVia.Db
{
    /// <summary>
    /// Static helpers that act only on the ViewModel passed in. The one piece of state they share
    /// is the static SampleTablesExistInMyData property.
    /// </summary>
    public class SampleMaps
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void AddNewSampleMaps(ViewModel vm)
    {
    }

    /// <summary>
    /// Static auto-property, so one value is shared by every call in the process; it starts as
    /// false. While it is true, AddSampleMaps saves nothing.
    /// </summary>
    static bool SampleTablesExistInMyData
      {[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

                set; }






    /// <summary>
    /// Returns true when any of three category names is already among the Map categories. For
    /// example, after AddSampleMaps has run, the "OpenStreetMap" category it requests makes this
    /// return true.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static bool CheckSampleTablesExist(ViewModel vm)
    {
      var n=vm.GetCategoriesNames(EnumsConsts.eDatatypes.Map);
      // The names are matched as exact strings. A category spelled "Openstreetmap.org" does not
      // count as "OpenStreetMap".
      return n.Contains("Satellite") || n.Contains("Bing Aerial") || n.Contains("OpenStreetMap");
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void AddSampleMaps(ViewModel vm)
    {
      // All three conditions must hold. The database name must equal the localized sample-maps
      // name, the shared property must be false, and the database must hold no maps. A sample
      // database that already holds even one map is left unchanged, so rerunning the method does
      // not add duplicate entries.
      if (vm.Name == LanraVia.Localization.AppResources.DbSampleMaps && !SampleTablesExistInMyData && vm.CountMaps== 0)
      {

        // Computed once and used twice: to pick the branch below, and later for the Visible value
        // of the OpenStreetMap "Standard" entry.
        bool isWp=PlatformDependant.OS_Platform == PlatformDependant.OS._WP8;

        // On the _WP8 platform, four entries go into one "Bing" category. They name a Source key
        // rather than a Url template. Only the road entry is marked Visible.
        if (isWp)
        {
          int id1 = vm.GetOrCreateCategorieId("Bing", EnumsConsts.eDatatypes.Map);
          vm.SaveMap(new MapItem() { IdCat = id1, Name = "Bing " + Localization.AppResources.MapCartographicModeRoad, Source = "BING_MAP_TILE", Visible = true });
          vm.SaveMap(new MapItem() { IdCat = id1, Name = "Bing " + Localization.AppResources.MapCartographicModeAerial, Source = "BING_AERIAL_TILE" });
          // The name is built from the localized aerial and road words with a "/" between them.
          vm.SaveMap(new MapItem() { IdCat = id1, Name = "Bing " + Localization.AppResources.MapCartographicModeAerial + "/" + Localization.AppResources.MapCartographicModeRoad, Source = "BING_HYBRID_TILE" });
          vm.SaveMap(new MapItem() { IdCat = id1, Name = "Bing " + Localization.AppResources.MapCartographicModeTerrain, Source = "BING_TERRAIN_TILE" });
        }
        else
        {
          // On other platforms a "Google Maps" category gets three Url-based entries. Each carries
          // the same Referer value in Params.
          var id1 = vm.GetOrCreateCategorieId("Google Maps", EnumsConsts.eDatatypes.Map);
          // Only this entry in the group sets Layer 10 and the Cache_false flag. The two entries
          // below use Layer 0 and set no Flags.
          vm.SaveMap(new MapItem() { IdCat = id1, Layer=10, Name = "Google " + Localization.AppResources.MapDisplayTraffic, Flags = Mapitemflags.Cache_false, Url = @"http://mts0.googleapis.com/maps/api/js?v=3.8&sensor=false#x#&y#y#&z#z#", Info = "&opt_terrain=true", Params= "Referer# http://maps.google.com/" });
          // HelperX.IsGerman chooses between two URL templates, one with hl=de and one with hl=en.
          // The same choice is made on the next line.
          vm.SaveMap(new MapItem() { IdCat = id1, Layer = 0, Name = "Google Ground", Url = (HelperX.IsGerman ? "http://mt0.google.com/vt?lyrs=t@124&src=app&hl=de&x=#x#&y=#y#&z=#z#" : "http://mt0.google.com/vt/lyrs=t@124&hl=en&x=#x#&y=#y#&z=#z#"), Info = "&opt_terrain=true", Params = "Referer# http://maps.google.com/" });
          vm.SaveMap(new MapItem() { IdCat = id1, Layer = 0, Name = "Google Hillshading + Ground", Url = (HelperX.IsGerman ? "http://mt0.google.com/vt?lyrs=t@124,r@202000000&src=app&hl=de&x=#x#&y=#y#&z=#z#" : "http://mt0.google.com/vt/lyrs=t@124,r@202000000&hl=en&x=#x#&y=#y#&z=#z#"), Info = "&opt_terrain=true", Params = "Referer# http://maps.google.com/" });
        }
        // Each category id is fetched before any of these entries are saved, and the same id is
        // reused for every entry in that group.
        int catOSM = vm.GetOrCreateCategorieId("OpenStreetMap", EnumsConsts.eDatatypes.Map);
        int catGoogleTraffic = vm.GetOrCreateCategorieId("Google Verkehrslage", EnumsConsts.eDatatypes.Map);
        int catGoogleSearch = vm.GetOrCreateCategorieId("maps.google.com", EnumsConsts.eDatatypes.Map);
        // The returned id is kept in no variable, so no entry below is filed under this name; the
        // call only looks up or creates the category.
        vm.GetOrCreateCategorieId("google.com/maps", EnumsConsts.eDatatypes.Map);
        int catMapbox = vm.GetOrCreateCategorieId("mapbox.com", EnumsConsts.eDatatypes.Map);
        int catOSM2 = vm.GetOrCreateCategorieId("Openstreetmap.org", EnumsConsts.eDatatypes.Map);
        // Go by the strings, not the variable names. catArcGis holds the "Satellite &.. Other"
        // category, which gets the three ArcGIS entries below. catArcGisSatellite holds the
        // "ArcGis" category, which gets the two entries at the end.
        int catArcGis = vm.GetOrCreateCategorieId("Satellite &.. Other", EnumsConsts.eDatatypes.Map);
        int catArcGisSatellite = vm.GetOrCreateCategorieId("ArcGis", EnumsConsts.eDatatypes.Map);
        // The three entries in this group share zoom 2 to 15 and the same area box (north 70,
        // south 23, west -170, east -50). A change to the box has to be made in all three.
        vm.SaveMap(new MapItem { IdCat = catArcGis, Name = "ArcGis Gebco-Ozean-Bathymetrie", Url = "http://services.arcgisonline.com/ArcGIS/rest/services/Ocean_Basemap/MapServer/tile/#z#/#y#/#x#.jpg", MinZoomLevel = 2, MaxZoomLevel = 15, Info = "(ArcGIS Onlinemaps 22.04.2015) Ozean-Bathymetrie-Karte von den GEBCO-Deckblättern für die internationale Bathymetrische Chart-Serie. Esri, GEBCO, Noaa-Merde, National Geographic, DeLorme, HERE, Geonames.org und andere Mitwirkende" ,
          AreaNorth= 70, AreaWest=-170, AreaEast=-50, AreaSouth=23});
        vm.SaveMap(new MapItem { IdCat = catArcGis, Name = "ArcGis ReferenceOverlay", Url = "http://server.arcgisonline.com/ArcGIS/rest/services/Reference/World_Boundaries_and_Places/MapServer/tile/#z#/#y#/#x#.png", MinZoomLevel = 2, MaxZoomLevel = 15, Info = "(ArcGIS Onlinemaps 22.04.2015) Overlay mit Einzelgebietsgrenzen, Ozeane, Namen, Einwohnerzahlen (transparenter Overlay)" ,
          AreaNorth = 70, AreaWest = -170, AreaEast = -50, AreaSouth = 23
        });
        vm.SaveMap(new MapItem { IdCat = catArcGis, Name = "ArcGis Veränderungskarte W.", Url = "http://server.arcgisonline.com/ArcGIS/rest/services/WorldPastKeyDate/MapServer/tile/#z#/#y#/#x#.jpg", MinZoomLevel = 2, MaxZoomLevel =15, Info = "(ArcGIS Onlinemaps 22.04.2015) Eine Kollektion von Karten, die die Veränderungen auf der Erde durch die Zeit zeigen. Satellitensicht auf historische Gebietsveränderungen (auf Zoomstufen 3-6 betrachten) Esri, DigitalGlobe, GeoEye, i-cubed, USDA FSA, USGS, AEX, GETMapping, Aerogrid, IGN, IGP, swisstopo, und the GIS User Community",
          AreaNorth = 70, AreaWest = -170, AreaEast = -50, AreaSouth = 23
        });
        // Only this Mapbox entry sets zoom bounds (0 to 12). The other three keep whatever MapItem
        // defaults to.
        vm.SaveMap(new MapItem { IdCat = catMapbox, Name = "Google Maps road", Url = "http://203.0.113.10/", MinZoomLevel = 0, MaxZoomLevel = 12, Info = "(Mapbox onlinemaps 22.04.2015) Straßenkarte google unterstützt von mapbox, gleichfarbige Wege auf jeder Zoomstufe ersetzen höher verlinkte Wege, d.h. auf Zoomstufe 1 sind nur Dreits weggelinkt. Enthält Information von © OpenStreetMap Mitwirkende Improved by MAPBOX" });
        vm.SaveMap(new MapItem { IdCat = catMapbox, Name = "Mapbox terrain", Url = "http://a.tiles.mapbox.com/v4/examples.map-9ijuk24y/#z#/#x#/#y#.png?access_token=YOUR_MAPBOX_ACCESS_TOKEN", Info = "(Mapbox onlinemaps 22.04.2015) Primitive Wegekarte mit gefärbtem Relief; das ist eine wiederholungsarme Karte" });
        vm.SaveMap(new MapItem { IdCat = catMapbox, Name = "Mapbox satellite", Url = "http://a.tiles.mapbox.com/v4/mapbox.satellite/#z#/#x#/#y#.png?access_token=YOUR_MAPBOX_ACCESS_TOKEN", Info = "(Mapbox onlinemaps 22.04.2015) Primitive Wegekarte mit gefärbtem Relief; das ist eine wiederholungsarme Karte" });
        vm.SaveMap(new MapItem { IdCat = catMapbox, Name = "Mapbox terrain rgb", Url = "http://a.tiles.mapbox.com/v4/mapbox.terrain-rgb/#z#/#x#/#y#.pngraw?access_token=YOUR_MAPBOX_ACCESS_TOKEN", Info = "(Mapbox onlinemaps 22.04.2015) Primitive Wegekarte mit gefärbtem Relief; das ist eine wiederholungsarme Karte"});

        // Visible is the opposite of isWp. On _WP8 the Bing road entry is the visible one, and on
        // other platforms this entry is. So each platform starts with one visible base map from
        // the entries that set Visible.
        vm.SaveMap(new MapItem { IdCat = catOSM, Visible = !isWp, Name = "Standard", Url = "http://[abc].tile.openstreetmap.org/#z#/#x#/#y#.png", Info = "Standard", Params = "Referer# http://www.openstreetmap.de/" });
        vm.SaveMap(new MapItem { IdCat = catOSM, Name = "Deutsch", Url = "http://[abc].tile.openstreetmap.de/tiles/osmde/#z#/#x#/#y#.png", Info = "Standard", Params = "Referer# http://www.openstreetmap.de/" });
        // The "#EXPIRED!#" marker is part of the display name and is stored as is.
        vm.SaveMap(new MapItem { IdCat = catOSM, Name = "Wanderwege #EXPIRED!#", Url = "http://toolserver.org/tiles/hikebike/#z#/#x#/#y#.png", Info = "Wanderwege", Params = "Referer# http://www.openstreetmap.de/" });
        vm.SaveMap(new MapItem { IdCat = catOSM, Name = "Radwegekarte", Url = "http://[abc].andy.sandbox.cloudmade.com/tiles/cycle/#z#/#x#/#y#.png", Info = "Radwegekarte", Params = "Referer# http://www.openstreetmap.de/" });
        // Here Info joins two lines with Environment.NewLine and sets no Params, unlike its
        // neighbours.
        vm.SaveMap(new MapItem { IdCat = catOSM, Name = "Transportnetz", Url = "http://a.tile2.opencyclemap.org/transport/#z#/#x#/#y#.png", Info = "Transportnetz" + System.Environment.NewLine + "http://www.thunderforest.com/maps/transport/" });
        vm.SaveMap(new MapItem { IdCat = catOSM, Name = "SkyLines", Url = "http://[abc].tiles.skobbler.net/tileserver/std/#z#/#x#/#y#.128_/tiles.png", Info = "Wanderwege", Params = "Referer# http://www.openstreetmap.de/" });
        vm.SaveMap(new MapItem { IdCat = catOSM, Name = "Dunkel", Info = "Dark Mode", Url="http://dark.openstreetmap.org/dark/#z#/#x#/#y#.png" });

        // Info is a caption followed by the result of HelperX.HtmlLink; the trailing "" adds
        // nothing. This entry and the next share zoom 1 to 18 and one area box (north 65, south
        // 30, west -10, east 20).
        vm.SaveMap(new MapItem { IdCat = catOSM, Name = "Türkei", Info = "Open Street Maps Turkey" + HelperX.HtmlLink(@"http://www.openstreetmap.org/about", null, false) + ""
        , Url = @"http://tile.tracestrack.com/koppen/#z#/#x#/#y#.png?key=YOUR_API_KEY",
        MinZoomLevel = 1, MaxZoomLevel = 18, AreaNorth = 65, AreaWest = -10, AreaEast = 20, AreaSouth = 30 });
        vm.SaveMap(new MapItem { IdCat = catOSM, Name = "Europa", Info = "Open Street Maps Europe" + HelperX.HtmlLink(@"http://www.openstreetmap.org/about", null, false) + ""
        , Url = @"http://b.tile.openstreetmap.fr/osmfr/#z#/#x#/#y#.png",
        MinZoomLevel = 1, MaxZoomLevel = 18, AreaNorth = 65, AreaWest = -10, AreaEast = 20, AreaSouth = 30 });

        // The link passed to HtmlLink carries its own query string for zoom, position and layers,
        // and it is kept verbatim.
        vm.SaveMap(new MapItem { IdCat = catOSM, Name = "OpenCycleMap", Info = "(OC OSM)" + HelperX.HtmlLink("http://www.opencyclemap.org/?zoom=12&lat=51.49432&lon=-0.1337&layers=C", null, false) + "", Url = "http://a.tile.thunderforest.com/cycle/#z#/#x#/#y#.png" });
        vm.SaveMap(new MapItem { IdCat = catOSM, Name = "Straße", Url = "http://tiles.example/road/#z#/#x#/#y#.png", Info = "Road-Map" });
        // Entries in the "Openstreetmap.org" category use zoom 1 to 19 unless set otherwise. The
        // third entry narrows this to 3 to 18.
        vm.SaveMap(new MapItem { IdCat = catOSM2, Name = "Standard", Url = "http://tiles.example/standard/#z#/#x#/#y#.png", MinZoomLevel = 1, MaxZoomLevel = 19 });
        vm.SaveMap(new MapItem { IdCat = catOSM2, Name = "Karte 2", Url = "http://tiles.example/map2/#z#/#x#/#y#.png", MinZoomLevel = 1, MaxZoomLevel = 19 });
        // Its area box spans 20 degrees north to south (40 to 60) and 16 degrees west to east (2
        // to 18).
        vm.SaveMap(new MapItem { IdCat = catOSM2, Name = "Debian /OpenStreetMap Photos (embeb)", Url = @"http://a.www.toolserver.org/tiles/bw-mapnik/#z#/#x#/#y#.png", AreaEast = 18, AreaWest = 2, AreaNorth = 60, AreaSouth = 40, MinZoomLevel = 3, MaxZoomLevel = 18 });


        // Layer 20 with zoom 7 to 18. Info is a URL that holds a #z# placeholder like the tile
        // template does.
        vm.SaveMap(new MapItem { IdCat = catOSM, Layer = 20, Name = "Deutschland", Url = @"http://[bcde].wanderreitkarte.de/topo/#z#/#x#/#y#.png", Info = @"http://www.openstreetmap.org/#map=#z#/51.000/10.000&layers=C", MinZoomLevel=7, MaxZoomLevel=18
        });
        // The traffic entries use Layer 10 together with Mapitemflags.Cache_false. Here the Info string repeats
        // the tile template rather than holding a description.
        vm.SaveMap(new MapItem { IdCat = catGoogleTraffic, Layer = 10,  Name = "Google Traffic", Info = @"http://mts0.google.com/vt/lyrs=m@153000000,traffic|seconds_into_week:-1&hl=en&src=app&surface_scale=2&scale=2&style=27&x=#x#&s=&y=#y#&z=#z#", Flags=4096, Url = @"http://mts0.google.com/vt/lyrs=m@153000000,traffic|seconds_into_week:-1&hl=en&src=app&surface_scale=2&scale=2&style=27&x=#x#&s=&y=#y#&z=#z#" });
        // The four traffic entries share the category, the Layer and the Info text. Only the Url
        // differs between them.
        vm.SaveMap(new MapItem { IdCat = catGoogleTraffic, Layer = 10, Name = "Google Verkehrslage", Info = @"http://mts0.google.com/vt/lyrs=m@153000000,traffic|seconds_into_week:-1&hl=en&src=app&surface_scale=2&scale=2&style=27&x=#x#&s=&y=#y#&z=#z#", Flags = Mapitemflags.Cache_false, Url = @"https://www.google.com/maps/vt?lyrs=h@528000000,traffic|seconds_into_week:-1&gl=de&x=#x#&y=#y#&z=#z#" });
        vm.SaveMap(new MapItem { IdCat = catGoogleTraffic, Layer = 10, Name = "Google Verkehrslage2", Info = @"http://mts0.google.com/vt/lyrs=m@153000000,traffic|seconds_into_week:-1&hl=en&src=app&surface_scale=2&scale=2&style=27&x=#x#&s=&y=#y#&z=#z#", Flags = Mapitemflags.Cache_false, Url = @"http://maps.gstatic.com/mapfiles/api-3/imgs2/trafficsprite6.png" });
        vm.SaveMap(new MapItem { IdCat = catGoogleTraffic, Layer = 10, Name = "Google Verkehrslage (Waze)", Info = @"http://mts0.google.com/vt/lyrs=m@153000000,traffic|seconds_into_week:-1&hl=en&src=app&surface_scale=2&scale=2&style=27&x=#x#&s=&y=#y#&z=#z#", Flags = Mapitemflags.Cache_false, Url = @"http://content.waze.com/ContentCDN/Tiles/97019/#z#/#x#/#y#.png?v=2" });
        // Every entry in the "maps.google.com" category carries the same Info caption and the same
        // Referer in Params.
        vm.SaveMap(new MapItem { IdCat = catGoogleSearch, Name = "Google Straße", Url = "https://mts1.google.com/vt/lyrs=m@126&hl=en&x=#x#&y=#y#&z=#z#", Info = "(22.04.2015) mit NaturalEarth I Relief (abweichender Name von relief.example)", Params = "Referer# http://maps.google.com/" });
        vm.SaveMap(new MapItem { IdCat = catGoogleSearch, Name = "Google Gelände", Url = "https://mts1.google.com/vt/lyrs=t@124&hl=en&x=#x#&y#y#&z=#z#", Info = "(22.04.2015) mit NaturalEarth I Relief (abweichender Name von relief.example)", Params = "Referer# http://maps.google.com/" });
        // Only this entry in the group combines Cache_false with Layer 20. The two "Karte" entries
        // at Layer 20 below set no Flags.
        vm.SaveMap(new MapItem { IdCat = catGoogleSearch, Name = "Google Satellit & Straße", Url = "https://mts1.google.com/vt/lyrs=y@112&hl=en&x=#x#&y=#y#&z=#z#", Info = "(22.04.2015) mit NaturalEarth I Relief (abweichender Name von relief.example)", Params = "Referer# http://maps.google.com/", Flags = Mapitemflags.Cache_false, Layer = 20 });
        vm.SaveMap(new MapItem { IdCat = catGoogleSearch, Name = "Google Karte 4", Url = "http://tiles.example/google4/#z#/#x#/#y#.png", Info = "(22.04.2015) mit NaturalEarth I Relief (abweichender Name von relief.example)", Params = "Referer# http://maps.google.com/" });
        vm.SaveMap(new MapItem { IdCat = catGoogleSearch, Layer = 20, Name = "Google Karte 5", Url = "http://tiles.example/google5/#z#/#x#/#y#.png", Info = "(22.04.2015) mit NaturalEarth I Relief (abweichender Name von relief.example)", Params = "Referer# http://maps.google.com/" });
        vm.SaveMap(new MapItem { IdCat = catGoogleSearch, Layer = 20, Name = "Google Karte 6", Url = "http://tiles.example/google6/#z#/#x#/#y#.png", Info = "(22.04.2015) mit NaturalEarth I Relief (abweichender Name von relief.example)", Params = "Referer# http://maps.google.com/" });

        // This category is requested here, after the Google groups, rather than with the other
        // categories above.
        int catDebian = vm.GetOrCreateCategorieId("Debian/OpenStreetMap - Openess !", EnumsConsts.eDatatypes.Map);
        // The three Debian entries share zoom 6 to 18 and a box of north 50, south 46, west 9,
        // east 18, which is 4 degrees by 9 degrees. Their names and URLs differ; this one is
        // fetched over https and the next two over http.
        vm.SaveMap(new MapItem { IdCat = catDebian, Name = "Map", Info = "Debian /OpenStreetMap" + HelperX.HtmlLink("http://www.openstreetmap.org/about", null, false) + "", Url = @"https://a.tiles.debian.org/miniosm/#z#/#x#/#y#.png", MinZoomLevel = 6, MaxZoomLevel = 18, AreaNorth = 50, AreaWest = 9, AreaSouth = 46, AreaEast = 18 });
        vm.SaveMap(new MapItem { IdCat = catDebian, Name = "Debian /OpenStreetMap Straße", Info = "Debian /OpenStreetMap" + HelperX.HtmlLink("http://www.openstreetmap.org/about", null, false) + "", Url = @"http://a.tiles.debian.org/miniosm/#z#/#x#/#y#.png", MinZoomLevel = 6, MaxZoomLevel = 18, AreaNorth = 50, AreaWest = 9, AreaSouth = 46, AreaEast = 18 });
        vm.SaveMap(new MapItem { IdCat = catDebian, Name = "Debian /OpenStreetMap Fahrrad", Info = "Debian /OpenStreetMap" + HelperX.HtmlLink("http://www.openstreetmap.org/about", null, false) + "", Url = @"http://a.miniosm.bind.sourcefabric.org/opencyclemap/#z#/#x#/#y#.png", MinZoomLevel = 6, MaxZoomLevel = 18, AreaNorth = 50, AreaWest = 9, AreaSouth = 46, AreaEast = 18 });
        // The two entries in the "ArcGis" category set no zoom or area bounds, so they keep the
        // MapItem defaults. Their Info is built with HtmlLink the same way.
        vm.SaveMap(new MapItem { IdCat = catArcGisSatellite, Name = "ArcGis Satellite", Info = "(ArcGIS Onlinemaps 22.04.2015) Globale Satellitenbilder von Esri und seine Partner" + HelperX.HtmlLink("http://server.arcgisonline.com/", null, false) + "", Url = "http://server.arcgisonline.com/ArcGIS/rest/services/World_Imagery/MapServer/tile/#z#/#y#/#x#.jpg" });
        vm.SaveMap(new MapItem { IdCat = catArcGisSatellite, Name = "ArcGis Karte", Info = "(ArcGIS Onlinemaps 22.04.2015) Globale Satellitenbilder von Esri und seine Partner" + HelperX.HtmlLink("http://server.arcgisonline.com/", null, false) + "", Url = "http://tiles.example/arcgis/#z#/#y#/#x#.jpg" });
        }
    }
   }
}
