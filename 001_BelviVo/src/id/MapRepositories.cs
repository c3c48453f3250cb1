/*
 * Loads and caches map repositories described by plain-text list files, and reports which regions
 * a set of map files covers. A list file holds one map file path per line; GetRepository resolves
 * each path, wraps the files that match a suffix in SimpleRepository objects, and caches the
 * resulting MapRepository under the list path. TrySetCurrentRepository and CreateMapItem both go
 * through that cache: the first installs the repository for the calling thread, and the second
 * copies its bounds and metadata into a LanraVia.Db.MapItem. GetRegions works separately. It
 * fingerprints each listed file by size and lower-cased name, looks the fingerprint up in a table
 * that InitKnownMapFiles builds once, and returns only the regions shared by every file. All state
 * is static: the repository cache, the message bundle and the known-file table live for the life
 * of the process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Telogis.GeoBase.Internationalization;
using Telogis.GeoBase.Repositories;

namespace id
{
    /// <summary>
    /// Static helper for map lists. The instance constructor creates no state of its own, so every
    /// member is used through the type rather than through an instance.
    /// </summary>
    public class MapRepositories
    {
        /// <summary>
        /// Cache from list-file path to its aggregated repository, filled only by GetRepository.
        /// Entries are never removed, and keys are compared as exact, case-sensitive strings, so
        /// two spellings of the same path build two separate repositories.
        /// </summary>
        private static Dictionary<string, MapRepository> repositories;
        /// <summary>
        /// Cached localized message bundle. The Messages getter rebuilds it whenever the
        /// application language changes.
        /// </summary>
        private static MessagesBundle messagesBundle;
        /// <summary>
        /// Fingerprint table used by GetRegions. Each key is a file length, a separator string and
        /// a lower-cased file name, and each value is a comma-separated list of region names. It
        /// stays null until InitKnownMapFiles first runs.
        /// </summary>
        private static Dictionary<string, string> knownMapFiles;

        /// <summary>
        /// Calls Wcb.uYc92z before the repository cache is created, as the two instance
        /// constructors below also do, so the dictionary exists before any static method can reach
        /// GetRepository.
        /// </summary>
        static MapRepositories()
        {
            Wcb.uYc92z();
            repositories = new Dictionary<string, MapRepository>();
        }

        /// <summary>
        /// Holds no fields of its own; it only makes the same Wcb.uYc92z call as the other
        /// constructors.
        /// </summary>
        public MapRepositories()
        {
            Wcb.uYc92z();
        }

        /// <summary>
        /// Returns the bundle, creating it again when none exists yet or when its CultureID fails
        /// the ContainsCaseInvariant test against AppResources.ResourceLanguage. A language switch
        /// therefore takes effect on the next read, and later reads in the same language reuse the
        /// cached instance.
        /// </summary>
        public static MessagesBundle Messages
        {
            get
            {
                if (messagesBundle == null
                    || !LanraVia.Extensions.ContainsCaseInvariant((string)messagesBundle.CultureID, (string)LanraVia.Localization.AppResources.ResourceLanguage))
                {
                    messagesBundle = new DirectoryMessagesBundle(Kc9.XpSl(172990), Kc9.XpSl(173008), (string)LanraVia.Localization.AppResources.ResourceLanguage, false);
                }

                return messagesBundle;
            }
        }

        /// <summary>
        /// Resolves the list file at path and makes it GeoBase's
        /// Repository.CurrentThreadRepository. All failures become a false return with a message in
        /// error: an empty path, an unreadable list file, or a repository that cannot be built. On
        /// success error is left as the empty string.
        /// </summary>
        public static bool TrySetCurrentRepository(object path, out string error)
        {
            error = "";
            try
            {
                // A null or empty path is rejected here by throwing into the catch below. That way
                // it gets the same error formatting as failures from GetRepository, which would
                // otherwise fail on an empty path inside File.ReadAllLines.
                if (string.IsNullOrEmpty((string)path))
                {
                    throw new Exception(Kc9.XpSl(173028));
                }

                // Assigned only after GetRepository returns. If loading throws, the thread keeps
                // whatever repository it had before.
                Repository.CurrentThreadRepository = GetRepository(path);
                return true;
            }
            catch (Exception ex)
            {
                // The error text is built as a prefix, the path as given, a separator and the
                // caught exception's message. The caller can then tell which list file failed and
                // why.
                error = string.Concat(Kc9.XpSl(173086), (string)path, Kc9.XpSl(33944), ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Builds a catalogue entry for the list file at path. Unlike TrySetCurrentRepository, this
        /// method does not catch exceptions from GetRepository, so a missing or unreadable list
        /// file propagates to the caller.
        /// </summary>
        public static LanraVia.Db.MapItem CreateMapItem(object path)
        {
            MapRepository repository = GetRepository(path);
            // Area merges the bounding boxes of every contained repository each time it is read,
            // so it is read once here and reused for all four edges.
            LanraVia.Geo.LocationArea area = repository.Area;

            LanraVia.Db.MapItem item = new LanraVia.Db.MapItem();
            item.AreaNorth = area.North;
            item.AreaWest = area.West;
            item.AreaSouth = area.South;
            item.AreaEast = area.East;
            item.Name = repository.Name;
            // Url gets the list file path, not the path of any individual map file, so the item
            // points back at the list that GetRepository will load.
            item.Url = repository.FilePath;
            item.Info = repository.Info;
            // The zoom range is fixed at 1 to 18 for every item, whatever data the repository
            // contains.
            item.MinZoomLevel = 1;
            item.MaxZoomLevel = 18;

            // Each item gets its own VecmapSettings instance with only FontFactor changed to 1.1.
            // All other settings keep the defaults of the VecmapSettings constructor.
            LanraVia.Qmv.VecmapSettings settings = new LanraVia.Qmv.VecmapSettings();
            settings.FontFactor = 1.1f;
            item.Vecmapsettings = settings;
            return item;
        }

        /// <summary>
        /// Returns the cached repository for the list file, building it on first request. If
        /// File.ReadAllLines throws, nothing is cached, so a later call tries again. A list in
        /// which no line survives the checks below is still cached, as an empty repository, and is
        /// returned as such from then on.
        /// </summary>
        private static MapRepository GetRepository(object path)
        {
            string listFile = (string)path;
            if (!repositories.ContainsKey(listFile))
            {
                MapRepository repository = new MapRepository(listFile);
                // Relative lines are resolved against the folder of the list file, not only
                // against the process working directory.
                string directory = Path.GetDirectoryName(listFile);
                string[] lines = File.ReadAllLines(listFile);

                for (int i = 0; i < lines.Length; i++)
                {
                    string file = lines[i];
                    // Each line is first tried exactly as written, so absolute paths and paths
                    // that exist relative to the current directory win over the list-relative
                    // form.
                    if (!File.Exists(file))
                    {
                        // For an empty line, Path.Combine returns the directory itself.
                        // File.Exists is false for a directory, so blank lines are skipped here.
                        file = Path.Combine(directory, file);
                        if (!File.Exists(file))
                        {
                            // Lines whose file cannot be found either way are dropped without any
                            // error, so a list with missing maps still loads with the remaining
                            // files.
                            continue;
                        }
                    }

                    // Only existing files whose name ends with this suffix become child
                    // repositories. Other existing files named in the list are ignored.
                    if (LanraVia.Extensions.EndsWithCaseInvariant(file, Kc9.XpSl(173120)))
                    {
                        repository.AddRepository(new SimpleRepository(file));
                    }
                }

                // The cache entry is added only after every line has been processed, so a partly
                // read list is never cached.
                repositories.Add(listFile, repository);
            }

            return repositories[listFile];
        }

        /// <summary>
        /// Runs a tool found in a fixed subfolder of folder, with a subfolder of folder as its
        /// working directory, then removes the files matching the pattern from that working
        /// directory. The pattern string is both embedded in the tool arguments and used for the
        /// deletion, so the two always refer to the same set of files.
        /// </summary>
        public static void ProcessMapFolder(object folder)
        {
            string pattern = Kc9.XpSl(173134);
            string workingDirectory = Path.Combine((string)folder, Kc9.XpSl(173146));
            string tool = Path.Combine((string)folder, Kc9.XpSl(173162), Kc9.XpSl(173176), Kc9.XpSl(173190));
            string output;
            string errors;
            // The arguments are built as a fixed prefix, the pattern and a fixed suffix.
            string arguments = string.Concat(Kc9.XpSl(173206), pattern, Kc9.XpSl(173220));

            // The int returned by BelviVo.Helper.r9L is treated as an exit code. The output and
            // error strings it fills are not read afterwards.
            int exitCode = BelviVo.Helper.r9L(tool, out output, out errors, arguments, true, false, workingDirectory);
            if (exitCode != 0)
            {
                // A nonzero code throws before the deletion loop, so the matching files stay in
                // place when the tool fails.
                throw new Exception(string.Concat(Kc9.XpSl(173232), exitCode.ToString()));
            }

            // EnumerateFiles without a SearchOption looks only at the top level of the working
            // directory. Matching files in subfolders are not deleted.
            foreach (string file in Directory.EnumerateFiles(workingDirectory, pattern))
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Reports the regions covered by every map file in the list: each file contributes a set
        /// of regions, and the result is their intersection. A null, empty or non-existent list
        /// path returns an empty list. A list whose files are all missing, or whose region sets
        /// share nothing, returns the single fallback entry added at the end.
        /// </summary>
        public static List<string> GetRegions(object listFile)
        {
            // Ensures the fingerprint table exists before the early returns below, so even an
            // empty call builds it.
            InitKnownMapFiles();

            List<string> found = new List<string>();
            if (string.IsNullOrEmpty((string)listFile))
            {
                return found;
            }

            if (!File.Exists((string)listFile))
            {
                return found;
            }

            List<string> common;
            // Lines are checked exactly as written. The list-directory fallback that GetRepository
            // uses is not applied here, so relative lines only match files relative to the process
            // working directory.
            foreach (string file in File.ReadAllLines((string)listFile))
            {
                if (!File.Exists(file))
                {
                    continue;
                }

                FileInfo info = new FileInfo(file);
                // The fingerprint joins the byte length, a separator string and the lower-cased
                // name. For example, a 1048576-byte file named "Set1.Map" gives "1048576", then
                // the separator, then "set1.map". A renamed or resized copy of a known file
                // therefore does not match.
                string key = string.Concat(info.Length.ToString(), Kc9.XpSl(40258), info.Name.ToLower());

                if (knownMapFiles.ContainsKey(key))
                {
                    string regions = knownMapFiles[key];
                    // Identical region strings from several known files are kept once. The
                    // intersection below gives the same result either way, but this keeps the
                    // lists short.
                    if (!found.Contains(regions))
                    {
                        found.Add(regions);
                    }
                }
                else if (((string)listFile).Contains(Kc9.XpSl(173302)))
                {
                    found.Add(Kc9.XpSl(21854));
                }
                else if (((string)listFile).Contains(Kc9.XpSl(173322)))
                {
                    found.Add(Kc9.XpSl(173342));
                }
                else if (((string)listFile).Contains(Kc9.XpSl(173358)))
                {
                    found.Add(Kc9.XpSl(7030));
                }
                else
                {
                    // A file that is neither known nor covered by a path fallback discards
                    // everything gathered so far. The result is then a single entry made of a
                    // prefix and the list path, and the remaining lines are never read.
                    found.Clear();
                    found.Add(string.Concat(Kc9.XpSl(173378), (string)listFile));
                    return found;
                }
            }

            // First pass: the union of all region names across the entries, with each name kept
            // once. For entries "A,B,C" and "B,C", the union is A, B, C.
            common = new List<string>();
            foreach (string regions in found)
            {
                foreach (string region in regions.Split(new char[] { ',' }))
                {
                    if (!common.Contains(region))
                    {
                        common.Add(region);
                    }
                }
            }

            // Second pass: removes any name not found in every entry. With the example above,
            // "B,C" removes A, leaving B, C. The loop walks backwards so RemoveAt does not shift
            // entries that are still to be visited. The test is string.Contains against the whole
            // entry, not a comparison with its split tokens.
            foreach (string regions in found)
            {
                for (int i = common.Count - 1; i >= 0; i--)
                {
                    if (!regions.Contains(common[i]))
                    {
                        common.RemoveAt(i);
                    }
                }
            }

            // The fallback entry is added when nothing survives, which includes the case where
            // found stayed empty.
            if (common.Count == 0)
            {
                common.Add(Kc9.XpSl(173410));
            }

            return common;
        }

        /// <summary>
        /// Fills the fingerprint table once per process. Dictionary.Add throws on a repeated key,
        /// so every key passed to it must be distinct; many keys share the same region value. The
        /// null check at the top means a second call does nothing.
        /// </summary>
        private static void InitKnownMapFiles()
        {
            if (knownMapFiles != null)
            {
                return;
            }

            // The dictionary is assigned before it is filled. If one of the Add calls threw, the
            // field would stay non-null and partly filled, and later calls would return early
            // without completing it.
            knownMapFiles = new Dictionary<string, string>();
            knownMapFiles.Add(Kc9.XpSl(173438), Kc9.XpSl(173532));
            knownMapFiles.Add(Kc9.XpSl(173548), Kc9.XpSl(173532));
            knownMapFiles.Add(Kc9.XpSl(173654), Kc9.XpSl(173532));
            knownMapFiles.Add(Kc9.XpSl(173764), Kc9.XpSl(173532));
            knownMapFiles.Add(Kc9.XpSl(173894), Kc9.XpSl(173972));
            knownMapFiles.Add(Kc9.XpSl(174142), Kc9.XpSl(174240));
            knownMapFiles.Add(Kc9.XpSl(174270), Kc9.XpSl(174374));
            knownMapFiles.Add(Kc9.XpSl(174418), Kc9.XpSl(174240));
            knownMapFiles.Add(Kc9.XpSl(174516), Kc9.XpSl(174240));
            knownMapFiles.Add(Kc9.XpSl(174620), Kc9.XpSl(174240));
            knownMapFiles.Add(Kc9.XpSl(174744), Kc9.XpSl(174240));
            knownMapFiles.Add(Kc9.XpSl(174848), Kc9.XpSl(174240));
            knownMapFiles.Add(Kc9.XpSl(174948), Kc9.XpSl(174240));
            knownMapFiles.Add(Kc9.XpSl(175064), Kc9.XpSl(174240));
            knownMapFiles.Add(Kc9.XpSl(175164), Kc9.XpSl(174240));
            knownMapFiles.Add(Kc9.XpSl(175266), Kc9.XpSl(174240));
            knownMapFiles.Add(Kc9.XpSl(175368), Kc9.XpSl(174240));
            knownMapFiles.Add(Kc9.XpSl(175470), Kc9.XpSl(175574));
            knownMapFiles.Add(Kc9.XpSl(175632), Kc9.XpSl(174240));
            knownMapFiles.Add(Kc9.XpSl(175734), Kc9.XpSl(174240));
            knownMapFiles.Add(Kc9.XpSl(175836), Kc9.XpSl(174240));
            knownMapFiles.Add(Kc9.XpSl(175938), Kc9.XpSl(174240));
            knownMapFiles.Add(Kc9.XpSl(176038), Kc9.XpSl(174240));
            knownMapFiles.Add(Kc9.XpSl(176136), Kc9.XpSl(174240));
            knownMapFiles.Add(Kc9.XpSl(176234), Kc9.XpSl(174240));
            knownMapFiles.Add(Kc9.XpSl(176338), Kc9.XpSl(174240));
            knownMapFiles.Add(Kc9.XpSl(176444), Kc9.XpSl(174240));
            knownMapFiles.Add(Kc9.XpSl(176546), Kc9.XpSl(174240));
            knownMapFiles.Add(Kc9.XpSl(176644), Kc9.XpSl(174240));
            knownMapFiles.Add(Kc9.XpSl(176748), Kc9.XpSl(174240));
            knownMapFiles.Add(Kc9.XpSl(176860), Kc9.XpSl(174240));
            knownMapFiles.Add(Kc9.XpSl(176960), Kc9.XpSl(174240));
            knownMapFiles.Add(Kc9.XpSl(177060), Kc9.XpSl(174240));
            knownMapFiles.Add(Kc9.XpSl(177164), Kc9.XpSl(174240));
            knownMapFiles.Add(Kc9.XpSl(177264), Kc9.XpSl(174240));
            knownMapFiles.Add(Kc9.XpSl(177368), Kc9.XpSl(174240));
            knownMapFiles.Add(Kc9.XpSl(177466), Kc9.XpSl(174240));
            knownMapFiles.Add(Kc9.XpSl(177568), Kc9.XpSl(174240));
            knownMapFiles.Add(Kc9.XpSl(177674), Kc9.XpSl(174240));
            knownMapFiles.Add(Kc9.XpSl(177774), Kc9.XpSl(174240));
            knownMapFiles.Add(Kc9.XpSl(177876), Kc9.XpSl(174374));
            knownMapFiles.Add(Kc9.XpSl(177986), Kc9.XpSl(174374));
            knownMapFiles.Add(Kc9.XpSl(178096), Kc9.XpSl(174240));
            knownMapFiles.Add(Kc9.XpSl(178196), Kc9.XpSl(174240));
            knownMapFiles.Add(Kc9.XpSl(178300), Kc9.XpSl(174240));
            knownMapFiles.Add(Kc9.XpSl(178394), Kc9.XpSl(174240));
            knownMapFiles.Add(Kc9.XpSl(178494), Kc9.XpSl(174240));
            knownMapFiles.Add(Kc9.XpSl(178596), Kc9.XpSl(178696));
            knownMapFiles.Add(Kc9.XpSl(178726), Kc9.XpSl(5326));
            knownMapFiles.Add(Kc9.XpSl(178824), Kc9.XpSl(5798));
            knownMapFiles.Add(Kc9.XpSl(178932), Kc9.XpSl(5798));
            knownMapFiles.Add(Kc9.XpSl(179030), Kc9.XpSl(5798));
            knownMapFiles.Add(Kc9.XpSl(179136), Kc9.XpSl(5798));
            knownMapFiles.Add(Kc9.XpSl(179232), Kc9.XpSl(5798));
            knownMapFiles.Add(Kc9.XpSl(179336), Kc9.XpSl(5798));
            knownMapFiles.Add(Kc9.XpSl(179438), Kc9.XpSl(5798));
            knownMapFiles.Add(Kc9.XpSl(179544), Kc9.XpSl(6070));
            knownMapFiles.Add(Kc9.XpSl(179644), Kc9.XpSl(6070));
            knownMapFiles.Add(Kc9.XpSl(179742), Kc9.XpSl(6070));
            knownMapFiles.Add(Kc9.XpSl(179848), Kc9.XpSl(6070));
            knownMapFiles.Add(Kc9.XpSl(179946), Kc9.XpSl(6070));
            knownMapFiles.Add(Kc9.XpSl(180056), Kc9.XpSl(6070));
            knownMapFiles.Add(Kc9.XpSl(180158), Kc9.XpSl(6406));
            knownMapFiles.Add(Kc9.XpSl(180266), Kc9.XpSl(6406));
            knownMapFiles.Add(Kc9.XpSl(180374), Kc9.XpSl(6406));
            knownMapFiles.Add(Kc9.XpSl(180474), Kc9.XpSl(6742));
            knownMapFiles.Add(Kc9.XpSl(180574), Kc9.XpSl(6742));
            knownMapFiles.Add(Kc9.XpSl(180674), Kc9.XpSl(6742));
            knownMapFiles.Add(Kc9.XpSl(180772), Kc9.XpSl(6742));
            knownMapFiles.Add(Kc9.XpSl(180866), Kc9.XpSl(6742));
            knownMapFiles.Add(Kc9.XpSl(180978), Kc9.XpSl(6742));
            knownMapFiles.Add(Kc9.XpSl(181102), Kc9.XpSl(181204));
            knownMapFiles.Add(Kc9.XpSl(181500), Kc9.XpSl(181606));
            knownMapFiles.Add(Kc9.XpSl(181650), Kc9.XpSl(181606));
            knownMapFiles.Add(Kc9.XpSl(181754), Kc9.XpSl(181862));
            knownMapFiles.Add(Kc9.XpSl(181892), Kc9.XpSl(181606));
            knownMapFiles.Add(Kc9.XpSl(182004), Kc9.XpSl(181606));
            knownMapFiles.Add(Kc9.XpSl(182108), Kc9.XpSl(6156));
            knownMapFiles.Add(Kc9.XpSl(182224), Kc9.XpSl(181606));
            knownMapFiles.Add(Kc9.XpSl(182332), Kc9.XpSl(181606));
            knownMapFiles.Add(Kc9.XpSl(182436), Kc9.XpSl(5392));
            knownMapFiles.Add(Kc9.XpSl(182556), Kc9.XpSl(182662));
            knownMapFiles.Add(Kc9.XpSl(182692), Kc9.XpSl(5392));
            knownMapFiles.Add(Kc9.XpSl(182788), Kc9.XpSl(5868));
            knownMapFiles.Add(Kc9.XpSl(182908), Kc9.XpSl(5868));
            knownMapFiles.Add(Kc9.XpSl(183012), Kc9.XpSl(183118));
            knownMapFiles.Add(Kc9.XpSl(183162), Kc9.XpSl(5868));
            knownMapFiles.Add(Kc9.XpSl(183302), Kc9.XpSl(5868));
            knownMapFiles.Add(Kc9.XpSl(183406), Kc9.XpSl(5868));
            knownMapFiles.Add(Kc9.XpSl(183516), Kc9.XpSl(5868));
            knownMapFiles.Add(Kc9.XpSl(183626), Kc9.XpSl(183730));
            knownMapFiles.Add(Kc9.XpSl(183760), Kc9.XpSl(5868));
            knownMapFiles.Add(Kc9.XpSl(183854), Kc9.XpSl(5868));
            knownMapFiles.Add(Kc9.XpSl(183964), Kc9.XpSl(6816));
            knownMapFiles.Add(Kc9.XpSl(184070), Kc9.XpSl(6816));
            knownMapFiles.Add(Kc9.XpSl(184174), Kc9.XpSl(6816));
            knownMapFiles.Add(Kc9.XpSl(184274), Kc9.XpSl(6816));
            knownMapFiles.Add(Kc9.XpSl(184378), Kc9.XpSl(184482));
            knownMapFiles.Add(Kc9.XpSl(184512), Kc9.XpSl(6816));
            knownMapFiles.Add(Kc9.XpSl(184612), Kc9.XpSl(184482));
            knownMapFiles.Add(Kc9.XpSl(184714), Kc9.XpSl(6816));
            knownMapFiles.Add(Kc9.XpSl(184832), Kc9.XpSl(6816));
            knownMapFiles.Add(Kc9.XpSl(184960), Kc9.XpSl(6492));
            knownMapFiles.Add(Kc9.XpSl(185072), Kc9.XpSl(6492));
            knownMapFiles.Add(Kc9.XpSl(185172), Kc9.XpSl(6492));
            knownMapFiles.Add(Kc9.XpSl(185284), Kc9.XpSl(3982));
            knownMapFiles.Add(Kc9.XpSl(185392), Kc9.XpSl(3982));
            knownMapFiles.Add(Kc9.XpSl(185500), Kc9.XpSl(3982));
            knownMapFiles.Add(Kc9.XpSl(185616), Kc9.XpSl(185724));
            knownMapFiles.Add(Kc9.XpSl(185782), Kc9.XpSl(185724));
            knownMapFiles.Add(Kc9.XpSl(185894), Kc9.XpSl(185724));
            knownMapFiles.Add(Kc9.XpSl(186010), Kc9.XpSl(185724));
            knownMapFiles.Add(Kc9.XpSl(186126), Kc9.XpSl(186232));
            knownMapFiles.Add(Kc9.XpSl(186262), Kc9.XpSl(186232));
            knownMapFiles.Add(Kc9.XpSl(186366), Kc9.XpSl(186232));
            knownMapFiles.Add(Kc9.XpSl(186498), Kc9.XpSl(186232));
            knownMapFiles.Add(Kc9.XpSl(186608), Kc9.XpSl(186232));
            knownMapFiles.Add(Kc9.XpSl(186716), Kc9.XpSl(186232));
            knownMapFiles.Add(Kc9.XpSl(186836), Kc9.XpSl(186232));
            knownMapFiles.Add(Kc9.XpSl(186944), Kc9.XpSl(186232));
            knownMapFiles.Add(Kc9.XpSl(187052), Kc9.XpSl(186232));
            knownMapFiles.Add(Kc9.XpSl(187156), Kc9.XpSl(186232));
            knownMapFiles.Add(Kc9.XpSl(187266), Kc9.XpSl(186232));
            knownMapFiles.Add(Kc9.XpSl(187376), Kc9.XpSl(186232));
            knownMapFiles.Add(Kc9.XpSl(187480), Kc9.XpSl(186232));
            knownMapFiles.Add(Kc9.XpSl(187590), Kc9.XpSl(186232));
            knownMapFiles.Add(Kc9.XpSl(187696), Kc9.XpSl(186232));
            knownMapFiles.Add(Kc9.XpSl(187804), Kc9.XpSl(186232));
            knownMapFiles.Add(Kc9.XpSl(187912), Kc9.XpSl(186232));
            knownMapFiles.Add(Kc9.XpSl(188016), Kc9.XpSl(186232));
            knownMapFiles.Add(Kc9.XpSl(188126), Kc9.XpSl(186232));
            knownMapFiles.Add(Kc9.XpSl(188236), Kc9.XpSl(186232));
            knownMapFiles.Add(Kc9.XpSl(188342), Kc9.XpSl(186232));
            knownMapFiles.Add(Kc9.XpSl(188454), Kc9.XpSl(186232));
            knownMapFiles.Add(Kc9.XpSl(188562), Kc9.XpSl(186232));
            knownMapFiles.Add(Kc9.XpSl(188670), Kc9.XpSl(186232));
            knownMapFiles.Add(Kc9.XpSl(188778), Kc9.XpSl(186232));
            knownMapFiles.Add(Kc9.XpSl(188886), Kc9.XpSl(186232));
            knownMapFiles.Add(Kc9.XpSl(188992), Kc9.XpSl(189094));
            knownMapFiles.Add(Kc9.XpSl(189236), Kc9.XpSl(186232));
            knownMapFiles.Add(Kc9.XpSl(189344), Kc9.XpSl(186232));
            knownMapFiles.Add(Kc9.XpSl(189448), Kc9.XpSl(186232));
            knownMapFiles.Add(Kc9.XpSl(189560), Kc9.XpSl(186232));
            knownMapFiles.Add(Kc9.XpSl(189676), Kc9.XpSl(186232));
            knownMapFiles.Add(Kc9.XpSl(189782), Kc9.XpSl(186232));
            knownMapFiles.Add(Kc9.XpSl(189892), Kc9.XpSl(186232));
            knownMapFiles.Add(Kc9.XpSl(190002), Kc9.XpSl(186232));
            knownMapFiles.Add(Kc9.XpSl(190106), Kc9.XpSl(186232));
            knownMapFiles.Add(Kc9.XpSl(190212), Kc9.XpSl(186232));
            knownMapFiles.Add(Kc9.XpSl(190320), Kc9.XpSl(190434));
            knownMapFiles.Add(Kc9.XpSl(190492), Kc9.XpSl(190434));
            knownMapFiles.Add(Kc9.XpSl(190630), Kc9.XpSl(190434));
            knownMapFiles.Add(Kc9.XpSl(190742), Kc9.XpSl(190434));
            knownMapFiles.Add(Kc9.XpSl(190878), Kc9.XpSl(190980));
            knownMapFiles.Add(Kc9.XpSl(191010), Kc9.XpSl(190980));
            knownMapFiles.Add(Kc9.XpSl(191110), Kc9.XpSl(190980));
            knownMapFiles.Add(Kc9.XpSl(191216), Kc9.XpSl(190980));
            knownMapFiles.Add(Kc9.XpSl(191344), Kc9.XpSl(190980));
            knownMapFiles.Add(Kc9.XpSl(191450), Kc9.XpSl(190980));
            knownMapFiles.Add(Kc9.XpSl(191554), Kc9.XpSl(190980));
            knownMapFiles.Add(Kc9.XpSl(191670), Kc9.XpSl(190980));
            knownMapFiles.Add(Kc9.XpSl(191808), Kc9.XpSl(190980));
            knownMapFiles.Add(Kc9.XpSl(191912), Kc9.XpSl(190980));
            knownMapFiles.Add(Kc9.XpSl(192026), Kc9.XpSl(190980));
            knownMapFiles.Add(Kc9.XpSl(192132), Kc9.XpSl(190980));
            knownMapFiles.Add(Kc9.XpSl(192234), Kc9.XpSl(190980));
            knownMapFiles.Add(Kc9.XpSl(192338), Kc9.XpSl(190980));
            knownMapFiles.Add(Kc9.XpSl(192466), Kc9.XpSl(190980));
            knownMapFiles.Add(Kc9.XpSl(192568), Kc9.XpSl(190980));
            knownMapFiles.Add(Kc9.XpSl(192670), Kc9.XpSl(190980));
            knownMapFiles.Add(Kc9.XpSl(192776), Kc9.XpSl(190980));
            knownMapFiles.Add(Kc9.XpSl(192886), Kc9.XpSl(190980));
            knownMapFiles.Add(Kc9.XpSl(192992), Kc9.XpSl(190980));
            knownMapFiles.Add(Kc9.XpSl(193092), Kc9.XpSl(190980));
            knownMapFiles.Add(Kc9.XpSl(193200), Kc9.XpSl(190980));
            knownMapFiles.Add(Kc9.XpSl(193336), Kc9.XpSl(190980));
            knownMapFiles.Add(Kc9.XpSl(193462), Kc9.XpSl(190980));
            knownMapFiles.Add(Kc9.XpSl(193564), Kc9.XpSl(190980));
            knownMapFiles.Add(Kc9.XpSl(193702), Kc9.XpSl(190980));
            knownMapFiles.Add(Kc9.XpSl(193816), Kc9.XpSl(190980));
            knownMapFiles.Add(Kc9.XpSl(193952), Kc9.XpSl(190980));
            knownMapFiles.Add(Kc9.XpSl(194090), Kc9.XpSl(190980));
            knownMapFiles.Add(Kc9.XpSl(194198), Kc9.XpSl(190980));
            knownMapFiles.Add(Kc9.XpSl(194298), Kc9.XpSl(190980));
            knownMapFiles.Add(Kc9.XpSl(194402), Kc9.XpSl(190980));
            knownMapFiles.Add(Kc9.XpSl(194508), Kc9.XpSl(190980));
            knownMapFiles.Add(Kc9.XpSl(194616), Kc9.XpSl(190980));
            knownMapFiles.Add(Kc9.XpSl(194742), Kc9.XpSl(190980));
            knownMapFiles.Add(Kc9.XpSl(194844), Kc9.XpSl(190980));
            knownMapFiles.Add(Kc9.XpSl(194950), Kc9.XpSl(190980));
            knownMapFiles.Add(Kc9.XpSl(195080), Kc9.XpSl(195208));
            knownMapFiles.Add(Kc9.XpSl(195238), Kc9.XpSl(5458));
            knownMapFiles.Add(Kc9.XpSl(195376), Kc9.XpSl(5458));
            knownMapFiles.Add(Kc9.XpSl(195514), Kc9.XpSl(5938));
            knownMapFiles.Add(Kc9.XpSl(195624), Kc9.XpSl(5938));
            knownMapFiles.Add(Kc9.XpSl(195724), Kc9.XpSl(5938));
            knownMapFiles.Add(Kc9.XpSl(195828), Kc9.XpSl(5938));
            knownMapFiles.Add(Kc9.XpSl(195928), Kc9.XpSl(5938));
            knownMapFiles.Add(Kc9.XpSl(196034), Kc9.XpSl(5938));
            knownMapFiles.Add(Kc9.XpSl(196138), Kc9.XpSl(5938));
            knownMapFiles.Add(Kc9.XpSl(196246), Kc9.XpSl(5938));
            knownMapFiles.Add(Kc9.XpSl(196352), Kc9.XpSl(6242));
            knownMapFiles.Add(Kc9.XpSl(196464), Kc9.XpSl(6578));
            knownMapFiles.Add(Kc9.XpSl(196572), Kc9.XpSl(6578));
            knownMapFiles.Add(Kc9.XpSl(196674), Kc9.XpSl(6578));
            knownMapFiles.Add(Kc9.XpSl(196804), Kc9.XpSl(6890));
            knownMapFiles.Add(Kc9.XpSl(196906), Kc9.XpSl(6890));
            knownMapFiles.Add(Kc9.XpSl(197006), Kc9.XpSl(6890));
            knownMapFiles.Add(Kc9.XpSl(197108), Kc9.XpSl(6890));
            knownMapFiles.Add(Kc9.XpSl(197208), Kc9.XpSl(6890));
            knownMapFiles.Add(Kc9.XpSl(197304), Kc9.XpSl(6890));
            knownMapFiles.Add(Kc9.XpSl(197416), Kc9.XpSl(6890));
            knownMapFiles.Add(Kc9.XpSl(197540), Kc9.XpSl(4046));
            knownMapFiles.Add(Kc9.XpSl(197644), Kc9.XpSl(4046));
            knownMapFiles.Add(Kc9.XpSl(197748), Kc9.XpSl(4046));
            knownMapFiles.Add(Kc9.XpSl(197860), Kc9.XpSl(197958));
            knownMapFiles.Add(Kc9.XpSl(198114), Kc9.XpSl(6324));
            knownMapFiles.Add(Kc9.XpSl(198220), Kc9.XpSl(6324));
            knownMapFiles.Add(Kc9.XpSl(198338), Kc9.XpSl(5520));
            knownMapFiles.Add(Kc9.XpSl(198456), Kc9.XpSl(5520));
            knownMapFiles.Add(Kc9.XpSl(198574), Kc9.XpSl(5520));
            knownMapFiles.Add(Kc9.XpSl(198690), Kc9.XpSl(5520));
            knownMapFiles.Add(Kc9.XpSl(198810), Kc9.XpSl(198920));
            knownMapFiles.Add(Kc9.XpSl(198950), Kc9.XpSl(6004));
            knownMapFiles.Add(Kc9.XpSl(199066), Kc9.XpSl(6004));
            knownMapFiles.Add(Kc9.XpSl(199172), Kc9.XpSl(6004));
            knownMapFiles.Add(Kc9.XpSl(199284), Kc9.XpSl(6004));
            knownMapFiles.Add(Kc9.XpSl(199396), Kc9.XpSl(6004));
            knownMapFiles.Add(Kc9.XpSl(199502), Kc9.XpSl(6004));
            knownMapFiles.Add(Kc9.XpSl(199616), Kc9.XpSl(6004));
            knownMapFiles.Add(Kc9.XpSl(199724), Kc9.XpSl(6004));
            knownMapFiles.Add(Kc9.XpSl(199832), Kc9.XpSl(6004));
            knownMapFiles.Add(Kc9.XpSl(199936), Kc9.XpSl(6960));
            knownMapFiles.Add(Kc9.XpSl(200044), Kc9.XpSl(6960));
            knownMapFiles.Add(Kc9.XpSl(200150), Kc9.XpSl(6960));
            knownMapFiles.Add(Kc9.XpSl(200258), Kc9.XpSl(6960));
            knownMapFiles.Add(Kc9.XpSl(200378), Kc9.XpSl(6960));
            knownMapFiles.Add(Kc9.XpSl(200482), Kc9.XpSl(6960));
            knownMapFiles.Add(Kc9.XpSl(200582), Kc9.XpSl(6960));
            knownMapFiles.Add(Kc9.XpSl(200684), Kc9.XpSl(6960));
            knownMapFiles.Add(Kc9.XpSl(200782), Kc9.XpSl(6960));
            knownMapFiles.Add(Kc9.XpSl(200900), Kc9.XpSl(6960));
            knownMapFiles.Add(Kc9.XpSl(201030), Kc9.XpSl(6660));
            knownMapFiles.Add(Kc9.XpSl(201144), Kc9.XpSl(6660));
            knownMapFiles.Add(Kc9.XpSl(201254), Kc9.XpSl(6660));
            knownMapFiles.Add(Kc9.XpSl(201368), Kc9.XpSl(4106));
            knownMapFiles.Add(Kc9.XpSl(201472), Kc9.XpSl(4106));
            knownMapFiles.Add(Kc9.XpSl(201578), Kc9.XpSl(4106));
            knownMapFiles.Add(Kc9.XpSl(201690), Kc9.XpSl(201800));
            knownMapFiles.Add(Kc9.XpSl(201858), Kc9.XpSl(201800));
            knownMapFiles.Add(Kc9.XpSl(201970), Kc9.XpSl(201800));
            knownMapFiles.Add(Kc9.XpSl(202090), Kc9.XpSl(201800));
            knownMapFiles.Add(Kc9.XpSl(202208), Kc9.XpSl(202318));
            knownMapFiles.Add(Kc9.XpSl(202348), Kc9.XpSl(202318));
            knownMapFiles.Add(Kc9.XpSl(202456), Kc9.XpSl(202318));
            knownMapFiles.Add(Kc9.XpSl(202592), Kc9.XpSl(202318));
            knownMapFiles.Add(Kc9.XpSl(202706), Kc9.XpSl(202318));
            knownMapFiles.Add(Kc9.XpSl(202816), Kc9.XpSl(202318));
            knownMapFiles.Add(Kc9.XpSl(202938), Kc9.XpSl(202318));
            knownMapFiles.Add(Kc9.XpSl(203046), Kc9.XpSl(202318));
            knownMapFiles.Add(Kc9.XpSl(203156), Kc9.XpSl(202318));
            knownMapFiles.Add(Kc9.XpSl(203264), Kc9.XpSl(202318));
            knownMapFiles.Add(Kc9.XpSl(203376), Kc9.XpSl(202318));
            knownMapFiles.Add(Kc9.XpSl(203488), Kc9.XpSl(202318));
            knownMapFiles.Add(Kc9.XpSl(203596), Kc9.XpSl(202318));
            knownMapFiles.Add(Kc9.XpSl(203710), Kc9.XpSl(202318));
            knownMapFiles.Add(Kc9.XpSl(203818), Kc9.XpSl(202318));
            knownMapFiles.Add(Kc9.XpSl(203928), Kc9.XpSl(202318));
            knownMapFiles.Add(Kc9.XpSl(204066), Kc9.XpSl(202318));
            knownMapFiles.Add(Kc9.XpSl(204196), Kc9.XpSl(202318));
            knownMapFiles.Add(Kc9.XpSl(204328), Kc9.XpSl(202318));
            knownMapFiles.Add(Kc9.XpSl(204436), Kc9.XpSl(202318));
            knownMapFiles.Add(Kc9.XpSl(204546), Kc9.XpSl(202318));
            knownMapFiles.Add(Kc9.XpSl(204658), Kc9.XpSl(202318));
            knownMapFiles.Add(Kc9.XpSl(204766), Kc9.XpSl(202318));
            knownMapFiles.Add(Kc9.XpSl(204878), Kc9.XpSl(202318));
            knownMapFiles.Add(Kc9.XpSl(204988), Kc9.XpSl(202318));
            knownMapFiles.Add(Kc9.XpSl(205096), Kc9.XpSl(202318));
            knownMapFiles.Add(Kc9.XpSl(205206), Kc9.XpSl(202318));
            knownMapFiles.Add(Kc9.XpSl(205316), Kc9.XpSl(202318));
            knownMapFiles.Add(Kc9.XpSl(205424), Kc9.XpSl(202318));
            knownMapFiles.Add(Kc9.XpSl(205534), Kc9.XpSl(202318));
            knownMapFiles.Add(Kc9.XpSl(205636), Kc9.XpSl(202318));
            knownMapFiles.Add(Kc9.XpSl(205742), Kc9.XpSl(202318));
            knownMapFiles.Add(Kc9.XpSl(205856), Kc9.XpSl(202318));
            knownMapFiles.Add(Kc9.XpSl(205974), Kc9.XpSl(202318));
            knownMapFiles.Add(Kc9.XpSl(206082), Kc9.XpSl(202318));
            knownMapFiles.Add(Kc9.XpSl(206194), Kc9.XpSl(202318));
            knownMapFiles.Add(Kc9.XpSl(206304), Kc9.XpSl(202318));
            knownMapFiles.Add(Kc9.XpSl(206410), Kc9.XpSl(202318));
            knownMapFiles.Add(Kc9.XpSl(206518), Kc9.XpSl(202318));
            knownMapFiles.Add(Kc9.XpSl(206620), Kc9.XpSl(206718));
            knownMapFiles.Add(Kc9.XpSl(206776), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(206914), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(207024), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(207132), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(207242), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(207376), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(207488), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(207598), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(207720), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(207830), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(207938), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(208048), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(208158), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(208270), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(208378), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(208488), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(208598), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(208704), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(208812), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(208930), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(209044), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(209160), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(209272), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(209380), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(209494), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(209612), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(209720), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(209828), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(209940), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(210050), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(210188), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(210318), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(210450), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(210562), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(210670), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(210780), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(210892), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(210998), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(211106), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(211224), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(211332), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(211444), Kc9.XpSl(206884));
            knownMapFiles.Add(Kc9.XpSl(211544), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(211682), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(211794), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(211904), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(212016), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(212152), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(212264), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(212374), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(212496), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(212608), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(212718), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(212830), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(212942), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(213056), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(213166), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(213276), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(213386), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(213494), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(213602), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(213722), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(213836), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(213956), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(214068), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(214176), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(214290), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(214412), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(214522), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(214630), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(214744), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(214854), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(214996), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(215130), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(215266), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(215378), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(215486), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(215596), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(215708), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(215816), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(215926), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(216048), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(216156), Kc9.XpSl(211652));
            knownMapFiles.Add(Kc9.XpSl(216268), Kc9.XpSl(211652));
        }

        /// <summary>
        /// Aggregate repository for one list file. Children are added by GetRepository, and this
        /// class adds a display name, editable title, description and tags, combined bounds, a
        /// country summary, and flags computed from its children.
        /// </summary>
        public class MapRepository : MultiRepository
        {
            private string title;
            private string description;
            private readonly string filePath;
            private readonly string name;
            /// <summary>
            /// Created on first call to GetTags, so it stays null until tags are asked for.
            /// </summary>
            private List<string> tags;
            private bool hasVendorCopyright;
            private bool hasVendorVersion;
            private bool hasFileSuffix;
            private bool hasFirstNameMarker;
            private bool hasSecondNameMarker;
            private bool hasThirdNameMarker;
            /// <summary>
            /// Set once Analyze has run. After that the six flags above are reused and never
            /// recomputed.
            /// </summary>
            private bool analyzed;

            /// <summary>
            /// Runs the same Wcb.uYc92z call as the outer class, then keeps the list path and
            /// derives the name from it. For example, "maps/set1.lst" gives the name "set1". Title
            /// and description start as empty strings, not null.
            /// </summary>
            public MapRepository(string path)
            {
                Wcb.uYc92z();
                title = "";
                description = "";
                filePath = path;
                name = Path.GetFileNameWithoutExtension(path);
            }

            public string Title
            {
                get { return title; }
                set { title = value; }
            }

            public string Description
            {
                get { return description; }
                set { description = value; }
            }

            public string FilePath
            {
                get { return filePath; }
            }

            public string Name
            {
                get { return name; }
            }

            /// <summary>
            /// Returns the same mutable list on every call. Callers add and remove tags on it
            /// directly, and those changes persist on the repository.
            /// </summary>
            public List<string> GetTags()
            {
                if (tags == null)
                {
                    tags = new List<string>();
                }

                return tags;
            }

            /// <summary>
            /// Joins the Countries collection inherited from MultiRepository using a separator
            /// string. Each country appears as its ToString text, and the value is rebuilt on every
            /// read.
            /// </summary>
            public string Info
            {
                get
                {
                    return string.Join<Telogis.GeoBase.Country>(Kc9.XpSl(33944), (IEnumerable<Telogis.GeoBase.Country>)Countries);
                }
            }

            /// <summary>
            /// Computes the combined bounds of the child repositories. Boxes at least 360 degrees
            /// wide are skipped. If no box remains, including when there are no children, GeoBase's
            /// BoundingBox.WorldBounds is used. The result is built each time the property is read.
            /// </summary>
            public LanraVia.Geo.LocationArea Area
            {
                get
                {
                    Telogis.GeoBase.BoundingBox area = null;

                    foreach (Telogis.GeoBase.BoundingBox box in (Telogis.GeoBase.BoundingBox[])BoundingBoxes)
                    {
                        // The negated comparison also rejects a NaN width, because any comparison
                        // with NaN is false.
                        if (!(box.Width < 360d))
                        {
                            continue;
                        }

                        if (area == null)
                        {
                            // The first usable box becomes the accumulator, and every later box is
                            // merged into it by BoundingBox.Add.
                            area = box;
                        }
                        else
                        {
                            area.Add(box);
                        }
                    }

                    if (area == null)
                    {
                        area = Telogis.GeoBase.BoundingBox.WorldBounds;
                    }

                    // The LocationArea constructor receives P2.Lat, P1.Lon, P1.Lat and P2.Lon in
                    // that order. CreateMapItem then reads the result back through North, West,
                    // South and East.
                    return new LanraVia.Geo.LocationArea(area.P2.Lat, area.P1.Lon, area.P1.Lat, area.P2.Lon);
                }
            }

            private void Analyze()
            {
                if (analyzed)
                {
                    return;
                }

                hasVendorCopyright = false;
                hasVendorVersion = false;
                hasFileSuffix = false;
                hasFirstNameMarker = false;
                hasSecondNameMarker = false;
                hasThirdNameMarker = false;

                foreach (SimpleRepository repository in this)
                {
                    string copyright = repository.CopyrightString;
                    // The non-short-circuit | evaluates both tests every time. The outcome is the
                    // same as with ||.
                    if (LanraVia.Extensions.ContainsCaseInvariant(copyright, Kc9.XpSl(233972)) | LanraVia.Extensions.ContainsCaseInvariant(copyright, Kc9.XpSl(233988)))
                    {
                        hasVendorCopyright = true;

                        string version = repository.VendorVersion;
                        if (version.Contains(Kc9.XpSl(234000)) | version.Contains(Kc9.XpSl(234012)))
                        {
                            hasVendorVersion = true;
                        }
                    }

                    // The file name is lower-cased before the suffix test, so the check ignores
                    // case, provided the suffix string is itself lower case.
                    if (repository.FileName.ToLower().EndsWith(Kc9.XpSl(234024)))
                    {
                        hasFileSuffix = true;
                    }

                    // The name is lower-cased once and reused for all three marker tests. Each
                    // marker is set if any child's name contains it.
                    string lowerName = repository.Name.ToLower();
                    if (lowerName.Contains(Kc9.XpSl(234044)))
                    {
                        hasFirstNameMarker = true;
                    }

                    if (lowerName.Contains(Kc9.XpSl(234060)))
                    {
                        hasSecondNameMarker = true;
                    }

                    if (lowerName.Contains(Kc9.XpSl(234076)))
                    {
                        hasThirdNameMarker = true;
                    }
                }

                analyzed = true;
            }

            /// <summary>
            /// Like the five flag properties that follow, this getter runs the one-time Analyze on
            /// first access. Reading any one of them computes all six.
            /// </summary>
            public bool HasVendorCopyright
            {
                get
                {
                    Analyze();
                    return hasVendorCopyright;
                }
            }

            public bool HasVendorVersion
            {
                get
                {
                    Analyze();
                    return hasVendorVersion;
                }
            }

            public bool HasFileSuffix
            {
                get
                {
                    Analyze();
                    return hasFileSuffix;
                }
            }

            public bool HasFirstNameMarker
            {
                get
                {
                    Analyze();
                    return hasFirstNameMarker;
                }
            }

            public bool HasSecondNameMarker
            {
                get
                {
                    Analyze();
                    return hasSecondNameMarker;
                }
            }

            public bool HasThirdNameMarker
            {
                get
                {
                    Analyze();
                    return hasThirdNameMarker;
                }
            }
        }
    }
}
