/*
 * Turns a JSON place-search response into a SearchResults holding one waypoint mark per result.
 * ParseResult deserialises the text into the nested Rootobject, Result, Address_Components,
 * Geometry and Location classes, then branches on the status field. For an OK status each result
 * gets a name from GetName, several info lines, a symbol, a rating-based source label and an
 * address on its coordinate. Errors come back in ErrorMessage and are not thrown, so callers must
 * check it.
 */
using LanraVia.Db;
using LanraVia.Geo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;


namespace LanraVia.Portal.Google
{
    class Helper
    {
        /// <summary>
        /// Marks is created before the try, so callers always get a non-null list. If
        /// deserialisation yields null, ErrorMessage is never assigned.
        /// </summary>
        internal static SearchResults ParseResult(string json, SearchJob thissearch)
        {
            var src = new SearchResults();
            src.Marks = new List<IMarkEx>();
            try
            {
                var r1 = HelperX.DeserialiseJsonString<Rootobject>(json);
                if (r1 != null)
                {
                    if (r1.status == "OK")
                    {
                        foreach (var rt in r1.results)
                        {
                            var info = "";
                            HelperX.AddLine(ref info, rt.formatted_address);
                            HelperX.AddLine(ref info, rt.vicinity);
                            // Each optional field is passed as an empty string when absent, so
                            // AddLine always receives a string.
                            HelperX.AddLine(ref info, rt.rating > 0 ? "Rating: " + rt.rating : "");
                            HelperX.AddLine(ref info, rt.types != null ? string.Join(",", rt.types) : "");
                            HelperX.AddLine(ref info, rt.permanently_closed ? "Closed!" : "");
                            HelperX.AddLine(ref info, rt.icon);

                            // Source scales the rating by 20. For example, a rating of 4.5 gives
                            // "Google 90%", and a missing rating (0) gives "Google 0%".
                            var wp = new Waypoint
                            {
                                Name = GetName(rt, thissearch.Phrase),
                                Lat = rt.geometry.location.lat,
                                Lon = rt.geometry.location.lng,
                                Symbol = string.IsNullOrEmpty(rt.icon) ? "Balloon Blue Dot" : rt.icon,
                                Source = "Google " + (rt.rating * 20).ToString("f0") + "%",
                                Info = info
                            };
                            // Any name containing "Home", in any letter case, gets the embedded
                            // home image as a base64 symbol and Flagstyle 3.
                            if (wp.Name.ContainsCaseInvariant("Home"))
                            {
                                var bytes = HelperX.ReadImageFromResource("home1_preview.png");
                                wp.Symbol = bytes.ArrayToBase64String();
                                wp.Flagstyle = 3;
                            }
                            // The coordinate is copied, changed and assigned back, so the address
                            // reaches wp even if Coordinate is a value type.
                            var fix = wp.Coordinate;
                            fix.More.Address = new Address { Default = rt.formatted_address };
                            wp.Coordinate = fix;

                            src.Marks.Add(new WaypointEx(wp));
                        }
                    }
                    else if (r1.status == "ZERO_RESULTS")
                    {
                        // ZERO_RESULTS counts as success, giving an empty Marks list and an empty
                        // message.
                        src.ErrorMessage = "";
                    }
                    else
                    {
                        src.ErrorMessage = "status: " + r1.status + "," + r1.error_message;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from parsing or building a mark becomes the error text.
                src.ErrorMessage = HelperX.CreateExeptionMessage(ex, true);
            }
            return src;
        }
        /// <summary>
        /// Picks a display name in a fixed order: the place name, then the locality and top-level
        /// administrative area joined with a comma, then the formatted address, then the vicinity,
        /// and finally the search phrase.
        /// </summary>
        private static string GetName(Result rt, string phrase)
        {
            if (!string.IsNullOrEmpty(rt.name))
                return rt.name;

            var comp = rt.address_components?.FirstOrDefault(c => c.types.Contains("locality"));
            var prov = rt.address_components?.FirstOrDefault(c => c.types.Contains("administrative_area_level_1"));
            // When only one of the two components exists, the other one's long_name is passed as
            // null.
            if (comp != null || prov != null)
            {
                var name = "";
                HelperX.AddToString(ref name, ",", comp?.long_name);
                HelperX.AddToString(ref name, ",", prov?.long_name);
                return name;
            }
            if (!string.IsNullOrEmpty(rt.formatted_address))
                return rt.formatted_address;

            if (!string.IsNullOrEmpty(rt.vicinity))
                return rt.vicinity;

            return phrase;
        }

        // places api
        public class Rootobject
        {
            public Result[] results { get; set; }
            public string status { get; set; }
            public string error_message { get; set; }
        }
        /// <summary>
        /// Property names match the JSON keys exactly, so the deserialiser can map them without
        /// attributes.
        /// </summary>
        public class Result
        {
            public Address_Components[] address_components { get; set; }
            public string formatted_address { get; set; }
            public Geometry geometry { get; set; }
            public string name { get; set; }
            public string place_id { get; set; }
            public string icon { get; set; }
            public string vicinity { get; set; }
            public bool permanently_closed { get; set; }
            public float rating { get; set; }
            public int user_ratings_total { get; set; }
            public string[] types { get; set; }
        }
        public class Address_Components
        {
            public string long_name { get; set; }
            public string short_name { get; set; }
            public string[] types { get; set; }
        }
        public class Geometry
        {
            public Location location { get; set; }
            public string location_type { get; set; }
        }
        public class Location
        {
            /// <summary>
            /// Coordinates are stored as float and copied straight into Waypoint.Lat and Lon.
            /// </summary>
            public float lat { get; set; }
            public float lng { get; set; }
        }
    }
}
