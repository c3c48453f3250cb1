/*
 * Supplies live positions from a GPS tracking server's web API through ILiveLocation. Connection
 * splits a comma-separated key into endpoint, API hash and an optional IMEI. GetAllShared lists
 * every object on the account as waypoints whose Source holds those parts plus the object's IMEI.
 * UpdateWaypoint later parses that Source back to fetch one object's fresh position, so Source
 * must keep the four-part form that Connection.Source writes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Geo;

namespace LanraVia.Live.GPSS
{
    partial class GPS_Server : ILiveLocation
    {
        public GPS_Server()
        {
        }

        /// <summary>
        /// Parses a source string into API settings. For example, "GPS_Server,E,K,123" gives
        /// endpoint E, key K, IMEI 123 and Valid true, while "E,K" gives endpoint and key with no
        /// IMEI. Three or more parts with a different first part, or a single part, leave Valid
        /// false.
        /// </summary>
        internal class Connection
        {
            internal Dictionary<string, Waypoint> Latest = new Dictionary<string, Waypoint>();
            internal DateTime NewestMessage = DateTime.UtcNow.AddDays(-1);
            internal string ApiEndpoint;
            internal string ApiKey;
            internal string IMei;
            internal bool Valid;

            internal Connection(string source)
            {
                string[] parts = source.Split(',');

                if (parts.Length >= 3)
                {
                    if (parts[0] == eLiveLocationServer.GPS_Server.ToString())
                    {
                        ApiEndpoint = parts[1];
                        ApiKey = parts[2];
                        // The IMEI is read only when a fourth part exists; any further parts are
                        // ignored.
                        if (parts.Length >= 4)
                            IMei = parts[3];
                        Valid = true;
                        return;
                    }
                }
                if (parts.Length == 2)
                {
                    ApiEndpoint = parts[0];
                    ApiKey = parts[1];
                    Valid = true;
                    return;
                }
                Valid = false;
            }

            /// <summary>
            /// Builds the four-part form the constructor reads back, so a waypoint's Source leads
            /// UpdateWaypoint to the same account and object.
            /// </summary>
            internal string Source(string imei)
            {
                return eLiveLocationServer.GPS_Server.ToString() + "," + ApiEndpoint + "," + ApiKey + "," + imei;
            }

            internal string Url
            {
                get
                {
                    // This is the base query for both requests; UpdateWaypoint appends params and
                    // imei to it.
                    return string.Format("{0}/api/get_objects?user_api_hash={1}&lang=en", ApiEndpoint, ApiKey);
                }
            }
        }

        #region API

        /// <summary>
        /// Fetches all objects in one request and maps each one to a waypoint. Returns null, not an
        /// empty list, when the download fails, the reply does not deserialise, or it holds no
        /// objects. reportprogress is not used here.
        /// </summary>
        async public Task<List<Waypoint>> GetAllShared(string key, ReportProgressDelegate reportprogress)
        {
            Connection connection = new Connection(key);
            HelperWeb.DownloadResult res = await HelperWeb.DownloadAsyncResult($"{connection.Url}", HelperWeb.eWhat.text);
            if (res.IsOk)
            {
                GetObjectsResponse go = HelperX.DeserialiseJsonString<GetObjectsResponse>(res.ResultAsString, true);

                // With ?., a null deserialise result counts the same as an empty list.
                if (go?.Count>0)
                {
                    List<Waypoint> collection = new List<Waypoint>();

                    foreach (GpssObject o in go)
                    {
                        // Info puts the name above the plate number. Source carries the object's
                        // IMEI so UpdateWaypoint can fetch it later.
                        Waypoint wp = new Waypoint()
                        {
                            Name = o.name, 
                            Info = o.name + "\n" + o.plate_number,
                            Lat = o.lat,
                            Lon = o.lng,
                            Alt = o.altitude,
                            Speed = o.speed,
                            Course = o.angle,
                            Datetime = o.dt_tracker,
                            Source = connection.Source(o.imei),
                            Flags = 6,
                            Symbol="🐈",
                            Color1=HelperX.Argb2Color(0xff,0xff,0,0)
                        };
                        collection.Add(wp);
                    }
                    return collection;
                }
            }
            return null;
        }

        public string GetLabel(Waypoint wp)
        {
            // The label shows the name above the age of the last fix, as formatted by
            // Units.ToStringAge.
            return $"{wp.Name}\n{Units.ToStringAge(wp.Datetime)}";
        }

        async public Task<bool> UpdateWaypoint(WaypointEx wpex, ReportProgressDelegate reportprogress)
        {
            // Refreshes one waypoint in place from its own Source, and the cast throws if
            // wpex.Mark is not a Waypoint. Returns false when the download or parsing fails,
            // leaving the waypoint unchanged.
            Waypoint wp = (Waypoint)wpex.Mark;
            reportprogress?.Invoke($"Updating {wp.Name}", eReportStatus.Busy);
            Connection connection = new Connection(wp.Source);

            // Asks only for the fields copied below, filtered to the IMEI stored in Source.
            HelperWeb.DownloadResult res = await HelperWeb.DownloadAsyncResult($"{connection.Url}&params=id,lat,lng,altitude,speed,angle,dt_tracker&imei={connection.IMei}", HelperWeb.eWhat.text);
            if (res.IsOk)
            {
                // Removing the quoted IMEI key text lets the rest be read as one GpssObject. The
                // other two replacements strip those substrings wherever they appear in the reply.
                string json = res.ResultAsString.Replace($"\"{connection.IMei}\":", "").Replace(".0000", "").Replace("000'", "");
                GpssObject o = HelperX.DeserialiseJsonString<GpssObject>(json, true);
                if (o != null)
                {
                    wp.Lat = o.lat;
                    wp.Lon = o.lng;
                    wp.Alt = o.altitude;
                    wp.Speed = o.speed;
                    wp.Course = o.angle;
                    wp.Datetime = o.dt_tracker;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Track history is not offered. Since the method is not async, the exception is thrown at
        /// the call itself rather than held in a returned Task.
        /// </summary>
        public Task DownloadTrack(WaypointEx sourcewpex, TrackEx desttrack, DateTime fromdate, ReportProgressDelegate reportprogress)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
