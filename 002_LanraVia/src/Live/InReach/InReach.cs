/*
 * Fetches position reports from a remote share feed and turns them into tracks and waypoints for
 * the live-location interface. Each source is described by a comma-separated key holding a
 * password and a map-share id. InReachSource parses that key, and the class caches one instance
 * per key so its last-check time lasts between calls. ReadDatas returns the record of every
 * placemark from a given day and feeds DownloadTrack. ReadData returns only the latest record,
 * enforces a 120-second pause per source, and feeds UpdateWaypoint and GetAllShared. Records are
 * arrays of name/value pairs that the converters look up by field name.
 */
using System;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Live.InReach.Xml;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace LanraVia.Live.InReach
{
    public class InReach : ILiveLocation
    {
        // map: key -> InreachSource
        Dictionary<string, InReachSource> _allSources;

        public InReach()
        {
            _allSources = new Dictionary<string, InReachSource>();
        }



        /// <summary>
        /// Returns the cached source for the key, creating and storing it on first use;
        /// GetAllShared builds its own source instead, so its request starts from a fresh LastCheck
        /// and is not held back by the rate check.
        /// </summary>
        InReachSource GetInReachSource(string key)
        {
            if (!_allSources.ContainsKey(key))
                _allSources.Add(key, new InReachSource(key));
            return _allSources[key];
        }




        /// <summary>
        /// Passes fromdate as the feed's start day and appends all returned records as one new
        /// segment to desttrack, then recomputes its statistics; when the download fails nothing is
        /// added, and null trackpoints are skipped.
        /// </summary>
        public async Task DownloadTrack(WaypointEx wpex, TrackEx desttrack, DateTime fromdate, ReportProgressDelegate reportprogress)
        {
            // The mark is expected to be a Waypoint whose Source holds the key, so equal key
            // strings share one cached source.
            var wp = wpex.Mark as Waypoint;
            var source = GetInReachSource(wp.Source);

            Segment seg = new Segment();

            // Unlike ReadData this call is not rate-limited; it returns null on any failure.
            var records = await ReadDatas(fromdate, source, reportprogress);

            if (records != null)
            {
                foreach (var rec in records)
                {
                    var trkpt = RecordToTrp(rec);
                    if (trkpt != null)
                        seg.Add(trkpt);
                }

                desttrack.Track.Add(seg);
                desttrack.UpdaeStatistik();
            }
        }

        /// <summary>
        /// Fetches the latest record with no date filter and copies it into the waypoint; the
        /// result is true only when the record's time differs from the waypoint's time, so an
        /// unchanged report, a throttled call or a failed download gives false.
        /// </summary>
        public async Task<bool> UpdateWaypoint(WaypointEx wpex, ReportProgressDelegate reportprogress)
        {
            try
            {
                reportprogress?.Invoke("Track " + wpex.Mark.Name, eReportStatus.Busy);
                var wp = wpex.Mark as Waypoint;
                var source = GetInReachSource(wp.Source);

                // read new points
                var records = await ReadData(new DateTime(), source, reportprogress);

                // update waypoint
                return UpdateWpFromRecord(wp, records);
            }
            catch (Exception ex)
            {
                reportprogress?.Invoke(HelperX.CreateExeptionMessage(ex), eReportStatus.Error);
                return false;
            }
        }

        /// <summary>
        /// Returns a list with at most one waypoint, built from the latest report of the source
        /// described by key; an unparsable key is reported as an error and yields an empty list.
        /// </summary>
        public async Task<List<Waypoint>> GetAllShared(string key, ReportProgressDelegate reportprogress)
        {
            List<Waypoint> ret = new List<Waypoint>();

            var source = new InReachSource(key);
            if (!source.Valid)
            {
                reportprogress?.Invoke("Incorrect value.", eReportStatus.Error);
                return ret;
            }

            var data = await ReadData(new DateTime(), source, reportprogress);
            // The stored Source comes from the cached source's Source property, so a two-part key
            // is saved in the three-part form.
            var wp = RecordToWp(data, key, 0);
            if (wp != null)
            {
                ret.Add(wp);
            }

            return ret;
        }

        /// <summary>
        /// The label shows name and age on separate lines and adds an SOS line when the record kept
        /// in Tag has Event Type SOS; a waypoint whose Tag holds no record gets only the first two
        /// lines.
        /// </summary>
        public string GetLabel(Db.Waypoint wp)
        {
            string label = wp.Name + "\r\n" + Units.ToStringAge(wp.Datetime);
            var record = wp.Tag as kmlDocumentFolderPlacemarkData[];
            if (record != null && record.First(e => e.name == "Event Type")?.value == "SOS")
                label += "\r\nSOS";
            return label;
        }










        /// <summary>
        /// Sends the start day as the d1 parameter and the stored password after Basic, and returns
        /// the extended data of every placemark that has it. It returns null, and reports the
        /// error, when the download fails or anything throws; a missing folder or placemark list
        /// also yields null.
        /// </summary>
        private async Task<List<kmlDocumentFolderPlacemarkData[]>> ReadDatas(DateTime fromdate, InReachSource source, ReportProgressDelegate reportprogress)
        {
            try
            {
                reportprogress?.Invoke("", eReportStatus.Busy);
                // For 5 March 2021 this gives 20210305.
                string day = fromdate.ToString("yyyyMMdd").Replace("/", "");

                const string HOST = "https://share.garmin.com/Feed/Share/{0}?d1=";

                string url = Uri.EscapeUriString(string.Format(HOST + day, source.MapshareId));
                string authorization = "Basic " + source.Password;
                var result = await HelperWeb.DownloadAsyncResult(url, HelperWeb.eWhat.text, authorization);

                if (result.IsOk)
                {
                    Exception ex;
                    var doc = HelperX.DeserialiseXmlString<kml>(result.ResultAsString, out ex);
                    if (doc == null)
                        throw new Exception("Failed to deserialize");

                    // Placemarks without ExtendedData are dropped; with no folder or placemarks
                    // the result is null.
                    var records = doc.Document.Folder?.Placemark?
                        .Where(pm => pm.ExtendedData != null)
                        .Select(pm => pm.ExtendedData).ToList();

                    reportprogress?.Invoke("", eReportStatus.Done);
                    return records;
                }
                else
                {
                    reportprogress?.Invoke(result.ErrorMessage, eReportStatus.Error);
                    return null;
                }
            }
            catch (Exception ex)
            {
                reportprogress?.Invoke(ex.Message, eReportStatus.Error);
                return null;
            }
        }

        /// <summary>
        /// Returns the latest record, or null when the source was checked under 120 seconds ago,
        /// the download fails or anything throws. LastCheck is set before the request, so a failed
        /// request still starts the waiting period.
        /// </summary>
        private async Task<kmlDocumentFolderPlacemarkData[]> ReadData(DateTime fromdate, InReachSource source, ReportProgressDelegate reportprogress)
        {
            try
            {
                // Used as the number of seconds required between two checks of one source.
                const int MAX_PER_HOUR = 120;

                // last check less than two minutes ago => wait
                double passed = (DateTime.UtcNow - source.LastCheck).TotalSeconds;
                if (passed < MAX_PER_HOUR)
                {
                    // Example: checked 45 seconds ago, the message asks to wait 75 seconds;
                    // DoneClear is reported rather than Error.
                    reportprogress?.Invoke($"Already checked! Wait {(MAX_PER_HOUR - passed).ToString("0")} seconds", eReportStatus.DoneClear);
                    return null;
                }
                source.LastCheck = DateTime.UtcNow;




                string day = "";
                // A fromdate in 2010 or earlier, such as the default DateTime passed by
                // UpdateWaypoint and GetAllShared, leaves out the d1 parameter.
                if (fromdate.Year > 2010)
                {
                    day = fromdate.ToString("yyyyMMdd").Replace("/", "");
                    day = "?d1=" + day;
                }

                string HOST = $"https://share.garmin.com/Feed/Share/{source.MapshareId}" + day;

                string url = Uri.EscapeUriString(HOST);
                string authorization = "Basic " + source.Password;
                var result = await HelperWeb.DownloadAsyncResult(url, HelperWeb.eWhat.text, authorization);

                if (result.IsOk)
                {
                    Exception ex;
                    var doc = HelperX.DeserialiseXmlString<kml>(result.ResultAsString, out ex);
                    if (doc == null)
                        throw new Exception("Failed to deserialize");

                    // Placemarks without ExtendedData are skipped so the last one carrying data is
                    // chosen; when the folder or placemark list is missing, the fallback branch
                    // also returns null.
                    var placemarks = doc.Document.Folder?.Placemark?.Where(pm => pm.ExtendedData != null);
                    if (placemarks != null)
                    {
                        var lastdata = placemarks.Last().ExtendedData;
                        reportprogress?.Invoke("", eReportStatus.Done);
                        return lastdata;
                    }
                    else
                    {
                        var data = doc.Document.Folder?.Placemark?.LastOrDefault()?.ExtendedData;
                        reportprogress?.Invoke("", eReportStatus.Done);
                        return data;
                    }
                }
                else
                {
                    // Both the error message and the response body are reported.
                    reportprogress?.Invoke(result.ErrorMessage + " " + result.ResultAsString, eReportStatus.Error);
                    return null;
                }
            }
            catch (Exception ex)
            {
                reportprogress?.Invoke(ex.Message, eReportStatus.Error);
                return null;
            }
        }

        /// <summary>
        /// Each field is looked up by its name in the record; numbers go through
        /// Units.StringToDouble and the time through ParseTime.
        /// </summary>
        private Trackpoint RecordToTrp(kmlDocumentFolderPlacemarkData[] data)
        {
            if (data == null)
                return null;

            var t = ParseTime(data.First(e => e.name == "Event Time UTC")?.value);

            Trackpoint trkpt = new Trackpoint()
            {
                Info = GetInfo(data),
                Lat = Units.StringToDouble(data.First(e => e.name == "GPS Latitude")?.value),
                Lon = Units.StringToDouble(data.First(e => e.name == "GPS Longitude")?.value),
                Alt = Units.StringToDouble(data.First(e => e.name == "GPS Altitude")?.value),
                Speed = Units.StringToDouble(data.First(e => e.name == "GPS Velocity")?.value),
                Course = Units.StringToDouble(data.First(e => e.name == "GPS Course")?.value),
                Datetime = t,
            };
            return trkpt;
        }

        /// <summary>
        /// Creates a waypoint with fixed category, flags, symbol and colour, then fills text,
        /// position and time from the record.
        /// </summary>
        private Waypoint RecordToWp(kmlDocumentFolderPlacemarkData[] data, string key, int idcat)
        {
            if (data == null)
                return null;

            var wp = new Waypoint()
            {
                IdCat = idcat,
                Flags = 6,
                Symbol = "Flag, Blue",
                Source = GetInReachSource(key).Source,
                Color1 = HelperX.Argb2Color(255, 255, 0, 0),
            };

            UpdateWpFromRecord(wp, data);
            return wp;
        }

        /// <summary>
        /// Copies the record only when its Event Time UTC differs from the waypoint's Datetime and
        /// returns whether it did. The record is kept in Tag so GetLabel can later check for SOS.
        /// The name prefers Freetext Message and falls back to Text Message.
        /// </summary>
        private bool UpdateWpFromRecord(Waypoint existing_wp, kmlDocumentFolderPlacemarkData[] data)
        {
            if (data == null)
                return false;

            var newdatetime = ParseTime(data.First(e => e.name == "Event Time UTC")?.value);

            if (newdatetime != existing_wp.Datetime)
            {
                var freetext = data.First(e => e.name == "Freetext Message")?.value;
                var text = data.First(e => e.name == "Text Message")?.value;
                existing_wp.Name = (string.IsNullOrEmpty(freetext) ? text : freetext).Trim();
                existing_wp.Info = GetInfo(data);
                existing_wp.Lat = Units.StringToDouble(data.First(e => e.name == "GPS Latitude")?.value);
                existing_wp.Lon = Units.StringToDouble(data.First(e => e.name == "GPS Longitude")?.value);
                existing_wp.Alt = Units.StringToDouble(data.First(e => e.name == "GPS Altitude")?.value);
                existing_wp.Speed = Units.StringToDouble(data.First(e => e.name == "GPS Velocity")?.value);
                existing_wp.Course = Units.StringToDouble(data.First(e => e.name == "GPS Course")?.value);
                existing_wp.Datetime = newdatetime;
                existing_wp.Tag = data;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Splits the string on spaces, slashes and colons in month/day/year, 12-hour order. An
        /// empty or null string gives the default DateTime, and so does any parse error, because
        /// the catch discards exceptions.
        /// </summary>
        private DateTime ParseTime(string timestring)
        {
            var ret = new DateTime();
            try
            {
                if (!string.IsNullOrEmpty(timestring))
                {
                    DateTime tmp;
                    bool cal = DateTime.TryParse(timestring, out tmp);

                    // "01/20/2019 10:54:47 AM UTC",
                    string[] splitted = timestring.Split(new char[] { ' ' });
                    string datepart = splitted[0];
                    string timepart = splitted[1];
                    // A third token containing PM adds twelve hours.
                    int houroffset = splitted[2].ContainsCaseInvariant("PM") ? 12 : 0;
                    string[] dateparts = datepart.Split(new char[] { '/' });
                    string[] timeparts = timepart.Split(new char[] { ':' });
                    int h = Convert.ToInt32(timeparts[0]) + houroffset;
                    // Traced: 12 AM gives 12 with offset 0 and becomes 0; 12 PM gives 24 with
                    // offset 12 and becomes 12; 3 PM gives 15 and stays.
                    if (h == 12 && houroffset == 0)
                        h = 0;
                    if (h == 24 && houroffset == 12)
                        h = 12;
                    // Reached only with an hour above 12 together with PM, e.g. 13 gives 25 and
                    // becomes 1.
                    if (h >= 24)
                        h -= 24;

                    // Year comes from the third date part, month from the first and day from the
                    // second; 01/20/2019 10:54:47 AM UTC gives 20 January 2019 10:54:47. The UTC
                    // token is not applied, so Kind is Unspecified.
                    ret = new DateTime(Convert.ToInt32(dateparts[2]), Convert.ToInt32(dateparts[0]), Convert.ToInt32(dateparts[1]), h, Convert.ToInt32(timeparts[1]), Convert.ToInt32(timeparts[2]));

                    var custom = new System.Globalization.CultureInfo("en-US");
                    DateTime ts;
                    cal = DateTime.TryParseExact(timestring, "MM/dd/yyyy hh:mm:ss tt 'UTC'", custom, System.Globalization.DateTimeStyles.None, out ts);
                }
            }
            catch (Exception e)
            {
            }
            return ret;
        }

        /// <summary>
        /// Produces "&lt;address&gt;, &lt;event type&gt;", with "SOS - " in front when the event
        /// type is SOS; Trim removes only outer whitespace.
        /// </summary>
        private string GetInfo(kmlDocumentFolderPlacemarkData[] data)
        {
            string ret = "";

            var isSOS = data.First(e => e.name == "Event Type")?.value;
            if (isSOS == "SOS")
                ret += "SOS - ";

            ret += data.First(e => e.name == "Address")?.value + ", " + data.First(e => e.name == "Event Type")?.value;

            return ret.Trim();
        }


        /// <summary>
        /// Parsed form of a source key: the three-part form is InReach,password,id and the two-part
        /// form is password,id. Any other shape leaves Valid false and the id and password null.
        /// </summary>
        private class InReachSource
        {
            /// <summary>
            /// Always rebuilds the three-part form, whatever form the key was parsed from.
            /// </summary>
            internal string Source
            {
                get
                {
                    return eLiveLocationServer.InReach.ToString() + "," + Password + "," + MapshareId;
                }
            }

            internal bool Valid;
            internal string MapshareId;
            internal string Password;
            /// <summary>
            /// The default value means never checked, so the first ReadData call for a source is
            /// not throttled.
            /// </summary>
            internal DateTime LastCheck;


            internal InReachSource(string key)
            {
                // Neither the password nor the id may contain a comma, since the number of parts
                // decides the format and validity.
                var parts = key.Split(new char[] { ',' });
                if (parts.Length == 3 && parts[0] == eLiveLocationServer.InReach.ToString()) // new format
                {
                    MapshareId = parts[2];
                    Password = parts[1];
                    Valid = true;
                }
                else if (parts.Length == 2) // old format
                {
                    MapshareId = parts[1];
                    Password = parts[0];
                    Valid = true;
                }
                else
                    Valid = false;
            }
        }
    }








}
