/*
 * Opens GeoBase map index files and derives display information from them. An index file lists one
 * .eex map path per line, and GetRepository turns it into a cached multi-repository keyed by the
 * index path. SetGeobaseRepository and GetVecmapSettings both go through that cache, so an index
 * is read from disk only the first time its path is seen. GetMapList reads the same index lines
 * separately and identifies each map by byte length and lowercased file name against a fixed table
 * that FillGeoBaseDict builds once. CachedRepository computes its boolean map flags once, on the
 * first read of any flag property.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Telogis.GeoBase;
using Telogis.GeoBase.Internationalization;
using Telogis.GeoBase.Repositories;
using LanraVia;
using LanraVia.Localization;
using LanraVia.Db;
using LanraVia.Qmv;
using LanraVia.Geo;

namespace Wj
{
    /// <summary>
    /// All GeoBase (local, indexed maps in .eex files) functionality is in this file.
    /// </summary>
    public partial class RepositoryLoader
    {
        /// <summary>
        /// Info about currently open .eex maps
        /// </summary>
        private static Dictionary<string, CachedRepository> repositories = new Dictionary<string, CachedRepository>();

        private static MessagesBundle messagesBundle;

        /// <summary>
        /// Readable map names by "file length.file name"
        /// </summary>
        private static Dictionary<string, string> geoBaseMapNames;

        /// <summary>
        /// Get <c>MessagesBundle</c>.
        /// </summary>
        public static MessagesBundle GetMessagesBundle()
        {
            // The bundle is rebuilt when none exists yet, or when its CultureID no longer contains
            // the current resource language (a case-insensitive substring test). A language switch
            // in AppResources therefore takes effect on the next call.
            if (messagesBundle == null ||
                !messagesBundle.CultureID.ContainsCaseInvariant(AppResources.ResourceLanguage))
            {
                messagesBundle = new DirectoryMessagesBundle("GeoBase", "Resource/Geobase/", AppResources.ResourceLanguage, false);
            }
            return messagesBundle;
        }

        /// <summary>
        /// Set <code>Repository repo = Repository.CurrentThreadRepository;</code>
        /// </summary>
        /// <param name="path">Path to .eex file</param>
        /// <param name="errorMessage">Error reason is returned here (if method doesn't work, returns false)</param>
        /// <returns>True - if seccess</returns>
        public static bool SetGeobaseRepository(object path, out string errorMessage)
        {
            // Cleared first, so a successful call always returns an empty message rather than
            // leaving the out value unset.
            errorMessage = "";
            try
            {
                // The cast sits inside the try, so a non-string path ends in the catch below with
                // its exception message instead of propagating.
                if (string.IsNullOrEmpty((string)path))
                    throw new Exception("No path given");
                else
                    Repository.CurrentThreadRepository = GetRepository(path);
                // On success the previously cached repository is reused if this path was loaded
                // before; see GetRepository.
                return true;
            }
            catch (Exception ex)
            {
                // Any failure is reported here, whether from reading the index file or from
                // GeoBase rejecting the repository. Callers get false and must not assume the
                // current thread repository changed.
                errorMessage = "Error setting GeoBase Maps " + path + ": " + ex.Message;
                return false;

            }
        }

        /// <summary>
        /// Load repo. (.eex GeoBase map file)
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private static CachedRepository GetRepository(object path)
        {
            CachedRepository repository = null;
            // The cache key is the exact path string. The same file reached through a differently
            // spelled path is loaded a second time and cached under a separate key.
            if (repositories.ContainsKey((string)path))
                return repositories[(string)path];

            repository = new CachedRepository((string)path);
            string dir = Path.GetDirectoryName((string)path);
            // Each line of the index is treated as one map path. If the file is missing, this
            // throws before anything is cached, so a later call will try again.
            string[] eexFiles = File.ReadAllLines((string)path);

            foreach (var eexFile in eexFiles)
            {
                // relative path check
                string f = eexFile;
                // A line is first tried as written, which covers absolute paths and paths relative
                // to the working directory. Only then is it resolved against the index file's own
                // folder. Lines that exist in neither place are skipped silently.
                if (!File.Exists(f))
                {
                    f = Path.Combine(dir, f);
                    if (!File.Exists(f))
                        continue;
                }

                // Existing files that are not .eex maps (extension compared case-insensitively)
                // are ignored. For example, a line "readme.txt" next to the index is found on disk
                // but never added.
                if (!f.EndsWithCaseInvariant(@".eex"))
                    continue;

                var repoItem = new SimpleRepository(f);
                repository.AddRepository(repoItem);
            }

            // Caching even an empty repository means an index with no valid lines keeps yielding
            // that empty repository until the process restarts. Edits to the index file are not
            // picked up either.
            repositories.Add((string)path, repository); // added new path or repo value, even if no repo was found
            return repository;
        }

        /// <summary>
        /// Runs the map info helper on the given map folder and removes the processed files afterwards
        /// </summary>
        public static void ReadMapInfo(object path)
        {
            try
            {
                string eexMask = "*.eex";
                // The tool runs over the maps subfolder of the given root and receives the mask
                // quoted. For root "C:\App", the tool is C:\App\tools\mapinfo\mapinfo.exe and the
                // folder is C:\App\maps.
                string dir = Path.Combine((string)path, "maps");
                string tool = Path.Combine((string)path, "tools", "mapinfo", "mapinfo.exe");
                string arguments = "\"" + eexMask + "\"";
                string output, error;
                int exitCode = BelviVo.Helper.Osi(tool, out output, out error, arguments, true, false, dir);
                // A nonzero exit code stops the method before the delete loop, so map files are
                // removed only after the tool reports success.
                if (exitCode != 0)
                    throw new Exception("Map info failed with code " + exitCode.ToString());

                // Every .eex file in the maps folder is deleted, not just the ones the tool
                // reported on.
                foreach (var item in Directory.EnumerateFiles(dir, eexMask))
                {
                    File.Delete(item);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Get list of maps, included in index file (eex)
        /// </summary>
        /// <param name="path">Path to index configuration file (eex)</param>
        /// <returns>List of included maps</returns>
        public static List<string> GetMapList(object path)
        {
            // The name table must be filled before the lookups below; it is built only on the
            // first call.
            FillGeoBaseDict();
            List<string> result = new List<string>();

            // A null, empty or missing index path yields an empty list. It never becomes the
            // "Regional" default that the end of the method returns.
            if (string.IsNullOrEmpty((string)path))
            {
                return result;
            }

            if (!File.Exists((string)path))
            {
                return result;
            }

            string[] lines = File.ReadAllLines((string)path);
            foreach (var eexFile in lines)
            {
                // Unlike GetRepository, lines are used exactly as written, with no fallback to the
                // index folder. Relative entries that do not resolve from the working directory
                // are skipped.
                if (!File.Exists(eexFile)) continue;

                FileInfo filInfo = new FileInfo(eexFile);
                // The key combines the byte length with the lowercased name, for example
                // "3070976.isr_base_lib_c18.eex". A renamed or differently sized copy of a known
                // map falls through to the path-based guesses below.
                string fileKey = $"{filInfo.Length}.{filInfo.Name.ToLower()}";
                if (geoBaseMapNames.ContainsKey(fileKey))
                {
                    string readableShortName = geoBaseMapNames[fileKey];
                    if (!result.Contains(readableShortName))
                    {
                        result.Add(readableShortName);
                    }
                }
                else
                {
                    // These guesses test the index file's path, not the map's. So every
                    // unrecognised map in the same index adds the same label again, without the
                    // duplicate check used above.
                    if (((string)path).Contains(@"\tiles"))
                    {
                        result.Add("Regional");
                    }
                    else if (((string)path).Contains(@"\HiDef"))
                    {
                        result.Add("HiDef NA");
                    }
                    else if (((string)path).Contains(@"\vecz"))
                    {
                        result.Add("LoDef");
                    }
                    else
                    {
                        // One unrecognised map under an unknown folder replaces all earlier
                        // results. The method returns immediately with a single explanatory entry
                        // and skips the reduction below.
                        result.Clear();
                        result.Add("Unknown local map: " + path);

                        return result;
                    }
                }
            }

            // prepare table for checking
            List<string> resultSorted = new List<string>();
            // Labels are split on commas, and each distinct part is collected once, in first-seen
            // order.
            foreach (var item in result)
            {
                foreach (var step in item.Split(','))
                {
                    if (!resultSorted.Contains(step))
                        resultSorted.Add(step);
                }
            }

            // remove repeating
            foreach (var item in result)
            {
                // For each label, parts that are not a substring of that label are removed,
                // restarting the scan after every removal because the list is being modified. What
                // survives is only the parts contained in every label. For example, ["HiDef CAN",
                // "HiDef NA"] yields first ["HiDef CAN"] and then an empty list.
                bool next = true;
                while (next)
                {
                    next = false;
                    foreach (var item1 in resultSorted)
                    {
                        if (!item.Contains(item1))
                        {
                            resultSorted.Remove(item1);
                            next = true;
                            break;
                        }
                    }
                }
            }

            // An empty intersection, or an index whose lines all pointed to missing files, is
            // reported as "Regional".
            if (resultSorted.Count == 0)
            {
                resultSorted.Add("Regional");
            }

            return resultSorted;
        }

        private static void FillGeoBaseDict()
        {
            // Built once per process and never refreshed, so the table's contents are fixed for
            // the life of the process.
            if (geoBaseMapNames != null)
            {
                return;
            }

            // Keys must be lowercase, matching the lowercased file name used in GetMapList.
            // Several labels repeat across many keys because one map product spans multiple files.
            // A duplicate key here would make Add throw on the first GetMapList call.
            geoBaseMapNames = new Dictionary<string, string>();

            // HiDef Canded embedded map (Qmvcanhidef)
            geoBaseMapNames.Add("97831680.canhidef_lib_c95_1ob_build_e319.eex".ToLower(), "HiDef CAN");
            geoBaseMapNames.Add("103044096.canhidef_lib_c95_1ob_build_e319.eex".ToLower(), "HiDef CAN");
            geoBaseMapNames.Add("49611776.canhidef_lib_c95_1o_build_e319.eex".ToLower(), "HiDef CAN");
            geoBaseMapNames.Add("95506944.canhidef_lib_c95_1o_build_e319.eex".ToLower(), "HiDef CAN");
            geoBaseMapNames.Add("100545536.canhidef_lib_c95_1o_build_e319.eex".ToLower(), "HiDef CAN");
            geoBaseMapNames.Add("38760448.canhidef_lib_c95_1o_build_e319.eex".ToLower(), "HiDef CAN");
            geoBaseMapNames.Add("49324032.canhidef_lib_c96_4o_build_e319.eex".ToLower(), "HiDef CAN");
            geoBaseMapNames.Add("36864000.canhidef_lib_c95_1o_build_e319.eex".ToLower(), "HiDef CAN");
            geoBaseMapNames.Add("30765568.canhidef_lib_c95_1o_build_e319.eex".ToLower(), "HiDef CAN");
            geoBaseMapNames.Add("50045952.canhidef_lib_c95_1o_build_e319.eex".ToLower(), "HiDef CAN");
            geoBaseMapNames.Add("340992.canhidef_lib_c95_1o_build_e319.eex".ToLower(), "HiDef CAN");
            geoBaseMapNames.Add("161728.canhidef_lib_c95_1o_build_e319.eex".ToLower(), "HiDef CAN");
            geoBaseMapNames.Add("36270080.canhidef_lib_c95_1o_build_e319.eex".ToLower(), "HiDef CAN");

            // HiDef US embedded map (Qmvushidef)
            geoBaseMapNames.Add("67209216.ushidef_lib_c79_4o_build_e319.eex", "HiDef NA");
            geoBaseMapNames.Add("53319680.ushidef_lib_c79_4o_build_e319.eex", "HiDef NA");
            geoBaseMapNames.Add("30855168.ushidef_lib_c79_4o_build_e319.eex", "HiDef NA");

            // LoDef Canded embedded map (Qmvcanlodef)
            geoBaseMapNames.Add("30862848.canlodef_tiletrans_lib_c29_4o_build_e319.EEX".ToLower(), "LoDef CAN");

            // LoDef USA (Qmvuslodef)
            geoBaseMapNames.Add("16623616.uslodef_tiletrans_lib_c26_4o_build_e319.EEX".ToLower(), "LoDef US");

            // europe_winter
            geoBaseMapNames.Add("3649536.europe_winter_lib_c23_1_build_e319.EEX".ToLower(), "Europe Winter");

            // IRN
            geoBaseMapNames.Add("111682560.irn_jsis_lib_c18.eex".ToLower(), "Iran & Jersey");
            // ISR
            geoBaseMapNames.Add("3070976.isr_base_lib_c18.eex".ToLower(), "Israel");
            // 365NA (2018)
            geoBaseMapNames.Add("81168128.npgus2018q3classic_xpu1_pnav_lib_c9_2_build_e319.eex".ToLower(), "HiDef 365NA 2018 classic");
            geoBaseMapNames.Add("65768320.tunlegacy_npgus2018q3classic_xpu1_pnav_lib_c9_2_build_e319.eex".ToLower(), "HiDef 365NA 2018 classic");
            geoBaseMapNames.Add("19563520.npgus2018q3classic_xpu1_pnav_lib_c9_2_build_e319.eex".ToLower(), "HiDef 365NA 2018 classic");
            geoBaseMapNames.Add("16547840.npgus2018q3classic_xpu1_pnav_lib_c9_2_build_e319.eex".ToLower(), "HiDef 365NA 2018 classic");
            geoBaseMapNames.Add("10199296.npgus2018q3classic_xpu1_pnav_lib_c9_2_build_e319.eex".ToLower(), "HiDef 365NA 2018 classic");
            geoBaseMapNames.Add("14126848.npgus2018q3classic_xpu1_pnav_lib_c9_2_build_e319.eex".ToLower(), "HiDef 365NA 2018 classic");
            geoBaseMapNames.Add("8936448.npgus2018q3classic_xpu1_pnav_lib_c9_2_build_e319.eex".ToLower(), "HiDef 365NA 2018 classic");
            geoBaseMapNames.Add("57815040.npgus2018q3classic_xpu1_pnav_lib_c9_2_build_e319.eex".ToLower(), "HiDef 365NA 2018 classic");
            geoBaseMapNames.Add("24879616.npgus2018q3classic_xpu1_pnav_lib_c9_2_build_e319.eex".ToLower(), "HiDef 365NA 2018 classic");
            geoBaseMapNames.Add("27447296.npgus2018q3classic_xpu1_pnav_lib_c9_2_build_e319.eex".ToLower(), "HiDef 365NA 2018 classic");
            geoBaseMapNames.Add("9067520.npgus2018q3classic_xpu1_pnav_lib_c9_2_build_e319.eex".ToLower(), "HiDef 365NA 2018 classic");
            // 365NA

            geoBaseMapNames.Add("63293440.napstandardgardle_xpu1_pnav_lib_c1_build_e319.eex".ToLower(), "HiDef 365NA");
            geoBaseMapNames.Add("82731008.napstandardgardle_xpu1_pnav_lib_c1_build_e319.eex".ToLower(), "HiDef 365NA");
            geoBaseMapNames.Add("76148736.tunlegacy_napstandardgardle_xpu1_pnav_lib_c1_build_e319.eex".ToLower(), "HiDef 365NA");
            geoBaseMapNames.Add("41145856.napstandardgardle_xpu1_pnav_lib_c1_build_e319.eex".ToLower(), "HiDef 365NA");
            geoBaseMapNames.Add("31612416.napstandardgardle_xpu1_pnav_lib_c1_build_e319.eex".ToLower(), "HiDef 365NA");
            geoBaseMapNames.Add("25810944.napstandardgardle_xpu1_pnav_lib_c1_build_e319.eex".ToLower(), "HiDef 365NA");
            geoBaseMapNames.Add("14555136c.apstandardgardle_xpu1_pnav_lib_c1_build_e319.eex".ToLower(), "HiDef 365NA");
            geoBaseMapNames.Add("14341120.apstandardgardle_xpu1_pnav_lib_c1_build_e319.eex".ToLower(), "HiDef 365NA");
            geoBaseMapNames.Add("10942464.apstandardgardle_xpu1_pnav_lib_c1_build_e319.eex".ToLower(), "HiDef 365NA");
            geoBaseMapNames.Add("25478656.apstandardgardle_xpu1_pnav_lib_c1_build_e319.eex".ToLower(), "HiDef 365NA");
            geoBaseMapNames.Add("18272256.apstandardgardle_xpu1_pnav_lib_c1_build_e319.eex".ToLower(), "HiDef 365NA");
            geoBaseMapNames.Add("8237056.apstandardgardle_xpu1_pnav_lib_c1_build_e319.eex".ToLower(), "HiDef 365NA");

            // 365EU
            geoBaseMapNames.Add("118030336.eurstandardbodsjo_xpu1_pnav_lib_c8_build_e319.eex".ToLower(), "HiDef 365EU");
            geoBaseMapNames.Add("114296320.eurstandardbodsjo_xpu1_pnav_lib_c8_build_e319.eex".ToLower(), "HiDef 365EU");
            geoBaseMapNames.Add("110802944.eurstandardbodsjo_xpu1_pnav_lib_c8_build_e319.eex".ToLower(), "HiDef 365EU");
            geoBaseMapNames.Add("105334784.eurstandardbodsjo_xpu1_pnav_lib_c8_build_e319.eex".ToLower(), "HiDef 365EU");
        }

        /// <summary>
        /// Returns pre-configured <code>MapItem</code> with vecmap settings from repository.
        /// Fills area, name, path and countries. (For Vecmap)
        /// </summary>
        /// <param name="path">Path to eex</param>
        public static MapItem GetVecmapSettings(object path)
        {
            // Goes through the shared cache, so this loads the index on first use. A null path
            // fails at the cache lookup, and the exception propagates to the caller because
            // nothing here catches it.
            CachedRepository repo = GetRepository(path);

            // Computed afresh on each read from the contained bounding boxes; see LocationArea
            // below.
            var area = repo.LocationArea;
            MapItem curMap = new MapItem()
            {
                AreaNorth = area.North,
                AreaWest = area.West,
                AreaSouth = area.South,
                AreaEast = area.East,
                Name = repo.Name,
                Url = repo.FullPath,
                Info = (string)repo.Info,
                MinZoomLevel = 1,
                MaxZoomLevel = 18,
                Vecmapsettings = new VecmapSettings()
                {
                    FontFactor = 1.1f
                }
            };

            return curMap;
        }

        /// <summary>
        /// Repo data helper class
        /// </summary>
        public partial class CachedRepository : MultiRepository
        {
            /// <summary>
            /// Label and Comment are plain settable values and do not affect any other member.
            /// </summary>
            public string Label { get; set; }
            public string Comment { get; set; }
            private readonly string fullPath;
            private readonly string name;
            private List<string> items;
            private bool isGiaCopyright;
            private bool is2018Q1;
            private bool isUsBaseFile;
            private bool isUsBase;
            private bool isEurope;
            private bool isGardleBase;
            private bool flagsRead;

            public string FullPath
            {
                get { return fullPath; }
            }

            public string Name
            {
                get { return name; }
            }

            public List<string> GetItems()
            {
                // The list is created lazily on first request. Callers then add to and read from
                // this same instance, because the same list is returned every time.
                if (items == null)
                {
                    items = new List<string>();
                }
                return items;
            }

            public string Info
            {
                // Joined with ", ", so a repository covering two countries gives a string like "A,
                // B".
                get { return string.Join(@", ", Countries); }
            }

            /// <summary>
            /// Area covered by the regional bounding boxes of the repository,
            /// or the whole world if there are none.
            /// </summary>
            public LocationArea LocationArea
            {
                get
                {
                    BoundingBox box = null;

                    BoundingBox[] boxes = BoundingBoxes;
                    // Boxes 360 degrees wide or wider are skipped, so a world-covering map does
                    // not swallow the regional extents. The remaining boxes are merged into the
                    // first one found.
                    for (int i = 0; i < boxes.Length; i++)
                    {
                        BoundingBox boundingBox = boxes[i];
                        if (boundingBox.Width >= 360.0)
                        {
                            continue;
                        }
                        if (box == null)
                        {
                            box = boundingBox;
                        }
                        else
                        {
                            box.Add(boundingBox);
                        }
                    }
                    // When no regional box remains, including when there are no boxes at all, the
                    // area falls back to the world bounds.
                    if (box == null)
                    {
                        box = BoundingBox.WorldBounds;
                    }

                    // Arguments are passed as P2 latitude, P1 longitude, P1 latitude and P2
                    // longitude. GetVecmapSettings reads them back as North, West, South and East.
                    return new LocationArea(box.P2.Lat, box.P1.Lon, box.P1.Lat, box.P2.Lon);
                }
            }

            /// <summary>
            /// Reads the flags from the contained repositories (only once)
            /// </summary>
            private void ReadFlags()
            {
                // Flags are computed on the first flag read and then kept. Repositories added to
                // this instance after that point are not reflected in any flag.
                if (flagsRead)
                {
                    return;
                }
                // All six flags are reset together, so each flag means "at least one contained map
                // matched".
                isGiaCopyright = is2018Q1 = isUsBaseFile = isUsBase = isEurope = isGardleBase = false;
                foreach (SimpleRepository repository in this)
                {
                    if (repository.CopyrightString.ContainsCaseInvariant("(2016) First Edition.")
                        || repository.CopyrightString.ContainsCaseInvariant("c2016 GIA"))
                    {
                        isGiaCopyright = true;
                    }
                    if ((repository.VendorVersion.Contains("18-Q1")) ||
                       (repository.VendorVersion.Contains("18B Q1")))
                    {
                        is2018Q1 = true;
                    }
                    // The file name and display name are lowercased before matching, so these
                    // checks ignore case.
                    if (repository.FileName.ToLower().EndsWith("us_base.eex"))
                    {
                        isUsBaseFile = true;
                    }
                    if (repository.Name.ToLower().Contains("us base"))
                    {
                        isUsBase = true;
                    }
                    if (repository.Name.ToLower().Contains("europe"))
                    {
                        isEurope = true;
                    }
                    if (repository.Name.ToLower().Contains("gardlebasevcm_"))
                    {
                        isGardleBase = true;
                    }
                }
                // Set only after the loop completes, so an exception from a contained repository
                // leaves the flags unread and they are recomputed on the next access.
                flagsRead = true;
            }

            /// <summary>
            /// True if the copyright of a contained map matches the 2016 edition
            /// </summary>
            public bool IsGiaCopyright
            {
                get
                {
                    // Every flag property triggers the shared one-time scan, so reading any one
                    // flag fills in all six.
                    ReadFlags();
                    return isGiaCopyright;
                }
            }

            /// <summary>
            /// True if a contained map has a 2018 Q1 vendor version
            /// </summary>
            public bool Is2018Q1
            {
                get
                {
                    ReadFlags();
                    return is2018Q1;
                }
            }

            /// <summary>
            /// True if a contained map file is the US base map
            /// </summary>
            public bool IsUsBaseFile
            {
                get
                {
                    ReadFlags();
                    return isUsBaseFile;
                }
            }

            /// <summary>
            /// True if a contained map is named as US base map
            /// </summary>
            public bool IsUsBase
            {
                get
                {
                    ReadFlags();
                    return isUsBase;
                }
            }

            /// <summary>
            /// True if a contained map is a Europe map
            /// </summary>
            public bool IsEurope
            {
                get
                {
                    ReadFlags();
                    return isEurope;
                }
            }

            /// <summary>
            /// True if a contained map is a gardle base map
            /// </summary>
            public bool IsGardleBase
            {
                get
                {
                    ReadFlags();
                    return isGardleBase;
                }
            }
        }
    }
}
