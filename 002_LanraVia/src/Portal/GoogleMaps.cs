/*
 * Builds Google Maps search links for points of interest and stores them on waypoints under the
 * link name "googlemaps". AddGooglemapsLink runs GetMapsUrl in the background. GetMapsUrl builds a
 * text query from the poi's name and tags, and asks a Nominatim reverse lookup for an address when
 * only one term was found. When fewer than two terms remain, it falls back to a coordinate link
 * from GetMapsUrlFromPoint. HasGooglemapLink reads such a link back by the same name.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Qmv;

namespace LanraVia.Portal
{
    public class GoogleMaps
    {
        public static bool HasGooglemapLink(IMark mark, out string googlemapslink)
        {
            string googlemaps = "googlemaps";

            // When Links is null, the null-conditional yields null and the method returns false.
            Link link = mark.Links?.Find(l => l.Name == googlemaps);

            if (link != null)
            {
                googlemapslink = link.Address;
                return true;
            }
            else
            {
                googlemapslink = null;
                return false;
            }
        }

        /// <summary>
        /// this one adds a link, when it is not existing
        /// using inthe simple mode, its not the best end locating.
        /// </summary>
        public static void AddGooglemapsLink(Waypoint wp, Qmv.Poi poi)
        {
            // The task is not awaited, so this method returns before the link is added, and a
            // caller reading the links right away may not find it yet.
            Task.Run(async () => 
            {
                TagsList tags = new TagsList(poi.Info);
                var result = await GetMapsUrl(poi, tags);
                Links.AddOrCreate(wp, "googlemaps", result);
            });
        }

        public static async Task<string> GetMapsUrl(Poi poi, TagsList taglist)
        {
            var query = new List<string>();
            string name = QmvHelper.BuildNameFromLabel(poi, "name");
            if (!string.IsNullOrEmpty(name)) query.Add(name);

            Action<string> addValueToQuery = (k) =>
            {
                string val = taglist.GetValueString(k);
                if (!string.IsNullOrEmpty(val))
                    query.Add(val);
            };

            // Each key adds its value only when nonempty, so the query order is the name, then
            // these four tags.
            addValueToQuery("@name:en");
            addValueToQuery("@int_name");
            addValueToQuery("addr:street");
            addValueToQuery("addr:housenumber");

            // load with reverse geo to get infos
            // not getting any name...
            if (query.Count == 1)
            {
                // This runs only when exactly one term was collected; with none, the count stays
                // zero and the coordinate link is used.
                var results = await ((IOnlinePortal)new Nominatim(true)).Search(new SearchJob(eSearchWhere.NominatimReverse)
                {
                    Center = new Coordinate(poi.Lat, poi.Lon),
                    ZoomLevel = 16
                }).ConfigureAwait(false);

                if (results?.Address != null)
                    query.Add(results.Address.Default);
            }

            // Example: name "Old Mill", street "Main St" and housenumber "5" are joined to "Old
            // Mill+Main St+5", and after filtering, spaces become "+". A single term, including
            // one left after a lookup that returned no address, falls through to the coordinate
            // link.
            if (query.Count > 1)
            {
                string queryString = string.Join("+", query);
                queryString = HelperX.Filter_09azAZ(queryString, true, true);
                queryString = queryString.Replace(" ", "+");
                queryString = HelperX.FilterDoublettes(queryString, "+");


                return string.Format("https://www.google.com/maps/search/{0}", queryString);
            }

            return GetMapsUrlFromPoint(new Coordinate(poi.Lat, poi.Lon));
        }

        public static string GetMapsUrlFromPoint(Coordinate point)
        {
            // https://developers.google.com/maps/documentation/urls/get-started?hl=de#search-action
            //https://developers.google.com/maps/documentation/urls/get-started?hl=de#map-action
            string url = "https://www.google.com/maps/search/?api=1&query={0},{1}";
            // Both coordinates go through Units.FormatDouble5US and fill the query as "lat,lon".
            string lat = Units.FormatDouble5US(point.Latitude);
            string lon = Units.FormatDouble5US(point.Longitude);

            return string.Format(url, lat, lon);
        }
    }
}
