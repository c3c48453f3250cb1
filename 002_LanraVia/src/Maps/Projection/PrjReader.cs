/*
 * Reads the .prj file that sits beside a map's file, turns its WKT text into a proj parameter
 * string and, when that string yields a projection, switches the map's calibration to Proj4 mode
 * with it. ApplyProjFromPrjFile loads the file and hands the text to ParsePrj. ParsePrj flattens
 * the text into a token list with GetValues, then pulls values out by key with GetPrjValue, mostly
 * through AddParms. AddParms renames datum and spheroid names through the shared ProjNames table.
 * A missing file or a failed parse leaves the map unchanged.
 */
using Newtonsoft.Json.Linq;
using LanraVia.Db;
using LanraVia.Geo;
using static LanraVia.Geo.Coordinatesystems;
using static LanraVia.Geo.Units;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.IO;
namespace LanraVia.Maps.Projection
{
    public class PrjReader
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Test()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ApplyProjFromPrjFile(MapItem map)
        {
            // The .prj path is the map's Url with its extension replaced, e.g. maps/area.tif gives
            // maps/area.prj.
            string prjfilename = System.IO.Path.ChangeExtension(map.Url, ".prj");
            if (!File.Exists(prjfilename)) return;
            string prjcontent = System.IO.File.ReadAllText(prjfilename);

            string projparams;
            // CalMode and ProjParams are only set together, and only when ParsePrj returned true,
            // so a failed parse keeps the map's earlier calibration.
            if (ParsePrj(prjcontent, out projparams))
            {
                map.Calibration.CalMode = CalMode.Proj4;
                map.Calibration.ProjParams = projparams;
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool ParsePrj(string prjcontent, out string projparams)
        {
            projparams = "";
            List<string> values = GetValues(prjcontent);
            int foundatindex;
            // The token after a WKT key is taken as the root keyword. Without one, the first token
            // is used, which for a file starting GEOGCS[ or PROJCS[ is that keyword itself.
            // foundatindex is reset to 0 so that every later lookup searches from the start of the
            // list.
            string wkt = GetPrjValue(values, "WKT", 0, out foundatindex);
            if (string.IsNullOrEmpty(wkt) && values.Count > 0)
            {
                wkt = values[0];
                foundatindex = 0;
            }
            if (string.IsNullOrEmpty(wkt)) return false;
            // Only the two root keywords GEOGCS and PROJCS are understood; any other root makes
            // the parse fail.
            if (wkt == "GEOGCS")
            {
                projparams = "+proj=longlat";
            }
            else if (wkt == "PROJCS")
            {
                // A projected system is written as transverse Mercator whatever projection it
                // names, and its parameters are taken by name, e.g. the tokens scale_factor,
                // 0.9996 give " +k=0.9996". latitude_of_center and latitude_of_origin both feed
                // +lat_0, and longitude_of_center and central_meridian both feed +lon_0, so a file
                // with both names gets that key twice.
                projparams = "+proj=tmerc";
                AddParms("+k", "scale_factor", values, foundatindex, ref projparams);
                AddParms("+lat_1", "standard_parallel_1", values, foundatindex, ref projparams);
                AddParms("+lat_0", "latitude_of_center", values, foundatindex, ref projparams);
                AddParms("+lon_0", "longitude_of_center", values, foundatindex, ref projparams);
                AddParms("+lat_0", "latitude_of_origin", values, foundatindex, ref projparams);
                AddParms("+lon_0", "central_meridian", values, foundatindex, ref projparams);
                AddParms("+x_0", "false_easting", values, foundatindex, ref projparams);
                AddParms("+y_0", "false_northing", values, foundatindex, ref projparams);
            }
            else
            {
                return false;
            }

            // These three lookups take the name written right after the keyword, e.g.
            // UNIT["Meter",1.0] yields " +unit=Meter" and DATUM["D_WGS_1984",...] yields "
            // +datum=WGS84" through ProjNames.
            AddParms("+datum", "DATUM", values, foundatindex, ref projparams);
            AddParms("+unit", "UNIT", values, foundatindex, ref projparams);
            AddParms("+ellps", "SPHEROID", values, foundatindex, ref projparams);

            projparams = projparams.Replace("\"", "");
            bool fixed_north_or_south = false;
            // This reads the token right after the first PARAMETER keyword, upper-cased, i.e. the
            // first parameter's name; with no PARAMETER the result is null and matches no case.
            string ns = GetPrjValue(values, "PARAMETER", 0, out foundatindex)?.ToUpper();
            switch (ns)
            {
                case "NORTH":
                    projparams += " +south";
                    fixed_north_or_south = true;
                    break;

                case "SOUTH":
                    projparams += " +north";
                    fixed_north_or_south = true;
                    break;
            }

            // The axis order is only looked at when the north/south check added nothing; it reads
            // the token right after the first AXIS keyword, upper-cased.
            if (!fixed_north_or_south)
            {
                ns = GetPrjValue(values, "AXIS", 0, out foundatindex)?.ToUpper();
                switch (ns)
                {
                    case "EAST, NORTH":
                        projparams += " +axis=enu";
                        break;

                    case "NORTH, EAST":
                        projparams += " +axis = neu";
                        break;
                }
            }
            // Building a projection here checks the parameters; parameters the library cannot
            // build (it then gives no projection) or any exception from it make the parse fail.
            projparams += " +type=crs";
            try
            {
                return Proj4CSharp.Proj4CSharp.ProjectionFactory(projparams) != null;
            }
            catch (Exception)
            {

            }
            return false;

        }
        /// <summary>
        /// Looks the key up from startatindex onward, which is 0 or the index of the WKT key. A
        /// missing key or an empty value appends nothing, so absent parameters simply drop out of
        /// the string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AddParms(string proj4key, string prjkey, List<string> values, int startatindex, ref string projparams)
        {
            int foundatindex;
            string value = GetPrjValue(values, prjkey, startatindex, out foundatindex);
            if (!string.IsNullOrEmpty(value))
            {
                // Each parameter is appended with a leading space, e.g. " +k=0.9996"; a datum or
                // spheroid named the file's way is appended under its proj name.
                projparams += string.Format(" {0}={1}", proj4key, ProjNames.TryGetValue(value, out string projname) ? projname : value);
            }
        }
        /// <summary>
        /// The datums the projection library knows, and their spheroids, under the names such files
        /// give them (DATUM["D_WGS_1984"] or DATUM["WGS_1984"], SPHEROID["WGS_1984"] or ["WGS 84"]).
        /// </summary>
        private static readonly Dictionary<string, string> ProjNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "D_WGS_1984", "WGS84" }, { "WGS_1984", "WGS84" }, { "WGS 84", "WGS84" },
            { "D_North_American_1983", "NAD83" }, { "North_American_Datum_1983", "NAD83" }, { "GRS_1980", "GRS80" }, { "GRS 1980", "GRS80" },
            { "D_Deutsches_Hauptdreiecksnetz", "potsdam" }, { "Deutsches_Hauptdreiecksnetz", "potsdam" }, { "Bessel_1841", "bessel" }, { "Bessel 1841", "bessel" },
            { "D_MGI", "hermannskogel" }, { "Militar_Geographische_Institut", "hermannskogel" },
            { "D_OSGB_1936", "OSGB36" }, { "OSGB_1936", "OSGB36" }, { "Airy_1830", "airy" }, { "Airy 1830", "airy" },
        };
        /// <summary>
        /// Flattens WKT into tokens by cutting at the four delimiters [ ] , and "; empty pieces are
        /// dropped and nesting is lost, e.g. GEOGCS["GCS_WGS_1984",DATUM["D_WGS_1984"]] gives
        /// GEOGCS, GCS_WGS_1984, DATUM, D_WGS_1984. Every other character, spaces included, stays
        /// in its token, and text after the last delimiter is not added.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<string> GetValues(string prjcontnt)
        {
            List<string> values = new List<string>();
            string value = "";
            // AddValue closes the token being built; it runs at each delimiter, and consecutive
            // delimiters add nothing because the token is then empty.
            Action AddValue = () =>
            {
                if (!string.IsNullOrEmpty(value))
                {
                    values.Add(value);
                    value = "";
                }
            };
            foreach (char ch in prjcontnt)
            {
                switch (ch)
                {
                    case '[':
                        AddValue(); break;
                    case ']':
                        AddValue(); break;
                    case ',':
                        AddValue(); break;
                    case '"':
                        AddValue(); break;
                    default:
                        value += ch.ToString(); break;
                }
            }
            return values;

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetPrjValue(List<string> values, string key, int startatindex, out int foundatindex)
        {
            // Keys match in any case (central_meridian, Central_Meridian). A key at index 0 is
            // treated as not found, and a key as the last token makes the lookup beyond the list throw.
            foundatindex = values.FindIndex(startatindex, v => v.Equals(key, StringComparison.OrdinalIgnoreCase));
            // On a match the token right after the key, its first value, is returned; an absent
            // key gives null with foundatindex -1.
            if (foundatindex > 0)
            {
                return values[foundatindex + 1];
            }
            return null;
        }
    }
}
