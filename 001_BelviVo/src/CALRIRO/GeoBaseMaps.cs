/*
 * Loads map data sets described by list files and prepares them for use. A list file is a text
 * file with one data file path per line. GetRepository is the shared loader: it parses a list file
 * into a MapRepository once and keeps it in a static cache. ActivateRepository and CreateMapItem
 * both go through that cache, so later edits to a list file are not seen during the process.
 * GetRegions fills the knownFiles table on first use and matches listed files against it by size
 * and lowercase name. ExtractArchives runs an external program and then deletes the archives it
 * handled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LanraVia.Localization;
using BelviVo;
using Telogis.GeoBase.Internationalization;
using Telogis.GeoBase.Repositories;

namespace CALRIRO
{
    /// <summary>
    /// All state in this class is static, so every caller in the process shares the repository
    /// cache, the message bundle and the region table.
    /// </summary>
    public class GeoBaseMaps
    {
        /// <summary>
        /// Cache of parsed list files. The key is the path exactly as passed in, and the default
        /// comparer is ordinal and case-sensitive. Two spellings of one file therefore load and
        /// cache two separate repositories.
        /// </summary>
        private static Dictionary<string, MapRepository> repositories = new Dictionary<string, MapRepository>();

        /// <summary>
        /// Holds the last message bundle built by Messages. It is replaced whenever the resource
        /// language changes.
        /// </summary>
        private static MessagesBundle messagesBundle;

        /// <summary>
        /// Stays null until FillKnownFiles runs. Keys have the form file size, a fixed separator,
        /// then the lowercase file name, matching the key built in GetRegions. Each value is a
        /// comma-separated list of region names, which GetRegions splits on ','.
        /// </summary>
        private static Dictionary<string, string> knownFiles;

        /// <summary>
        /// Returns a cached bundle and rebuilds it only when none exists yet or when its CultureID
        /// does not contain the current AppResources.ResourceLanguage. The test ignores case and
        /// looks for containment, not equality.
        /// </summary>
        public static MessagesBundle Messages
        {
            get
            {
                if (messagesBundle == null || !LanraVia.Extensions.ContainsCaseInvariant(messagesBundle.CultureID, AppResources.ResourceLanguage))
                {
                    // Built from two fixed arguments, the current language and false. A later
                    // language switch is picked up on the next read of this property.
                    messagesBundle = new DirectoryMessagesBundle(swa.Ko63(188370), swa.Ko63(188388), AppResources.ResourceLanguage, false);
                }
                return messagesBundle;
            }
        }

        /// <summary>
        /// Loads the list file through the cache and makes it the GeoBase repository for the
        /// calling thread. On success it returns true and leaves error empty. Any failure inside
        /// the try is turned into false plus a message instead of an exception.
        /// </summary>
        public static bool ActivateRepository(object listFile, out string error)
        {
            // An out parameter must be assigned on every path, so error starts empty and stays
            // empty on success.
            error = "";
            try
            {
                if (string.IsNullOrEmpty((string)listFile))
                {
                    // A null or empty path is raised as an exception on purpose. That way it
                    // reaches the same catch and message format as a failed file read.
                    throw new Exception(swa.Ko63(188408));
                }
                // GeoBase applies this property to calls made on the current thread. Other threads
                // need their own call to ActivateRepository before they query map data.
                Repository.CurrentThreadRepository = GetRepository(listFile);
                return true;
            }
            catch (Exception ex)
            {
                // The message is a fixed prefix, then the list file path, a fixed separator and
                // the exception text.
                error = swa.Ko63(188466) + (string)listFile + swa.Ko63(31768) + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Builds a catalog entry from the cached repository for the list file. It has no error
        /// handling, so a missing list file or a read failure throws to the caller. The four area
        /// edges are copied from MapRepository.Area. The zoom range is fixed at 1 to 18 and the
        /// font factor at 1.1, whatever the data contains.
        /// </summary>
        public static LanraVia.Db.MapItem CreateMapItem(object listFile)
        {
            MapRepository repository = GetRepository(listFile);
            LanraVia.Geo.LocationArea area = repository.Area;
            LanraVia.Db.MapItem item = new LanraVia.Db.MapItem();
            item.AreaNorth = area.North;
            item.AreaWest = area.West;
            item.AreaSouth = area.South;
            item.AreaEast = area.East;
            item.Name = repository.Name;
            // Url receives the local path of the list file, not a network address.
            item.Url = repository.FilePath;
            // Info is the repository's country names joined with a separator (see
            // MapRepository.Info).
            item.Info = repository.Info;
            item.MinZoomLevel = 1;
            item.MaxZoomLevel = 18;
            item.Vecmapsettings = new LanraVia.Qmv.VecmapSettings { FontFactor = 1.1f };
            return item;
        }

        /// <summary>
        /// Returns the cached repository for this path, or parses the list file, caches the result
        /// and returns it. Each line is first tried as written, which means absolute or relative to
        /// the working directory. If that fails it is tried relative to the list file's own
        /// directory. Example: a list at C:\maps\a.txt containing the line part1, with no part1 in
        /// the working directory, is resolved to C:\maps\part1. A null path throws from the
        /// dictionary lookup.
        /// </summary>
        private static MapRepository GetRepository(object listFile)
        {
            string path = (string)listFile;
            if (repositories.ContainsKey(path))
            {
                return repositories[path];
            }
            MapRepository repository = new MapRepository(path);
            string directory = Path.GetDirectoryName(path);
            // Reads the whole file at once. If the read throws, nothing is cached, so a later call
            // retries from scratch.
            string[] lines = File.ReadAllLines(path);
            for (int index = 0; index < lines.Length; index++)
            {
                string file = lines[index];
                if (!File.Exists(file))
                {
                    // An empty line also falls through to here. Path.Combine then yields the
                    // directory itself, and File.Exists is false for a directory, so the line is
                    // skipped.
                    file = Path.Combine(directory, file);
                    if (!File.Exists(file))
                    {
                        // Lines that resolve to no existing file are skipped without any error, so
                        // a list naming only missing files still yields an empty repository.
                        continue;
                    }
                }
                // Only files ending in one fixed suffix, compared without case, become parts.
                // Other existing files listed in the file are ignored.
                if (LanraVia.Extensions.EndsWithCaseInvariant(file, swa.Ko63(188500)))
                {
                    SimpleRepository simple = new SimpleRepository(file);
                    repository.AddRepository(simple);
                }
            }
            // The entry is added only after the whole file has been processed. A repository with
            // zero parts is still cached and returned on later calls.
            repositories.Add(path, repository);
            return repository;
        }

        /// <summary>
        /// Runs an external program whose path is built under baseDirectory, passing arguments that
        /// contain a file pattern and the target directory. A nonzero result from the helper call
        /// throws with that number in the message. Only when the result is zero are the files in
        /// the target directory that match the pattern deleted. After a failure those files stay in
        /// place for another attempt.
        /// </summary>
        public static void ExtractArchives(object baseDirectory)
        {
            string output, errors;

            string pattern = swa.Ko63(188514);
            // Target directory for the program: a fixed subfolder of baseDirectory, also the
            // folder that is cleaned afterwards.
            string targetDirectory = Path.Combine((string)baseDirectory, swa.Ko63(188526));
            // The program lives at a fixed three-level subpath under baseDirectory, so the method
            // fails if that layout is absent.
            string program = Path.Combine((string)baseDirectory, swa.Ko63(188542), swa.Ko63(188556), swa.Ko63(188570));
            // The command line is a fixed prefix, the same pattern that is later used for
            // deletion, and a fixed suffix.
            string arguments = string.Concat(swa.Ko63(188586), pattern, swa.Ko63(188600));
            int exitCode = Helper.ThU(program, out output, out errors, arguments, true, false, targetDirectory);
            if (exitCode != 0)
            {
                // The helper's int result is treated as the exit code, and anything other than 0
                // counts as failure.
                throw new Exception(swa.Ko63(188612) + exitCode.ToString());
            }
            // EnumerateFiles with no search option looks only in the top level of the target
            // directory, so matching files in subfolders are not deleted.
            foreach (string file in Directory.EnumerateFiles(targetDirectory, pattern))
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Works out which regions a list file covers by intersecting the region lists of every
        /// recognized file it names. Listed paths are checked only as written, not relative to the
        /// list file's directory as GetRepository does, and lines naming no existing file are
        /// ignored. A null, empty or missing list path returns an empty list with no fallback
        /// entry.
        /// </summary>
        public static List<string> GetRegions(object listFile)
        {
            // The lookup table is filled on first use, so this call must come before any access to
            // knownFiles.
            FillKnownFiles();
            List<string> found = new List<string>();
            string path = (string)listFile;
            if (string.IsNullOrEmpty(path))
            {
                return found;
            }
            if (!File.Exists(path))
            {
                return found;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                if (File.Exists(line))
                {
                    FileInfo info = new FileInfo(line);
                    // The key is the size in bytes as a decimal string, a fixed separator, then
                    // the name in lowercase under the current culture. Example: a 1048576-byte
                    // file named Part.DAT gives 1048576, the separator, then part.dat. A renamed
                    // or resized copy of a known file will not match.
                    string key = info.Length.ToString() + swa.Ko63(548) + info.Name.ToLower();
                    if (knownFiles.ContainsKey(key))
                    {
                        string regions = knownFiles[key];

                        // Identical region strings are stored once. A repeat would not change the
                        // intersection below anyway.
                        if (!found.Contains(regions))
                        {
                            found.Add(regions);
                        }
                    }
                    else if (path.Contains(swa.Ko63(188682)))
                    {
                        found.Add(swa.Ko63(26702));
                    }
                    else if (path.Contains(swa.Ko63(188702)))
                    {
                        found.Add(swa.Ko63(188722));
                    }
                    else if (path.Contains(swa.Ko63(188738)))
                    {
                        found.Add(swa.Ko63(11878));
                    }
                    else
                    {
                        // An unknown file under a path matching none of the fallbacks stops the
                        // scan at once. Earlier findings are thrown away and a single message
                        // containing the list path is returned.
                        found.Clear();
                        found.Add(swa.Ko63(188758) + path);
                        return found;
                    }
                }
            }
            // First pass: collect the union of all regions named in any found entry, in order of
            // first appearance, after splitting each entry on commas.
            List<string> result = new List<string>();
            foreach (string regions in found)
            {
                foreach (string region in regions.Split(new char[] { ',' }))
                {
                    if (!result.Contains(region))
                    {
                        result.Add(region);
                    }
                }
            }
            // Second pass: keep only regions that appear in every found entry. The test is a
            // substring check on the whole entry string, not on its split parts. Example: found =
            // ["X,Y", "Y,Z"] gives the union [X, Y, Z]. The first filter against "X,Y" keeps [X,
            // Y], and the second against "Y,Z" keeps [Y].
            foreach (string regions in found)
            {
                result.RemoveAll(region => !regions.Contains(region));
            }
            // An empty intersection, or no recognized files at all, returns one fixed fallback
            // entry instead of an empty list.
            if (result.Count == 0)
            {
                result.Add(swa.Ko63(188790));
            }
            return result;
        }

        /// <summary>
        /// Builds the size-and-name lookup table once per process, and later calls return at once.
        /// The field is assigned before the entries are added. Dictionary.Add throws
        /// ArgumentException on a repeated key, so every key below must be unique.
        /// </summary>
        private static void FillKnownFiles()
        {
            if (knownFiles != null)
            {
                return;
            }
            knownFiles = new Dictionary<string, string>();
            // Many keys share one value string, so several data files can map to the same region
            // list. Those files then agree on their regions in GetRegions.
            knownFiles.Add(swa.Ko63(188818), swa.Ko63(188912));
            knownFiles.Add(swa.Ko63(188928), swa.Ko63(188912));
            knownFiles.Add(swa.Ko63(189034), swa.Ko63(188912));
            knownFiles.Add(swa.Ko63(189144), swa.Ko63(188912));
            knownFiles.Add(swa.Ko63(189274), swa.Ko63(189352));
            knownFiles.Add(swa.Ko63(189522), swa.Ko63(189620));
            knownFiles.Add(swa.Ko63(189650), swa.Ko63(189754));
            knownFiles.Add(swa.Ko63(189798), swa.Ko63(189620));
            knownFiles.Add(swa.Ko63(189896), swa.Ko63(189620));
            knownFiles.Add(swa.Ko63(190000), swa.Ko63(189620));
            knownFiles.Add(swa.Ko63(190124), swa.Ko63(189620));
            knownFiles.Add(swa.Ko63(190228), swa.Ko63(189620));
            knownFiles.Add(swa.Ko63(190328), swa.Ko63(189620));
            knownFiles.Add(swa.Ko63(190444), swa.Ko63(189620));
            knownFiles.Add(swa.Ko63(190544), swa.Ko63(189620));
            knownFiles.Add(swa.Ko63(190646), swa.Ko63(189620));
            knownFiles.Add(swa.Ko63(190748), swa.Ko63(189620));
            knownFiles.Add(swa.Ko63(190850), swa.Ko63(190954));
            knownFiles.Add(swa.Ko63(191012), swa.Ko63(189620));
            knownFiles.Add(swa.Ko63(191114), swa.Ko63(189620));
            knownFiles.Add(swa.Ko63(191216), swa.Ko63(189620));
            knownFiles.Add(swa.Ko63(191318), swa.Ko63(189620));
            knownFiles.Add(swa.Ko63(191418), swa.Ko63(189620));
            knownFiles.Add(swa.Ko63(191516), swa.Ko63(189620));
            knownFiles.Add(swa.Ko63(191614), swa.Ko63(189620));
            knownFiles.Add(swa.Ko63(191718), swa.Ko63(189620));
            knownFiles.Add(swa.Ko63(191824), swa.Ko63(189620));
            knownFiles.Add(swa.Ko63(191926), swa.Ko63(189620));
            knownFiles.Add(swa.Ko63(192024), swa.Ko63(189620));
            knownFiles.Add(swa.Ko63(192128), swa.Ko63(189620));
            knownFiles.Add(swa.Ko63(192240), swa.Ko63(189620));
            knownFiles.Add(swa.Ko63(192340), swa.Ko63(189620));
            knownFiles.Add(swa.Ko63(192440), swa.Ko63(189620));
            knownFiles.Add(swa.Ko63(192544), swa.Ko63(189620));
            knownFiles.Add(swa.Ko63(192644), swa.Ko63(189620));
            knownFiles.Add(swa.Ko63(192748), swa.Ko63(189620));
            knownFiles.Add(swa.Ko63(192846), swa.Ko63(189620));
            knownFiles.Add(swa.Ko63(192948), swa.Ko63(189620));
            knownFiles.Add(swa.Ko63(193054), swa.Ko63(189620));
            knownFiles.Add(swa.Ko63(193154), swa.Ko63(189620));
            knownFiles.Add(swa.Ko63(193256), swa.Ko63(189754));
            knownFiles.Add(swa.Ko63(193366), swa.Ko63(189754));
            knownFiles.Add(swa.Ko63(193476), swa.Ko63(189620));
            knownFiles.Add(swa.Ko63(193576), swa.Ko63(189620));
            knownFiles.Add(swa.Ko63(193680), swa.Ko63(189620));
            knownFiles.Add(swa.Ko63(193774), swa.Ko63(189620));
            knownFiles.Add(swa.Ko63(193874), swa.Ko63(189620));
            knownFiles.Add(swa.Ko63(193976), swa.Ko63(194076));
            knownFiles.Add(swa.Ko63(194106), swa.Ko63(10174));
            knownFiles.Add(swa.Ko63(194204), swa.Ko63(10646));
            knownFiles.Add(swa.Ko63(194312), swa.Ko63(10646));
            knownFiles.Add(swa.Ko63(194410), swa.Ko63(10646));
            knownFiles.Add(swa.Ko63(194516), swa.Ko63(10646));
            knownFiles.Add(swa.Ko63(194612), swa.Ko63(10646));
            knownFiles.Add(swa.Ko63(194716), swa.Ko63(10646));
            knownFiles.Add(swa.Ko63(194818), swa.Ko63(10646));
            knownFiles.Add(swa.Ko63(194924), swa.Ko63(10918));
            knownFiles.Add(swa.Ko63(195024), swa.Ko63(10918));
            knownFiles.Add(swa.Ko63(195122), swa.Ko63(10918));
            knownFiles.Add(swa.Ko63(195228), swa.Ko63(10918));
            knownFiles.Add(swa.Ko63(195326), swa.Ko63(10918));
            knownFiles.Add(swa.Ko63(195436), swa.Ko63(10918));
            knownFiles.Add(swa.Ko63(195538), swa.Ko63(11254));
            knownFiles.Add(swa.Ko63(195646), swa.Ko63(11254));
            knownFiles.Add(swa.Ko63(195754), swa.Ko63(11254));
            knownFiles.Add(swa.Ko63(195854), swa.Ko63(11590));
            knownFiles.Add(swa.Ko63(195954), swa.Ko63(11590));
            knownFiles.Add(swa.Ko63(196054), swa.Ko63(11590));
            knownFiles.Add(swa.Ko63(196152), swa.Ko63(11590));
            knownFiles.Add(swa.Ko63(196246), swa.Ko63(11590));
            knownFiles.Add(swa.Ko63(196358), swa.Ko63(11590));
            knownFiles.Add(swa.Ko63(196482), swa.Ko63(196584));
            knownFiles.Add(swa.Ko63(196880), swa.Ko63(196986));
            knownFiles.Add(swa.Ko63(197030), swa.Ko63(196986));
            knownFiles.Add(swa.Ko63(197134), swa.Ko63(197242));
            knownFiles.Add(swa.Ko63(197272), swa.Ko63(196986));
            knownFiles.Add(swa.Ko63(197384), swa.Ko63(196986));
            knownFiles.Add(swa.Ko63(197488), swa.Ko63(11004));
            knownFiles.Add(swa.Ko63(197604), swa.Ko63(196986));
            knownFiles.Add(swa.Ko63(197712), swa.Ko63(196986));
            knownFiles.Add(swa.Ko63(197816), swa.Ko63(10240));
            knownFiles.Add(swa.Ko63(197936), swa.Ko63(198042));
            knownFiles.Add(swa.Ko63(198072), swa.Ko63(10240));
            knownFiles.Add(swa.Ko63(198168), swa.Ko63(10716));
            knownFiles.Add(swa.Ko63(198288), swa.Ko63(10716));
            knownFiles.Add(swa.Ko63(198392), swa.Ko63(198498));
            knownFiles.Add(swa.Ko63(198542), swa.Ko63(10716));
            knownFiles.Add(swa.Ko63(198682), swa.Ko63(10716));
            knownFiles.Add(swa.Ko63(198786), swa.Ko63(10716));
            knownFiles.Add(swa.Ko63(198896), swa.Ko63(10716));
            knownFiles.Add(swa.Ko63(199006), swa.Ko63(199110));
            knownFiles.Add(swa.Ko63(199140), swa.Ko63(10716));
            knownFiles.Add(swa.Ko63(199234), swa.Ko63(10716));
            knownFiles.Add(swa.Ko63(199344), swa.Ko63(11664));
            knownFiles.Add(swa.Ko63(199450), swa.Ko63(11664));
            knownFiles.Add(swa.Ko63(199554), swa.Ko63(11664));
            knownFiles.Add(swa.Ko63(199654), swa.Ko63(11664));
            knownFiles.Add(swa.Ko63(199758), swa.Ko63(199862));
            knownFiles.Add(swa.Ko63(199892), swa.Ko63(11664));
            knownFiles.Add(swa.Ko63(199992), swa.Ko63(199862));
            knownFiles.Add(swa.Ko63(200094), swa.Ko63(11664));
            knownFiles.Add(swa.Ko63(200212), swa.Ko63(11664));
            knownFiles.Add(swa.Ko63(200340), swa.Ko63(11340));
            knownFiles.Add(swa.Ko63(200452), swa.Ko63(11340));
            knownFiles.Add(swa.Ko63(200552), swa.Ko63(11340));
            knownFiles.Add(swa.Ko63(200664), swa.Ko63(8830));
            knownFiles.Add(swa.Ko63(200772), swa.Ko63(8830));
            knownFiles.Add(swa.Ko63(200880), swa.Ko63(8830));
            knownFiles.Add(swa.Ko63(200996), swa.Ko63(201104));
            knownFiles.Add(swa.Ko63(201162), swa.Ko63(201104));
            knownFiles.Add(swa.Ko63(201274), swa.Ko63(201104));
            knownFiles.Add(swa.Ko63(201390), swa.Ko63(201104));
            knownFiles.Add(swa.Ko63(201506), swa.Ko63(201612));
            knownFiles.Add(swa.Ko63(201642), swa.Ko63(201612));
            knownFiles.Add(swa.Ko63(201746), swa.Ko63(201612));
            knownFiles.Add(swa.Ko63(201878), swa.Ko63(201612));
            knownFiles.Add(swa.Ko63(201988), swa.Ko63(201612));
            knownFiles.Add(swa.Ko63(202096), swa.Ko63(201612));
            knownFiles.Add(swa.Ko63(202216), swa.Ko63(201612));
            knownFiles.Add(swa.Ko63(202324), swa.Ko63(201612));
            knownFiles.Add(swa.Ko63(202432), swa.Ko63(201612));
            knownFiles.Add(swa.Ko63(202536), swa.Ko63(201612));
            knownFiles.Add(swa.Ko63(202646), swa.Ko63(201612));
            knownFiles.Add(swa.Ko63(202756), swa.Ko63(201612));
            knownFiles.Add(swa.Ko63(202860), swa.Ko63(201612));
            knownFiles.Add(swa.Ko63(202970), swa.Ko63(201612));
            knownFiles.Add(swa.Ko63(203076), swa.Ko63(201612));
            knownFiles.Add(swa.Ko63(203184), swa.Ko63(201612));
            knownFiles.Add(swa.Ko63(203292), swa.Ko63(201612));
            knownFiles.Add(swa.Ko63(203396), swa.Ko63(201612));
            knownFiles.Add(swa.Ko63(203506), swa.Ko63(201612));
            knownFiles.Add(swa.Ko63(203616), swa.Ko63(201612));
            knownFiles.Add(swa.Ko63(203722), swa.Ko63(201612));
            knownFiles.Add(swa.Ko63(203834), swa.Ko63(201612));
            knownFiles.Add(swa.Ko63(203942), swa.Ko63(201612));
            knownFiles.Add(swa.Ko63(204050), swa.Ko63(201612));
            knownFiles.Add(swa.Ko63(204158), swa.Ko63(201612));
            knownFiles.Add(swa.Ko63(204266), swa.Ko63(201612));
            knownFiles.Add(swa.Ko63(204372), swa.Ko63(204474));
            knownFiles.Add(swa.Ko63(204616), swa.Ko63(201612));
            knownFiles.Add(swa.Ko63(204724), swa.Ko63(201612));
            knownFiles.Add(swa.Ko63(204828), swa.Ko63(201612));
            knownFiles.Add(swa.Ko63(204940), swa.Ko63(201612));
            knownFiles.Add(swa.Ko63(205056), swa.Ko63(201612));
            knownFiles.Add(swa.Ko63(205162), swa.Ko63(201612));
            knownFiles.Add(swa.Ko63(205272), swa.Ko63(201612));
            knownFiles.Add(swa.Ko63(205382), swa.Ko63(201612));
            knownFiles.Add(swa.Ko63(205486), swa.Ko63(201612));
            knownFiles.Add(swa.Ko63(205592), swa.Ko63(201612));
            // The values are whole comma-separated strings. Files in one set must use the exact
            // same value string so the substring intersection in GetRegions keeps all of that
            // set's regions.
            knownFiles.Add(swa.Ko63(205700), swa.Ko63(205814));
            knownFiles.Add(swa.Ko63(205872), swa.Ko63(205814));
            knownFiles.Add(swa.Ko63(206010), swa.Ko63(205814));
            knownFiles.Add(swa.Ko63(206122), swa.Ko63(205814));
            knownFiles.Add(swa.Ko63(206258), swa.Ko63(206360));
            knownFiles.Add(swa.Ko63(206390), swa.Ko63(206360));
            knownFiles.Add(swa.Ko63(206490), swa.Ko63(206360));
            knownFiles.Add(swa.Ko63(206596), swa.Ko63(206360));
            knownFiles.Add(swa.Ko63(206724), swa.Ko63(206360));
            knownFiles.Add(swa.Ko63(206830), swa.Ko63(206360));
            knownFiles.Add(swa.Ko63(206934), swa.Ko63(206360));
            knownFiles.Add(swa.Ko63(207050), swa.Ko63(206360));
            knownFiles.Add(swa.Ko63(207188), swa.Ko63(206360));
            knownFiles.Add(swa.Ko63(207292), swa.Ko63(206360));
            knownFiles.Add(swa.Ko63(207406), swa.Ko63(206360));
            knownFiles.Add(swa.Ko63(207512), swa.Ko63(206360));
            knownFiles.Add(swa.Ko63(207614), swa.Ko63(206360));
            knownFiles.Add(swa.Ko63(207718), swa.Ko63(206360));
            knownFiles.Add(swa.Ko63(207846), swa.Ko63(206360));
            knownFiles.Add(swa.Ko63(207948), swa.Ko63(206360));
            knownFiles.Add(swa.Ko63(208050), swa.Ko63(206360));
            knownFiles.Add(swa.Ko63(208156), swa.Ko63(206360));
            knownFiles.Add(swa.Ko63(208266), swa.Ko63(206360));
            knownFiles.Add(swa.Ko63(208372), swa.Ko63(206360));
            knownFiles.Add(swa.Ko63(208472), swa.Ko63(206360));
            knownFiles.Add(swa.Ko63(208580), swa.Ko63(206360));
            knownFiles.Add(swa.Ko63(208716), swa.Ko63(206360));
            knownFiles.Add(swa.Ko63(208842), swa.Ko63(206360));
            knownFiles.Add(swa.Ko63(208944), swa.Ko63(206360));
            knownFiles.Add(swa.Ko63(209082), swa.Ko63(206360));
            knownFiles.Add(swa.Ko63(209196), swa.Ko63(206360));
            knownFiles.Add(swa.Ko63(209332), swa.Ko63(206360));
            knownFiles.Add(swa.Ko63(209470), swa.Ko63(206360));
            knownFiles.Add(swa.Ko63(209578), swa.Ko63(206360));
            knownFiles.Add(swa.Ko63(209678), swa.Ko63(206360));
            knownFiles.Add(swa.Ko63(209782), swa.Ko63(206360));
            knownFiles.Add(swa.Ko63(209888), swa.Ko63(206360));
            knownFiles.Add(swa.Ko63(209996), swa.Ko63(206360));
            knownFiles.Add(swa.Ko63(210122), swa.Ko63(206360));
            knownFiles.Add(swa.Ko63(210224), swa.Ko63(206360));
            knownFiles.Add(swa.Ko63(210330), swa.Ko63(206360));
            knownFiles.Add(swa.Ko63(210460), swa.Ko63(210588));
            knownFiles.Add(swa.Ko63(210618), swa.Ko63(10306));
            knownFiles.Add(swa.Ko63(210756), swa.Ko63(10306));
            knownFiles.Add(swa.Ko63(210894), swa.Ko63(10786));
            knownFiles.Add(swa.Ko63(211004), swa.Ko63(10786));
            knownFiles.Add(swa.Ko63(211104), swa.Ko63(10786));
            knownFiles.Add(swa.Ko63(211208), swa.Ko63(10786));
            knownFiles.Add(swa.Ko63(211308), swa.Ko63(10786));
            knownFiles.Add(swa.Ko63(211414), swa.Ko63(10786));
            knownFiles.Add(swa.Ko63(211518), swa.Ko63(10786));
            knownFiles.Add(swa.Ko63(211626), swa.Ko63(10786));
            knownFiles.Add(swa.Ko63(211732), swa.Ko63(11090));
            knownFiles.Add(swa.Ko63(211844), swa.Ko63(11426));
            knownFiles.Add(swa.Ko63(211952), swa.Ko63(11426));
            knownFiles.Add(swa.Ko63(212054), swa.Ko63(11426));
            knownFiles.Add(swa.Ko63(212184), swa.Ko63(11738));
            knownFiles.Add(swa.Ko63(212286), swa.Ko63(11738));
            knownFiles.Add(swa.Ko63(212386), swa.Ko63(11738));
            knownFiles.Add(swa.Ko63(212488), swa.Ko63(11738));
            knownFiles.Add(swa.Ko63(212588), swa.Ko63(11738));
            knownFiles.Add(swa.Ko63(212684), swa.Ko63(11738));
            knownFiles.Add(swa.Ko63(212796), swa.Ko63(11738));
            knownFiles.Add(swa.Ko63(212920), swa.Ko63(8894));
            knownFiles.Add(swa.Ko63(213024), swa.Ko63(8894));
            knownFiles.Add(swa.Ko63(213128), swa.Ko63(8894));
            knownFiles.Add(swa.Ko63(213240), swa.Ko63(213338));
            knownFiles.Add(swa.Ko63(213494), swa.Ko63(11172));
            knownFiles.Add(swa.Ko63(213600), swa.Ko63(11172));
            knownFiles.Add(swa.Ko63(213718), swa.Ko63(10368));
            knownFiles.Add(swa.Ko63(213836), swa.Ko63(10368));
            knownFiles.Add(swa.Ko63(213954), swa.Ko63(10368));
            knownFiles.Add(swa.Ko63(214070), swa.Ko63(10368));
            knownFiles.Add(swa.Ko63(214190), swa.Ko63(214300));
            knownFiles.Add(swa.Ko63(214330), swa.Ko63(10852));
            knownFiles.Add(swa.Ko63(214446), swa.Ko63(10852));
            knownFiles.Add(swa.Ko63(214552), swa.Ko63(10852));
            knownFiles.Add(swa.Ko63(214664), swa.Ko63(10852));
            knownFiles.Add(swa.Ko63(214776), swa.Ko63(10852));
            knownFiles.Add(swa.Ko63(214882), swa.Ko63(10852));
            knownFiles.Add(swa.Ko63(214996), swa.Ko63(10852));
            knownFiles.Add(swa.Ko63(215104), swa.Ko63(10852));
            knownFiles.Add(swa.Ko63(215212), swa.Ko63(10852));
            knownFiles.Add(swa.Ko63(215316), swa.Ko63(11808));
            knownFiles.Add(swa.Ko63(215424), swa.Ko63(11808));
            knownFiles.Add(swa.Ko63(215530), swa.Ko63(11808));
            knownFiles.Add(swa.Ko63(215638), swa.Ko63(11808));
            knownFiles.Add(swa.Ko63(215758), swa.Ko63(11808));
            knownFiles.Add(swa.Ko63(215862), swa.Ko63(11808));
            knownFiles.Add(swa.Ko63(215962), swa.Ko63(11808));
            knownFiles.Add(swa.Ko63(216064), swa.Ko63(11808));
            knownFiles.Add(swa.Ko63(216162), swa.Ko63(11808));
            knownFiles.Add(swa.Ko63(216280), swa.Ko63(11808));
            knownFiles.Add(swa.Ko63(216410), swa.Ko63(11508));
            knownFiles.Add(swa.Ko63(216524), swa.Ko63(11508));
            knownFiles.Add(swa.Ko63(216634), swa.Ko63(11508));
            knownFiles.Add(swa.Ko63(216748), swa.Ko63(8954));
            knownFiles.Add(swa.Ko63(216852), swa.Ko63(8954));
            knownFiles.Add(swa.Ko63(216958), swa.Ko63(8954));
            knownFiles.Add(swa.Ko63(217070), swa.Ko63(217180));
            knownFiles.Add(swa.Ko63(217238), swa.Ko63(217180));
            knownFiles.Add(swa.Ko63(217350), swa.Ko63(217180));
            knownFiles.Add(swa.Ko63(217470), swa.Ko63(217180));
            knownFiles.Add(swa.Ko63(217588), swa.Ko63(217698));
            knownFiles.Add(swa.Ko63(217728), swa.Ko63(217698));
            knownFiles.Add(swa.Ko63(217836), swa.Ko63(217698));
            knownFiles.Add(swa.Ko63(217972), swa.Ko63(217698));
            knownFiles.Add(swa.Ko63(218086), swa.Ko63(217698));
            knownFiles.Add(swa.Ko63(218196), swa.Ko63(217698));
            knownFiles.Add(swa.Ko63(218318), swa.Ko63(217698));
            knownFiles.Add(swa.Ko63(218426), swa.Ko63(217698));
            knownFiles.Add(swa.Ko63(218536), swa.Ko63(217698));
            knownFiles.Add(swa.Ko63(218644), swa.Ko63(217698));
            knownFiles.Add(swa.Ko63(218756), swa.Ko63(217698));
            knownFiles.Add(swa.Ko63(218868), swa.Ko63(217698));
            knownFiles.Add(swa.Ko63(218976), swa.Ko63(217698));
            knownFiles.Add(swa.Ko63(219090), swa.Ko63(217698));
            knownFiles.Add(swa.Ko63(219198), swa.Ko63(217698));
            knownFiles.Add(swa.Ko63(219308), swa.Ko63(217698));
            knownFiles.Add(swa.Ko63(219446), swa.Ko63(217698));
            knownFiles.Add(swa.Ko63(219576), swa.Ko63(217698));
            knownFiles.Add(swa.Ko63(219708), swa.Ko63(217698));
            knownFiles.Add(swa.Ko63(219816), swa.Ko63(217698));
            knownFiles.Add(swa.Ko63(219926), swa.Ko63(217698));
            knownFiles.Add(swa.Ko63(220038), swa.Ko63(217698));
            knownFiles.Add(swa.Ko63(220146), swa.Ko63(217698));
            knownFiles.Add(swa.Ko63(220258), swa.Ko63(217698));
            knownFiles.Add(swa.Ko63(220368), swa.Ko63(217698));
            knownFiles.Add(swa.Ko63(220476), swa.Ko63(217698));
            knownFiles.Add(swa.Ko63(220586), swa.Ko63(217698));
            knownFiles.Add(swa.Ko63(220696), swa.Ko63(217698));
            knownFiles.Add(swa.Ko63(220804), swa.Ko63(217698));
            knownFiles.Add(swa.Ko63(220914), swa.Ko63(217698));
            knownFiles.Add(swa.Ko63(221016), swa.Ko63(217698));
            knownFiles.Add(swa.Ko63(221122), swa.Ko63(217698));
            knownFiles.Add(swa.Ko63(221236), swa.Ko63(217698));
            knownFiles.Add(swa.Ko63(221354), swa.Ko63(217698));
            knownFiles.Add(swa.Ko63(221462), swa.Ko63(217698));
            knownFiles.Add(swa.Ko63(221574), swa.Ko63(217698));
            knownFiles.Add(swa.Ko63(221684), swa.Ko63(217698));
            knownFiles.Add(swa.Ko63(221790), swa.Ko63(217698));
            knownFiles.Add(swa.Ko63(221898), swa.Ko63(217698));
            // Keys must stay in the form built in GetRegions: size in bytes, the separator and the
            // lowercase name. Any other format will never match.
            knownFiles.Add(swa.Ko63(222000), swa.Ko63(222098));
            knownFiles.Add(swa.Ko63(222156), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(222294), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(222404), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(222512), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(222622), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(222756), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(222868), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(222978), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(223100), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(223210), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(223318), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(223428), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(223538), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(223650), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(223758), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(223868), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(223978), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(224084), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(224192), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(224310), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(224424), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(224540), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(224652), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(224760), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(224874), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(224992), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(225100), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(225208), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(225320), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(225430), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(225568), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(225698), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(225830), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(225942), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(226050), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(226160), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(226272), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(226378), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(226486), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(226604), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(226712), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(226824), swa.Ko63(222264));
            knownFiles.Add(swa.Ko63(226924), swa.Ko63(227032));
            knownFiles.Add(swa.Ko63(227062), swa.Ko63(227032));
            knownFiles.Add(swa.Ko63(227174), swa.Ko63(227032));
            knownFiles.Add(swa.Ko63(227284), swa.Ko63(227032));
            knownFiles.Add(swa.Ko63(227396), swa.Ko63(227032));
            knownFiles.Add(swa.Ko63(227532), swa.Ko63(227032));
            knownFiles.Add(swa.Ko63(227644), swa.Ko63(227032));
            knownFiles.Add(swa.Ko63(227754), swa.Ko63(227032));
            knownFiles.Add(swa.Ko63(227876), swa.Ko63(227032));
            knownFiles.Add(swa.Ko63(227988), swa.Ko63(227032));
            knownFiles.Add(swa.Ko63(228098), swa.Ko63(227032));
            knownFiles.Add(swa.Ko63(228210), swa.Ko63(227032));
            knownFiles.Add(swa.Ko63(228322), swa.Ko63(227032));
            knownFiles.Add(swa.Ko63(228436), swa.Ko63(227032));
            knownFiles.Add(swa.Ko63(228546), swa.Ko63(227032));
            knownFiles.Add(swa.Ko63(228656), swa.Ko63(227032));
            knownFiles.Add(swa.Ko63(228766), swa.Ko63(227032));
            knownFiles.Add(swa.Ko63(228874), swa.Ko63(227032));
            knownFiles.Add(swa.Ko63(228982), swa.Ko63(227032));
            knownFiles.Add(swa.Ko63(229102), swa.Ko63(227032));
            knownFiles.Add(swa.Ko63(229216), swa.Ko63(227032));
            knownFiles.Add(swa.Ko63(229336), swa.Ko63(227032));
            knownFiles.Add(swa.Ko63(229448), swa.Ko63(227032));
            knownFiles.Add(swa.Ko63(229556), swa.Ko63(227032));
            knownFiles.Add(swa.Ko63(229670), swa.Ko63(227032));
            knownFiles.Add(swa.Ko63(229792), swa.Ko63(227032));
            knownFiles.Add(swa.Ko63(229902), swa.Ko63(227032));
            knownFiles.Add(swa.Ko63(230010), swa.Ko63(227032));
            knownFiles.Add(swa.Ko63(230124), swa.Ko63(227032));
            knownFiles.Add(swa.Ko63(230234), swa.Ko63(227032));
            knownFiles.Add(swa.Ko63(230376), swa.Ko63(227032));
            knownFiles.Add(swa.Ko63(230510), swa.Ko63(227032));
            knownFiles.Add(swa.Ko63(230646), swa.Ko63(227032));
            knownFiles.Add(swa.Ko63(230758), swa.Ko63(227032));
            knownFiles.Add(swa.Ko63(230866), swa.Ko63(227032));
            knownFiles.Add(swa.Ko63(230976), swa.Ko63(227032));
            knownFiles.Add(swa.Ko63(231088), swa.Ko63(227032));
            knownFiles.Add(swa.Ko63(231196), swa.Ko63(227032));
            knownFiles.Add(swa.Ko63(231306), swa.Ko63(227032));
            knownFiles.Add(swa.Ko63(231428), swa.Ko63(227032));
            knownFiles.Add(swa.Ko63(231536), swa.Ko63(227032));
            // New entries go above the end of this method. Because the table is built only once, a
            // change takes effect only in a new process.
            knownFiles.Add(swa.Ko63(231648), swa.Ko63(227032));
        }

        /// <summary>
        /// A composite GeoBase repository made of the SimpleRepository parts that GetRepository
        /// adds. It keeps the list file's path and name and exposes a combined area, a country list
        /// and match flags, all derived from those parts. Title and Description start empty and are
        /// only changed by callers.
        /// </summary>
        public class MapRepository : MultiRepository
        {
            private string title;

            private string description;

            /// <summary>
            /// The list file path as passed to the constructor, which also serves as the cache key
            /// in GetRepository.
            /// </summary>
            private readonly string filePath;

            /// <summary>
            /// The file name without extension. Example: C:\maps\europe.txt gives europe.
            /// </summary>
            private readonly string name;

            /// <summary>
            /// Created on first call to GetKeywords. The method returns the live list, so callers
            /// add to it directly.
            /// </summary>
            private List<string> keywords;

            /// <summary>
            /// Flags computed together by Analyze. Each one is true when at least one part matches
            /// its test.
            /// </summary>
            private bool copyrightMatch;

            private bool versionMatch;

            private bool fileMatch;

            private bool primaryNameMatch;

            private bool secondaryNameMatch;

            private bool tertiaryNameMatch;

            /// <summary>
            /// Set once Analyze has run. After that, parts added later do not change the flags.
            /// </summary>
            private bool analyzed;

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

            public string FilePath
            {
                get
                {
                    return filePath;
                }
            }

            public string Name
            {
                get
                {
                    return name;
                }
            }

            public MapRepository(string path)
            {
                title = "";
                description = "";
                filePath = path;
                name = Path.GetFileNameWithoutExtension(path);
            }

            public List<string> GetKeywords()
            {
                if (keywords == null)
                {
                    keywords = new List<string>();
                }
                return keywords;
            }

            /// <summary>
            /// The countries reported by the base repository, each turned into text through
            /// string.Join and separated by a fixed string.
            /// </summary>
            public string Info
            {
                get
                {
                    return string.Join<Telogis.GeoBase.Country>(swa.Ko63(31768), Countries);
                }
            }

            /// <summary>
            /// Merges the bounding boxes of all parts into one area. Boxes 360 or more degrees wide
            /// are skipped, because including one would make the merged area the whole world. If
            /// nothing is left, the world bounds are used. The result is built as north = P2.Lat,
            /// west = P1.Lon, south = P1.Lat, east = P2.Lon, so P1 acts as the south-west corner
            /// and P2 as the north-east corner.
            /// </summary>
            public LanraVia.Geo.LocationArea Area
            {
                get
                {
                    Telogis.GeoBase.BoundingBox total = null;
                    foreach (Telogis.GeoBase.BoundingBox box in BoundingBoxes)
                    {
                        if (box.Width >= 360)
                        {
                            continue;
                        }
                        if (total == null)
                        {
                            total = box;
                        }
                        else
                        {
                            total.Add(box);
                        }
                    }
                    if (total == null)
                    {
                        total = Telogis.GeoBase.BoundingBox.WorldBounds;
                    }
                    return new LanraVia.Geo.LocationArea(total.P2.Lat, total.P1.Lon, total.P1.Lat, total.P2.Lon);
                }
            }

            /// <summary>
            /// Scans every part once and caches the result. The flags only ever move from false to
            /// true inside the loop. The foreach treats each part as a SimpleRepository, which
            /// holds for parts added by GetRepository.
            /// </summary>
            private void Analyze()
            {
                if (analyzed)
                {
                    return;
                }
                copyrightMatch = false;
                versionMatch = false;
                fileMatch = false;
                primaryNameMatch = false;
                secondaryNameMatch = false;
                tertiaryNameMatch = false;
                foreach (SimpleRepository repository in this)
                {
                    if (LanraVia.Extensions.ContainsCaseInvariant(repository.CopyrightString, swa.Ko63(249946)) | LanraVia.Extensions.ContainsCaseInvariant(repository.CopyrightString, swa.Ko63(249962)))
                    {
                        copyrightMatch = true;
                        if (repository.VendorVersion.Contains(swa.Ko63(249974)) | repository.VendorVersion.Contains(swa.Ko63(249986)))
                        {
                            versionMatch = true;
                        }
                    }
                    // The file name is lowercased before the suffix test, so the fixed suffix is
                    // matched without regard to the file name's case.
                    if (repository.FileName.ToLower().EndsWith(swa.Ko63(249998)))
                    {
                        fileMatch = true;
                    }
                    // The three name tests are independent, so one part may set more than one of
                    // them.
                    if (repository.Name.ToLower().Contains(swa.Ko63(250018)))
                    {
                        primaryNameMatch = true;
                    }
                    if (repository.Name.ToLower().Contains(swa.Ko63(250034)))
                    {
                        secondaryNameMatch = true;
                    }
                    if (repository.Name.ToLower().Contains(swa.Ko63(250050)))
                    {
                        tertiaryNameMatch = true;
                    }
                }
                analyzed = true;
            }

            /// <summary>
            /// Each Has property triggers Analyze on first read. Reading any one of them computes
            /// and freezes all six flags.
            /// </summary>
            public bool HasCopyrightMatch
            {
                get
                {
                    Analyze();
                    return copyrightMatch;
                }
            }

            public bool HasVersionMatch
            {
                get
                {
                    Analyze();
                    return versionMatch;
                }
            }

            public bool HasFileMatch
            {
                get
                {
                    Analyze();
                    return fileMatch;
                }
            }

            public bool HasPrimaryNameMatch
            {
                get
                {
                    Analyze();
                    return primaryNameMatch;
                }
            }

            public bool HasSecondaryNameMatch
            {
                get
                {
                    Analyze();
                    return secondaryNameMatch;
                }
            }

            public bool HasTertiaryNameMatch
            {
                get
                {
                    Analyze();
                    return tertiaryNameMatch;
                }
            }
        }
    }
}
