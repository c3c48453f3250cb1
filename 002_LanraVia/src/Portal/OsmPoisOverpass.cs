/*
 * Searches OpenStreetMap points of interest through the Overpass API and turns the answer into map
 * marks. Search first checks that the job gives some area and hands highway lookups to
 * FindWayAtPoint. Otherwise BuildNodeQuery turns the category key and optional name phrase into
 * tag filters. These are wrapped in one radius or bounding-box block per element type, and the
 * blocks are joined in a union script. The script is downloaded as XML, and Parse walks the ways,
 * nodes and relations, building one PoiMark per element with name, info text, HTML links, symbol
 * and position. The static map item describes the POI-only layer that shows these results.
 */
using Newtonsoft.Json;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Qmv;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml.Linq;

//Doku
//http://wiki.openstreetmap.org/wiki/Overpass_API
//http://overpass-turbo.eu
namespace LanraVia.Portal
{
    public class OsmPoisOverpass : IOnlinePortal
    {
        /// <summary>
        /// The whole Overpass XML script is appended directly after data=, so every request is a
        /// single GET with the query in the URL.
        /// </summary>
        const string OverpassApiServer = "https://overpass-api.de/api/interpreter?data=";

        /// <summary>
        /// Category keys shown when nothing else is chosen; the same list is given to the map
        /// item's visible POI categories below.
        /// </summary>
        public static List<string> DefaultCategories = new List<string>() { "Petrol" };

        /// <summary>
        /// Shared by all instances and exposed through Map; its render settings turn off tiles,
        /// roads and areas so that only POI marks are drawn.
        /// </summary>
        static readonly MapItem mapItem = new MapItem()
        {
            Layer = 1000,
            Name = AppResources.OsmPoisOverpass,
            Info = "Open Street Map" + Environment.NewLine + "Overpass",
            Url = "Open Street Map",
            Source = eSearchWhere.OsmOverpass.ToString(),
            Flags = 98816,
            Vecmapsettings = new VecmapSettings()
            {
                VisiblePoiCategories = DefaultCategories,
                LevelOfDetail = eLevelOfDetail.Full,
                RenderTheme = QvMapProperties.RenderTheme,
                RenderAreas = false,
                RenderTiles = false,
                RenderRoads = false,
                RenderPois = true
            },
        };

        public static MapItem Map { get { return mapItem; } }

        public string Description { get { return AppResources.OsmPoisHint; } }


        /// <summary>
        /// Builds a new list on every call, so callers may change it freely. Each Key must match a
        /// case in BuildNodeQuery exactly, including case and spaces, or the search gets no tag
        /// filter.
        /// </summary>
        public List<Category> Categories
        {
            get
            {
                return new List<Category>() {
                new Category() { Key = "Petrol", Label = AppResources.enum_PoiGroup_Petrol, Icon = OsmMapPoi.s_petrol, Hint  = OsmMapPoi.HintPetrol  },
                new Category() { Key = "Camping", Label = AppResources.enum_PoiGroup_Camping, Icon = OsmMapPoi.s_camp_site, Hint  = OsmMapPoi.HintCamping  },
                new Category() { Key = "Post", Label = "Post", Icon = OsmMapPoi.s_post_office, Hint  = OsmMapPoi.HintPost  },
                new Category() { Key = "Accommodation", Label = AppResources.enum_PoiGroup_Accommodation, Icon = OsmMapPoi.s_info, Hint  = OsmMapPoi.HintAccommodation  },
                new Category() { Key = "Supermarket", Label = AppResources.enum_PoiGroup_Supermarket, Icon = OsmMapPoi.s_supermarket, Hint = OsmMapPoi.s_supermarket },
                new Category() { Key = "Toilet", Label = AppResources.enum_PoiGroup_Toilet, Icon = OsmMapPoi.s_toilets, Hint = OsmMapPoi.HintToilets },
                new Category() { Key = "Health", Label = AppResources.enum_PoiGroup_Health, Icon = OsmMapPoi.s_hospital, Hint = OsmMapPoi.HintHealth },
                new Category() { Key = "ATM", Label = AppResources.enum_PoiGroup_ATM, Icon = OsmMapPoi.s_atm },
                new Category() { Key = "Bank", Label = AppResources.enum_PoiGroup_Bank, Icon = OsmMapPoi.s_bank },
                new Category() { Key = "Restaurant", Label = AppResources.enum_PoiGroup_Eating_Drinking, Icon = OsmMapPoi.s_restaurant, Hint = OsmMapPoi.HintEatingDrinking },
                new Category() { Key = "Shopping", Label = AppResources.enum_PoiGroup_Shopping, Icon = OsmMapPoi.s_shop, Hint = "shop" },
                new Category() { Key = "E-charging", Label = AppResources.enum_PoiGroup_E_Charging, Icon = OsmMapPoi.s_ev_charging, Hint = AppResources.enum_PoiGroupHint_E_Charging },
                new Category() { Key = "Parking", Label = AppResources.enum_PoiGroup_Parking, Icon = OsmMapPoi.s_parking, Hint = AppResources.enum_PoiGroupHint_Parking },
                new Category() { Key = "Museum", Label = OsmMapPoi.s_museum, Icon = OsmMapPoi.s_museum },

                new Category() { Key = "Arts Centre", Label = "Arts Centre", Icon = OsmMapPoi.s_arts, Hint = "" },

                new Category() { Key = "Fuel", Label = "Fuel", Hint = "Fuel" },
                new Category() { Key = "Railway Station", Label = "Railway Station", Hint = "Railway Stations" },
                new Category() { Key = "Drinking Water", Label = OsmMapPoi.s_drinking_water, Hint = "Drinking Water" },
                }; }
        }



        /// <summary>
        /// Keys such as Aerodrome and Food shop in this list are only served by the second switch
        /// in BuildNodeQuery.
        /// </summary>
        public List<Category> Categories_old
        {
            get
            {
                return new List<Category>() {
                new Category() { Key = "Accommodation", Label = AppResources.enum_PoiGroup_Accommodation, Icon = OsmMapPoi.s_info, Hint  = OsmMapPoi.HintAccommodation  },
                new Category() { Key = "Aerodrome", Label = OsmMapPoi.s_aerodrome, Hint = null },
                new Category() { Key = "Arts Centre", Label = OsmMapPoi.s_arts, Hint = null },
                new Category() { Key = "Food shop", Label = OsmMapPoi.s_food_shop, Hint = null },
                new Category() { Key = "Fuel", Label = OsmMapPoi.s_fuel, Hint = null },
                new Category() { Key = "Camping", Label = AppResources.enum_PoiGroup_Camping, Icon = OsmMapPoi.s_camp_site, Hint  = OsmMapPoi.HintCamping  },
                new Category() { Key = "Post", Label = "Post", Icon = OsmMapPoi.s_post_office, Hint  = OsmMapPoi.HintPost  },
                new Category() { Key = "Camping", Label = OsmMapPoi.s_camp_site, Hint = null },
                new Category() { Key = "Post", Label = OsmMapPoi.s_post_office, Hint = null },

                new Category() { Key = "Restaurant", Label = AppResources.enum_PoiGroup_Eating_Drinking, Icon = OsmMapPoi.s_restaurant, Hint = OsmMapPoi.HintEatingDrinking },
                new Category() { Key = "Restaurant", Label = OsmMapPoi.s_restaurant, Hint = null },
                new Category() { Key = "Railway Station", Label = OsmMapPoi.s_rail, Hint = null },
                new Category() { Key = "Shopping", Label = AppResources.enum_PoiGroup_Shopping, Icon = OsmMapPoi.s_shop, Hint = "shop" },

                new Category() { Key = "Supermarket", Label = AppResources.enum_PoiGroup_Supermarket, Icon = OsmMapPoi.s_supermarket, Hint = OsmMapPoi.s_supermarket },
                new Category() { Key = "Supermarket", Label = OsmMapPoi.s_supermarket, Hint = null },
                new Category() { Key = "Petrol", Label = AppResources.enum_PoiGroup_Petrol, Icon = OsmMapPoi.s_petrol, Hint  = OsmMapPoi.HintPetrol  },
                new Category() { Key = "E-charging", Label = AppResources.enum_PoiGroup_E_Charging, Icon = OsmMapPoi.s_ev_charging, Hint = AppResources.enum_PoiGroupHint_E_Charging },
                new Category() { Key = "Parking", Label = AppResources.enum_PoiGroup_Parking, Icon = OsmMapPoi.s_parking, Hint = AppResources.enum_PoiGroupHint_Parking },
                new Category() { Key = "Health", Label = AppResources.enum_PoiGroup_Health, Icon = OsmMapPoi.s_hospital, Hint = OsmMapPoi.HintHealth },
                new Category() { Key = "Museum", Label = OsmMapPoi.s_museum, Hint = null },
                new Category() { Key = "Park", Label = OsmMapPoi.s_park, Hint = null },
                new Category() { Key = "Information", Label = OsmMapPoi.s_information, Hint = null },
                new Category() { Key = "Hotel", Label = OsmMapPoi.s_hotel, Hint = null },
                new Category() { Key = "Pharmacy", Label = "Pharmacy" },
                new Category() { Key = "Arts Centre", Label = "Arts Centre", Icon = "website", Hint = "" },
                new Category() { Key = "Fuel", Label = "Fuel", Hint = "Fuel" },
                new Category() { Key = "Railway Station", Label = "Railway Station", Hint = "Railway Stations" },
                new Category() { Key = "Drinking Water", Label = OsmMapPoi.s_drinking_water, Hint = "Drinking Water" },
                }; }
        }
        /// <summary>
        /// This portal offers no second category list or label.
        /// </summary>
        public List<Category> Categories2 { get { return null; } }
        public string Label2 { get { return string.Empty; } }
        /// <summary>
        /// A job passes the first check if it has a center, a nonzero radius or an area. The query
        /// itself is only built when the radius is positive with a valid center, or when an area is
        /// set.
        /// </summary>
        async Task<SearchResults> IOnlinePortal.Search(SearchJob thissearch)
        {
            if (thissearch.Center == null && thissearch.Radius_meter == 0 && thissearch.PointsInArea == null)
                return new SearchResults() { ErrorMessage = AppResources.SarchErrorNoArea };

            // Highway lookups use a point-in-area query rather than a category filter, so they
            // skip all of the query building below.
            if (thissearch.Key == OsmMapWays.HighwayKey)
            {
                return await FindWayAtPoint(thissearch);
            }


            var results = new SearchResults();
            // This order also drives Parse, so results come grouped as ways first, then nodes,
            // then relations.
            List<string> osm_types = new List<string>() { "way", "node", "relation" };

            // The same filter goes into each of the three type blocks. An unknown key yields an
            // empty filter, which leaves only the spatial clause.
            string nodequery = BuildNodeQuery(thissearch.Key, thissearch.Phrase);
            string queryStreamS = "";
            // The radius branch takes precedence over a bounding box. For example, Key "Petrol"
            // with a 5000 m radius gives three blocks, each holding the amenity=fuel filter and an
            // around clause with radius 5000 at the center. If neither branch applies, the union
            // stays empty.
            if (thissearch.Radius_meter > 0 && Coordinate.IsCoordinateOk(thissearch.Center))
            {
                var qx = "" +
                "<query type=\"{0}\">" +
                "    {1}" +
                "    <around radius=\"{2}\" lat=\"{3}\" lon=\"{4}\" />" +
                "</query>";

                foreach (string osm_long_type in osm_types)
                {
                    queryStreamS += string.Format(qx,
                       osm_long_type, nodequery, thissearch.Radius_meter.ToString(Units.Nhi), Units.FormatDouble5US(thissearch.Center.Latitude), Units.FormatDouble5US(thissearch.Center.Longitude));
                }
            }
            else
            if (thissearch.PointsInArea != null)
            {
                // Overpass expects the bounding box as south, west, north, east, and the format
                // arguments follow that order.
                var qx = "" +
                "<query type=\"{0}\">" +
                "    {1}" +
                "    <bbox-query " +
                " s=\"{2}\" " +
                " w=\"{3}\" " +
                " n=\"{4}\" " +
                " e=\"{5}\" " +
                " />" +
                "</query>";

                foreach (string osm_long_type in osm_types)
                {
                    queryStreamS += string.Format(qx,
                       osm_long_type,
                       nodequery,
                       Units.FormatDouble5US(thissearch.PointsInArea.South),
                       Units.FormatDouble5US(thissearch.PointsInArea.West),
                       Units.FormatDouble5US(thissearch.PointsInArea.North),
                       Units.FormatDouble5US(thissearch.PointsInArea.East));
                }
            }

            // The union joins the results of all query blocks, and geometry="center" gives ways and
            // relations the center element that Parse reads as their position.
            var q2 = "<osm-script output=\"xml\"><union>{0}</union><print mode=\"meta\" geometry=\"center\" order=\"quadtile\"{1}/></osm-script>";
            // A positive MaxResults of 50 adds limit="50" to the print element. Zero or a negative
            // value adds nothing, so the server returns every match.
            string queryStream = string.Format(q2, queryStreamS, thissearch.MaxResults > 0 ? (" limit=\"" + thissearch.MaxResults.ToString() + "\"") : "");

            // On failure the download result carries no XML, and Parse then copies its error
            // message into the results.
            var response = await HelperWeb.DownloadAsyncResult(OverpassApiServer + queryStream, HelperWeb.eWhat.xml);

            Parse(response, results, osm_types);

            // Tag is copied back unchanged so the caller can match these results to the job that
            // asked for them.
            results.Tag = thissearch.Tag;

            return results;
        }

        async public Task<SearchResults> FindWayAtPoint(SearchJob thissearch)
        {
            // is_in finds the areas that contain the point, area-query collects the elements
            // inside them, and the way filter keeps only ways that carry a highway tag.
            var qx = "<is_in lat=\"{0}\" lon=\"{1}\" />" +
                 "    <area-query from=\"_\" />" +
                 "    <way._><has-kv k=\"highway\"/></way._>" +
                 "<out bb=\"center\"/> ";
            string queryStream = string.Format("<osm-script output=\"xml\">{0}<print mode=\"meta\" order=\"quadtile\"/></osm-script>",
                string.Format(qx, Units.FormatDouble5US(thissearch.Center.Latitude), Units.FormatDouble5US(thissearch.Center.Longitude)));

            var response = await HelperWeb.DownloadAsyncResult(OverpassApiServer + queryStream, HelperWeb.eWhat.xml);

            var results = new SearchResults();
            // Only way elements are read. The highway flag makes Parse replace Info with the short
            // proper-cased summary instead of the HTML text.
            Parse(response, results, new List<string>() { "way" }, true);

            // Sorting by distance from the query point puts the nearest ways first.
            if (results.HasResult)
                results.SortDistance(thissearch.Center);

            results.Tag = thissearch.Tag;
            return results;
        }

        public async Task<SearchResults> FindEverythingInArea(SearchJob thissearch)
        {
            return null;
        }

        void Parse(HelperWeb.DownloadResult response, SearchResults results, List<string> osm_types, bool highwaysearch = false)
        {
            // With no XML, results keeps its marks unchanged and only gets the error message.
            if (response.ResultAsXml == null)
            {
                results.ErrorMessage = response.ErrorMessage;
                return;
            }

            XElement xml = response.ResultAsXml;
            foreach (var osm_long_type in osm_types)
            {
                // Only direct children of the root element with this exact name are read.
                foreach (var xn in xml.Elements(osm_long_type))
                {
                    var wp = new PoiMark();
                    wp.Source = "Overpass";
                    wp.Info = "";
                    var links = new List<string>();
                    string symbol_s = "";
                    // Tags whose key=value pairs are joined with spaces into the mark's Symbol,
                    // whatever branch above handled the tag.
                    var symblk_list = new List<string>() { "amenity", "opening_hours", "tourism", "shop" };
                    string info_s = "";
                    // Tags whose proper-cased values are joined with CRLF into info_s; this text
                    // is used only for highway searches.
                    var info_list = new List<string>() { "amenity", "name", "tourism", "wheelchair" };
                    foreach (var tag in xn.Elements("tag"))
                    {
                        // Each tag is first handled by exactly one branch of the chain below, and
                        // then also checked against the two key lists.
                        var k = (string)tag.Attribute("k");
                        var v = (string)tag.Attribute("v");
                        // All three name keys write the same field, so the one that comes last in
                        // the tag order wins.
                        if (k == "name" || k == "int_name" || k == "name:de")
                            wp.Name = v;
                        else if (k == "opening_hours")
                            wp.Info += v + Environment.NewLine;
                        else
                        if (k == "website")
                        {
                            // A value with exactly one colon becomes a link built from its two
                            // parts, with slashes removed from the second part. Any other value
                            // goes into Info as website=value.
                            var ferits = v.Split(':');
                            if (ferits.Length == 2)
                                links.Add(HelperX.HtmlLink(string.Format("www.{0}.{1}", ferits[0], ferits[1].Replace("/", "")), k + "=" + v));
                            else wp.Info += k + "=" + v + Environment.NewLine;
                        }
                        else if (k == "source:addr")
                        {
                            links.Add(HelperX.HtmlLink(string.Format("STG {0}", v), k + "=" + v));
                        }
                        else
                        {
                            // For other keys the value becomes a link if the helper gives one.
                            // Otherwise the pair is added to the plain info text as key=value on
                            // its own line.
                            var html = HelperX.HtmlLink(v);
                            if (html != null)
                                links.Add(html);
                            else wp.Info += k + "=" + v + Environment.NewLine;
                        }
                        if (symblk_list.Contains(k))
                        {
                            HelperX.AddToString(ref symbol_s, " ", k + "=" + v);
                        }
                        if (info_list.Contains(k))
                        {
                            HelperX.AddToString(ref info_s, "\r\n", v.ToProperCase());
                        }
                    }

                    wp.Symbol = symbol_s;
                    {
                        // Nodes carry their own lat and lon. Ways and relations are located by the
                        // center child element that the query's print settings ask for.
                        if (osm_long_type == "node")
                        {
                            wp.Lat = HelperXml.XeAttributeDouble(xn, "lat");
                            wp.Lon = HelperXml.XeAttributeDouble(xn, "lon");
                        }
                        else
                        {
                            var c = xn.Element("center");
                            wp.Lat = HelperXml.XeAttributeDouble(c, "lat");
                            wp.Lon = HelperXml.XeAttributeDouble(c, "lon");
                        }
                    }

                    var id = HelperXml.XeAttribute(xn, "id");

                    long id_long = 0;
                    // A present id always adds a link, so any element with an id ends up with HTML
                    // Info. An id that fails to parse leaves OriginalId at 0.
                    if (!string.IsNullOrEmpty(id))
                    {
                        links.Add(HelperX.HtmlLink("maprouter.example " + osm_long_type + " id=" + id));
                        long.TryParse(id, out id_long);
                        wp.OriginalId = id_long;
                    }

                    if (links.Count > 0)
                    {
                        var htmlinky = string.Join(" ", links.ToArray());
                        var html = "{0}<p style=\"color: blue;\">{1}</p>";
                        // The plain text is HTML-encoded before line breaks become br tags, so tag
                        // values cannot inject markup. The links are then added in a blue
                        // paragraph.
                        wp.Info = string.Format(html, WebUtility.HtmlEncode(wp.Info).Replace(Environment.NewLine, "<br>"), htmlinky);
                    }

                    // An unnamed element gets its type plus id, for example node123.
                    if (string.IsNullOrEmpty(wp.Name))
                        wp.Name = osm_long_type + id;

                    // Marks without a valid coordinate are dropped, but they are still named and
                    // given info.
                    if (wp.Coordinate.IsOk)
                        results.Marks.Add(new WaypointEx(wp, null, id_long));

                    if (highwaysearch)
                    {
                        // The highway changes are made to the PoiMark after it has been wrapped
                        // and added. Names shorter than 2 characters are blanked.
                        if (wp.Name.Length < 2) wp.Name = "";
                        wp.Info = info_s;
                    }
                }
            }
        }

        string BuildNodeQuery(string key, string phrase)
        {
            string result = "";
            // Maps each category key to one or more Overpass has-kv clauses; regv values are
            // regular expressions matched against the tag value.
            switch (key)
            {
                case "Camping": result = "<has-kv k=\"tourism\" v=\"camp_site\"/>"; break;
                case "Petrol": result = "  <has-kv k=\"amenity\" v=\"fuel\"/>"; break;
                case "Accommodation": result = "<has-kv k=\"tourism\" regv=\"camp|hotel|guest_house|apartment|chalet|ALL_air\"/>"; break;
                case "Supermarket": result = "<has-kv k=\"shop\" regv=\"supermarket|convenience|department_store|discount\"/>"; break;
                case "E-charging": result = "<has-kv k=\"amenity\" v=\"charging_station\"/>"; break;
                case "Toilet": result = "<has-kv k=\"amenity\" v=\"toilets\"/>"; break;
                case "Health": result = "<has-kv k=\"amenity\" regv=\"dentist|doctors|hospital|pharmacy\"/>"; break;
                case "Park": result = "<has-kv k=\"item\" regv=\"park|zoo|botanical_garden|nature_reserve|national_park|garden\"/>"; break;
                case "Shopping": result = "<has-kv k=\"shop\"/>"; break;
                case "Pharmacy": result = "<has-kv k=\"amenity\" v=\"pharmacy\" />"; break;
                case "ATM": result = "<has-kv k=\"amenity\" v=\"atm\" />"; break;
                case "Bank": result = "<has-kv k=\"amenity\" v=\"bank\" />"; break;
                case "Restaurant": result = "<has-kv k=\"amenity\" regv=\"cafe|fast_food|fuel|pub|restaurant\"/>"; break;
                case "Parking": result = "<has-kv k=\"amenity\" v=\"parking\"/>"; break;
                case "Post": result = "<has-kv k=\"amenity\" v=\"post_office\"/>"; break;
                case "Museum": result = "<has-kv k=\"tourism\" v=\"museum\"/>"; break;
                case "Arts Centre": result = "<has-kv k=\"amenity\" v=\"arts_centre\"/>"; break;
                case "Railway Station": result = "<has-kv k=\"railway\" v=\"station\"/>"; break;
                case "Drinking Water": result = "<has-kv k=\"amenity\" v=\"drinking_water\"/>"; break;
                default:
                    break;
            }

            // Runs after the first switch and overrides its result for these keys. Fuel appears
            // only here, so it matches both fuel and parking.
            switch (key)
            {
                case "arts_centre": result = "<has-kv k=\"shop\" />"; break;
                case "Food shop": result = " <has-kv k=\"shop\" regv=\"bakery|baby_goods|bag|brewing_supplies|butcher|candles|cheese|chocolate|coffee|confectionery|deli|trade|diary|e-cigarette|farm|frozen_food|greengrocer|health_food|honey|kiosk|organic|produce|spices|water|wine\"/>"; break;
                case "Fuel": result = "  <has-kv k=\"amenity\" regv=\"fuel|parking\" />"; break;
                case "Aerodrome": result = "  <has-kv k=\"aeroway\" regv=\"aerodrome\" />"; break;
            }

            // The phrase is XML-escaped so it cannot break the script, and it is added as a
            // regular expression on name. For example, Camping with phrase See needs both
            // tourism=camp_site and a name matching See.
            if (!string.IsNullOrWhiteSpace(phrase))
                result += string.Format(" <has-kv k=\"name\" regv=\"{0}\"/>", System.Security.SecurityElement.Escape(phrase));

            return result;

        }

        /// <summary>
        /// The class keeps no per-instance state; the map item and default categories are static.
        /// </summary>
        public OsmPoisOverpass()
        {
        }

    }
}
