/*
 * Loads a snapshot of petrol stations once in a background task and indexes them two ways: an
 * R-tree of their coordinates keyed by uuid, and a dictionary from uuid to the Poi that is shown.
 * GetPrices uses both. It takes the stations inside an area from the R-tree and refreshes any with
 * a missing or stale price through the portal, ten ids per request. It stores each price on the
 * Poi's More property and returns the stations that hold a price. GetPrices returns an empty list
 * until Init's task has finished. DoList turns a tab-separated station file into the JSON file
 * that Init reads.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using Newtonsoft.Json;
using System.Diagnostics;
using LanraVia.Qmv;
using LanraVia.Geo;
using LanraVia.Geo.RTree;
using System.Threading;
using System.Threading.Tasks;
using System.IO;

namespace LanraVia.Portal.Petrol
{
    public class Tankerkoenig : IPetrolprices
    {
        /// <summary>
        /// Names the snapshot file that both Init and DoList read.
        /// </summary>
        static string LATEST = "2020-08-12-01-00-01";

        /// <summary>
        /// These two fields are static and shared by all instances, while _isInit and _initTask
        /// belong to each instance.
        /// </summary>
        static RTreePointInsideRect _rtree;
        static Dictionary<string, Poi> _allStations;
        bool _isInit;
        Task _initTask;

        public bool Init(ReportProgressDelegate progress)
        {
            // The first call starts the load and returns false. Callers keep calling until it
            // returns true, and calls made while the task is still running start no second task.
            if (_isInit)
                return true;
            if (_initTask == null)
                _initTask = Task.Run(() =>
                {
                    // The progress delegate is called from the background thread, not from the
                    // caller's thread.
                    progress("Reading petrol stations...", eReportStatus.Busy, 0);

                    // NOTE we parse from resource, not from local file, to use the string parse as done in DoList()
                    var s = HelperX.ReadTextFromResource(AppConfig.Settings.PortalUri("") + "/tankerkoenig/" + LATEST + ".txt");
                    var r = HelperX.DeserialiseJsonString<RootobjectTk>(s);
                    // A null result from deserialising gives an empty station list.
                    var stations = r?.AllStations?.ToList() ?? new List<Station>();

                    _rtree = new RTreePointInsideRect();
                    _allStations = new Dictionary<string, Poi>();

                    foreach (var st in stations)
                    {
                        // A duplicate uuid is skipped, so the first station with that uuid is kept.
                        if (_allStations.ContainsKey(st.uuid))
                            continue;
                        _rtree.AddPoint(st.longitude, st.latitude, st.uuid);
                        _allStations.Add(st.uuid, st.ToPoi());
                    }
                    // _isInit is set only after both structures are filled, so GetPrices never
                    // reads a half-built index. If the task throws, _isInit stays false and Init
                    // keeps returning false.
                    _isInit = true;
                    progress("", eReportStatus.Done, 0);
                });
            return false;
        }
        /// <summary>
        /// A stored price older than this many minutes is fetched again.
        /// </summary>
        static int _maxAgeMinutes = 10;
        public async Task<List<Poi>> GetPrices(LocationArea area, ReportProgressDelegate progress, CancellationToken cancellationtoken)
        {
            var lst = new List<Poi>();
            try
            {
                if (_isInit == false)
                    return lst;
                var candidates = _rtree.PointsInside(area);
                var toget = new List<string>();
                foreach (var st in candidates)
                    if (_allStations.TryGetValue(st, out var poi))
                        if (poi.More != MyEntities.PortalPleaseWait)
                        {
                            lst.Add(poi);
                            var p = poi.More as Petrolprice;
                            // For example, a price stored 12 minutes ago is fetched again, while
                            // one stored 5 minutes ago is returned as it is.
                            if (p == null || p.DateTime.OlderThen(_maxAgeMinutes))
                                if (toget.Count < 100)  // API allows only for 10, but we make 10 requests
                                    toget.Add(st);
                        }
                if (toget.Count > 0)
                {
                    progress("Reading petrol stations...", eReportStatus.Busy, 0);
                    var tasks = new List<Task<string>>();
                    // The downloads run one after another. For example, 23 ids give chunks of 10,
                    // 10 and 3, so there are three requests.
                    var ids = toget.Chunk(10);
                    foreach (var x in ids)
                    {
                        // On cancellation an empty list is returned, but prices already attached
                        // to Pois stay in _allStations.
                        if (HelperX.CheckCancelRequested(cancellationtoken, "petrolprice.Tankerkoenig"))
                            return new List<Poi>();
                        var s = await HelperWeb.DownloadAsyncResult($"{AppConfig.Settings.PortalUri("")}/tankerkoenig/prices/prices_{string.Join(",", x)}.txt", HelperWeb.eWhat.text);
                        // A failed download stops the remaining chunks, and prices read from
                        // earlier chunks are kept.
                        if (s.IsOk == false)
                            break;
                        var p = HelperX.DeserialiseJsonString<RootobjectPrices>(s.ResultAsString);
                        if (p.ok)

                            foreach (var readp in p.prices)
                            {
                                // Prices whose id is not in _allStations are dropped.
                                if (_allStations.TryGetValue(readp.Key, out var pp))
                                    pp.More = new Petrolprice(readp.Value.e5, readp.Value.e10, readp.Value.diesel, readp.Value.status);
                                else
                                    if (readp.Key.StartsWithCaseInvariant("17663"))
                                    Debug.WriteLine(readp.Key);
                            }
                    }
                    // Only stations that hold a Petrolprice remain. This includes stations keeping
                    // an older price whose refresh did not succeed.
                    lst.RemoveAll(p => p.More is Petrolprice == false);
                }
                return lst;
            }
            catch (Exception)
            {
            }
            finally
            {
                // just in case we were canceled or whatever
                progress("", eReportStatus.Done, 0);
            }
            // Reached after an exception. The list built so far is returned without the RemoveAll
            // filter.
            return lst;
        }

        /// <summary>
        /// Builds the JSON snapshot from the tab-separated file of the same name without the
        /// extension, but only if the JSON file does not exist yet. It then reads the JSON back.
        /// </summary>
        public static void DoList(string root)
        {
            var jsonFile = Path.Combine(root, LATEST + ".txt");
            if (!File.Exists(jsonFile))
            {
                var list = new List<Station>();
                foreach (var line in File.ReadAllLines(Path.Combine(root, LATEST + ""), Encoding.UTF8))
                {
                    var st = new Station(line);
                    // Rows whose latitude or longitude is zero or negative are dropped here.
                    if (st.IsOk)
                        list.Add(st);
                }
                var json = HelperX.SerialiseJsonString<RootobjectTk>(new RootobjectTk { AllStations = list.ToArray() }, false, Formatting.Indented, DefaultValueHandling.Ignore);
                // The written file is an object with an AllStations property, as Init and the
                // read below expect.
                File.WriteAllText(jsonFile, "" + json + "");
            }
            var r = HelperX.DeserialiseJsonString<RootobjectTk>(File.ReadAllText(jsonFile, Encoding.UTF8));
            if (r == null)
                return;
            var stations = r.AllStations.ToList();
        }

        /// <summary>
        /// The root object of the snapshot JSON, which holds the station array.
        /// </summary>
        internal class RootobjectTk
        {
            public Station[] AllStations { get; set; }
        }

        internal class Station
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

            /// <summary>
            /// Excluded from serialisation, so the snapshot JSON carries only the identity, address
            /// and coordinates.
            /// </summary>
            [JsonIgnore]
            public DateTime datetime { get; set; }
            [JsonIgnore]
            public StationPrices prices { get; set; }

            public Station()
            {
            }

            /// <summary>
            /// Expects at least nine tab-separated fields in the order uuid, name, brand, street,
            /// house number, post code, city, latitude and longitude. A shorter line throws
            /// IndexOutOfRangeException.
            /// </summary>
            public Station(string line)
            {
                var a = line.Split('\t');
                uuid = a[0];
                name = a[1];
                brand = a[2];
                street = a[3];
                house_number = a[4];
                post_code = a[5];
                city = a[6];
                latitude = Units.StringToDouble(a[7]);
                longitude = Units.StringToDouble(a[8]);
            }
            public Poi ToPoi()
            {
                // The coordinates are narrowed to float for the Poi. The brand becomes the label,
                // and the Info text is the address followed by a fixed hint.
                return new Poi()
                {
                    Lat = (float)latitude,
                    Lon = (float)longitude,
                    Label = brand,
                    Info = Address + Environment.NewLine + Environment.NewLine + "Aus den Preisen im Popup-Fenster Ihre günstigste Sorte ablesen!"
                };
            }

            /// <summary>
            /// For example, latitude 52.5 with longitude 13.4 passes, while longitude -0.1 fails.
            /// </summary>
            internal bool IsOk => latitude > 0 && longitude > 0;

            public override string ToString()
            {
                return $"{uuid}|{name}|{brand}|{street}|{house_number}|{post_code}|{city}";
            }

            /// <summary>
            /// Uses the same pipe-separated fields as ToString, without the uuid.
            /// </summary>
            internal string Address { get => $"{name}|{brand}|{street}|{house_number}|{post_code}|{city}"; }
        }

        class RootobjectDetails
        {
            public bool ok { get; set; }
            public string license { get; set; }
            public string data { get; set; }
            public string status { get; set; }
            public Station station { get; set; }
        }

        class Openingtime
        {
            public string text { get; set; }
            public string start { get; set; }
            public string end { get; set; }
        }

        /// <summary>
        /// The shape of a price response. The prices dictionary is keyed by station uuid, and
        /// GetPrices matches those keys against _allStations.
        /// </summary>
        class RootobjectPrices
        {
            public bool ok { get; set; }
            public string license { get; set; }
            public string data { get; set; }
            public IDictionary<string, StationPrices> prices { get; set; }
        }

        /// <summary>
        /// The prices stay strings and are passed to Petrolprice unchanged, together with the
        /// station status.
        /// </summary>
        public class StationPrices
        {
            public string status { get; set; }
            public string e5 { get; set; }
            public string e10 { get; set; }
            public string diesel { get; set; }
        }
    }
}
