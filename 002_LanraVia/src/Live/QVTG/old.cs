/*
 * Keeps a tracker-source shape built from two identifiers, with a static per-key cache of message
 * text. GetAllShared asks GetMessages for text from the default DateTime, stores it in _latest
 * under the key and returns an empty list. GetMessages as written returns an empty string, so
 * TestConnection and GetAllShared yield empty results. UpdateWaypoint and UpdateWpFromRecord
 * return false without changing the waypoint.
 */
using Newtonsoft.Json;
using LanraVia.Crypt.MD5;
using LanraVia.Db;
using static LanraVia.Gps.NMEA;
using LanraVia.Tiles;
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using static LanraVia.Db.eProj;

namespace LanraVia.Live.QVTG
{
    class old
    {
        /// <summary>
        /// The one-string constructor accepts "spot,a,b", matching the first part against the Spot
        /// server name without regard to case. Any other input leaves both fields null.
        /// </summary>
        class QVTGSource
        {
            internal string GLID;
            internal string MessangerID;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal QVTGSource(string glid, string messangerid)
            {
                GLID = glid;
                MessangerID = messangerid;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal QVTGSource(string mark_source)
            {
                string[] c = mark_source.Split(',');
                if (c.Length == 3)
                {
                    if (string.Equals(c[0], eLiveLocationServer.Spot.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        GLID = c[1];
                        MessangerID = c[2];
                    }
                }
            }
            /// <summary>
            /// Rebuilds the three-part text with a lower-case "spot" prefix. With null fields it
            /// yields "spot,,".
            /// </summary>
            internal string Source
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get { return "spot," + GLID + "," + MessangerID; }
            }
        }
        /// <summary>
        /// Static, so every instance shares it. It holds the last message text fetched for each
        /// key.
        /// </summary>
        static Dictionary<string, string> _latest = new Dictionary<string, string>();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static async Task<string> GetMessages(string glid, System.DateTime from_utc)
        {
            return "";
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static async Task<string> TestConnection(string glid, DateTime from_utc)
        {
            var response = "";
            // Discards the result of GetMessages and always returns the empty string it starts
            // with.
            await GetMessages(glid, from_utc);
            return response;

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private async Task<bool> UpdateWaypoint(WaypointEx wp, ReportProgressDelegate reportprogress)
        {
            bool updated = false;
            try
            {
                // Parsing the mark's source is the only step. Any exception it throws is reported
                // through reportprogress, and the method still returns false.
                var qvspotsource = new QVTGSource(wp.Mark.Source);
            }
            catch (Exception exc)
            {
                reportprogress?.Invoke(HelperX.CreateExeptionMessage(exc,false,null), eReportStatus.Error);
            }
            return updated;
        }

        private bool HasFeed(string response)
        {
            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private async Task<List<Waypoint>> GetAllShared(string key, ReportProgressDelegate reportprogress)
        {
            var r = new List<Waypoint>();
            // new DateTime() passes DateTime.MinValue as the start date.
            var glid = await GetMessages(key, new DateTime());
            HasFeed(glid);
            // Remove then Add stores the fetched text under key whether or not an entry existed.
            // The returned list stays empty.
            _latest.Remove(key);
            _latest.Add(key, glid);
            return r;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Waypoint RecordToWp(string message, string key, int idcat)
        {
            // Source gets an empty second part, so key "g1" gives "spot,g1,".
            var wp = new Waypoint()
            {
                IdCat = idcat,
                Flags = (int)WayPointFlags.IsLive + (int)WayPointFlags.IsImported,
                Symbol = "Flag, Blue",
                Source = new QVTGSource(key, "").Source,
                Color1 = HelperX.Argb2Color(0xff, 0xff, 0x00, 0x00)
            };
            UpdateWpFromRecord(wp, message);
            return wp;
        }

        // Get label spec for display in GIS.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetLabel(LanraVia.Db.Waypoint wp)
        {
            // Same label form as the gateway: name, a tab, then the short local date.
            return wp.Name + ":\t" + LanraVia.Geo.Units.ToStringDateShort(wp.DatetimeLocal);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool UpdateWpFromRecord(Waypoint existing_wp, string message)
        {
            // Returns false and leaves existing_wp untouched, so RecordToWp returns the template
            // waypoint as built.
            bool successful = false;
            return successful;
        }
    }
}
