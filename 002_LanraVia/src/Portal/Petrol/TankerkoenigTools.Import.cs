/*
 * Parses petrol station records from a raw data file into a JSON cache, then gives each station
 * without an osmid the nearest OSM element's id when distance and brand rules allow. Stations
 * still unmatched are looked up in Google Places by address within 5 km, moved to the first hit's
 * coordinates, and matched again. Matched osmid/uuid pairs are written to an index file, and the
 * updated list overwrites the cache, so a later run reuses these results instead of reparsing the
 * raw file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using LanraVia.Db;
using LanraVia.Geo;


namespace LanraVia.Portal.Petrol
{
    public partial class TankerkoenigTools
    {
        public partial class RootobjectTk
        {
        }

        public async Task ImportTk(string root)
        {
            const string csvname = "csv2.json";
            string cachefile = Path.Combine(root, csvname);
            // The raw file is parsed only when no cache exists; otherwise the cached list,
            // possibly already enriched by an earlier run, is used as is.
            if (!File.Exists(cachefile))
            {
                var tklist = new List<StationCsv>();
                foreach (var csvline in File.ReadAllLines(Path.Combine(root, "tankerkoenig-data.001"), Encoding.UTF8))
                {
                    var t = new StationCsv(csvline);
                    if (t.IsOk)
                        tklist.Add(t);
                }

                var tkjson = HelperX.SerialiseJsonString(tklist, false, Formatting.Indented, DefaultValueHandling.Ignore);
                File.WriteAllText(cachefile, "{\"stations\":" + tkjson + "}");

            }

            // The cache is read back even right after writing it, so both paths continue from the
            // same deserialised list.
            var str = File.ReadAllText(cachefile, Encoding.UTF8);
            var tklist2 = HelperX.DeserialiseJsonString<RootobjectTk>(str, false);

            var tklist3 = tklist2?.AllStations.ToList();

            // try to determine the osmid (if not present) by search the stations via geo distance and brand
            var osmstr = File.ReadAllText(Path.Combine(root, "osm-stations.json"), Encoding.UTF8);
            var osmstations = HelperX.DeserialiseJsonString<RootobjectOsm>(osmstr, false)?.elements;

            // Scans every OSM element and keeps the closest, using its center when present and its
            // own lat/lon otherwise; with <= a later element at equal distance wins. Under 100 m
            // always matches, and under 500 m matches only if either side's text contains the
            // other's brand, so at 300 m with no shared brand the station stays unmatched.
            Func<StationCsv, bool> trymatch = tkstation =>
            {
                OsmElement bestorig = null;
                var distmin = double.MaxValue;
                var matched = false;
                foreach (var osm in osmstations)
                {
                    var dist = osm.center == null
                        ? Calculations.CalcDistanceMeter(osm.lat, osm.lon, tkstation.latitude, tkstation.longitude)
                        : Calculations.CalcDistanceMeter(osm.center.lat, osm.center.lon,
                            tkstation.latitude, tkstation.longitude);

                    if (dist <= distmin)
                    {
                        distmin = dist;
                        bestorig = osm;
                    }
                }

                if (distmin < 100)
                    matched = true;
                else if (distmin < 500 && (bestorig.ToString().ContainsCaseInvariant(tkstation.brand) ||
                         tkstation.ToString().ContainsCaseInvariant(bestorig.tags?.brand)))
                    matched = true;
                else if (bestorig.ToString().Replace(",", "").Trim() == string.Empty)
                    matched = false;
                if (matched)
                {
                    tkstation.osmid = bestorig.id;
                    // The distance is truncated, so 99.9 m is stored as 99.
                    tkstation.osmdistmeter = (int) distmin;
                }

                return matched;
            };
            Func<StationCsv, bool> unmatched = s => s.osmid == 0;

            // The list holds the same station objects as tklist3, so osmids set through trymatch
            // show up in the later export.
            var noOsmid = tklist3.Where(unmatched).ToList();

            // search at google places for the unmatched
            var places = new GooglePlaces();
            foreach (var tkstation in noOsmid)
            {
                if (trymatch(tkstation))
                    continue;

                var job = new SearchJob
                {
                    Phrase = tkstation.Address,
                    Center = new Coordinate(tkstation.latitude, tkstation.longitude),
                    Radius_meter = 5000,
                };

                // Searches run one after another, each awaited before the next station.
                var r = await places.Search(job).ConfigureAwait(false);
                if (r.HasResult)
                {
                    var first = r.Marks.FirstOrDefault();

                    var m = (IMarkPoint) first.Mark;
                    tkstation.latitude = m.Lat;
                    tkstation.longitude = m.Lon;
                    // The retry's result is ignored, so a station keeps its moved coordinates even
                    // if it still has no match, and those coordinates are saved to the cache.
                    trymatch(tkstation);
                }
            }

            // Only stations with a positive osmid are exported, as osmid/uuid pairs.
            var osmidlist = tklist3.Where(s => s.osmid > 0)
                .ToList()
                .Select(t => new Tuple<long, string>(t.osmid, t.uuid)).ToList();
            var storename = "info_osmidx.json";
            var save = Path.Combine(root, storename);
            var osmidlistjson = HelperX.SerialiseJsonString(osmidlist, false, Formatting.Indented, DefaultValueHandling.Ignore);
            File.WriteAllText(save, osmidlistjson);

            var newtklist = HelperX.SerialiseJsonString(tklist3, false, Formatting.Indented, DefaultValueHandling.Ignore);
            // Overwrites the cache with the enriched list, so a rerun skips stations that already
            // have an osmid.
            File.WriteAllText(cachefile, "{\"stations\":" + newtklist + "}");
        }
    }
}
