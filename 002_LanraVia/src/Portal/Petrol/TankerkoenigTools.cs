/*
 * Finds, for each fuel station in a tab-separated Tankerkoenig.csv, the nearest OpenStreetMap fuel
 * node. DoList parses the rows, keeps those with positive coordinates, projects them in batches of
 * up to 100 to integer Transverse Mercator points and starts one ProcessSlice task per batch. Each
 * task queries the Overpass API around every station of its batch and writes the first node's id
 * and distance back onto the shared StationCsv objects. The nested classes describe the CSV row
 * and the Overpass JSON reply.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LanraVia.Geo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace LanraVia.Portal.Petrol
{
    public partial class TankerkoenigTools
    {
        public static async void DoList(string root)
        {
            List<StationCsv> stationList = new List<StationCsv>();

            {
                // The file path is built with a backslash separator under root.
                var lines = await FileSystem.IO.File.ReadAllLinesAsync($"{root}\\Tankerkoenig.csv");
                foreach (var line in lines)
                {
                    var sta = new StationCsv(line);
                    // Rows with a zero or negative latitude or longitude are dropped here, so
                    // later indexes count only kept stations.
                    if (sta.IsOk)
                        stationList.Add(sta);

                }
            }
            var voronoi = new List<PointInt>();

            var tasks = new List<Task>();

            // Batches start at 0, 100, 200 and so on; with 250 stations the batches hold 100, 100
            // and 50 points.
            for (int i = 0; i < stationList.Count; i += 100)
            {
                // Each task keeps the list it was given, so a new list per batch stops later
                // batches from changing earlier ones.
                voronoi = new List<PointInt>();

                for (int j = 0; j < 100 && j + i < stationList.Count; j++)
                {
                    var station = stationList[j + i];
                    var para = new Projection.WGS_1984.TransverseMercator(station.latitude, station.longitude);
                    // The int casts truncate the projected values toward zero, e.g. 512345.9
                    // becomes 512345.
                    PointInt p = new PointInt
                    {
                        X = (int)para.ctmLongitude,
                        Y = (int)para.ctmLatitude
                    };
                    voronoi.Add(p);
                }//end inner

                // The offset i lets the task turn a point's batch-relative Id back into an index
                // into stationList.
                tasks.Add(ProcessSlice(voronoi, stationList,i));

            }//end outer

            await Task.WhenAll(tasks);
        }

        private static async Task ProcessSlice(List<PointInt> voronoi, List<StationCsv> stationList,int offset)
        {
            // The whole batch runs on the thread pool, so batches proceed in parallel and DoList
            // waits for all of them.
            await Task.Run(() => {
            
            HashSet<int> guesHashSet = new HashSet<int>();

            // Points are visited by their Distance value, largest first.
            var query = from p in PointInt.GetPoints(voronoi)
                        orderby p.Distance descending
                        select p;

            int dopple = 0;
            foreach (var item in query)
            {
                Console.WriteLine(item.CoordinatesDesc);
                // An Id already handled is skipped so each station is queried once; dopple counts
                // the skips.
                if (guesHashSet.Contains(item.Id))
                {
                    dopple++;
                    continue;
                }
                guesHashSet.Add(item.Id);
                var station = stationList[item.Id+offset];
                // Invariant formatting keeps a decimal point in the coordinates whatever the
                // culture; the query asks for amenity=fuel nodes within 2000 m.
                var overpass = FormattableString.Invariant($"[out:json]; node (around:2000.0, {station.latitude}, {station.longitude})[amenity=fuel]; out;");
                // The query holds spaces, brackets and semicolons, so it is URL-encoded before
                // being put in the data parameter.
                var overpassEncoded = WebUtility.UrlEncode(overpass);
                var url = $"http://overpass-api.de/api/interpreter?data={overpassEncoded}";

                try
                {
                    var json = Tankerkoenig.Download(url);
                    RootobjectOsm rootobjectOsm = JsonConvert.DeserializeObject<RootobjectOsm>(json);
                    if (rootobjectOsm.elements.Length > 0)
                    {
                        // Only the first returned element is used, in whatever order Overpass
                        // lists them.
                        station.osmid = rootobjectOsm.elements[0].id;
                        station.osmdistmeter = rootobjectOsm.elements[0].distanceInMeter(station.longitude, station.latitude);
                    }//end if
                    else {
                        // -1 marks a query that returned no fuel node, unlike the 0 set by the
                        // constructor.
                        station.osmid = -1;
                        station.osmdistmeter = -1;
                    }
                }//end try
                catch 
                {
                }
            }//end foreach
            
            }/*run*/);
        }

        public class StationCsv
        {
            public string uuid { get; set; }
            public string name { get; set; }
            public string brand { get; set; }
            public string street { get; set; }
            public string house_number { get; set; }
            public string post_code { get; set; }
            public string city { get; set; }
            public double latitude { get; set; }
            public double longitude { get; set; }
            public long osmid { get; set; }
            public float osmdistmeter { get; set; }

            public StationCsv()
            { }
            public StationCsv(string line)
            {
                // The line must hold at least nine tab-separated fields, otherwise indexing
                // throws.
                var split = line.Split('\t');
                this.uuid = split[0];
                this.name = split[1];
                this.brand = split[2];
                this.street = split[3];
                this.house_number = split[4];
                this.post_code = split[5];
                this.city = split[6];
                this.latitude = Units.StringToDouble(split[7]);
                this.longitude = Units.StringToDouble(split[8]);
                this.osmid = 0;
                this.osmdistmeter = 0;
            }//end ctor

            internal bool IsOk
            {
                // Both coordinates must be strictly positive; a row with latitude 0 fails.
                get { return (this.latitude > 0.0d && this.longitude > 0.0d); }
            }

            public override string ToString()
            {
                return this.uuid + " " + this.name + " " + this.brand + " " + this.street + " " + this.house_number + " " + this.post_code + " " + this.city;
            }

            internal string Address
            {
                get
                {
                    // Same fields as ToString without the uuid.
                    return this.name + " " + this.brand + " " + this.street + " " + this.house_number + " " + this.post_code + " " + this.city;
                }
            }
        }

        #region Overpass OSM api



        /// <summary>
        /// JsonConvert fills these classes by matching the reply's JSON field names to the property
        /// names.
        /// </summary>
        public class RootobjectOsm
        {
            public float version { get; set; }
            public string generator { get; set; }
            public Osm3s osm3s { get; set; }
            public OsmElement[] elements { get; set; }
        }

        public class Osm3s
        {
            public DateTime timestamp_osm_base { get; set; }
            public string copyright { get; set; }
        }

        public class OsmElement
        {
            public string type { get; set; }
            public long id { get; set; }
            public float lat { get; set; }
            public float lon { get; set; }
            public Tags tags { get; set; }
            public Center center { get; set; }
            public long[] nodes { get; set; }

            public override string ToString()
            {
                // Elements without tags give an empty string.
                if (this.tags == null)
                    return string.Empty;
                return id + " " + tags.name + " " + tags.brand + " " + tags.addrstreet + " " + tags.addrstreetnumber + " " + tags.postal_code + " " + tags.addrcity;
            }
        }

        #endregion
    }
}
