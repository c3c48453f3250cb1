/*
 * Turns a map list file, a text file naming one file per line, into a cached composite map
 * repository, and provides helpers built around such lists. GetRepository reads the list and
 * resolves each line as written or next to the list file. It wraps each existing ".db" entry in a
 * SimpleRepository and caches the resulting MapListRepository by list path;
 * TrySetCurrentRepository and GetMapItem both go through that cache. GetCountries reads the same
 * kind of list on its own, identifies each file by byte length and lowercased name against a
 * lookup table built on first use, and reduces the matched regions to the countries they all
 * share. BuildWpdCache runs an external cache-generation step under a map directory and deletes
 * the source ".wdb" files only when that step reports success. MapListRepository works out its
 * extent, its country text and a set of content flags on demand from its member databases.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using Telogis.GeoBase;
using Telogis.GeoBase.Internationalization;
using Telogis.GeoBase.Repositories;
using LanraVia.Qmv;
using Settings = LanraVia.AVIGInstaller.Resources.Settings;

namespace SOLNOZO
{
    public partial class BasemapListHelper
    {
        /// <summary>
        /// Cache of built repositories keyed by the exact list-file path string passed in.
        /// GetRepository only ever adds to it, so a list file edited after its first load keeps
        /// returning the contents read the first time. It is created in the static constructor, so
        /// it is non-null before any method runs.
        /// </summary>
        private static Dictionary<string, BasemapListHelper.MapListRepository> repositories;

        /// <summary>
        /// Bundle cached by Messages; replaced whenever the resource language no longer matches it.
        /// </summary>
        private static MessagesBundle messages;

        /// <summary>
        /// Lookup from "&lt;byte length&gt;-&lt;lowercased file name&gt;" to a region string. It
        /// stays null until InitKnownMapFiles builds it on the first GetCountries call.
        /// </summary>
        private static Dictionary<string, string> knownMapFiles;

        /// <summary>
        /// Lazily loads the "Core" message bundle from the tagged data directory for the current
        /// resource language.
        /// </summary>
        public static MessagesBundle Messages
        {
            get
            {
                // The bundle is rebuilt when none exists yet or when its CultureID does not
                // contain AppResources.ResourceLanguage (tested with ContainsCaseInvariant).
                // Switching the resource language therefore takes effect on the next read, without
                // any explicit reset.
                if (BasemapListHelper.messages == null || !BasemapListHelper.messages.CultureID.ContainsCaseInvariant(AppResources.ResourceLanguage))
                    BasemapListHelper.messages = new DirectoryMessagesBundle("Core", Settings.TaggedDataDirectory2, AppResources.ResourceLanguage, false);
                return BasemapListHelper.messages;
            }
        }

        /// <summary>
        /// Makes the repository for the given list file the current thread's GeoBase repository,
        /// returning false with a message instead of throwing. mapListFile is expected to hold a
        /// string path. Every failure from reading the list or opening a database is caught and
        /// reported in error as "Error: &lt;path&gt; - &lt;message&gt;"; on success error stays
        /// empty. Example: a null path gives false and "Error:  - No files found.", because
        /// concatenating a null string adds nothing.
        /// </summary>
        public static bool TrySetCurrentRepository(object mapListFile, out string error)
        {
            error = "";
            try
            {
                // Throwing here sends the empty-path case through the same catch, so callers see
                // one error format for every kind of failure.
                if (string.IsNullOrEmpty((string)mapListFile))
                    throw new Exception("No files found.");
                // The first call for a path reads the list file and opens each listed database;
                // later calls with the same path string reuse the cached instance.
                Repository.CurrentThreadRepository = (Repository)BasemapListHelper.GetRepository(mapListFile);
                return true;
            }
            catch (Exception ex)
            {
                error = "Error: " + (string)mapListFile + " - " + ex.Message;
            }
            return false;
        }

        /// <summary>
        /// Builds the display description of a list file from its cached repository. The extent
        /// comes from Area and the text from Name, Url and Info, while the zoom range of 1 to 18
        /// and the vector font factor are fixed here rather than read from the data. Unlike
        /// TrySetCurrentRepository, any exception from loading the repository propagates to the
        /// caller.
        /// </summary>
        public static MapItem GetMapItem(object mapListFile)
        {
            BasemapListHelper.MapListRepository mapListRepository = BasemapListHelper.GetRepository(mapListFile);
            // Area is recomputed from the member bounding boxes on every read, so it is taken once
            // here and its four edges are copied below.
            LocationArea area = mapListRepository.Area;
            return new MapItem()
            {
                AreaNorth = area.North,
                AreaWest = area.West,
                AreaSouth = area.South,
                AreaEast = area.East,
                Name = mapListRepository.Name,
                Url = mapListRepository.Url,
                Info = mapListRepository.Info,
                MinZoomLevel = 1,
                MaxZoomLevel = 18,
                Vecmapsettings = new VecmapSettings()
                {
                    FontFactor = 1.1f
                }
            };
        }

        /// <summary>
        /// Returns the cached repository for this exact path string, or builds one. Each list line
        /// is tried first as written, with relative lines resolving against the process's current
        /// directory, and then relative to the list file's own folder. Lines that name no existing
        /// file are skipped silently, and only files ending in ".db" are added, each as a
        /// SimpleRepository. The result is cached even when it holds no databases. The dictionary
        /// uses the default case-sensitive string comparer, so two spellings of the same path build
        /// two separate repositories.
        /// </summary>
        private static BasemapListHelper.MapListRepository GetRepository(object mapListFile)
        {
            if (BasemapListHelper.repositories.ContainsKey((string)mapListFile))
                return BasemapListHelper.repositories[(string)mapListFile];
            BasemapListHelper.MapListRepository mapListRepository = new BasemapListHelper.MapListRepository((string)mapListFile);
            // For a list path with no folder part this is an empty string, and Path.Combine then
            // returns the line unchanged, so the fallback check below only repeats the first one.
            string directoryName = Path.GetDirectoryName((string)mapListFile);
            // The file is read before anything is inserted into the cache, so a missing or
            // unreadable list file throws out of this method, leaves no entry behind, and is read
            // again on the next call.
            string[] lines = File.ReadAllLines((string)mapListFile);
            for (int index = 0; index < lines.Length; ++index)
            {
                string fileName = lines[index];
                // Example: for a list at "maps\a.mfile" holding the line "b.db", "b.db" is first
                // tested against the current directory; if absent, "maps\b.db" is tried; if that
                // is absent too, the line is skipped.
                if (!File.Exists(fileName))
                {
                    fileName = Path.Combine(directoryName, fileName);
                    // Blank lines fail both checks, because the combined path is the folder itself
                    // and a folder is not a file, so they are skipped as well.
                    if (!File.Exists(fileName))
                        continue;
                }
                // Existing files with any other ending are ignored, so the list may mix database
                // files with other entries without error.
                if (fileName.EndsWithCaseInvariant(".db"))
                {
                    SimpleRepository repository = new SimpleRepository(fileName);
                    // Members added here are all SimpleRepository instances, which Analyze relies
                    // on when its foreach casts each member of the composite.
                    mapListRepository.AddRepository((LocalRepository)repository);
                }
            }
            // Add is used instead of the indexer because the ContainsKey check at the top
            // guarantees the key is new on this path.
            BasemapListHelper.repositories.Add((string)mapListFile, mapListRepository);
            return mapListRepository;
        }

        /// <summary>
        /// Generates the WPD type cache for a map directory and then deletes the ".wdb" sources it
        /// was built from. With "maps" as input, sources are looked for in "maps\MAP\%" and the
        /// cache is written to "maps\MAP\%\WPDCACHE", where "%" is a literal folder name. The
        /// external step's return code decides the outcome. A nonzero code throws with the code in
        /// the message and leaves every source file in place, so a failed run can be repeated; zero
        /// deletes the sources.
        /// </summary>
        public static void BuildWpdCache(object mapDirectory)
        {
            try
            {
                // The same pattern serves twice: it selects the files to delete below, and it is
                // embedded in the filter string handed to the generator.
                string searchPattern = "*.wdb";
                // This path is built with an embedded backslash, so its separator is fixed, while
                // cacheDirectory lets Path.Combine insert separators; on Windows both name the
                // same folder.
                string wdbDirectory = Path.Combine((string)mapDirectory, "MAP\\%");
                string cacheDirectory = Path.Combine((string)mapDirectory, "MAP", "%", "WPDCACHE");
                // Concatenation gives the filter "wpd_wm_pm_map1_*.wdb.sqlite".
                string fileFilter = "wpd_wm_pm_map1_" + searchPattern + ".sqlite";
                string output;
                string errorOutput;
                // output and errorOutput receive the step's text output but are not read
                // afterwards; only the returned code is checked.
                int num = BelviVo.Helper.ebD(cacheDirectory, out output, out errorOutput, fileFilter, true, false, wdbDirectory);
                // Throwing before the delete loop is what keeps the source files when generation
                // fails.
                if (num != 0)
                    throw new Exception("Error generating WPD type cache from wdb file: " + num.ToString());
                // Runs only after a zero result, and removes each file matching "*.wdb" directly
                // in the source folder; subfolders are not searched.
                foreach (string wdbFile in Directory.EnumerateFiles(wdbDirectory, searchPattern))
                    File.Delete(wdbFile);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Works out which countries a list file covers without opening any database. Each listed
        /// file that exists is matched to a region, either through the lookup table or, failing
        /// that, from the list file's own name. The regions are split into candidate countries, and
        /// only the countries that every region contains are kept. Null, empty or missing list
        /// paths return an empty list, while a list that yields no common country returns ["All"].
        /// </summary>
        public static List<string> GetCountries(object mapListFile)
        {
            // Builds the lookup table on the first call only; later calls reuse it.
            BasemapListHelper.InitKnownMapFiles();
            List<string> regions = new List<string>();
            if (string.IsNullOrEmpty((string)mapListFile))
                return regions;
            if (!File.Exists((string)mapListFile))
                return regions;
            // Unlike GetRepository, lines are checked only as written, so relative lines resolve
            // against the current directory and are never looked up next to the list file.
            foreach (string fileName in File.ReadAllLines((string)mapListFile))
            {
                if (File.Exists(fileName))
                {
                    FileInfo fileInfo = new FileInfo(fileName);
                    // A file is recognized by its size and its lowercased name together. Example:
                    // a 4785385-byte file named "Europe-Montenegro.mfile" gives the key
                    // "4785385-europe-montenegro.mfile", which maps to "Yugoslavia"; the same name
                    // with any other size finds no entry.
                    string key = fileInfo.Length.ToString() + "-" + fileInfo.Name.ToLower();
                    // When the file is not in the table, the list file's path decides, tested in
                    // order for "States.mfile", "Cities.mfile" and "NCoverage.mfile". A path
                    // containing more than one of these therefore takes the first match. These
                    // fallback branches add their region without a duplicate check, which leaves
                    // the result unchanged because the reduction below ignores repeats.
                    if (BasemapListHelper.knownMapFiles.ContainsKey(key))
                    {
                        string region = BasemapListHelper.knownMapFiles[key];
                        // Regions from the table are deduplicated here, so many regional files of
                        // one country contribute that country once.
                        if (!regions.Contains(region))
                            regions.Add(region);
                    }
                    else if (((string)mapListFile).Contains("States.mfile"))
                        regions.Add("North_America");
                    else if (((string)mapListFile).Contains("Cities.mfile"))
                        regions.Add("US_States");
                    else if (((string)mapListFile).Contains("NCoverage.mfile"))
                        regions.Add("US_Zips");
                    else
                    {
                        // One unrecognized file under a list whose name matches none of the
                        // fallbacks throws away everything gathered so far. The method then
                        // returns a single entry made of "AMap.mfile" followed by the list path,
                        // skipping the country reduction entirely.
                        regions.Clear();
                        regions.Add("AMap.mfile" + (string)mapListFile);
                        return regions;
                    }
                }
            }
            // Splits every region on commas into a deduplicated list of candidate countries. A
            // table value could therefore name several countries separated by commas, although
            // every value in the current table names one.
            List<string> countries = new List<string>();
            foreach (string region in regions)
            {
                foreach (string country in region.Split(new char[1]
        {
          ','
        }))
                {
                    if (!countries.Contains(country))
                        countries.Add(country);
                }
            }
            // Keeps only the countries that appear, as substrings, in every region. Example:
            // regions "France" and "France" leave ["France"]. Regions "France" and "Germany" start
            // from ["France", "Germany"]; the first region removes "Germany" and the second
            // removes "France", leaving nothing, which becomes "All" below.
            foreach (string region in regions)
            {
                bool removed = true;
                // The scan repeats until a full pass over the candidates removes nothing for the
                // current region.
                while (removed)
                {
                    removed = false;
                    foreach (string country in countries)
                    {
                        if (!region.Contains(country))
                        {
                            countries.Remove(country);
                            removed = true;
                            // The break is required because removing from a List<T> while a
                            // foreach is enumerating it throws InvalidOperationException. After
                            // each removal the scan therefore restarts from the beginning with a
                            // fresh enumerator.
                            break;
                        }
                    }
                }
            }
            // The empty case covers an empty list file, list lines that all point at missing
            // files, and regions with no country in common.
            if (countries.Count == 0)
                countries.Add("All");
            return countries;
        }

        /// <summary>
        /// Fills the lookup table once; later calls return at the first check. The field is
        /// assigned before the entries are added, and Dictionary.Add throws ArgumentException on a
        /// repeated key. A repeated key would therefore stop the filling midway and leave a
        /// non-null, partly filled table that later calls accept as complete, so every key must
        /// stay unique.
        /// </summary>
        private static void InitKnownMapFiles()
        {
            if (BasemapListHelper.knownMapFiles != null)
                return;
            BasemapListHelper.knownMapFiles = new Dictionary<string, string>();
            // Each key has the form GetCountries builds: the file's byte length in decimal, a
            // hyphen, then the file name in lower case as FileInfo.Name reports it. Each value is
            // the region text that GetCountries splits on commas and returns.
            BasemapListHelper.knownMapFiles.Add("4785385-europe-montenegro.mfile", "Yugoslavia");
            BasemapListHelper.knownMapFiles.Add("20181070-europe-uk_wales.mfile", "United_Kingdom");
            BasemapListHelper.knownMapFiles.Add("19775321-europe-kosovo.mfile", "Yugoslavia");
            BasemapListHelper.knownMapFiles.Add("156463638-europe-netherlands.mfile", "Netherlands");
            BasemapListHelper.knownMapFiles.Add("93485136-europe-france_pays-de-la-loire.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("35029666-europe-france_centre.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("47227275-europe-france_bretagne.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("219002172-europe-germany.mfile", "Germany");
            BasemapListHelper.knownMapFiles.Add("96496737-europe-france_basse-normandie.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("187973697-europe-germany_nordrhein-westfalen.mfile", "Germany");
            BasemapListHelper.knownMapFiles.Add("22137526-europe-greece.mfile", "Greece");
            BasemapListHelper.knownMapFiles.Add("5168490  -europe-iceland.mfile", "Iceland");
            BasemapListHelper.knownMapFiles.Add("120173418-europe-italy_nord-ovest.mfile", "Italy");
            BasemapListHelper.knownMapFiles.Add("24713640 -europe-luxembourg.mfile", "Luxemburg");
            BasemapListHelper.knownMapFiles.Add("160500326-europe-germany_rheinland-pfalz.mfile", "Germany");
            BasemapListHelper.knownMapFiles.Add("24514574-europe-lithuania.mfile", "Lithuania");
            BasemapListHelper.knownMapFiles.Add("160782197-europe-germany_bayern.mfile", "Germany");
            BasemapListHelper.knownMapFiles.Add("210667661-europe-austria.mfile", "Austria");
            BasemapListHelper.knownMapFiles.Add("173374535-europe-germany_hessen.mfile", "Germany");
            BasemapListHelper.knownMapFiles.Add("34026487 -europe-armenia.mfile", "Russia");
            BasemapListHelper.knownMapFiles.Add("16983471-europe-greece_peloponnese.mfile", "Greece");
            BasemapListHelper.knownMapFiles.Add("167693175-europe-germany_baden-wuerttemberg.mfile", "Germany");
            BasemapListHelper.knownMapFiles.Add("103040-europe-andorra.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("349260-europe-vatican_city.mfile", "Italy");
            BasemapListHelper.knownMapFiles.Add("122513342-europe-italy_nord-est.mfile", "Italy");
            BasemapListHelper.knownMapFiles.Add("7735090-europe-estonia.mfile", "Estonia");
            BasemapListHelper.knownMapFiles.Add("22442088-europe-denmark.mfile", "Denmark");
            BasemapListHelper.knownMapFiles.Add("4231103-europe-finland.mfile", "Finland");
            BasemapListHelper.knownMapFiles.Add("22623-europe-canary_islands.mfile", "Spain");
            BasemapListHelper.knownMapFiles.Add("88020-europe-faroe_islands.mfile", "Malta");
            BasemapListHelper.knownMapFiles.Add("138616893-europe-spain_andalucia.mfile", "Spain");
            BasemapListHelper.knownMapFiles.Add("106904566-europe-spain.mfile", "Spain");
            BasemapListHelper.knownMapFiles.Add("142729-europe-germany_hessen14872.mfile", "Germany");
            BasemapListHelper.knownMapFiles.Add("25421850-europe-slovakia.mfile", "Slovakia");
            BasemapListHelper.knownMapFiles.Add("122712641-europe-spain_cataluna.mfile", "Spain");
            BasemapListHelper.knownMapFiles.Add("20071623-europe-spain_euskadi.mfile", "Spain");
            BasemapListHelper.knownMapFiles.Add("79166802-europe-romania.mfile", "Romania");
            BasemapListHelper.knownMapFiles.Add("41630672-europe-portugal.mfile", "Portugal");
            BasemapListHelper.knownMapFiles.Add("96797990-europe-norway.mfile", "Norway");
            BasemapListHelper.knownMapFiles.Add("38930213-europe-slovenia.mfile", "Slovenia");
            BasemapListHelper.knownMapFiles.Add("124252364-europe-poland.mfile", "Poland");
            BasemapListHelper.knownMapFiles.Add("22231858-europe-hungary.mfile", "Hungary");
            BasemapListHelper.knownMapFiles.Add("183439970-europe-netherlands.mfile", "Netherlands");
            BasemapListHelper.knownMapFiles.Add("31642369-europe-portugal_sul.mfile", "Portugal");
            BasemapListHelper.knownMapFiles.Add("34015784-europe-croatia.mfile", "Croatia");
            BasemapListHelper.knownMapFiles.Add("11257504-europe-latvia.mfile", "Latvia");
            BasemapListHelper.knownMapFiles.Add("167342734-europe-netherlands.mfile", "Netherlands");
            BasemapListHelper.knownMapFiles.Add("6099214-central-europe-czech_republic.mfile", "Czechia");
            BasemapListHelper.knownMapFiles.Add("5169656 -europe-greece_crete.mfile", "Greece");
            BasemapListHelper.knownMapFiles.Add("49324-europe-gibraltar.mfile", "Spain");
            BasemapListHelper.knownMapFiles.Add("7477555-europe-macedonia.mfile", "Yugoslavia");
            BasemapListHelper.knownMapFiles.Add("793346926-europe-italy.mfile", "Italy");
            BasemapListHelper.knownMapFiles.Add("156557598-europe-italy_islands.mfile", "Italy");
            BasemapListHelper.knownMapFiles.Add("50282415-europe-italy_sud.mfile", "Italy");
            BasemapListHelper.knownMapFiles.Add("75109192-europe-italy_centro.mfile", "Italy");
            BasemapListHelper.knownMapFiles.Add("137323077-europe-poland_masovian.mfile", "Poland");
            BasemapListHelper.knownMapFiles.Add("79082270-europe-poland_lesser-poland.mfile", "Poland");
            BasemapListHelper.knownMapFiles.Add("12062-europe-france_corse.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("58059375-europe-turkey.mfile", "Turkey");
            BasemapListHelper.knownMapFiles.Add("17566-europe-european_vessel_tracking_data_without_desctiption_field.mfile", "Spain");
            BasemapListHelper.knownMapFiles.Add("75776-europe-isle_of_man.mfile", "Spain");
            BasemapListHelper.knownMapFiles.Add("55671-europe-france_provence-alpes-cote-d-azur.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("82821-europe-france_poitou-charentes.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("93436-europe-france_nord-pas-de-calais.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("40230-europe-france_aquitaine.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("231900-europe-england_south-east-england.mfile", "United_Kingdom");
            BasemapListHelper.knownMapFiles.Add("99628-europe-france_limousin.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("33708206-europe-france_midi-pyrenees.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("76808-europe-england_east-midlands.mfile", "United_Kingdom");
            BasemapListHelper.knownMapFiles.Add("102207-europe-ireland_northern-ireland.mfile", "United_Kingdom");
            BasemapListHelper.knownMapFiles.Add("186125-europe-england_yorkshire-and-the-humber.mfile", "United_Kingdom");
            BasemapListHelper.knownMapFiles.Add("97686200-europe-france_rhone-alpes.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("2475936433-europe-france.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("40312-europe-france_languedoc-roussillon.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("947228328-europe-germany.mfile", "Germany");
            BasemapListHelper.knownMapFiles.Add("138483-europe-germany_baden-wuerttemberg7.mfile", "Germany");
            BasemapListHelper.knownMapFiles.Add("33142076-europe-united-kingdom.mfile", "United_Kingdom");
            BasemapListHelper.knownMapFiles.Add("200145133-europe-italy_centro.mfile", "Italy");
            BasemapListHelper.knownMapFiles.Add("210440473-europe-italy_islands.mfile", "Italy");
            BasemapListHelper.knownMapFiles.Add("18594530-europe-spain_galicia.mfile", "Spain");
            BasemapListHelper.knownMapFiles.Add("27482810-europe-united_kingdom_scotland.mfile", "Spain");
            BasemapListHelper.knownMapFiles.Add("157055816-europe-italy_sud.mfile", "Italy");
            BasemapListHelper.knownMapFiles.Add("14422-east_timor.mfile", "Indonesia");
            BasemapListHelper.knownMapFiles.Add("30260544-europe-poland_lesser-poland.mfile", "Poland");
            BasemapListHelper.knownMapFiles.Add("15287559-europe-liechtenstein.mfile", "Austria");
            BasemapListHelper.knownMapFiles.Add("55294-europe-ireland.mfile", "Ireland");
            BasemapListHelper.knownMapFiles.Add("7274-europe-french-guiana.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("91250491-europe-france_bretagne.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("118894-europe-denmark.mfile", "Denmark");
            BasemapListHelper.knownMapFiles.Add("182921370-europe-germany.mfile", "Germany");
            BasemapListHelper.knownMapFiles.Add("118985010-europe-germany_niedersachsen.mfile", "Germany");
            BasemapListHelper.knownMapFiles.Add("647466-europe-germany_hessen12374.mfile", "Germany");
            BasemapListHelper.knownMapFiles.Add("185195873-europe-germany_bayern.mfile", "Germany");
            BasemapListHelper.knownMapFiles.Add("170788518-europe-germany_nordrhein-westfalen.mfile", "Germany");
            BasemapListHelper.knownMapFiles.Add("155088-europe-germany_mecklenburg-vorpommern14550.mfile", "Germany");
            BasemapListHelper.knownMapFiles.Add("2699503985-european-russia.mfile", "Russia");
            BasemapListHelper.knownMapFiles.Add("9245051-europe-albania.mfile", "Yugoslavia");
            BasemapListHelper.knownMapFiles.Add("2880860-south-america-suriname.mfile", "Suriname");
            BasemapListHelper.knownMapFiles.Add("5422725-central-europe-bosnia-herzegovina.mfile", "Yugoslavia");
            BasemapListHelper.knownMapFiles.Add("116839482-europe-poland_lodzkie.mfile", "Poland");
            BasemapListHelper.knownMapFiles.Add("409871-europe-malta.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("87906530-europe-french-southern-and-antarctic-lands.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("36368135-europe-poland_lubelskie.mfile", "Poland");
            BasemapListHelper.knownMapFiles.Add("36866323-europe-poland_podkarpackie.mfile", "Poland");
            BasemapListHelper.knownMapFiles.Add("122242508-europe-france_aquitaine.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("111664-america-venezuela.mfile", "Venezuela");
            BasemapListHelper.knownMapFiles.Add("52828991-europe-poland_swietokrzyskie.mfile", "Poland");
            BasemapListHelper.knownMapFiles.Add("76794328-europe-france_auvergne.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("16174973-europe-greece_peloponnese.mfile", "Greece");
            BasemapListHelper.knownMapFiles.Add("215509409-europe-germany_baden-wuerttemberg.mfile", "Germany");
            BasemapListHelper.knownMapFiles.Add("114031-europe-andorra.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("120739262-europe-italy_sud.mfile", "Italy");
            BasemapListHelper.knownMapFiles.Add("390275-europe-vatican_city.mfile", "Italy");
            BasemapListHelper.knownMapFiles.Add("71804-europe-france_champagne-ardenne.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("122621317-europe-italy_nord-ovest.mfile", "Italy");
            BasemapListHelper.knownMapFiles.Add("8285415-europe-estonia.mfile", "Estonia");
            BasemapListHelper.knownMapFiles.Add("83933242-europe-france_lorraine.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("168555167-europe-germany_hessen.mfile", "Germany");
            BasemapListHelper.knownMapFiles.Add("24948940-europe-greece.mfile", "Greece");
            BasemapListHelper.knownMapFiles.Add("86405664-europe-france_alsace.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("32102906-europe-finland.mfile", "Finland");
            BasemapListHelper.knownMapFiles.Add("21491-europe-faroe_islands.mfile", "Malta");
            BasemapListHelper.knownMapFiles.Add("20182-europe-canary_islands.mfile", "Spain");
            BasemapListHelper.knownMapFiles.Add("91214733-europe-france_franche-comte.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("60';103047-europe-andorra.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("25185335-europe-slovakia.mfile", "Slovakia");
            BasemapListHelper.knownMapFiles.Add("17388-europe-gibraltar.mfile", "Spain");
            BasemapListHelper.knownMapFiles.Add("137829324-europe-spain_andalucia.mfile", "Spain");
            BasemapListHelper.knownMapFiles.Add("49149-europe-french-guiana.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("20075453;-europe-spain_euskadi.mfile", "Spain");
            BasemapListHelper.knownMapFiles.Add("85667625-europe-norway.mfile", "Norway");
            BasemapListHelper.knownMapFiles.Add("40835-south-america-suriname.mfile", "Suriname");
            BasemapListHelper.knownMapFiles.Add("155783923-europe-germany_rheinland-pfalz.mfile", "Germany");
            BasemapListHelper.knownMapFiles.Add("40806694-europe-greece_crete.mfile", "Greece");
            BasemapListHelper.knownMapFiles.Add("77875-europe-isle_of_man.mfile", "United_Kingdom");
            BasemapListHelper.knownMapFiles.Add("161376-europe-germany_niedersachsen12090.mfile", "Germany");
            BasemapListHelper.knownMapFiles.Add("79623875-europe-poland.mfile", "Poland");
            BasemapListHelper.knownMapFiles.Add("89299341-europe-poland_masovian.mfile", "Poland");
            BasemapListHelper.knownMapFiles.Add("99091985-europe-poland_opolskie.mfile", "Poland");
            BasemapListHelper.knownMapFiles.Add("122586122-europe-france_ile-de-france.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("22023709-europe-hungary.mfile", "Hungary");
            BasemapListHelper.knownMapFiles.Add("106394-europe-france_raxo-raso.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("65009624-europe-poland_subcarpathian.mfile", "Poland");
            BasemapListHelper.knownMapFiles.Add("193525-europe-germany_nordrhein-westfalen.mfile", "Germany");
            BasemapListHelper.knownMapFiles.Add("27737535-europe-france_haute-normandie.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("216352501-europe-netherlands.mfile", "Netherlands");
            BasemapListHelper.knownMapFiles.Add("84881755-europe-poland_silesian.mfile", "Poland");
            BasemapListHelper.knownMapFiles.Add("4869-europe-greenland.mfile", "Canada");
            BasemapListHelper.knownMapFiles.Add("45939-europe-german_sea.mfile", "Germany");
            BasemapListHelper.knownMapFiles.Add("12029394-europe-switzerland.mfile", "Switzerland");
            BasemapListHelper.knownMapFiles.Add("17887832-europe-luxembourg.mfile", "Luxemburg");
            BasemapListHelper.knownMapFiles.Add("24025-la_reunion.mfile", "Mauritius");
            BasemapListHelper.knownMapFiles.Add("38166-europe-france_franche-comte.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("27625-europe-european_vessel_tracking_data_without_desctiption_field.mfile", "Spain");
            BasemapListHelper.knownMapFiles.Add("39034-europe-north-macedonia.mfile", "Yugoslavia");
            BasemapListHelper.knownMapFiles.Add("193311-europe-germany_brandenburg.mfile", "Germany");
            BasemapListHelper.knownMapFiles.Add("44382-europe-france_midi-pyrenees.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("430893-europe-germany_berlin.mfile", "Germany");
            BasemapListHelper.knownMapFiles.Add("41665-europe-ireland_northern-ireland.mfile", "United_Kingdom");
            BasemapListHelper.knownMapFiles.Add("52342-europe-france_basse-normandie.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("148362-europe-england_yorkshire-and-the-humber.mfile", "United_Kingdom");
            BasemapListHelper.knownMapFiles.Add("104459-europe-france_rhone-alpes.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("81451-europe-england_south-east-england.mfile", "United_Kingdom");
            BasemapListHelper.knownMapFiles.Add("65992-europe-france_centre.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("113338-europe-france_limousin.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("97900-europe-france_pays-de-la-loire.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("18589-europe-france_languedoc-roussillon.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("90844-europe-england_east-midlands.mfile", "United_Kingdom");
            BasemapListHelper.knownMapFiles.Add("37491-europe-france_corse.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("177033-europe-germany_hessen.mfile", "Germany");
            BasemapListHelper.knownMapFiles.Add("27990-europe-france_nord-pas-de-calais.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("57074-europe-france_provence-alpes-cote-d-azur.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("130583-europe-germany_bayern.mfile", "Germany");
            BasemapListHelper.knownMapFiles.Add("113032-europe-france_poitou-charentes.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("115884-europe-england_east-of-england.mfile", "United_Kingdom");
            BasemapListHelper.knownMapFiles.Add("304637-europe-germany_sachsen.mfile", "Germany");
            BasemapListHelper.knownMapFiles.Add("93429-europe-france_bretagne.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("31233-europe-italy_sardegna.mfile", "Italy");
            BasemapListHelper.knownMapFiles.Add("29794019-europe-romania.mfile", "Romania");
            BasemapListHelper.knownMapFiles.Add("23201-south-america-french-guiana.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("15729689-europe-liechtenstein.mfile", "Austria");
            BasemapListHelper.knownMapFiles.Add("200737-europe-belgium_limburg.mfile", "Belgium");
            BasemapListHelper.knownMapFiles.Add("118094208-europe-albania.mfile", "Yugoslavia");
            BasemapListHelper.knownMapFiles.Add("121241-europe-vatican_city.mfile", "Italy");
            BasemapListHelper.knownMapFiles.Add("304279-europe-germany_mecklenburg-vorpommern.mfile", "Germany");
            BasemapListHelper.knownMapFiles.Add("84548-europe-england_north-west-england.mfile", "United_Kingdom");
            BasemapListHelper.knownMapFiles.Add("131067-europe-england_london.mfile", "United_Kingdom");
            BasemapListHelper.knownMapFiles.Add("64885-europe-france_auvergne.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("48169267-europe-belgium_hainaut.mfile", "Belgium");
            BasemapListHelper.knownMapFiles.Add("50027889-europe-belgium_oost-vlaanderen.mfile", "Belgium");
            BasemapListHelper.knownMapFiles.Add("6700-europe-western_sahara.mfile", "Mauritania");
            BasemapListHelper.knownMapFiles.Add("76676499-europe-france_alsace.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("40540379-europe-france_champagne-ardenne.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("297215-europe-germany_sachsen-anhalt.mfile", "Germany");
            BasemapListHelper.knownMapFiles.Add("126378285-europe-germany.mfile", "Germany");
            BasemapListHelper.knownMapFiles.Add("207336-europe-germany_brandenburg.mfile", "Germany");
            BasemapListHelper.knownMapFiles.Add("675825-europe-germany_berlin.mfile", "Germany");
            BasemapListHelper.knownMapFiles.Add("93922-africa-european_vessel_tracking_data_without_desctiption_field.mfile", "Spain");
            BasemapListHelper.knownMapFiles.Add("69745-europe-france_lorraine.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("18599378-europe-luxembourg.mfile", "Luxemburg");
            BasemapListHelper.knownMapFiles.Add("56344-europe-france_franche-comte.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("263688-europe-germany_bremen.mfile", "Germany");
            BasemapListHelper.knownMapFiles.Add("230687-europe-germany_niedersachsen.mfile", "Germany");
            BasemapListHelper.knownMapFiles.Add("116004131-europe-italy_centro.mfile", "Italy");
            BasemapListHelper.knownMapFiles.Add("5158761-europe-greece_crete.mfile", "Greece");
            BasemapListHelper.knownMapFiles.Add("128082-europe-france_limousin.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("301157-europe-germany_mecklenburg-vorpommern.mfile", "Germany");
            BasemapListHelper.knownMapFiles.Add("18418-europe-france_languedoc-roussillon.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("22397967-europe-estonia.mfile", "Estonia");
            BasemapListHelper.knownMapFiles.Add("25113-europe-ireland.mfile", "Ireland");
            BasemapListHelper.knownMapFiles.Add("55524-europe-faroe_islands.mfile", "Malta");
            BasemapListHelper.knownMapFiles.Add("29579-europe-france_pays-de-la-loire.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("103856-europe-germany_nordrhein-westfalen.mfile", "Germany");
            BasemapListHelper.knownMapFiles.Add("92787-europe-france_bretagne.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("128688-europe-france_centre.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("18402-germany_hessen.mfile", "Germany");
            BasemapListHelper.knownMapFiles.Add("19149125-europe-france_rhone-alpes.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("17907-europe-gibraltar.mfile", "Spain");
            BasemapListHelper.knownMapFiles.Add("24332-europe-european_vessel_tracking_data_without_desctiption_field.mfile", "Spain");
            BasemapListHelper.knownMapFiles.Add("57668-europe-austria_salzburg.mfile", "Austria");
            BasemapListHelper.knownMapFiles.Add("18318-europe-france_auvergne.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("167583-europe-germany_hessen.mfile", "Germany");
            BasemapListHelper.knownMapFiles.Add("90840-europe-france_lorraine.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("25345-europe-slovakia.mfile", "Slovakia");
            BasemapListHelper.knownMapFiles.Add("17763-europe-french-guiana.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("63023107-europe-germany.mfile", "Germany");
            BasemapListHelper.knownMapFiles.Add("55927-europe-france_alsace.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("100813-europe-france_basse-normandie.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("18486-europe-ireland_northern-ireland.mfile", "United_Kingdom");
            BasemapListHelper.knownMapFiles.Add("17511-europe-european_vessel_tracking_data_without_desctiption_field.mfile", "Spain");
            BasemapListHelper.knownMapFiles.Add("22808203-europe-italy.mfile", "Italy");
            BasemapListHelper.knownMapFiles.Add("30914-europe-netherlands_utrecht.mfile", "Netherlands");
            BasemapListHelper.knownMapFiles.Add("17506-europe-finland_aland.mfile", "Finland");
            BasemapListHelper.knownMapFiles.Add("18532051-europe-netherlands_zuid-holland.mfile", "Netherlands");
            BasemapListHelper.knownMapFiles.Add("29427548-europe-spain_andalucia.mfile", "Spain");
            BasemapListHelper.knownMapFiles.Add("29430432-europe-spain_galicia.mfile", "Spain");
            BasemapListHelper.knownMapFiles.Add("107917-europe-faroe_islands.mfile", "Malta");
            BasemapListHelper.knownMapFiles.Add("91192-europe-france_midi-pyrenees.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("710-central-asia-armenia.mfile", "Russia");
            BasemapListHelper.knownMapFiles.Add("35465-europe-france_basse-normandie.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("29768-europe-gibraltar.mfile", "Spain");
            BasemapListHelper.knownMapFiles.Add("36880-germany_hessen.mfile", "Germany");
            BasemapListHelper.knownMapFiles.Add("5457562-germany.mfile", "Germany");
            BasemapListHelper.knownMapFiles.Add("17792-europe-ireland.mfile", "Ireland");
            BasemapListHelper.knownMapFiles.Add("17438-europe-greece_peloponnese.mfile", "Greece");
            BasemapListHelper.knownMapFiles.Add("52154-europe-france_auvergne.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("41843-europe-south-america-french-guiana.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("17127-europe-italy_valles-d-aosta.mfile", "Italy");
            BasemapListHelper.knownMapFiles.Add("32591-europe-spain_euskadi.mfile", "Spain");
            BasemapListHelper.knownMapFiles.Add("42155-europe-france_centre.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("20980-mauritania.mfile", "Mauritania");
            BasemapListHelper.knownMapFiles.Add("30639-europe-france_franche-comte.mfile", "France");
            BasemapListHelper.knownMapFiles.Add("18019-europe-germany_brandenburg.mfile", "Germany");
        }

        /// <summary>
        /// Creates the repository cache before any static member runs, so GetRepository can use it
        /// without a null check. The country table is left null for InitKnownMapFiles to build on
        /// demand.
        /// </summary>
        static BasemapListHelper()
        {
            BasemapListHelper.repositories = new Dictionary<string, BasemapListHelper.MapListRepository>();
        }

        public partial class MapListRepository : MultiRepository
        {
            private string filePath;

            private string description;

            private readonly string url;

            private readonly string name;

            /// <summary>
            /// Created on the first GetFileList call. Nothing in this class adds to it, so it holds
            /// whatever callers put into the list returned there.
            /// </summary>
            private List<string> fileList;

            /// <summary>
            /// This and the next five flags are computed together by Analyze and mean something
            /// only once analyzed is true, so read them through their properties.
            /// </summary>
            private bool hasKnownCopyright;

            private bool hasLegacyVersion;

            private bool isAv2File;

            private bool isWpdMap1;

            private bool isWpdMap2;

            private bool isWpd;

            /// <summary>
            /// Set once Analyze completes and never reset here. Databases added to the composite
            /// after the first flag read therefore change no flag.
            /// </summary>
            private bool analyzed;

            public string FilePath
            {
                get
                {
                    return this.filePath;
                }
                set
                {
                    this.filePath = value;
                }
            }

            public string Description
            {
                get
                {
                    return this.description;
                }
                set
                {
                    this.description = value;
                }
            }

            public string Url
            {
                get
                {
                    return this.url;
                }
            }

            public string Name
            {
                get
                {
                    return this.name;
                }
            }

            /// <summary>
            /// Returns the same list instance on every call, so all callers share and modify one
            /// list.
            /// </summary>
            public List<string> GetFileList()
            {
                if (this.fileList == null)
                    this.fileList = new List<string>();
                return this.fileList;
            }

            public string Info
            {
                get
                {
                    // Joins the entries of Countries with " - "; an empty collection gives an
                    // empty string.
                    return string.Join<Country>(" - ", (IEnumerable<Country>)this.Countries);
                }
            }

            /// <summary>
            /// Unions the bounding boxes of the member databases, skipping any box at least 360
            /// degrees wide so that a world-wide member does not swallow the extent of the regional
            /// ones. Example: members 10, 360 and 20 degrees wide give the union of the first and
            /// third boxes. With no members, or only world-wide ones, the whole world is returned.
            /// The result is recomputed on each read.
            /// </summary>
            public LocationArea Area
            {
                get
                {
                    BoundingBox boundingBox1 = (BoundingBox)null;
                    foreach (BoundingBox boundingBox2 in this.BoundingBoxes)
                    {
                        if (boundingBox2.Width < 360.0)
                        {
                            if (boundingBox1 != null)
                                boundingBox1.Add(boundingBox2);
                            else
                                boundingBox1 = boundingBox2;
                        }
                    }
                    if (boundingBox1 == null)
                        boundingBox1 = BoundingBox.WorldBounds;
                    return new LocationArea(boundingBox1.P2.Lat, boundingBox1.P1.Lon, boundingBox1.P1.Lat, boundingBox1.P2.Lon);
                }
            }

            /// <summary>
            /// Scans every member database once and sets the flags; later calls return at once. All
            /// flags are cleared first and the loop only sets them to true, so a flag ends true
            /// when at least one member matches.
            /// </summary>
            private void Analyze()
            {
                if (this.analyzed)
                    return;
                this.hasKnownCopyright = false;
                this.hasLegacyVersion = false;
                this.isAv2File = false;
                this.isWpdMap1 = false;
                this.isWpdMap2 = false;
                this.isWpd = false;
                // The foreach casts each member to SimpleRepository, which holds for composites
                // filled by GetRepository.
                foreach (SimpleRepository current in this)
                {
                    if (current.CopyrightString.ContainsCaseInvariant("Telogis") || current.CopyrightString.ContainsCaseInvariant("CodeRinger"))
                    {
                        this.hasKnownCopyright = true;
                        if (current.VendorVersion.Contains("3.16.1") || current.VendorVersion.Contains("5.8.1"))
                            this.hasLegacyVersion = true;
                    }
                    // Tested on the lowercased file name's ending, so "name.av2-mfile" and any
                    // other name ending in "av2-mfile" both match.
                    if (current.FileName.ToLower().EndsWith("av2-mfile"))
                        this.isAv2File = true;
                    // The three WPD tests are independent substring checks on the lowercased
                    // repository name. Example: "x_wpd_wm_pm_map1_2" sets both isWpdMap1 and
                    // isWpd, while "wpd_wm_pm_map2_x" sets isWpdMap2 but not isWpd, because "_wpd"
                    // needs an underscore before "wpd".
                    if (current.Name.ToLower().Contains("wpd_wm_pm_map1_2"))
                        this.isWpdMap1 = true;
                    if (current.Name.ToLower().Contains("wpd_wm_pm_map2"))
                        this.isWpdMap2 = true;
                    if (current.Name.ToLower().Contains("_wpd"))
                        this.isWpd = true;
                }
                // Set only after the loop, so an exception while reading a member leaves analyzed
                // false and the next flag read repeats the whole scan.
                this.analyzed = true;
            }

            public bool HasKnownCopyright
            {
                get
                {
                    // Every flag property calls Analyze first, so whichever flag is read first
                    // triggers the scan for all six.
                    this.Analyze();
                    return this.hasKnownCopyright;
                }
            }

            public bool HasLegacyVersion
            {
                get
                {
                    this.Analyze();
                    return this.hasLegacyVersion;
                }
            }

            public bool IsAv2File
            {
                get
                {
                    this.Analyze();
                    return this.isAv2File;
                }
            }

            public bool IsWpdMap1
            {
                get
                {
                    this.Analyze();
                    return this.isWpdMap1;
                }
            }

            public bool IsWpdMap2
            {
                get
                {
                    this.Analyze();
                    return this.isWpdMap2;
                }
            }

            public bool IsWpd
            {
                get
                {
                    this.Analyze();
                    return this.isWpd;
                }
            }
        }
    }
}
