/*
 * Loads map repositories from list files, caches them by list-file path and hands them out either
 * as the calling thread's active repository or as a MapItem carrying bounds, name and country
 * info. A static constructor bootstraps the library and creates the cache before any static member
 * runs; the message bundle and the region table are filled lazily on first use. ResolveRegionNames
 * matches each listed file by its size and lower-cased name against the region table, then keeps
 * only the comma-separated names that every matched region shares. ProcessDirectoryFiles runs an
 * external process for a folder and then deletes the matching files it leaves. The nested
 * CachedRepository groups SimpleRepository members and works out its status flags once, on first
 * query.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Telogis.GeoBase;
using Telogis.GeoBase.Internationalization;
using Telogis.GeoBase.Repositories;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;

namespace Imaging
{
	public class RepositoryLoader
	{
		/// <summary>
		/// Keyed by the exact list-file path string, so two spellings of the same file give two
		/// entries. Entries are added only in GetRepositoryFor, and nothing in this class removes
		/// them.
		/// </summary>
		private static Dictionary<string, CachedRepository> repositoryCache;
		private static MessagesBundle messagesBundle;
		/// <summary>
		/// Stays null until the first ResolveRegionNames call. Keys have the form "file length +
		/// separator + lower-case file name", and values are region strings that may hold
		/// comma-separated names.
		/// </summary>
		private static Dictionary<string, string> regionsBySignature;

		/// <summary>
		/// Reuses the cached bundle unless none exists yet or its CultureID no longer contains the
		/// current resource language. The check is a containment test rather than equality, so a
		/// CultureID holding the language string as part of a longer ID keeps the old bundle.
		/// </summary>
		public static MessagesBundle LoadMessagesBundle()
		{
			if (messagesBundle == null || !messagesBundle.CultureID.ContainsCaseInvariant((string)AppResources.ResourceLanguage))
			{
				messagesBundle = new DirectoryMessagesBundle(StringTable.Lookup(167772), StringTable.Lookup(167790), (string)AppResources.ResourceLanguage, false);
			}
			return messagesBundle;
		}

		/// <summary>
		/// Returns true after switching the thread's repository. Any failure, including a null or
		/// empty path, is caught and returned as an error text built from the path and the
		/// exception message, and the method then returns false.
		/// </summary>
		public static bool TryOpenRepository(object path, out string error)
		{
			error = "";
			try
			{
				// Rejects an empty path with a clear message before File.ReadAllLines in
				// GetRepositoryFor would fail on it.
				if (string.IsNullOrEmpty((string)path))
				{
					throw new Exception(StringTable.Lookup(167810));
				}
				// A repeated call with the same path reuses the cached repository instead of
				// reading the list file again.
				Repository.CurrentThreadRepository = GetRepositoryFor(path);
				return true;
			}
			catch (Exception e)
			{
				error = StringTable.Lookup(167868) + (string)path + StringTable.Lookup(8468) + e.Message;
			}
			return false;
		}

		/// <summary>
		/// Unlike TryOpenRepository, this method catches nothing, so a missing or unreadable list
		/// file throws to the caller.
		/// </summary>
		public static MapItem CreateMapItem(object path)
		{
			CachedRepository repository = GetRepositoryFor(path);
			LocationArea area = repository.ComputeLocationArea();
			// For list files whose path ends with one particular suffix, a negative east edge is
			// replaced outright: an area with East = -10.0 is returned with East = 170.0. Other
			// paths keep the computed value.
			if (((string)path).EndsWith(StringTable.Lookup(167902)) && area.East < 0.0)
			{
				area.East = 170.0;
			}
			MapItem item = new MapItem();
			item.AreaNorth = area.North;
			item.AreaWest = area.West;
			item.AreaSouth = area.South;
			item.AreaEast = area.East;
			item.Name = repository.Name;
			item.Url = repository.Filename;
			item.Info = repository.Info;
			// Every item gets the same zoom range of 1 to 18 and a font factor of 1.1, whatever
			// repository it comes from.
			item.MinZoomLevel = 1;
			item.MaxZoomLevel = 18;
			LanraVia.Qmv.VecmapSettings settings = new LanraVia.Qmv.VecmapSettings();
			settings.FontFactor = 1.1f;
			item.Vecmapsettings = settings;
			return item;
		}

		/// <summary>
		/// Builds the repository on the first request for a path. Each line of the list file is
		/// tried as written, resolved against the working directory, and then relative to the list
		/// file's own folder; lines found in neither place are skipped without error. For example,
		/// the line "a.x" in "maps/set.txt" falls back to "maps/a.x".
		/// </summary>
		private static CachedRepository GetRepositoryFor(object path)
		{
			string listFile = (string)path;
			if (!repositoryCache.ContainsKey(listFile))
			{
				CachedRepository repository = new CachedRepository(listFile);
				string directory = Path.GetDirectoryName(listFile);
				foreach (string line in File.ReadAllLines(listFile))
				{
					string file = line;
					if (!File.Exists(file))
					{
						file = Path.Combine(directory, file);
						if (!File.Exists(file))
						{
							continue;
						}
					}
					// Only lines with the expected file suffix become members. Other existing
					// files are ignored.
					if (file.EndsWithCaseInvariant(StringTable.Lookup(167930)))
					{
						repository.AddRepository(new SimpleRepository(file));
					}
				}
				// A list file with no usable lines is still cached, as an empty CachedRepository.
				repositoryCache.Add(listFile, repository);
			}
			return repositoryCache[listFile];
		}

		/// <summary>
		/// Runs one external program below the folder, passing a filter argument built around the
		/// search pattern and the target subfolder. A non-zero exit code throws with that code
		/// appended to the message.
		/// </summary>
		public static void ProcessDirectoryFiles(object folder)
		{
			string searchPattern = StringTable.Lookup(167944);
			string targetDirectory = Path.Combine((string)folder, StringTable.Lookup(167956));
			string source = Path.Combine((string)folder, StringTable.Lookup(167972), StringTable.Lookup(167986), StringTable.Lookup(168000));
			string filter = StringTable.Lookup(168016) + searchPattern + StringTable.Lookup(168030);
			string primaryOutput;
			string secondaryOutput;
			int result = BelviVo.Helper.ExecuteProcess(source, out primaryOutput, out secondaryOutput, filter, true, false, targetDirectory);
			if (result != 0)
			{
				throw new Exception(StringTable.Lookup(168042) + result);
			}
			// Clean-up happens only after a zero exit code. EnumerateFiles without a SearchOption
			// looks in the top level of the target folder only.
			foreach (string file in Directory.EnumerateFiles(targetDirectory, searchPattern))
			{
				File.Delete(file);
			}
		}

		/// <summary>
		/// Returns an empty list for a null or empty path, or when the list file is missing. Lines
		/// naming files that do not exist are skipped. If every line is skipped, the result is the
		/// single default name added at the end.
		/// </summary>
		public static List<string> ResolveRegionNames(object path)
		{
			InitializeRegionSignatures();
			List<string> regions = new List<string>();
			string listFile = (string)path;
			if (string.IsNullOrEmpty(listFile))
			{
				return regions;
			}
			if (!File.Exists(listFile))
			{
				return regions;
			}
			foreach (string line in File.ReadAllLines(listFile))
			{
				if (!File.Exists(line))
				{
					continue;
				}
				FileInfo fileInfo = new FileInfo(line);
				// The signature uses only the byte length and the lower-cased file name, not the
				// folder. A 1024-byte file named "Area.DAT" gives "1024", then the separator, then
				// "area.dat".
				string signature = fileInfo.Length + StringTable.Lookup(158) + fileInfo.Name.ToLower();
				if (regionsBySignature.ContainsKey(signature))
				{
					string region = regionsBySignature[signature];
					// A known signature adds its region once. The fallback branches below add
					// their fixed region on every matching line, and the later merge into
					// commonNames removes those repeats.
					if (!regions.Contains(region))
					{
						regions.Add(region);
					}
				}
				else if (listFile.Contains(StringTable.Lookup(168112)))
				{
					regions.Add(StringTable.Lookup(168132));
				}
				else if (listFile.Contains(StringTable.Lookup(168148)))
				{
					regions.Add(StringTable.Lookup(168168));
				}
				else if (listFile.Contains(StringTable.Lookup(168184)))
				{
					regions.Add(StringTable.Lookup(168204));
				}
				else
				{
					// With no signature match and no path match, regions found so far are
					// discarded. The method returns a single entry made of a fixed prefix and the
					// list-file path, skipping the merge below.
					regions.Clear();
					regions.Add(StringTable.Lookup(168220) + listFile);
					return regions;
				}
			}
			// Gathers the distinct names from every region's comma-separated list as candidates
			// for the intersection.
			List<string> commonNames = new List<string>();
			foreach (string region in regions)
			{
				foreach (string name in region.Split(new char[] { ',' }))
				{
					if (!commonNames.Contains(name))
					{
						commonNames.Add(name);
					}
				}
			}
			foreach (string region in regions)
			{
				// Keeps only names found in every region. With regions "A,B" and "B,C", the
				// candidates A, B and C shrink to A and B against "A,B", then to B against "B,C".
				// The test is a substring match, so B also survives against a region "AB,C".
				commonNames.RemoveAll(name => !region.Contains(name));
			}
			if (commonNames.Count == 0)
			{
				// Also reached when regions is empty because no listed file existed.
				commonNames.Add(StringTable.Lookup(168252));
			}
			return commonNames;
		}

		/// <summary>
		/// Both strings are resolved at table build time. Dictionary.Add throws on a duplicate key,
		/// so every signature string in the table must be distinct.
		/// </summary>
		private static void AddSignature(int keyId, int valueId)
		{
			regionsBySignature.Add(StringTable.Lookup(keyId), StringTable.Lookup(valueId));
		}

		/// <summary>
		/// The field is set before filling, so later calls return at the null check at once. Many
		/// signatures share a region value; the pairs are looked up by id and carry no meaning in
		/// the ids themselves.
		/// </summary>
		private static void InitializeRegionSignatures()
		{
			if (regionsBySignature != null)
			{
				return;
			}
			regionsBySignature = new Dictionary<string, string>();
			AddSignature(168280, 168374);
			AddSignature(168390, 168374);
			AddSignature(168496, 168374);
			AddSignature(168606, 168374);
			AddSignature(168736, 168814);
			AddSignature(168984, 169082);
			AddSignature(169112, 169216);
			AddSignature(169260, 169082);
			AddSignature(169358, 169082);
			AddSignature(169462, 169082);
			AddSignature(169586, 169082);
			AddSignature(169690, 169082);
			AddSignature(169790, 169082);
			AddSignature(169906, 169082);
			AddSignature(170006, 169082);
			AddSignature(170108, 169082);
			AddSignature(170210, 169082);
			AddSignature(170312, 170416);
			AddSignature(170474, 169082);
			AddSignature(170576, 169082);
			AddSignature(170678, 169082);
			AddSignature(170780, 169082);
			AddSignature(170880, 169082);
			AddSignature(170978, 169082);
			AddSignature(171076, 169082);
			AddSignature(171180, 169082);
			AddSignature(171286, 169082);
			AddSignature(171388, 169082);
			AddSignature(171486, 169082);
			AddSignature(171590, 169082);
			AddSignature(171702, 169082);
			AddSignature(171802, 169082);
			AddSignature(171902, 169082);
			AddSignature(172006, 169082);
			AddSignature(172106, 169082);
			AddSignature(172210, 169082);
			AddSignature(172308, 169082);
			AddSignature(172410, 169082);
			AddSignature(172516, 169082);
			AddSignature(172616, 169082);
			AddSignature(172718, 169216);
			AddSignature(172828, 169216);
			AddSignature(172938, 169082);
			AddSignature(173038, 169082);
			AddSignature(173142, 169082);
			AddSignature(173236, 169082);
			AddSignature(173336, 169082);
			AddSignature(173438, 173538);
			AddSignature(173568, 173666);
			AddSignature(173682, 173790);
			AddSignature(173806, 173790);
			AddSignature(173904, 173790);
			AddSignature(174010, 173790);
			AddSignature(174106, 173790);
			AddSignature(174210, 173790);
			AddSignature(174312, 173790);
			AddSignature(174418, 174518);
			AddSignature(174534, 174518);
			AddSignature(174632, 174518);
			AddSignature(174738, 174518);
			AddSignature(174836, 174518);
			AddSignature(174946, 174518);
			AddSignature(175048, 175156);
			AddSignature(175172, 175156);
			AddSignature(175280, 175156);
			AddSignature(175380, 175480);
			AddSignature(175496, 175480);
			AddSignature(175596, 175480);
			AddSignature(175694, 175480);
			AddSignature(175788, 175480);
			AddSignature(175900, 175480);
			AddSignature(176024, 176126);
			AddSignature(176422, 176528);
			AddSignature(176572, 176528);
			AddSignature(176676, 176784);
			AddSignature(176814, 176528);
			AddSignature(176926, 176528);
			AddSignature(177030, 177146);
			AddSignature(177162, 176528);
			AddSignature(177270, 176528);
			AddSignature(177374, 177494);
			AddSignature(177510, 177616);
			AddSignature(177646, 177494);
			AddSignature(177742, 177862);
			AddSignature(177878, 177862);
			AddSignature(177982, 178088);
			AddSignature(178132, 177862);
			AddSignature(178272, 177862);
			AddSignature(178376, 177862);
			AddSignature(178486, 177862);
			AddSignature(178596, 178700);
			AddSignature(178730, 177862);
			AddSignature(178824, 177862);
			AddSignature(178934, 179040);
			AddSignature(179056, 179040);
			AddSignature(179160, 179040);
			AddSignature(179260, 179040);
			AddSignature(179364, 179468);
			AddSignature(179498, 179040);
			AddSignature(179598, 179468);
			AddSignature(179700, 179040);
			AddSignature(179818, 179040);
			AddSignature(179946, 180058);
			AddSignature(180074, 180058);
			AddSignature(180174, 180058);
			AddSignature(180286, 180394);
			AddSignature(180410, 180394);
			AddSignature(180518, 180394);
			AddSignature(180634, 180742);
			AddSignature(180800, 180742);
			AddSignature(180912, 180742);
			AddSignature(181028, 180742);
			AddSignature(181144, 181250);
			AddSignature(181280, 181250);
			AddSignature(181384, 181250);
			AddSignature(181516, 181250);
			AddSignature(181626, 181250);
			AddSignature(181734, 181250);
			AddSignature(181854, 181250);
			AddSignature(181962, 181250);
			AddSignature(182070, 181250);
			AddSignature(182174, 181250);
			AddSignature(182284, 181250);
			AddSignature(182394, 181250);
			AddSignature(182498, 181250);
			AddSignature(182608, 181250);
			AddSignature(182714, 181250);
			AddSignature(182822, 181250);
			AddSignature(182930, 181250);
			AddSignature(183034, 181250);
			AddSignature(183144, 181250);
			AddSignature(183254, 181250);
			AddSignature(183360, 181250);
			AddSignature(183472, 181250);
			AddSignature(183580, 181250);
			AddSignature(183688, 181250);
			AddSignature(183796, 181250);
			AddSignature(183904, 181250);
			AddSignature(184010, 184112);
			AddSignature(184254, 181250);
			AddSignature(184362, 181250);
			AddSignature(184466, 181250);
			AddSignature(184578, 181250);
			AddSignature(184694, 181250);
			AddSignature(184800, 181250);
			AddSignature(184910, 181250);
			AddSignature(185020, 181250);
			AddSignature(185124, 181250);
			AddSignature(185230, 181250);
			AddSignature(185338, 185452);
			AddSignature(185510, 185452);
			AddSignature(185648, 185452);
			AddSignature(185760, 185452);
			AddSignature(185896, 185998);
			AddSignature(186028, 185998);
			AddSignature(186128, 185998);
			AddSignature(186234, 185998);
			AddSignature(186362, 185998);
			AddSignature(186468, 185998);
			AddSignature(186572, 185998);
			AddSignature(186688, 185998);
			AddSignature(186826, 185998);
			AddSignature(186930, 185998);
			AddSignature(187044, 185998);
			AddSignature(187150, 185998);
			AddSignature(187252, 185998);
			AddSignature(187356, 185998);
			AddSignature(187484, 185998);
			AddSignature(187586, 185998);
			AddSignature(187688, 185998);
			AddSignature(187794, 185998);
			AddSignature(187904, 185998);
			AddSignature(188010, 185998);
			AddSignature(188110, 185998);
			AddSignature(188218, 185998);
			AddSignature(188354, 185998);
			AddSignature(188480, 185998);
			AddSignature(188582, 185998);
			AddSignature(188720, 185998);
			AddSignature(188834, 185998);
			AddSignature(188970, 185998);
			AddSignature(189108, 185998);
			AddSignature(189216, 185998);
			AddSignature(189316, 185998);
			AddSignature(189420, 185998);
			AddSignature(189526, 185998);
			AddSignature(189634, 185998);
			AddSignature(189760, 185998);
			AddSignature(189862, 185998);
			AddSignature(189968, 185998);
			AddSignature(190098, 190226);
			AddSignature(190256, 190394);
			AddSignature(190410, 190394);
			AddSignature(190548, 190658);
			AddSignature(190674, 190658);
			AddSignature(190774, 190658);
			AddSignature(190878, 190658);
			AddSignature(190978, 190658);
			AddSignature(191084, 190658);
			AddSignature(191188, 190658);
			AddSignature(191296, 190658);
			AddSignature(191402, 191514);
			AddSignature(191530, 191638);
			AddSignature(191654, 191638);
			AddSignature(191756, 191638);
			AddSignature(191886, 191988);
			AddSignature(192004, 191988);
			AddSignature(192104, 191988);
			AddSignature(192206, 191988);
			AddSignature(192306, 191988);
			AddSignature(192402, 191988);
			AddSignature(192514, 191988);
			AddSignature(192638, 192742);
			AddSignature(192758, 192742);
			AddSignature(192862, 192742);
			AddSignature(192974, 193072);
			AddSignature(193228, 193334);
			AddSignature(193350, 193334);
			AddSignature(193468, 193586);
			AddSignature(193602, 193586);
			AddSignature(193720, 193586);
			AddSignature(193836, 193586);
			AddSignature(193956, 194066);
			AddSignature(194096, 194212);
			AddSignature(194228, 194212);
			AddSignature(194334, 194212);
			AddSignature(194446, 194212);
			AddSignature(194558, 194212);
			AddSignature(194664, 194212);
			AddSignature(194778, 194212);
			AddSignature(194886, 194212);
			AddSignature(194994, 194212);
			AddSignature(195098, 195206);
			AddSignature(195222, 195206);
			AddSignature(195328, 195206);
			AddSignature(195436, 195206);
			AddSignature(195556, 195206);
			AddSignature(195660, 195206);
			AddSignature(195760, 195206);
			AddSignature(195862, 195206);
			AddSignature(195960, 195206);
			AddSignature(196078, 195206);
			AddSignature(196208, 196322);
			AddSignature(196338, 196322);
			AddSignature(196448, 196322);
			AddSignature(196562, 196666);
			AddSignature(196682, 196666);
			AddSignature(196788, 196666);
			AddSignature(196900, 197010);
			AddSignature(197068, 197010);
			AddSignature(197180, 197010);
			AddSignature(197300, 197010);
			AddSignature(197418, 197528);
			AddSignature(197558, 197528);
			AddSignature(197666, 197528);
			AddSignature(197802, 197528);
			AddSignature(197916, 197528);
			AddSignature(198026, 197528);
			AddSignature(198148, 197528);
			AddSignature(198256, 197528);
			AddSignature(198366, 197528);
			AddSignature(198474, 197528);
			AddSignature(198586, 197528);
			AddSignature(198698, 197528);
			AddSignature(198806, 197528);
			AddSignature(198920, 197528);
			AddSignature(199028, 197528);
			AddSignature(199138, 197528);
			AddSignature(199276, 197528);
			AddSignature(199406, 197528);
			AddSignature(199538, 197528);
			AddSignature(199646, 197528);
			AddSignature(199756, 197528);
			AddSignature(199868, 197528);
			AddSignature(199976, 197528);
			AddSignature(200088, 197528);
			AddSignature(200198, 197528);
			AddSignature(200306, 197528);
			AddSignature(200416, 197528);
			AddSignature(200526, 197528);
			AddSignature(200634, 197528);
			AddSignature(200744, 197528);
			AddSignature(200846, 197528);
			AddSignature(200952, 197528);
			AddSignature(201066, 197528);
			AddSignature(201184, 197528);
			AddSignature(201292, 197528);
			AddSignature(201404, 197528);
			AddSignature(201514, 197528);
			AddSignature(201620, 197528);
			AddSignature(201728, 197528);
			AddSignature(201830, 201928);
			AddSignature(201986, 202094);
			AddSignature(202124, 202094);
			AddSignature(202234, 202094);
			AddSignature(202342, 202094);
			AddSignature(202452, 202094);
			AddSignature(202586, 202094);
			AddSignature(202698, 202094);
			AddSignature(202808, 202094);
			AddSignature(202930, 202094);
			AddSignature(203040, 202094);
			AddSignature(203148, 202094);
			AddSignature(203258, 202094);
			AddSignature(203368, 202094);
			AddSignature(203480, 202094);
			AddSignature(203588, 202094);
			AddSignature(203698, 202094);
			AddSignature(203808, 202094);
			AddSignature(203914, 202094);
			AddSignature(204022, 202094);
			AddSignature(204140, 202094);
			AddSignature(204254, 202094);
			AddSignature(204370, 202094);
			AddSignature(204482, 202094);
			AddSignature(204590, 202094);
			AddSignature(204704, 202094);
			AddSignature(204822, 202094);
			AddSignature(204930, 202094);
			AddSignature(205038, 202094);
			AddSignature(205150, 202094);
			AddSignature(205260, 202094);
			AddSignature(205398, 202094);
			AddSignature(205528, 202094);
			AddSignature(205660, 202094);
			AddSignature(205772, 202094);
			AddSignature(205880, 202094);
			AddSignature(205990, 202094);
			AddSignature(206102, 202094);
			AddSignature(206208, 202094);
			AddSignature(206316, 202094);
			AddSignature(206434, 202094);
			AddSignature(206542, 202094);
			AddSignature(206654, 202094);
			AddSignature(206754, 206862);
			AddSignature(206892, 206862);
			AddSignature(207004, 206862);
			AddSignature(207114, 206862);
			AddSignature(207226, 206862);
			AddSignature(207362, 206862);
			AddSignature(207474, 206862);
			AddSignature(207584, 206862);
			AddSignature(207706, 206862);
			AddSignature(207818, 206862);
			AddSignature(207928, 206862);
			AddSignature(208040, 206862);
			AddSignature(208152, 206862);
			AddSignature(208266, 206862);
			AddSignature(208376, 206862);
			AddSignature(208486, 206862);
			AddSignature(208596, 206862);
			AddSignature(208704, 206862);
			AddSignature(208812, 206862);
			AddSignature(208932, 206862);
			AddSignature(209046, 206862);
			AddSignature(209166, 206862);
			AddSignature(209278, 206862);
			AddSignature(209386, 206862);
			AddSignature(209500, 206862);
			AddSignature(209622, 206862);
			AddSignature(209732, 206862);
			AddSignature(209840, 206862);
			AddSignature(209954, 206862);
			AddSignature(210064, 206862);
			AddSignature(210206, 206862);
			AddSignature(210340, 206862);
			AddSignature(210476, 206862);
			AddSignature(210588, 206862);
			AddSignature(210696, 206862);
			AddSignature(210806, 206862);
			AddSignature(210918, 206862);
			AddSignature(211026, 206862);
			AddSignature(211136, 206862);
			AddSignature(211258, 206862);
			AddSignature(211366, 206862);
			AddSignature(211478, 206862);
		}

		/// <summary>
		/// Creating an instance only repeats the bootstrap call; all loader state is static.
		/// </summary>
		public RepositoryLoader()
		{
			Bootstrapper.Initialize();
		}

		/// <summary>
		/// Runs before any static member is used, so repositoryCache exists before GetRepositoryFor
		/// reads it.
		/// </summary>
		static RepositoryLoader()
		{
			Bootstrapper.Initialize();
			repositoryCache = new Dictionary<string, CachedRepository>();
		}

		/// <summary>
		/// Joins the SimpleRepository members read from one list file. Name is the list-file name
		/// without its extension, so "maps/europe.lst" gives "europe".
		/// </summary>
		public class CachedRepository : MultiRepository
		{
			/// <summary>
			/// Starts as an empty string and changes only through SetCopyright; buildVersion
			/// follows the same rule.
			/// </summary>
			private string copyright;
			private string buildVersion;
			private readonly string fileName;
			private readonly string name;
			/// <summary>
			/// Created on the first GetFileList call. Callers get the live list, so anything they
			/// add changes this repository's copy.
			/// </summary>
			private List<string> fileList;
			private bool isLoaded;
			private bool isReady;
			private bool isSimple;
			private bool isPartial;
			private bool isAlternate;
			private bool isExcluded;
			/// <summary>
			/// Once set, ComputeFlags returns at once, and nothing here clears this field. Members
			/// added after the first Is* query therefore do not change the flags.
			/// </summary>
			private bool flagsComputed;

			public string GetCopyright()
			{
				return copyright;
			}

			public void SetCopyright(string value)
			{
				copyright = value;
			}

			public string GetBuildVersion()
			{
				return buildVersion;
			}

			public void SetBuildVersion(string value)
			{
				buildVersion = value;
			}

			public string Filename
			{
				get
				{
					return fileName;
				}
			}

			public string Name
			{
				get
				{
					return name;
				}
			}

			public CachedRepository(string fileName)
			{
				Bootstrapper.Initialize();
				copyright = "";
				buildVersion = "";
				this.fileName = fileName;
				name = Path.GetFileNameWithoutExtension(fileName);
			}

			public List<string> GetFileList()
			{
				if (fileList == null)
				{
					fileList = new List<string>();
				}
				return fileList;
			}

			/// <summary>
			/// Joins the Countries exposed by the base repository, using each Country's string form
			/// and the same separator that TryOpenRepository places between path and message.
			/// </summary>
			public string Info
			{
				get
				{
					return string.Join<Country>(StringTable.Lookup(8468), (IEnumerable<Country>)Countries);
				}
			}

			/// <summary>
			/// Merges every member bounding box narrower than 360 degrees and ignores full-width
			/// ones. With no qualifying box it falls back to world bounds. The P2 and P1 corners
			/// feed North, West, South and East, which CreateMapItem copies unchanged.
			/// </summary>
			public LocationArea ComputeLocationArea()
			{
				BoundingBox bounds = null;
				foreach (BoundingBox box in BoundingBoxes)
				{
					if (box.Width < 360.0)
					{
						if (bounds != null)
						{
							bounds.Add(box);
						}
						else
						{
							bounds = box;
						}
					}
				}
				if (bounds == null)
				{
					bounds = BoundingBox.WorldBounds;
				}
				return new LocationArea(bounds.P2.Lat, bounds.P1.Lon, bounds.P1.Lat, bounds.P2.Lon);
			}

			/// <summary>
			/// Each flag becomes true if any single member matches, so one matching member is
			/// enough. isReady can be set only for a member that also set isLoaded. Every member is
			/// cast to SimpleRepository, so a member of another type throws InvalidCastException.
			/// </summary>
			private void ComputeFlags()
			{
				if (flagsComputed)
				{
					return;
				}
				isLoaded = false;
				isReady = false;
				isSimple = false;
				isPartial = false;
				isAlternate = false;
				isExcluded = false;
				// The enumerator is disposed in finally even when a cast throws. In that case
				// flagsComputed stays false and the next query starts again from the reset flags.
				IEnumerator enumerator = GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						SimpleRepository repository = (SimpleRepository)enumerator.Current;
						string copyrightText = repository.CopyrightString;
						// The non-short-circuit "|" evaluates both tests, but the result matches
						// "||".
						if (copyrightText.ContainsCaseInvariant(StringTable.Lookup(230814)) | copyrightText.ContainsCaseInvariant(StringTable.Lookup(230830)))
						{
							isLoaded = true;
							string vendorVersion = repository.VendorVersion;
							if (vendorVersion.Contains(StringTable.Lookup(230842)) | vendorVersion.Contains(StringTable.Lookup(230854)))
							{
								isReady = true;
							}
						}
						// isSimple depends on the member's file-name suffix, compared in lower
						// case. The three flags below test substrings of the lower-cased member
						// name.
						if (repository.FileName.ToLower().EndsWith(StringTable.Lookup(230866)))
						{
							isSimple = true;
						}
						string lowerName = repository.Name.ToLower();
						if (lowerName.Contains(StringTable.Lookup(230886)))
						{
							isPartial = true;
						}
						if (lowerName.Contains(StringTable.Lookup(230902)))
						{
							isAlternate = true;
						}
						if (lowerName.Contains(StringTable.Lookup(230918)))
						{
							isExcluded = true;
						}
					}
				}
				finally
				{
					IDisposable disposable = enumerator as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
				flagsComputed = true;
			}

			/// <summary>
			/// Each Is* accessor triggers the one-time ComputeFlags pass on its first call, so the
			/// order of the queries does not matter.
			/// </summary>
			public bool IsLoaded()
			{
				ComputeFlags();
				return isLoaded;
			}

			public bool IsReady()
			{
				ComputeFlags();
				return isReady;
			}

			public bool IsSimple()
			{
				ComputeFlags();
				return isSimple;
			}

			public bool IsPartial()
			{
				ComputeFlags();
				return isPartial;
			}

			public bool IsAlternate()
			{
				ComputeFlags();
				return isAlternate;
			}

			public bool IsExcluded()
			{
				ComputeFlags();
				return isExcluded;
			}
		}
	}
}
