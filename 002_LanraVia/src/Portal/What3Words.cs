using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Geo;

namespace LanraVia.Portal
{
    /// <summary>
    /// what3words: the place of a three-word address ("///index.home.raft"), or with reverse set
    /// the address of the job's Center. Each answer is one waypoint named by its three words.
    /// </summary>
    public class What3Words : IOnlinePortal
    {
        public static string APIKEY = "YOUR_WHAT3WORDS_API_KEY";

        private static readonly Regex _threeWords = new Regex(@"(?:^|[\s/])(\p{L}+\.\p{L}+\.\p{L}+)(?=\s|$)");

        private bool _reverse;

        public What3Words(bool reverse = false)
        {
            _reverse = reverse;
        }

        public List<Category> Categories => null;
        public List<Category> Categories2 => null;
        public string Label2 => string.Empty;

        /// <summary>
        /// True when the text holds three words joined by dots ("///index.home.raft", the slashes
        /// may be left out).
        /// </summary>
        public static bool IsWhat3Word(string text)
        {
            return !string.IsNullOrWhiteSpace(text) && _threeWords.IsMatch(text);
        }

        class Response
        {
            public Coordinates coordinates { get; set; }
            public string words { get; set; }
            public string nearestPlace { get; set; }
            public string country { get; set; }
        }

        class Coordinates
        {
            public double lat { get; set; }
            public double lng { get; set; }
        }

        public async Task<SearchResults> Search(SearchJob thissearch)
        {
            string url;
            if (_reverse)
            {
                if (!Coordinate.IsCoordinateOk(thissearch.Center))
                    return new SearchResults();
                url = $"https://api.what3words.com/v3/convert-to-3wa?coordinates={Units.FormatDouble5US(thissearch.Center.Latitude)},{Units.FormatDouble5US(thissearch.Center.Longitude)}&key={APIKEY}";
            }
            else
            {
                var m = _threeWords.Match(thissearch.Phrase ?? "");
                if (!m.Success)
                    return new SearchResults();
                url = $"https://api.what3words.com/v3/convert-to-coordinates?words={Uri.EscapeDataString(m.Groups[1].Value)}&key={APIKEY}";
            }

            var download = await HelperWeb.DownloadAsyncResult(url, HelperWeb.eWhat.text);
            if (!download.IsOk)
                return new SearchResults { ErrorMessage = download.ErrorMessage, Tag = thissearch.Tag };

            var results = new SearchResults { Tag = thissearch.Tag };
            var r = HelperX.DeserialiseJsonString<Response>(download.ResultAsString, true);
            if (r?.coordinates != null && !string.IsNullOrEmpty(r.words))
            {
                var wp = new Waypoint
                {
                    Name = "///" + r.words,
                    Info = r.nearestPlace + (string.IsNullOrEmpty(r.country) ? "" : ", " + r.country),
                    Lat = r.coordinates.lat,
                    Lon = r.coordinates.lng,
                    Source = "what3words"
                };
                results.Marks.Add(new WaypointEx(wp, null));
            }
            return results;
        }
    }
}
