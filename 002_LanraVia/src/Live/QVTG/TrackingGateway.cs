/*
 * Pulls live tracker positions from a tracking-gateway web API and keeps the latest fix for each
 * tracker name in memory. GetInstance parses a comma-separated key into a Connection and caches
 * one gateway per normalized source string, so keys with or without the server-name prefix share
 * one instance. ReadAllNewLocations downloads lines from a given date on. ParseLine and ParseWp
 * turn each line into a Waypoint, which replaces the entry of the same name in Connection.Latest
 * while NewestMessage moves forward. GetAllShared and UpdateWaypoint both refill that shared
 * dictionary before reading from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static LanraVia.Gps.NMEA;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Crypt.MD5;

namespace LanraVia.Live.QVTG
{
    public class TrackingGateway : ILiveLocation
    {


        /// <summary>
        /// Holds the credentials parsed from a key, plus the cache of newest waypoints that every
        /// caller of the same gateway instance shares.
        /// </summary>
        internal class Connection
        {
            /// <summary>
            /// Keyed by waypoint name. A new fix replaces the stored one under the same name, so
            /// only the last parsed line for each name is kept.
            /// </summary>
            internal System.Collections.Generic.Dictionary<string, Waypoint> Latest;
            /// <summary>
            /// Starts one day back, so the first incremental read in UpdateWaypoint still covers a
            /// day. ReadAllNewLocations later raises it to the newest fix time seen.
            /// </summary>
            internal DateTime NewestMessage;
            internal string User;   // user in http connection
            internal string Password;
            internal bool Valid;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal Connection(string key)
            {
                Latest = new Dictionary<string, Waypoint>();
                NewestMessage = DateTime.UtcNow.AddDays(-1);   //go back at least 1 day to start
                // Two key shapes are accepted: "QV_TrackingGateway,user,pw", whose first part must
                // equal the server enum text, or plain "user,pw". Any other shape leaves Valid
                // false and User and Password null.
                string[] c = key.Split(',');
                if (c.Length == 3)
                {
                    if (c[0] == eLiveLocationServer.QV_TrackingGateway.ToString())
                    {
                        User = c[1]; Password = c[2];
                        Valid = true;
                    }
                }
                else
                if (c.Length == 2)
                {
                    User = c[0]; Password = c[1];
                    Valid = true;
                }
                else
                    Valid = false;
            }
            /// <summary>
            /// Lower-cased MD5 hash string of the password. This, not the plain password, goes into
            /// the download query.
            /// </summary>
            internal string PasswordMd5
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get { return MD5.GetHashString(Password).ToLower(); }
            }
            /// <summary>
            /// Normalized key that always carries the server prefix, so "bob,pw" and
            /// "QV_TrackingGateway,bob,pw" give the same text. It is the cache key in AllSources
            /// and is stamped on every downloaded waypoint.
            /// </summary>
            internal string Source
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get { return eLiveLocationServer.QV_TrackingGateway.ToString() + ',' + User + ',' + Password; }
            }
        }


        /// <summary>
        /// Created on the first GetInstance call. It maps Connection.Source to its gateway, so
        /// repeated lookups reuse one cache.
        /// </summary>
        private static Dictionary<string, TrackingGateway> AllSources;
        private Connection _conn;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static TrackingGateway GetInstance(string source)
        {
            if (AllSources == null)
            {
                AllSources = new Dictionary<string, TrackingGateway>();
            }
            // A new Connection is built only to compute the normalized key. It is stored only when
            // no instance exists yet for that key.
            var conn = new Connection(source);
            if (!AllSources.ContainsKey(conn.Source))
            {
                AllSources.Add(conn.Source, new TrackingGateway(conn));
            }
            return AllSources[conn.Source];

        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal TrackingGateway(Connection connection)
        {
            _conn = connection;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        async Task<List<Waypoint>> ILiveLocation.GetAllShared(string key, ReportProgressDelegate reportprogress)
        {
            // Re-reads the last full day instead of starting from NewestMessage. The returned list
            // also holds any older entries already cached.
            if (_conn.Valid)
                await ReadAllNewLocations(DateTime.UtcNow.AddDays(-1), reportprogress);        // Just to be sure: retrieve last day
            else
                reportprogress?.Invoke("Connection needed" , eReportStatus.Error);
            // Returned even for an invalid connection, in which case it holds whatever is already
            // cached.
            return _conn.Latest.Values.ToList();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        async Task<bool> ILiveLocation.UpdateWaypoint(WaypointEx wp, ReportProgressDelegate reportprogress)
        {
            // Downloads only when the cached fix for this name is more than one minute old or the
            // name is not cached yet. The request starts one second after NewestMessage, and
            // ReadAllNewLocations widens it by 0.5 in the date value. For example, an entry 30
            // seconds old skips the download.
            if (_conn.Latest.ContainsKey(wp.Mark.Name))
            {
                var dt = DateTime.UtcNow - _conn.Latest[wp.Mark.Name].Datetime;
                if (dt.TotalMinutes > 1)
                {
                    await ReadAllNewLocations(_conn.NewestMessage.AddSeconds(1), reportprogress);
                }
            }
            else
                await ReadAllNewLocations(_conn.NewestMessage.AddSeconds(1), reportprogress);
            if (_conn.Latest.ContainsKey(wp.Mark.Name))
            {
                // Copies position and time onto the caller's mark only when the cached time
                // differs, and returns true to signal the change. An equal time, or a name still
                // missing after the download, gives false.
                if (((Waypoint)wp.Mark).Datetime != _conn.Latest[wp.Mark.Name].Datetime)
                {
                    ((Waypoint)wp.Mark).Lat = _conn.Latest[wp.Mark.Name].Lat;
                    ((Waypoint)wp.Mark).Lon = _conn.Latest[wp.Mark.Name].Lon;
                    ((Waypoint)wp.Mark).Datetime = _conn.Latest[wp.Mark.Name].Datetime;
                    return true;
                }
            }
            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Task DownloadTrack(WaypointEx sourcewpex, TrackEx desttrack, DateTime fromdate, ReportProgressDelegate reportprogress)
        {
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private async Task ReadAllNewLocations(DateTime fromdate, ReportProgressDelegate reportprogress)
        {
            // The value from HelperX.ToOADate is lowered by 0.5 before it goes into the query, so
            // 45000.25 becomes 44999.75. InvariantCulture keeps '.' as the decimal separator
            // whatever the machine locale.
            var d = HelperX.ToOADate(fromdate);
            var result = await HelperWeb.DownloadAsyncResult(Uri.EscapeUriString($"https://qvtrackgw.spot.gy/api/track/sharp?user={_conn.User}&password={_conn.PasswordMd5}&fromdate={(d - 0.5).ToString(System.Globalization.CultureInfo.InvariantCulture)}"), HelperWeb.eWhat.text);
            // On a failed download the cache keeps its earlier contents and nothing is reported.
            if (result.IsOk)
            {
                // One record per line. Each line gets a fresh template waypoint, so fields from a
                // rejected line cannot carry over to the next.
                var lines = result.ResultAsString.Split('\n');
                foreach (var line in lines)
                {
                    // row template to be filled with the info in the line
                    var recentPos = new Waypoint
                    {
                        IdCat = 0,
                        Flags = (int)WayPointFlags.IsLive + 
                               (int)WayPointFlags.IsImported,
                        Symbol = "Flag, Blue",
                        Source = _conn.Source,
                        Color1 = HelperX.Argb2Color(0xff, 0xff, 0x00, 0x00)
                    };
                    // Only lines that ParseLine accepts reach the cache. Short or unmatched lines
                    // are skipped.
                    if (ParseLine(recentPos, line) == eStatus.qvpos_ok)
                    {
                        lock (_conn.Latest)
                        {
                            // Remove then Add replaces any earlier fix of the same name. The lock
                            // keeps this pair together for other code that locks the same
                            // dictionary.
                            _conn.Latest.Remove(recentPos.Name);
                            _conn.Latest.Add(recentPos.Name, recentPos);
                        }
                        // NewestMessage only moves forward, so the next incremental read in
                        // UpdateWaypoint starts after the latest fix seen.
                        if (recentPos.Datetime > _conn.NewestMessage)
                            _conn.NewestMessage = recentPos.Datetime;
                    }

                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        string ILiveLocation.GetLabel(Waypoint wp)
        {
            // Name, a tab, then the local time in short date form.
            return wp.Name + ":\t" + Units.ToStringDateShort(wp.DatetimeLocal);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private eStatus ParseLine(Waypoint pos, string line)
        {
            // A line needs at least four ';'-separated fields: field 1 is a time value, field 2
            // the name, and field 3 must start with the map-link prefix checked below. Otherwise
            // the status stays no_fix.
            eStatus status = eStatus.no_fix;
            string[] cc = line.Split(';');
            if (cc.Length > 3)
            {
                var timestamp = HelperX.FromOADate(Units.StringToDouble(cc[1]));
                string remaindertoparse;
                // Tries three markers in order and stops at the first one ParseWp accepts. For the
                // two "(S" markers, five characters from the marker's start are skipped; the third
                // passes the text from the marker on. A marker at position 0 is ignored because
                // the check is pos > 0.
                if (cc[3].IndexOf("https://maps.google.com/?ll=", StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    if (status == eStatus.no_fix)
                    {
                        var pos1 = cc[3].IndexOf("(S+", StringComparison.CurrentCultureIgnoreCase);
                        if (pos1 > 0)
                        {
                            remaindertoparse = cc[3].Substring(pos1 + 5);
                            status = ParseWp(pos, remaindertoparse, false);
                        }
                    }
                    if (status == eStatus.no_fix)
                    {
                        var pos2 = cc[3].IndexOf("(S-", StringComparison.CurrentCultureIgnoreCase);
                        if (pos2 > 0)
                        {
                            remaindertoparse = cc[3].Substring(pos2 + 5);
                            status = ParseWp(pos, remaindertoparse, false);
                        }
                    }
                    if (status == eStatus.no_fix)
                    {
                        var pos3 = cc[3].IndexOf("http://maps.qtvg.net/read/", StringComparison.CurrentCultureIgnoreCase);
                        if (pos3 > 0)
                        {
                            remaindertoparse = cc[3].Substring(pos3);
                            status = ParseWp(pos, remaindertoparse, false);
                        }
                    }
                }
                // The timestamp is set only after a successful position parse, so a rejected line
                // leaves Datetime untouched.
                if (status == eStatus.qvpos_ok)
                    pos.Datetime = timestamp;
            }
            if (status == eStatus.qvpos_ok)
            {
                // Name and Info fall back to field 2 when ParseWp left them empty. Name then
                // becomes the key into Latest.
                if (String.IsNullOrEmpty(pos.Name))
                    pos.Name = cc[2];
                if (String.IsNullOrEmpty(pos.Info))
                    pos.Info = cc[2];
            }
            return status;
        }
    }
}
