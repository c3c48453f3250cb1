/*
 * Keeps a fixed table of known file kinds and answers questions against it; each entry has an
 * extension, a description, a set of Subtype flags and the data types it can hold. Dialog filters
 * and type lists come from filtering the table by Subtype. The MatchContent overloads decide
 * whether a file or a group of files is acceptable, by extension plus either the required content
 * or a shared Subtype bit. All lookups read the same static list in declaration order, so where an
 * extension appears more than once, first-match searches take the earliest entry.
 */
using LanraVia.Db;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LanraVia.Files
{
    public static class Filetypes
    {
        public static string[] AllExtensions = new string[] { "" };

        /// <summary>Extension of the routing files (QMR) and of the Telogis routing files.</summary>
        public const string QRTR_EXT = ".qmr";
        public const string LANRAVIA_EXT = ".qgbf";

        /// <summary>
        /// Several extensions (ZIP, MAP, XML, SQLITEDB, OSM.PBF) appear in more than one entry with
        /// different Subtypes, and Find and the other first-match lookups return the earliest one,
        /// so inserting an entry above an existing one can change their result. The arguments after
        /// the Subtype are the data types the entry can hold, and some entries pass an empty array.
        /// </summary>
        private static readonly List<Filetype> types = new List<Filetype>()
        {
            new Filetype("CUP", "SeeYou Waypoints", Subtype.MarksImport, EnumsConsts.eDatatypes.Waypoint, EnumsConsts.eDatatypes.Route, EnumsConsts.eDatatypes.Track),
            new Filetype("WPT", "OziExplorer Waypoints", Subtype.MarksImport, EnumsConsts.eDatatypes.Waypoint, EnumsConsts.eDatatypes.Route, EnumsConsts.eDatatypes.Track),
            new Filetype("GPX", "GPS-Exchange data", Subtype.MarksImport, EnumsConsts.eDatatypes.Waypoint, EnumsConsts.eDatatypes.Route, EnumsConsts.eDatatypes.Track),
            new Filetype("GPI", "Garmin Image", Subtype.MarksImport, EnumsConsts.eDatatypes.Waypoint, EnumsConsts.eDatatypes.Route, EnumsConsts.eDatatypes.Track ),
            new Filetype("KML", "Keyhole Markup Language", Subtype.MarksImport, EnumsConsts.eDatatypes.Waypoint, EnumsConsts.eDatatypes.Route, EnumsConsts.eDatatypes.Track),
            new Filetype("GPR", "Google Earth Placemarks", Subtype.MarksImport, EnumsConsts.eDatatypes.Track),
            new Filetype("TK1", "TopoFusion", Subtype.MarksImport, EnumsConsts.eDatatypes.Track),
            new Filetype("DEM", "Mapsforge DEM file", Subtype.Dem, EnumsConsts.eDatatypes.Map),
            new Filetype("SQLITEDB", "Mapsforge Rastermap", Subtype.Rastermap, EnumsConsts.eDatatypes.Map),
            new Filetype("MAP", "Mapsforge Rastermap", Subtype.Rastermap, EnumsConsts.eDatatypes.Map),
            new Filetype("RMAP", "OruxMaps Rastermap", Subtype.Rastermap | Subtype.MarksImport | Subtype.Symbol | Subtype.Photo, EnumsConsts.eDatatypes.Map, EnumsConsts.eDatatypes.Waypoint, EnumsConsts.eDatatypes.Photo),
            new Filetype("WFL", "OruxMaps Marks", Subtype.Rastermap | Subtype.Symbol, EnumsConsts.eDatatypes.Map),
            new Filetype("XML", "XML based rastermap definition", Subtype.Rastermap, EnumsConsts.eDatatypes.Map),
            new Filetype("CAL", "OziExplorer calibration", Subtype.Rastermap, EnumsConsts.eDatatypes.Map),
            new Filetype("WLD", "World file calibration", Subtype.Rastermap, EnumsConsts.eDatatypes.Map),
            new Filetype("JGW", "World file calibration", Subtype.Rastermap, EnumsConsts.eDatatypes.Map),
            new Filetype("TFW", "Tiff World file", Subtype.Rastermap, EnumsConsts.eDatatypes.Map),
            new Filetype("XML", "Test calibration", Subtype.Rastermap, EnumsConsts.eDatatypes.Map),
            new Filetype("SQLITEDB", "Rasterkarte", Subtype.Symbol, Array.Empty<EnumsConsts.eDatatypes>()),
            new Filetype("VSYMBOLS", "OruxMaps Symbols", Subtype.Rastermap | Subtype.Symbol, Array.Empty<EnumsConsts.eDatatypes>()),
            new Filetype("ZIP", "Compressed Rastermap", Subtype.Rastermap, EnumsConsts.eDatatypes.Map),
            new Filetype("MAP", "Mapsforge Vectormap", Subtype.Vectormap, EnumsConsts.eDatatypes.Map),
            new Filetype("POI", "Mapsforge POIs", Subtype.Poi, EnumsConsts.eDatatypes.Map),
            new Filetype("ZIP", "Mapsforge vectormap", Subtype.Vectormap | Subtype.Poi, EnumsConsts.eDatatypes.Map ),
            new Filetype("OSITOOLS", "OsitoolsPackage", Subtype.MarksImport | Subtype.Package, EnumsConsts.eDatatypes.Map, EnumsConsts.eDatatypes.Waypoint, EnumsConsts.eDatatypes.Route, EnumsConsts.eDatatypes.Track),
            new Filetype("ZIP", "Mapsforge POIs", Subtype.Package, EnumsConsts.eDatatypes.Map),
            new Filetype("ZIP", "GraphHopper Routing", Subtype.Routing, EnumsConsts.eDatatypes.Map),
            new Filetype("ZIP", "Mapsforge vectormap + GraphHopper routing", Subtype.Vectormap | Subtype.Routing, EnumsConsts.eDatatypes.Map),
            new Filetype("QVMDB", "Qv5/QvMapper static SQLite DB", Subtype.Rastermap | Subtype.QvmDb, EnumsConsts.eDatatypes.Database, EnumsConsts.eDatatypes.Map),
            new Filetype("QVPDB", "Qv5/QvMapper SQLite DB file", Subtype.Qv5db, EnumsConsts.eDatatypes.Database),
            new Filetype("ZIP", "Rendertheme" + Localization.AppResources.TextRendertheme, Subtype.RenderthemeZip, Array.Empty<EnumsConsts.eDatatypes>()),
            new Filetype("OSM.PBF", "OpenStreetMap data", Subtype.OsmPbf, Array.Empty<EnumsConsts.eDatatypes>()),
            new Filetype("OSM.PBF", "OpenStreetMap data", Subtype.OsmPbf, Array.Empty<EnumsConsts.eDatatypes>()),
            new Filetype("JPG", "JPG image file", Subtype.Photo | Subtype.RAW, EnumsConsts.eDatatypes.Photo),
            new Filetype("JPEG", "JPG image file", Subtype.Photo | Subtype.RAW, EnumsConsts.eDatatypes.Photo),
            new Filetype("PNG", "PNG image file", Subtype.Photo | Subtype.RAW, EnumsConsts.eDatatypes.Photo),
            new Filetype("DNG", "DNG image file", Subtype.Photo | Subtype.RAW, EnumsConsts.eDatatypes.Photo),
            new Filetype("TIF", "TIFF image file", Subtype.Photo | Subtype.RAW, EnumsConsts.eDatatypes.Photo),
            new Filetype("GIF", "GIF image file", Subtype.Photo | Subtype.RAW, EnumsConsts.eDatatypes.Photo),
            new Filetype("ORF", "Raw image file", Subtype.Photo | Subtype.RAW, EnumsConsts.eDatatypes.Photo),
            new Filetype("CRW", "Raw image file", Subtype.Photo | Subtype.RAW, EnumsConsts.eDatatypes.Photo),
            new Filetype("CR2", "Raw image file", Subtype.Photo | Subtype.RAW, EnumsConsts.eDatatypes.Photo),
            new Filetype("NEF", "Raw image file", Subtype.Photo | Subtype.RAW, EnumsConsts.eDatatypes.Photo),
            new Filetype("AI", "AI image file", Subtype.Photo | Subtype.RAW, EnumsConsts.eDatatypes.Photo),
            new Filetype("EPS", "EPS image file", Subtype.Photo | Subtype.RAW, EnumsConsts.eDatatypes.Photo),
            new Filetype("PR", "PR image file", Subtype.Photo | Subtype.RAW, EnumsConsts.eDatatypes.Photo),
            new Filetype("PSD", "PSD image file", Subtype.Photo | Subtype.RAW, EnumsConsts.eDatatypes.Photo),
            new Filetype("PSP", "PSP image file", Subtype.Photo | Subtype.RAW, EnumsConsts.eDatatypes.Photo),
            new Filetype("NRW", "NRW image file", Subtype.Photo | Subtype.RAW, EnumsConsts.eDatatypes.Photo),
            new Filetype("BMP", "BMP image file", Subtype.Photo | Subtype.RAW, EnumsConsts.eDatatypes.Photo),
            new Filetype("OTHER", "Other image file", Subtype.Video, EnumsConsts.eDatatypes.Photo)
        };

        /// <summary>
        /// Returns the list itself, not a copy, so a caller that adds or removes entries changes
        /// what every later lookup here sees.
        /// </summary>
        public static List<Filetype> All => types;

        public static List<Filetype> GetFiletypes(Subtype subtype)
        {
            // HasFlag requires every bit of subtype to be set on the entry: asking for Rastermap |
            // Symbol yields only RMAP, WFL and VSYMBOLS, while the Symbol-only SQLITEDB entry is
            // left out.
            return All.Where(f => f.Subtypes.HasFlag(subtype)).ToList();
        }

        public static string[] DialogExtensions(Subtype subtype)
        {
            // Uses the same all-bits test as GetFiletypes and keeps repeats, so Subtype.Rastermap
            // lists XML twice.
            return All.Where(f => f.Subtypes.HasFlag(subtype)).Select(f => f.Extension).ToArray();
        }

        /// <summary>
        /// The group passes only when every file has a table entry with the same extension whose
        /// own MatchContent accepts requiredcontent; among repeated extensions, one accepting entry
        /// is enough.
        /// </summary>
        public static bool MatchContent(string[] files, List<EnumsConsts.eDatatypes> requiredcontent)
        {
            try
            {
                // An empty array fails here; a null array skips this check, throws in the foreach
                // and is turned into false by the catch.
                if (files != null && files.Length == 0) return false;
                foreach (string file in files)
                {
                    // A single file containing this marker rejects the whole group.
                    if (file.Contains("API_KEY=")) return false;
                    string ext = System.IO.Path.GetExtension(file);
                    if (All.Find(f => f.Extension.EqualCaseInvariant(ext) && f.MatchContent(requiredcontent)) == null) return false;
                }
                return true;
            }
            catch (Exception)
            {
                // Any exception raised while checking yields false rather than propagating to the
                // caller.
                return false;
            }
        }

        /// <summary>
        /// Unlike GetFiletypes, this accepts an entry that shares any single bit with subtype, so
        /// passing several flags widens the match instead of narrowing it.
        /// </summary>
        public static bool MatchContent(string file, Subtype subtype)
        {
            if (string.IsNullOrEmpty(file)) return false;
            // Names starting with the Startmappacks prefix are refused whatever their extension.
            if (file.StartsWith(EnumsConsts.Startmappacks, StringComparison.CurrentCultureIgnoreCase)) return false;
            string ext = System.IO.Path.GetExtension(file);
            // Builds a two-part extension so compound names match: "berlin.osm.pbf" gives ext
            // ".pbf" and ext2 ".osm" + ".pbf" = ".osm.pbf"; for a single-dot name such as "a.gpx"
            // the inner extension is empty, so ext2 equals ext.
            string ext2 = System.IO.Path.GetExtension(System.IO.Path.GetFileNameWithoutExtension(file)) + ext;
            return All.Find(f => (f.Extension.EqualCaseInvariant(ext) || f.Extension.EqualCaseInvariant(ext2)) && (f.Subtypes & subtype) != 0) != null;
        }

        public static bool MatchExtension(string file, params string[] extensions)
        {
            // Matching is by plain suffix of the whole name, and with no extensions given the
            // result is false.
            foreach (string ext in extensions) if (file.EndsWithCaseInvariant(ext)) return true;
            return false;
        }

        public static Filetype Find(string extension)
        {
            // ContainsCaseInvariant tests whether the entry's extension contains the argument, so
            // a partial string can hit a longer extension; the first such entry in table order is
            // returned, or the default when none matches.
            return All.FirstOrDefault(x => x.Extension.ContainsCaseInvariant(extension));
        }
    }
}
