/*
 * Builds and caches GeoBase map repositories from plain-text list files, and exposes them for
 * loading, describing and installing maps. GetRepository is the hub: it reads a list file once,
 * wraps each listed data file that exists and carries the expected suffix in a SimpleRepository,
 * and stores the combined MapRepository in a static dictionary keyed by the exact path string.
 * LoadMap and CreateMapItem both go through that cache, so a list file's contents are read only on
 * the first request for that path. GetMapCountries works separately: it fills a lazily built
 * lookup table first and then matches listed files by size and lowercase name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Qmv;
using Telogis.GeoBase;
using Telogis.GeoBase.Internationalization;
using Telogis.GeoBase.Repositories;
using cq;

namespace CybeVik.Maps
{
    /// <summary>
    /// Stateless apart from static fields (the repository cache, the messages bundle and the
    /// known-file table), so every caller in the process shares the same cached repositories and
    /// lookup table.
    /// </summary>
    public class GeoBaseMaps
    {
        /// <summary>
        /// Groups the SimpleRepository children read from one list file into a single
        /// MultiRepository. Name and Filename are fixed at construction. The six Has... flags are
        /// computed lazily, once, by scanning the children.
        /// </summary>
        public class MapRepository : MultiRepository
        {
            /// <summary>
            /// Set to an empty string by the constructor, so it reads as non-null until a caller
            /// assigns null.
            /// </summary>
            private string title;

            /// <summary>
            /// Also set to an empty string by the constructor, like title.
            /// </summary>
            private string description;

            /// <summary>
            /// The list-file path exactly as passed in. It is the same string GetRepository uses as
            /// the cache key, and CreateMapItem copies it into MapItem.Url.
            /// </summary>
            private readonly string filename;

            /// <summary>
            /// File name of the list file without directory or extension, e.g. "C:\maps\west.lst"
            /// becomes "west".
            /// </summary>
            private readonly string name;

            /// <summary>
            /// Starts as null and is created on the first GetFiles call. GetRepository never fills
            /// it; it adds children through AddRepository instead.
            /// </summary>
            private List<string> files;

            private bool hasCopyrightTag;

            private bool hasVersionTag;

            private bool hasFileSuffix;

            private bool hasFirstNameTag;

            private bool hasSecondNameTag;

            private bool hasThirdNameTag;

            /// <summary>
            /// Once true, EvaluateRepositories returns at once, so repositories added after the
            /// first flag read are not reflected in the flags.
            /// </summary>
            private bool evaluated;

            public string Title
            {
                get
                {
                    return title;
                }

                set
                {
                    title = value;
                }
            }

            public string Description
            {
                get
                {
                    return description;
                }

                set
                {
                    description = value;
                }
            }

            public string Filename => filename;

            public string Name => name;

            public MapRepository(string fileName)
            {
                Title = "";
                Description = "";
                name = Path.GetFileNameWithoutExtension(fileName);
                filename = fileName;
            }

            /// <summary>
            /// Returns the same list instance on every call, so anything a caller adds or removes
            /// is seen by all later callers of this repository.
            /// </summary>
            public List<string> GetFiles()
            {
                if (files == null)
                    files = new List<string>();

                return files;
            }

            /// <summary>
            /// Joins the Countries reported by the MultiRepository base with commas, using each
            /// Country's string form. It yields an empty string when no countries are reported.
            /// </summary>
            public string Info => string.Join<Country>(",", Countries);

            /// <summary>
            /// Merges the children's bounding boxes into one box and converts it to a LocationArea.
            /// Boxes that span the whole globe are left out of the merge so they do not swamp the
            /// regional extents.
            /// </summary>
            public LocationArea Area
            {
                get
                {
                    BoundingBox area = null;
                    BoundingBox[] boundingBoxes = BoundingBoxes;
                    for (int i = 0; i < boundingBoxes.Length; i++)
                    {
                        BoundingBox box = boundingBoxes[i];
                        // Only boxes narrower than 360 degrees take part. Because the test is
                        // negated, a box with NaN width is skipped as well.
                        if (!(box.Width < 360.0))
                            continue;
                        // The first qualifying box becomes the accumulator, and each later
                        // qualifying box is merged into it through Add.
                        if (area == null)
                            area = box;
                        else
                            area.Add(box);
                    }

                    // When no box qualifies, either because there are no children or because every
                    // box is world-wide, the whole world is used as the area.
                    if (area == null)
                        area = BoundingBox.WorldBounds;
                    // Latitude and longitude are taken from opposite corners: P2 supplies the
                    // first latitude and the last longitude, P1 the second and third arguments.
                    // This order must match what LocationArea's constructor expects, or the
                    // North/West/South/East values read later by CreateMapItem come out
                    // transposed.
                    return new LocationArea(area.P2.Lat, area.P1.Lon, area.P1.Lat, area.P2.Lon);
                }
            }

            /// <summary>
            /// Scans every child repository once and raises each flag when at least one child
            /// matches its test. A flag therefore means "some child matches", not "all children
            /// match".
            /// </summary>
            private void EvaluateRepositories()
            {
                if (evaluated)
                    return;
                hasCopyrightTag = false;
                hasVersionTag = false;
                hasFileSuffix = false;
                hasFirstNameTag = false;
                hasSecondNameTag = false;
                hasThirdNameTag = false;
                foreach (SimpleRepository repository in this)
                {
                    if (repository.CopyrightString.ContainsCaseInvariant(QCu.rDrO(228950)) || repository.CopyrightString.ContainsCaseInvariant(QCu.rDrO(228966)))
                    {
                        hasCopyrightTag = true;
                        if (repository.VendorVersion.Contains("2013") || repository.VendorVersion.Contains(QCu.rDrO(228990)))
                            hasVersionTag = true;
                    }

                    // The file name is lowercased before the suffix test, so the comparison string
                    // must itself be lowercase to ever match.
                    if (repository.FileName.ToLower().EndsWith(QCu.rDrO(229002)))
                        hasFileSuffix = true;
                    // The three name tests are independent, so one child can raise several name
                    // flags at once.
                    if (repository.Name.ToLower().Contains(QCu.rDrO(229022)))
                        hasFirstNameTag = true;
                    if (repository.Name.ToLower().Contains(QCu.rDrO(229038)))
                        hasSecondNameTag = true;
                    if (repository.Name.ToLower().Contains(QCu.rDrO(229054)))
                        hasThirdNameTag = true;
                }
                // Set only after the loop completes, so the flags are published together or not at
                // all.
                evaluated = true;
            }

            /// <summary>
            /// This getter and the five that follow each trigger the one-time scan on first access.
            /// They all read from the same evaluation, and the order of access does not matter.
            /// </summary>
            public bool HasCopyrightTag
            {
                get
                {
                    EvaluateRepositories();
                    return hasCopyrightTag;
                }
            }

            public bool HasVersionTag
            {
                get
                {
                    EvaluateRepositories();
                    return hasVersionTag;
                }
            }

            public bool HasFileSuffix
            {
                get
                {
                    EvaluateRepositories();
                    return hasFileSuffix;
                }
            }

            public bool HasFirstNameTag
            {
                get
                {
                    EvaluateRepositories();
                    return hasFirstNameTag;
                }
            }

            public bool HasSecondNameTag
            {
                get
                {
                    EvaluateRepositories();
                    return hasSecondNameTag;
                }
            }

            public bool HasThirdNameTag
            {
                get
                {
                    EvaluateRepositories();
                    return hasThirdNameTag;
                }
            }

        }
        /// <summary>
        /// Cache keyed by the exact list-file path string. Different spellings of the same file,
        /// such as a different letter case or a relative versus absolute path, get separate
        /// entries, and each entry reads the file again.
        /// </summary>
        private static Dictionary<string, MapRepository> repositories = new Dictionary<string, MapRepository>();

        /// <summary>
        /// Held until the resource language changes; see Messages.
        /// </summary>
        private static MessagesBundle messagesBundle;

        /// <summary>
        /// Stays null until InitKnownMapFiles runs. After that it maps a "size + separator +
        /// lowercase name" key to a comma-separated string consumed by GetMapCountries.
        /// </summary>
        private static Dictionary<string, string> knownMapFiles;

        /// <summary>
        /// Returns the cached bundle. It is rebuilt from two fixed directory/name strings whenever
        /// none exists yet or its CultureID no longer contains AppResources.ResourceLanguage, so a
        /// language switch takes effect on the next read.
        /// </summary>
        public static MessagesBundle Messages
        {
            get
            {
                if (messagesBundle == null || !messagesBundle.CultureID.ContainsCaseInvariant(AppResources.ResourceLanguage))
                    messagesBundle = new DirectoryMessagesBundle(QCu.rDrO(166608), QCu.rDrO(166626), AppResources.ResourceLanguage, false);

                return messagesBundle;
            }
        }

        /// <summary>
        /// Makes the repository for fileName the current one for the calling thread. Instead of
        /// throwing, it returns false and fills error with the file name and the exception message.
        /// </summary>
        public static bool LoadMap(object fileName, out string error)
        {
            error = "";
            try
            {
                // The explicit string cast means an argument that is not a string raises
                // InvalidCastException. Null or empty input raises an exception with a fixed
                // message. Both are caught below.
                if (string.IsNullOrEmpty((string)fileName))
                    throw new Exception(QCu.rDrO(166646));
                // GetRepository can throw, for example when the list file is missing and
                // File.ReadAllLines fails. That lands in the catch block, and nothing is added to
                // the cache.
                Telogis.GeoBase.Repositories.Repository.CurrentThreadRepository = GetRepository(fileName);
                return true;
            }
            catch (Exception ex)
            {
                error = "Error Loading Mapfile " + (string)fileName + " " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Describes a map for the caller: bounds from the repository's Area, Name and Filename
        /// from the list file, and country text from Info. Unlike LoadMap, it does not catch
        /// exceptions, so a missing or unreadable list file throws to the caller.
        /// </summary>
        public static MapItem CreateMapItem(object fileName)
        {
            MapRepository repository = GetRepository(fileName);
            LocationArea area = repository.Area;
            MapItem mapItem = new MapItem();
            mapItem.AreaNorth = area.North;
            mapItem.AreaWest = area.West;
            mapItem.AreaSouth = area.South;
            mapItem.AreaEast = area.East;
            mapItem.Name = repository.Name;
            mapItem.Url = repository.Filename;
            mapItem.Info = repository.Info;
            // The zoom range is fixed at 1 to 18 for every map, whatever the repository contains.
            mapItem.MinZoomLevel = 1;
            mapItem.MaxZoomLevel = 18;
            VecmapSettings settings = new VecmapSettings();
            // Every map item gets a font factor of 1.1, which enlarges text by 10 percent relative
            // to the default factor of 1.
            settings.FontFactor = 1.1f;
            mapItem.Vecmapsettings = settings;
            return mapItem;
        }

        /// <summary>
        /// Returns the cached repository when one exists. Otherwise it reads the list file line by
        /// line, adds every resolvable file with the expected suffix as a child, caches the result
        /// and returns it. Exceptions from reading the list file propagate and leave no cache entry
        /// behind.
        /// </summary>
        private static MapRepository GetRepository(object fileName)
        {
            if (repositories.ContainsKey((string)fileName))
                return repositories[(string)fileName];
            MapRepository result = new MapRepository((string)fileName);
            string directoryName = Path.GetDirectoryName((string)fileName);
            string[] array = File.ReadAllLines((string)fileName);
            for (int i = 0; i < array.Length; i++)
            {
                string text = array[i];
                // Each line is first tried as a path on its own, so absolute paths and paths
                // relative to the current directory work. Only when that fails is it resolved
                // against the list file's directory, e.g. line "region1" in "C:\maps\set.lst"
                // becomes "C:\maps\region1".
                if (!File.Exists(text))
                {
                    text = Path.Combine(directoryName, text);
                    // Lines naming no existing file are skipped silently. An empty line resolves
                    // to the directory itself, which File.Exists reports as false, so it is
                    // skipped too.
                    if (!File.Exists(text))
                        continue;
                }

                // The suffix test is applied to the resolved path. Files that exist but have
                // another suffix are ignored, and a list can hold such lines without error.
                if (text.EndsWithCaseInvariant(QCu.rDrO(166738)))
                    result.AddRepository(new SimpleRepository(text));
            }
            // The ContainsKey check above keeps this Add from meeting a duplicate key on a single
            // thread. The lookup that follows returns the same object as result.
            repositories.Add((string)fileName, result);
            return repositories[(string)fileName];
        }

        /// <summary>
        /// Calls BelviVo.Helper.GYM with a source path under folder, a filter built around a fixed
        /// pattern, and a destination folder under folder. It then deletes every file in the
        /// destination that matches that same pattern.
        /// </summary>
        public static void InstallBaseMap(object folder)
        {
            string path = QCu.rDrO(166752);
            string text = Path.Combine((string)folder, QCu.rDrO(166764));
            // The source path is folder joined with three fixed segments. The destination text is
            // folder joined with one fixed segment.
            string source = Path.Combine((string)folder, QCu.rDrO(166780), QCu.rDrO(166794), QCu.rDrO(166808));
            // The filter wraps the same pattern that the cleanup loop later uses as its search
            // pattern.
            string filter = QCu.rDrO(166824) + path + QCu.rDrO(166838);
            int num = BelviVo.Helper.GYM(source, out string _, out string _, filter, true, false, text);
            // Any non-zero return is treated as failure: the code is appended to a fixed message
            // and thrown, and the deletion step never runs.
            if (num != 0)
                throw new Exception(QCu.rDrO(166850) + num.ToString());
            // EnumerateFiles with a search pattern looks only at the top directory. A missing
            // destination directory raises DirectoryNotFoundException here.
            foreach (string file in Directory.EnumerateFiles(text, path))
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Works out which country string applies to a list file. Each listed file that exists is
        /// identified by its size and lowercase name, or failing that by substrings of the list
        /// file's path. The country sets from all files are then intersected.
        /// </summary>
        public static List<string> GetMapCountries(object listFile)
        {
            // Runs first so the lookup table exists even when the method returns early below.
            InitKnownMapFiles();
            List<string> list = new List<string>();
            // Null or empty input yields an empty list rather than an exception.
            if (string.IsNullOrEmpty((string)listFile))
                return list;
            if (!File.Exists((string)listFile))
                return list;
            string[] array = File.ReadAllLines((string)listFile);
            foreach (string path in array)
            {
                // Lines are checked as given, with no fallback to the list file's directory as in
                // GetRepository. Relative lines therefore resolve against the current directory
                // here, and files that do not exist are simply ignored.
                if (File.Exists(path))
                {
                    FileInfo fileInfo = new FileInfo(path);
                    // Builds the lookup key from byte length, a fixed separator and the lowercased
                    // file name. For example, a 1048576-byte "Region.dat" gives "1048576", the
                    // separator, then "region.dat". A changed file size therefore means no match.
                    string key = fileInfo.Length.ToString() + QCu.rDrO(158) + fileInfo.Name.ToLower();
                    if (knownMapFiles.ContainsKey(key))
                    {
                        string item = knownMapFiles[key];
                        // Several known files can map to the same country string; it is kept only
                        // once.
                        if (!list.Contains(item))
                            list.Add(item);
                    }
                    else if (((string)listFile).Contains(QCu.rDrO(166920)))
                    {
                        // For an unknown file, three fixed substrings of the list-file path are
                        // tried in turn as a fallback. These additions skip the duplicate check,
                        // but the later splitting step removes repeats.
                        list.Add(QCu.rDrO(166940));
                    }
                    else if (((string)listFile).Contains(QCu.rDrO(166956)))
                    {
                        list.Add(QCu.rDrO(166976));
                    }
                    else if (((string)listFile).Contains(QCu.rDrO(166992)))
                    {
                        list.Add(QCu.rDrO(167012));
                    }
                    else
                    {
                        // An unknown file matching no fallback discards everything collected so
                        // far. It returns a single entry made of a fixed prefix plus the list-file
                        // path, skipping the intersection below and any remaining lines.
                        list.Clear();
                        list.Add(QCu.rDrO(167028) + (string)listFile);
                        return list;
                    }
                }
            }
            // Splits each collected comma-separated entry into distinct tokens, keeping them in
            // first-seen order.
            List<string> list2 = new List<string>();
            foreach (string entry in list)
            {
                string[] array2 = entry.Split(',');
                foreach (string text in array2)
                {
                    if (!list2.Contains(text))
                        list2.Add(text);
                }
            }
            // Keeps only tokens found in every entry. With entries "DE,FR" and "FR,IT", the tokens
            // DE, FR and IT are reduced to FR. Because the test is a substring check, a token also
            // survives if it merely appears inside a longer token of an entry.
            foreach (string element in list)
                list2.RemoveAll(item => !element.Contains(item));
            // An empty result, whether from no existing files or no common token, is replaced by
            // one fixed default value, so callers never receive an empty list from this point.
            if (list2.Count == 0)
                list2.Add(QCu.rDrO(167060));
            return list2;
        }

        /// <summary>
        /// Fills the lookup table once per process. The field is assigned before the Add calls, so
        /// an exception partway through, such as a duplicate key, leaves a non-null but partial
        /// table that is never refilled.
        /// </summary>
        private static void InitKnownMapFiles()
        {
            if (knownMapFiles != null)
                return;
            knownMapFiles = new Dictionary<string, string>();
            // Each key must use the form built in GetMapCountries (size, separator, lowercase
            // name) to ever match. Entries that reuse the same value id map different files to the
            // same country string.
            knownMapFiles.Add(QCu.rDrO(167088), QCu.rDrO(167182));
            knownMapFiles.Add(QCu.rDrO(167198), QCu.rDrO(167182));
            knownMapFiles.Add(QCu.rDrO(167304), QCu.rDrO(167182));
            knownMapFiles.Add(QCu.rDrO(167414), QCu.rDrO(167182));
            knownMapFiles.Add(QCu.rDrO(167544), QCu.rDrO(167622));
            knownMapFiles.Add(QCu.rDrO(167792), QCu.rDrO(167890));
            knownMapFiles.Add(QCu.rDrO(167920), QCu.rDrO(168024));
            knownMapFiles.Add(QCu.rDrO(168068), QCu.rDrO(167890));
            knownMapFiles.Add(QCu.rDrO(168166), QCu.rDrO(167890));
            knownMapFiles.Add(QCu.rDrO(168270), QCu.rDrO(167890));
            knownMapFiles.Add(QCu.rDrO(168394), QCu.rDrO(167890));
            knownMapFiles.Add(QCu.rDrO(168498), QCu.rDrO(167890));
            knownMapFiles.Add(QCu.rDrO(168598), QCu.rDrO(167890));
            knownMapFiles.Add(QCu.rDrO(168714), QCu.rDrO(167890));
            knownMapFiles.Add(QCu.rDrO(168814), QCu.rDrO(167890));
            knownMapFiles.Add(QCu.rDrO(168916), QCu.rDrO(167890));
            knownMapFiles.Add(QCu.rDrO(169018), QCu.rDrO(167890));
            knownMapFiles.Add(QCu.rDrO(169120), QCu.rDrO(169224));
            knownMapFiles.Add(QCu.rDrO(169282), QCu.rDrO(167890));
            knownMapFiles.Add(QCu.rDrO(169384), QCu.rDrO(167890));
            knownMapFiles.Add(QCu.rDrO(169486), QCu.rDrO(167890));
            knownMapFiles.Add(QCu.rDrO(169588), QCu.rDrO(167890));
            knownMapFiles.Add(QCu.rDrO(169688), QCu.rDrO(167890));
            knownMapFiles.Add(QCu.rDrO(169786), QCu.rDrO(167890));
            knownMapFiles.Add(QCu.rDrO(169884), QCu.rDrO(167890));
            knownMapFiles.Add(QCu.rDrO(169988), QCu.rDrO(167890));
            knownMapFiles.Add(QCu.rDrO(170094), QCu.rDrO(167890));
            knownMapFiles.Add(QCu.rDrO(170196), QCu.rDrO(167890));
            knownMapFiles.Add(QCu.rDrO(170294), QCu.rDrO(167890));
            knownMapFiles.Add(QCu.rDrO(170398), QCu.rDrO(167890));
            knownMapFiles.Add(QCu.rDrO(170510), QCu.rDrO(167890));
            knownMapFiles.Add(QCu.rDrO(170610), QCu.rDrO(167890));
            knownMapFiles.Add(QCu.rDrO(170710), QCu.rDrO(167890));
            knownMapFiles.Add(QCu.rDrO(170814), QCu.rDrO(167890));
            knownMapFiles.Add(QCu.rDrO(170914), QCu.rDrO(167890));
            knownMapFiles.Add(QCu.rDrO(171018), QCu.rDrO(167890));
            knownMapFiles.Add(QCu.rDrO(171116), QCu.rDrO(167890));
            knownMapFiles.Add(QCu.rDrO(171218), QCu.rDrO(167890));
            knownMapFiles.Add(QCu.rDrO(171324), QCu.rDrO(167890));
            knownMapFiles.Add(QCu.rDrO(171424), QCu.rDrO(167890));
            knownMapFiles.Add(QCu.rDrO(171526), QCu.rDrO(168024));
            knownMapFiles.Add(QCu.rDrO(171636), QCu.rDrO(168024));
            knownMapFiles.Add(QCu.rDrO(171746), QCu.rDrO(167890));
            knownMapFiles.Add(QCu.rDrO(171846), QCu.rDrO(167890));
            knownMapFiles.Add(QCu.rDrO(171950), QCu.rDrO(167890));
            knownMapFiles.Add(QCu.rDrO(172044), QCu.rDrO(167890));
            knownMapFiles.Add(QCu.rDrO(172144), QCu.rDrO(167890));
            // Dictionary.Add throws on a repeated key, so every key id added in this method must
            // decode to a distinct string.
            knownMapFiles.Add(QCu.rDrO(172246), QCu.rDrO(172346));
            knownMapFiles.Add(QCu.rDrO(172376), QCu.rDrO(172474));
            knownMapFiles.Add(QCu.rDrO(172490), QCu.rDrO(172598));
            knownMapFiles.Add(QCu.rDrO(172614), QCu.rDrO(172598));
            knownMapFiles.Add(QCu.rDrO(172712), QCu.rDrO(172598));
            knownMapFiles.Add(QCu.rDrO(172818), QCu.rDrO(172598));
            knownMapFiles.Add(QCu.rDrO(172914), QCu.rDrO(172598));
            knownMapFiles.Add(QCu.rDrO(173018), QCu.rDrO(172598));
            knownMapFiles.Add(QCu.rDrO(173120), QCu.rDrO(172598));
            knownMapFiles.Add(QCu.rDrO(173226), QCu.rDrO(173326));
            knownMapFiles.Add(QCu.rDrO(173342), QCu.rDrO(173326));
            knownMapFiles.Add(QCu.rDrO(173440), QCu.rDrO(173326));
            knownMapFiles.Add(QCu.rDrO(173546), QCu.rDrO(173326));
            knownMapFiles.Add(QCu.rDrO(173644), QCu.rDrO(173326));
            knownMapFiles.Add(QCu.rDrO(173754), QCu.rDrO(173326));
            knownMapFiles.Add(QCu.rDrO(173856), QCu.rDrO(173964));
            knownMapFiles.Add(QCu.rDrO(173980), QCu.rDrO(173964));
            knownMapFiles.Add(QCu.rDrO(174088), QCu.rDrO(173964));
            knownMapFiles.Add(QCu.rDrO(174188), QCu.rDrO(174288));
            knownMapFiles.Add(QCu.rDrO(174304), QCu.rDrO(174288));
            knownMapFiles.Add(QCu.rDrO(174404), QCu.rDrO(174288));
            knownMapFiles.Add(QCu.rDrO(174502), QCu.rDrO(174288));
            knownMapFiles.Add(QCu.rDrO(174596), QCu.rDrO(174288));
            knownMapFiles.Add(QCu.rDrO(174708), QCu.rDrO(174288));
            knownMapFiles.Add(QCu.rDrO(174832), QCu.rDrO(174934));
            knownMapFiles.Add(QCu.rDrO(175230), QCu.rDrO(175336));
            knownMapFiles.Add(QCu.rDrO(175380), QCu.rDrO(175336));
            knownMapFiles.Add(QCu.rDrO(175484), QCu.rDrO(175592));
            knownMapFiles.Add(QCu.rDrO(175622), QCu.rDrO(175336));
            knownMapFiles.Add(QCu.rDrO(175734), QCu.rDrO(175336));
            knownMapFiles.Add(QCu.rDrO(175838), QCu.rDrO(175954));
            knownMapFiles.Add(QCu.rDrO(175970), QCu.rDrO(175336));
            knownMapFiles.Add(QCu.rDrO(176078), QCu.rDrO(175336));
            knownMapFiles.Add(QCu.rDrO(176182), QCu.rDrO(176302));
            knownMapFiles.Add(QCu.rDrO(176318), QCu.rDrO(176424));
            knownMapFiles.Add(QCu.rDrO(176454), QCu.rDrO(176302));
            knownMapFiles.Add(QCu.rDrO(176550), QCu.rDrO(176670));
            knownMapFiles.Add(QCu.rDrO(176686), QCu.rDrO(176670));
            knownMapFiles.Add(QCu.rDrO(176790), QCu.rDrO(176896));
            knownMapFiles.Add(QCu.rDrO(176940), QCu.rDrO(176670));
            knownMapFiles.Add(QCu.rDrO(177080), QCu.rDrO(176670));
            knownMapFiles.Add(QCu.rDrO(177184), QCu.rDrO(176670));
            knownMapFiles.Add(QCu.rDrO(177294), QCu.rDrO(176670));
            knownMapFiles.Add(QCu.rDrO(177404), QCu.rDrO(177508));
            knownMapFiles.Add(QCu.rDrO(177538), QCu.rDrO(176670));
            knownMapFiles.Add(QCu.rDrO(177632), QCu.rDrO(176670));
            knownMapFiles.Add(QCu.rDrO(177742), QCu.rDrO(177848));
            knownMapFiles.Add(QCu.rDrO(177864), QCu.rDrO(177848));
            knownMapFiles.Add(QCu.rDrO(177968), QCu.rDrO(177848));
            knownMapFiles.Add(QCu.rDrO(178068), QCu.rDrO(177848));
            knownMapFiles.Add(QCu.rDrO(178172), QCu.rDrO(178276));
            knownMapFiles.Add(QCu.rDrO(178306), QCu.rDrO(177848));
            knownMapFiles.Add(QCu.rDrO(178406), QCu.rDrO(178276));
            knownMapFiles.Add(QCu.rDrO(178508), QCu.rDrO(177848));
            knownMapFiles.Add(QCu.rDrO(178626), QCu.rDrO(177848));
            knownMapFiles.Add(QCu.rDrO(178754), QCu.rDrO(178866));
            knownMapFiles.Add(QCu.rDrO(178882), QCu.rDrO(178866));
            knownMapFiles.Add(QCu.rDrO(178982), QCu.rDrO(178866));
            knownMapFiles.Add(QCu.rDrO(179094), QCu.rDrO(179202));
            knownMapFiles.Add(QCu.rDrO(179218), QCu.rDrO(179202));
            knownMapFiles.Add(QCu.rDrO(179326), QCu.rDrO(179202));
            knownMapFiles.Add(QCu.rDrO(179442), QCu.rDrO(179550));
            knownMapFiles.Add(QCu.rDrO(179608), QCu.rDrO(179550));
            knownMapFiles.Add(QCu.rDrO(179720), QCu.rDrO(179550));
            knownMapFiles.Add(QCu.rDrO(179836), QCu.rDrO(179550));
            knownMapFiles.Add(QCu.rDrO(179952), QCu.rDrO(180058));
            knownMapFiles.Add(QCu.rDrO(180088), QCu.rDrO(180058));
            knownMapFiles.Add(QCu.rDrO(180192), QCu.rDrO(180058));
            knownMapFiles.Add(QCu.rDrO(180324), QCu.rDrO(180058));
            knownMapFiles.Add(QCu.rDrO(180434), QCu.rDrO(180058));
            knownMapFiles.Add(QCu.rDrO(180542), QCu.rDrO(180058));
            knownMapFiles.Add(QCu.rDrO(180662), QCu.rDrO(180058));
            knownMapFiles.Add(QCu.rDrO(180770), QCu.rDrO(180058));
            knownMapFiles.Add(QCu.rDrO(180878), QCu.rDrO(180058));
            knownMapFiles.Add(QCu.rDrO(180982), QCu.rDrO(180058));
            knownMapFiles.Add(QCu.rDrO(181092), QCu.rDrO(180058));
            knownMapFiles.Add(QCu.rDrO(181202), QCu.rDrO(180058));
            knownMapFiles.Add(QCu.rDrO(181306), QCu.rDrO(180058));
            knownMapFiles.Add(QCu.rDrO(181416), QCu.rDrO(180058));
            knownMapFiles.Add(QCu.rDrO(181522), QCu.rDrO(180058));
            knownMapFiles.Add(QCu.rDrO(181630), QCu.rDrO(180058));
            knownMapFiles.Add(QCu.rDrO(181738), QCu.rDrO(180058));
            knownMapFiles.Add(QCu.rDrO(181842), QCu.rDrO(180058));
            knownMapFiles.Add(QCu.rDrO(181952), QCu.rDrO(180058));
            knownMapFiles.Add(QCu.rDrO(182062), QCu.rDrO(180058));
            knownMapFiles.Add(QCu.rDrO(182168), QCu.rDrO(180058));
            knownMapFiles.Add(QCu.rDrO(182280), QCu.rDrO(180058));
            knownMapFiles.Add(QCu.rDrO(182388), QCu.rDrO(180058));
            knownMapFiles.Add(QCu.rDrO(182496), QCu.rDrO(180058));
            knownMapFiles.Add(QCu.rDrO(182604), QCu.rDrO(180058));
            knownMapFiles.Add(QCu.rDrO(182712), QCu.rDrO(180058));
            knownMapFiles.Add(QCu.rDrO(182818), QCu.rDrO(182920));
            knownMapFiles.Add(QCu.rDrO(183062), QCu.rDrO(180058));
            knownMapFiles.Add(QCu.rDrO(183170), QCu.rDrO(180058));
            knownMapFiles.Add(QCu.rDrO(183274), QCu.rDrO(180058));
            knownMapFiles.Add(QCu.rDrO(183386), QCu.rDrO(180058));
            knownMapFiles.Add(QCu.rDrO(183502), QCu.rDrO(180058));
            knownMapFiles.Add(QCu.rDrO(183608), QCu.rDrO(180058));
            knownMapFiles.Add(QCu.rDrO(183718), QCu.rDrO(180058));
            knownMapFiles.Add(QCu.rDrO(183828), QCu.rDrO(180058));
            knownMapFiles.Add(QCu.rDrO(183932), QCu.rDrO(180058));
            knownMapFiles.Add(QCu.rDrO(184038), QCu.rDrO(180058));
            knownMapFiles.Add(QCu.rDrO(184146), QCu.rDrO(184260));
            knownMapFiles.Add(QCu.rDrO(184318), QCu.rDrO(184260));
            knownMapFiles.Add(QCu.rDrO(184456), QCu.rDrO(184260));
            knownMapFiles.Add(QCu.rDrO(184568), QCu.rDrO(184260));
            knownMapFiles.Add(QCu.rDrO(184704), QCu.rDrO(184806));
            knownMapFiles.Add(QCu.rDrO(184836), QCu.rDrO(184806));
            knownMapFiles.Add(QCu.rDrO(184936), QCu.rDrO(184806));
            knownMapFiles.Add(QCu.rDrO(185042), QCu.rDrO(184806));
            knownMapFiles.Add(QCu.rDrO(185170), QCu.rDrO(184806));
            knownMapFiles.Add(QCu.rDrO(185276), QCu.rDrO(184806));
            knownMapFiles.Add(QCu.rDrO(185380), QCu.rDrO(184806));
            knownMapFiles.Add(QCu.rDrO(185496), QCu.rDrO(184806));
            knownMapFiles.Add(QCu.rDrO(185634), QCu.rDrO(184806));
            knownMapFiles.Add(QCu.rDrO(185738), QCu.rDrO(184806));
            knownMapFiles.Add(QCu.rDrO(185852), QCu.rDrO(184806));
            knownMapFiles.Add(QCu.rDrO(185958), QCu.rDrO(184806));
            knownMapFiles.Add(QCu.rDrO(186060), QCu.rDrO(184806));
            knownMapFiles.Add(QCu.rDrO(186164), QCu.rDrO(184806));
            knownMapFiles.Add(QCu.rDrO(186292), QCu.rDrO(184806));
            knownMapFiles.Add(QCu.rDrO(186394), QCu.rDrO(184806));
            knownMapFiles.Add(QCu.rDrO(186496), QCu.rDrO(184806));
            knownMapFiles.Add(QCu.rDrO(186602), QCu.rDrO(184806));
            knownMapFiles.Add(QCu.rDrO(186712), QCu.rDrO(184806));
            knownMapFiles.Add(QCu.rDrO(186818), QCu.rDrO(184806));
            knownMapFiles.Add(QCu.rDrO(186918), QCu.rDrO(184806));
            knownMapFiles.Add(QCu.rDrO(187026), QCu.rDrO(184806));
            knownMapFiles.Add(QCu.rDrO(187162), QCu.rDrO(184806));
            knownMapFiles.Add(QCu.rDrO(187288), QCu.rDrO(184806));
            knownMapFiles.Add(QCu.rDrO(187390), QCu.rDrO(184806));
            knownMapFiles.Add(QCu.rDrO(187528), QCu.rDrO(184806));
            knownMapFiles.Add(QCu.rDrO(187642), QCu.rDrO(184806));
            knownMapFiles.Add(QCu.rDrO(187778), QCu.rDrO(184806));
            knownMapFiles.Add(QCu.rDrO(187916), QCu.rDrO(184806));
            knownMapFiles.Add(QCu.rDrO(188024), QCu.rDrO(184806));
            knownMapFiles.Add(QCu.rDrO(188124), QCu.rDrO(184806));
            knownMapFiles.Add(QCu.rDrO(188228), QCu.rDrO(184806));
            knownMapFiles.Add(QCu.rDrO(188334), QCu.rDrO(184806));
            knownMapFiles.Add(QCu.rDrO(188442), QCu.rDrO(184806));
            knownMapFiles.Add(QCu.rDrO(188568), QCu.rDrO(184806));
            knownMapFiles.Add(QCu.rDrO(188670), QCu.rDrO(184806));
            knownMapFiles.Add(QCu.rDrO(188776), QCu.rDrO(184806));
            // Values are comma-separated token lists. GetMapCountries splits and intersects them,
            // so a value shared by many files contributes the same tokens for each.
            knownMapFiles.Add(QCu.rDrO(188906), QCu.rDrO(189034));
            knownMapFiles.Add(QCu.rDrO(189064), QCu.rDrO(189202));
            knownMapFiles.Add(QCu.rDrO(189218), QCu.rDrO(189202));
            knownMapFiles.Add(QCu.rDrO(189356), QCu.rDrO(189466));
            knownMapFiles.Add(QCu.rDrO(189482), QCu.rDrO(189466));
            knownMapFiles.Add(QCu.rDrO(189582), QCu.rDrO(189466));
            knownMapFiles.Add(QCu.rDrO(189686), QCu.rDrO(189466));
            knownMapFiles.Add(QCu.rDrO(189786), QCu.rDrO(189466));
            knownMapFiles.Add(QCu.rDrO(189892), QCu.rDrO(189466));
            knownMapFiles.Add(QCu.rDrO(189996), QCu.rDrO(189466));
            knownMapFiles.Add(QCu.rDrO(190104), QCu.rDrO(189466));
            knownMapFiles.Add(QCu.rDrO(190210), QCu.rDrO(190322));
            knownMapFiles.Add(QCu.rDrO(190338), QCu.rDrO(190446));
            knownMapFiles.Add(QCu.rDrO(190462), QCu.rDrO(190446));
            knownMapFiles.Add(QCu.rDrO(190564), QCu.rDrO(190446));
            knownMapFiles.Add(QCu.rDrO(190694), QCu.rDrO(190796));
            knownMapFiles.Add(QCu.rDrO(190812), QCu.rDrO(190796));
            knownMapFiles.Add(QCu.rDrO(190912), QCu.rDrO(190796));
            knownMapFiles.Add(QCu.rDrO(191014), QCu.rDrO(190796));
            knownMapFiles.Add(QCu.rDrO(191114), QCu.rDrO(190796));
            knownMapFiles.Add(QCu.rDrO(191210), QCu.rDrO(190796));
            knownMapFiles.Add(QCu.rDrO(191322), QCu.rDrO(190796));
            knownMapFiles.Add(QCu.rDrO(191446), QCu.rDrO(191550));
            knownMapFiles.Add(QCu.rDrO(191566), QCu.rDrO(191550));
            knownMapFiles.Add(QCu.rDrO(191670), QCu.rDrO(191550));
            knownMapFiles.Add(QCu.rDrO(191782), QCu.rDrO(191880));
            knownMapFiles.Add(QCu.rDrO(192036), QCu.rDrO(192142));
            knownMapFiles.Add(QCu.rDrO(192158), QCu.rDrO(192142));
            knownMapFiles.Add(QCu.rDrO(192276), QCu.rDrO(192394));
            knownMapFiles.Add(QCu.rDrO(192410), QCu.rDrO(192394));
            knownMapFiles.Add(QCu.rDrO(192528), QCu.rDrO(192394));
            knownMapFiles.Add(QCu.rDrO(192644), QCu.rDrO(192394));
            knownMapFiles.Add(QCu.rDrO(192764), QCu.rDrO(192874));
            knownMapFiles.Add(QCu.rDrO(192904), QCu.rDrO(193020));
            knownMapFiles.Add(QCu.rDrO(193036), QCu.rDrO(193020));
            knownMapFiles.Add(QCu.rDrO(193142), QCu.rDrO(193020));
            knownMapFiles.Add(QCu.rDrO(193254), QCu.rDrO(193020));
            knownMapFiles.Add(QCu.rDrO(193366), QCu.rDrO(193020));
            knownMapFiles.Add(QCu.rDrO(193472), QCu.rDrO(193020));
            knownMapFiles.Add(QCu.rDrO(193586), QCu.rDrO(193020));
            knownMapFiles.Add(QCu.rDrO(193694), QCu.rDrO(193020));
            knownMapFiles.Add(QCu.rDrO(193802), QCu.rDrO(193020));
            knownMapFiles.Add(QCu.rDrO(193906), QCu.rDrO(194014));
            knownMapFiles.Add(QCu.rDrO(194030), QCu.rDrO(194014));
            knownMapFiles.Add(QCu.rDrO(194136), QCu.rDrO(194014));
            knownMapFiles.Add(QCu.rDrO(194244), QCu.rDrO(194014));
            knownMapFiles.Add(QCu.rDrO(194364), QCu.rDrO(194014));
            knownMapFiles.Add(QCu.rDrO(194468), QCu.rDrO(194014));
            knownMapFiles.Add(QCu.rDrO(194568), QCu.rDrO(194014));
            knownMapFiles.Add(QCu.rDrO(194670), QCu.rDrO(194014));
            knownMapFiles.Add(QCu.rDrO(194768), QCu.rDrO(194014));
            knownMapFiles.Add(QCu.rDrO(194886), QCu.rDrO(194014));
            knownMapFiles.Add(QCu.rDrO(195016), QCu.rDrO(195130));
            knownMapFiles.Add(QCu.rDrO(195146), QCu.rDrO(195130));
            knownMapFiles.Add(QCu.rDrO(195256), QCu.rDrO(195130));
            knownMapFiles.Add(QCu.rDrO(195370), QCu.rDrO(195474));
            knownMapFiles.Add(QCu.rDrO(195490), QCu.rDrO(195474));
            knownMapFiles.Add(QCu.rDrO(195596), QCu.rDrO(195474));
            knownMapFiles.Add(QCu.rDrO(195708), QCu.rDrO(195818));
            knownMapFiles.Add(QCu.rDrO(195876), QCu.rDrO(195818));
            knownMapFiles.Add(QCu.rDrO(195988), QCu.rDrO(195818));
            knownMapFiles.Add(QCu.rDrO(196108), QCu.rDrO(195818));
            knownMapFiles.Add(QCu.rDrO(196226), QCu.rDrO(196336));
            knownMapFiles.Add(QCu.rDrO(196366), QCu.rDrO(196336));
            knownMapFiles.Add(QCu.rDrO(196474), QCu.rDrO(196336));
            knownMapFiles.Add(QCu.rDrO(196610), QCu.rDrO(196336));
            knownMapFiles.Add(QCu.rDrO(196724), QCu.rDrO(196336));
            knownMapFiles.Add(QCu.rDrO(196834), QCu.rDrO(196336));
            knownMapFiles.Add(QCu.rDrO(196956), QCu.rDrO(196336));
            knownMapFiles.Add(QCu.rDrO(197064), QCu.rDrO(196336));
            knownMapFiles.Add(QCu.rDrO(197174), QCu.rDrO(196336));
            knownMapFiles.Add(QCu.rDrO(197282), QCu.rDrO(196336));
            knownMapFiles.Add(QCu.rDrO(197394), QCu.rDrO(196336));
            knownMapFiles.Add(QCu.rDrO(197506), QCu.rDrO(196336));
            knownMapFiles.Add(QCu.rDrO(197614), QCu.rDrO(196336));
            knownMapFiles.Add(QCu.rDrO(197728), QCu.rDrO(196336));
            knownMapFiles.Add(QCu.rDrO(197836), QCu.rDrO(196336));
            knownMapFiles.Add(QCu.rDrO(197946), QCu.rDrO(196336));
            knownMapFiles.Add(QCu.rDrO(198084), QCu.rDrO(196336));
            knownMapFiles.Add(QCu.rDrO(198214), QCu.rDrO(196336));
            knownMapFiles.Add(QCu.rDrO(198346), QCu.rDrO(196336));
            knownMapFiles.Add(QCu.rDrO(198454), QCu.rDrO(196336));
            knownMapFiles.Add(QCu.rDrO(198564), QCu.rDrO(196336));
            knownMapFiles.Add(QCu.rDrO(198676), QCu.rDrO(196336));
            knownMapFiles.Add(QCu.rDrO(198784), QCu.rDrO(196336));
            knownMapFiles.Add(QCu.rDrO(198896), QCu.rDrO(196336));
            knownMapFiles.Add(QCu.rDrO(199006), QCu.rDrO(196336));
            knownMapFiles.Add(QCu.rDrO(199114), QCu.rDrO(196336));
            knownMapFiles.Add(QCu.rDrO(199224), QCu.rDrO(196336));
            knownMapFiles.Add(QCu.rDrO(199334), QCu.rDrO(196336));
            knownMapFiles.Add(QCu.rDrO(199442), QCu.rDrO(196336));
            knownMapFiles.Add(QCu.rDrO(199552), QCu.rDrO(196336));
            knownMapFiles.Add(QCu.rDrO(199654), QCu.rDrO(196336));
            knownMapFiles.Add(QCu.rDrO(199760), QCu.rDrO(196336));
            knownMapFiles.Add(QCu.rDrO(199874), QCu.rDrO(196336));
            knownMapFiles.Add(QCu.rDrO(199992), QCu.rDrO(196336));
            knownMapFiles.Add(QCu.rDrO(200100), QCu.rDrO(196336));
            knownMapFiles.Add(QCu.rDrO(200212), QCu.rDrO(196336));
            knownMapFiles.Add(QCu.rDrO(200322), QCu.rDrO(196336));
            knownMapFiles.Add(QCu.rDrO(200428), QCu.rDrO(196336));
            knownMapFiles.Add(QCu.rDrO(200536), QCu.rDrO(196336));
            knownMapFiles.Add(QCu.rDrO(200638), QCu.rDrO(200736));
            knownMapFiles.Add(QCu.rDrO(200794), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(200932), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(201042), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(201150), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(201260), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(201394), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(201506), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(201616), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(201738), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(201848), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(201956), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(202066), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(202176), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(202288), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(202396), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(202506), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(202616), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(202722), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(202830), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(202948), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(203062), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(203178), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(203290), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(203398), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(203512), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(203630), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(203738), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(203846), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(203958), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(204068), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(204206), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(204336), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(204468), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(204580), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(204688), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(204798), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(204910), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(205016), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(205124), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(205242), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(205350), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(205462), QCu.rDrO(200902));
            knownMapFiles.Add(QCu.rDrO(205562), QCu.rDrO(205670));
            knownMapFiles.Add(QCu.rDrO(205700), QCu.rDrO(205670));
            knownMapFiles.Add(QCu.rDrO(205812), QCu.rDrO(205670));
            knownMapFiles.Add(QCu.rDrO(205922), QCu.rDrO(205670));
            knownMapFiles.Add(QCu.rDrO(206034), QCu.rDrO(205670));
            knownMapFiles.Add(QCu.rDrO(206170), QCu.rDrO(205670));
            knownMapFiles.Add(QCu.rDrO(206282), QCu.rDrO(205670));
            knownMapFiles.Add(QCu.rDrO(206392), QCu.rDrO(205670));
            knownMapFiles.Add(QCu.rDrO(206514), QCu.rDrO(205670));
            knownMapFiles.Add(QCu.rDrO(206626), QCu.rDrO(205670));
            knownMapFiles.Add(QCu.rDrO(206736), QCu.rDrO(205670));
            knownMapFiles.Add(QCu.rDrO(206848), QCu.rDrO(205670));
            knownMapFiles.Add(QCu.rDrO(206960), QCu.rDrO(205670));
            knownMapFiles.Add(QCu.rDrO(207074), QCu.rDrO(205670));
            knownMapFiles.Add(QCu.rDrO(207184), QCu.rDrO(205670));
            knownMapFiles.Add(QCu.rDrO(207294), QCu.rDrO(205670));
            knownMapFiles.Add(QCu.rDrO(207404), QCu.rDrO(205670));
            knownMapFiles.Add(QCu.rDrO(207512), QCu.rDrO(205670));
            knownMapFiles.Add(QCu.rDrO(207620), QCu.rDrO(205670));
            knownMapFiles.Add(QCu.rDrO(207740), QCu.rDrO(205670));
            knownMapFiles.Add(QCu.rDrO(207854), QCu.rDrO(205670));
            knownMapFiles.Add(QCu.rDrO(207974), QCu.rDrO(205670));
            knownMapFiles.Add(QCu.rDrO(208086), QCu.rDrO(205670));
            knownMapFiles.Add(QCu.rDrO(208194), QCu.rDrO(205670));
            knownMapFiles.Add(QCu.rDrO(208308), QCu.rDrO(205670));
            knownMapFiles.Add(QCu.rDrO(208430), QCu.rDrO(205670));
            knownMapFiles.Add(QCu.rDrO(208540), QCu.rDrO(205670));
            knownMapFiles.Add(QCu.rDrO(208648), QCu.rDrO(205670));
            knownMapFiles.Add(QCu.rDrO(208762), QCu.rDrO(205670));
            knownMapFiles.Add(QCu.rDrO(208872), QCu.rDrO(205670));
            knownMapFiles.Add(QCu.rDrO(209014), QCu.rDrO(205670));
            knownMapFiles.Add(QCu.rDrO(209148), QCu.rDrO(205670));
            knownMapFiles.Add(QCu.rDrO(209284), QCu.rDrO(205670));
            knownMapFiles.Add(QCu.rDrO(209396), QCu.rDrO(205670));
            knownMapFiles.Add(QCu.rDrO(209504), QCu.rDrO(205670));
            knownMapFiles.Add(QCu.rDrO(209614), QCu.rDrO(205670));
            knownMapFiles.Add(QCu.rDrO(209726), QCu.rDrO(205670));
            knownMapFiles.Add(QCu.rDrO(209834), QCu.rDrO(205670));
            knownMapFiles.Add(QCu.rDrO(209944), QCu.rDrO(205670));
            knownMapFiles.Add(QCu.rDrO(210066), QCu.rDrO(205670));
            knownMapFiles.Add(QCu.rDrO(210174), QCu.rDrO(205670));
            // After this final entry the table is complete. Later calls return at the null check
            // without rebuilding it, so changes here take effect only in a new process.
            knownMapFiles.Add(QCu.rDrO(210286), QCu.rDrO(205670));
        }
    }
}
