using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Db;

namespace LanraVia.Xml
{
    /// <summary>
    /// Reads and writes TomTom itineraries (.itn): a line for each route point,
    /// "lon|lat|name|flag|", with the coordinates in 1/100000 degrees. Flag 4 is the departure,
    /// 2 a stop or the destination, 0 a point the route only passes.
    /// </summary>
    public class TomTomManager
    {
        private const double itn_factor = 100000.0;

        private List<IMarkEx> _marks = new List<IMarkEx>();

        public List<IMarkEx> Marks
        {
            get { return _marks; }
        }

        /// <summary>
        /// The itinerary becomes one route named after the file. Lines that are no route point
        /// are skipped.
        /// </summary>
        public async Task ReadItn(Stream filestream, string filename)
        {
            Route rt = new Route { Name = Path.GetFileNameWithoutExtension(filename), Info = "" };
            var rex = new RouteEx(rt, null);
            var reader = new StreamReader(filestream);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                var parts = line.Split('|');
                if (parts.Length < 4 ||
                    !int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out int lon) ||
                    !int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out int lat))
                {
                    continue;
                }
                var rwp = new RouteWaypoint { Lat = lat / itn_factor, Lon = lon / itn_factor, Name = parts[2], Info = "" };
                if (parts[3] == "0") { DbHelper.SetIntermediatePoint(rwp); }
                rex.AddRouteWp(rwp);
            }
            await rex.ApplyAndCalcOffroadProfile();
            _marks.Add(rex);
        }

        /// <summary>
        /// Writes the stations of the route. The stream is flushed and left open.
        /// </summary>
        public void ExportItn(Stream resultstream, IMarkEx markex)
        {
            var stations = (markex as RouteEx).JustStations().ToList();
            var writer = new StreamWriter(resultstream);
            for (int i = 0; i < stations.Count; i++)
            {
                var rwp = stations[i];
                int flag = i == 0 ? 4 : 2;
                writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}|{1}|{2}|{3}|",
                    (int)System.Math.Round(rwp.Lon * itn_factor), (int)System.Math.Round(rwp.Lat * itn_factor), rwp.Name?.Replace('|', ' '), flag));
            }
            writer.Flush();
        }
    }
}
