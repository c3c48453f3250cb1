/*
 * Adapts the Flightradar24 live click-handler feed to the ILiveLocation contract. GetAllShared
 * queries by a flight key and turns every returned flight into a new waypoint. UpdateWaypoint
 * queries again with the flight stored at the end of a waypoint's Source and overwrites its
 * position fields in place from the first flight returned. Both use the same JSON shape
 * (RootobjectFlight holding Datum entries) and the GetInfo summary, and both convert altitude from
 * feet to metres. Track download is not supported.
 */
using Newtonsoft.Json;
using LanraVia.Db;
using LanraVia.Geo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace LanraVia.Live.FR24
{
    internal class Fr25Server : ILiveLocation
    {
        /// <summary>
        /// Top-level reply; data holds one Datum per flight, filled by matching JSON keys to these
        /// property names.
        /// </summary>
        public class RootobjectFlight
        {
            public Datum[] data { get; set; }
        }

        public class Datum
        {
            public string fr24_id { get; set; }
            public string flight { get; set; }
            public string callsign { get; set; }
            public float lat { get; set; }
            public float lon { get; set; }
            public int track { get; set; }
            public int alt { get; set; }
            public int gspeed { get; set; }
            public int vspeed { get; set; }
            public int squawk { get; set; }
            public DateTime timestamp { get; set; }
            public string source { get; set; }
            public string hex { get; set; }
            public string type { get; set; }
            public string reg { get; set; }
            public string painted_as { get; set; }
            public string operating_as { get; set; }
            public string orig_iata { get; set; }
            public string orig_icao { get; set; }
            public string dest_iata { get; set; }
            public string dest_icao { get; set; }
            public DateTime eta { get; set; }
        }

        /// <summary>
        /// Returns null rather than an empty list when the reply is empty, deserialises to null or
        /// holds no flights. Otherwise it returns one waypoint per entry in data. The
        /// reportprogress callback is not used here.
        /// </summary>
        public async Task<List<Waypoint>> GetAllShared(string key, ReportProgressDelegate reportprogress)
        {
            string reply = await HelperWeb.GetJsonAsync(string.Format("https://data-live.flightradar24.com/clickhandler/?flight=%{0}", key), "");
            if (!String.IsNullOrEmpty(reply))
            {
                var resultFr24 = HelperX.DeserialiseJsonString<RootobjectFlight>(reply, true);
                if (resultFr24 != null && resultFr24.data.Length > 0)
                {
                    List<Waypoint> wps = new List<Waypoint>();
                    foreach (var flightFr24 in resultFr24.data)
                    {
                        // Altitude is multiplied by 0.3048, so 10000 feet becomes 3048 metres.
                        // Source is set to the server name and the flight joined by ';', which
                        // UpdateWaypoint later splits to find the flight again.
                        var wp = new Waypoint()
                        {
                            Name = flightFr24.flight,
                            Info = GetInfo(flightFr24),
                            Lat = flightFr24.lat,
                            Lon = flightFr24.lon,
                            Alt = flightFr24.alt * 0.3048,
                            Speed = flightFr24.gspeed,
                            Course = flightFr24.track,
                            Datetime = flightFr24.timestamp,
                            Source = $"{eLiveLocationServer.Flightradar24.ToString()};{flightFr24.flight}",
                            Flags = (int)(WptFlags.Sym | WptFlags.Clr),
                            Symbol = "2576/49273",
                            Color1 = HelperX.Argb2Color(255, 255, 74, 93)
                        };
                        wps.Add(wp);
                    }
                    return wps;
                }
            }
            return null;
        }

        /// <summary>
        /// The label is the flight name, a space, then the age of the last fix as formatted by
        /// Units.ToStringAge.
        /// </summary>
        public string GetLabel(Waypoint wp)
        {
            return wp.Name + " " + Units.ToStringAge(wp.Datetime);
        }

        /// <summary>
        /// Gives text like "origin&gt;destination ETA:eta", using the IATA codes and the eta in its
        /// default DateTime string form.
        /// </summary>
        private string GetInfo(Fr25Server.Datum flight)
        {
            return string.Format("{0}>{1} ETA:{2}", flight.orig_iata, flight.dest_iata, flight.eta);
        }

        /// <summary>
        /// Expects wpex.Mark to be a Waypoint whose Source was set by GetAllShared. Name, symbol
        /// and colour stay unchanged, and the method returns false when no flight comes back.
        /// </summary>
        public async Task<bool> UpdateWaypoint(WaypointEx wpex, ReportProgressDelegate reportprogress)
        {
            Waypoint wp = wpex.Mark as Waypoint;
            // Last() after splitting on ';' gives the flight part, or the whole Source when it has
            // no ';'.
            var flight2find = wp.Source.Split(';').Last();
            reportprogress?.Invoke($"Query FR24: #{wp.Name}", eReportStatus.Busy, 0);
            string reply = await HelperWeb.GetJsonAsync(string.Format("https://data-live.flightradar24.com/clickhandler/?flight=%{0}", flight2find), "");
            if (!String.IsNullOrEmpty(reply))
            {
                var resultFr24 = HelperX.DeserialiseJsonString<RootobjectFlight>(reply, true);
                // Only the first flight is used; the null-conditional gives null when
                // deserialisation returned null.
                var flightFr24 = resultFr24?.data.FirstOrDefault();
                if (flightFr24 != null)
                {
                    wp.Info = GetInfo(flightFr24);
                    wp.Lat = flightFr24.lat;
                    wp.Lon = flightFr24.lon;
                    wp.Alt = flightFr24.alt * 0.3048;
                    wp.Speed = flightFr24.gspeed;
                    wp.Course = flightFr24.track;
                    wp.Datetime = flightFr24.timestamp;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// No track history comes from this server: the method always throws NotSupportedException.
        /// </summary>
        public Task DownloadTrack(WaypointEx sourcewpex, TrackEx desttrack, DateTime fromdate, ReportProgressDelegate reportprogress)
        {
            throw new NotSupportedException();
        }
    }
}
