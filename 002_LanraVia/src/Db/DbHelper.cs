/*
 * Static helpers for the mark data model. They name new waypoints, turn XML database columns into
 * objects and back, find map cache files, and classify marks and file names. They also map marks
 * to datatype values and wrapper objects, and build display labels for each datatype. Marks
 * usually take this path: Datatype classifies an IMark, NewMarkEx wraps it with its ViewModel, and
 * GetParent, GetDatabaseName and GetUniqueKey then navigate through that ViewModel. The class has
 * no fields, so the methods share no state and can be called in any order.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Newtonsoft.Json;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using SQLite;

namespace LanraVia.Db
{
	using static EnumsConsts;

	/// <summary>
	/// Every member is static and reads only its arguments and global resources such as
	/// AppResources, HelperX and PlatformDependant.
	/// </summary>
	public class DbHelper
	{
		/// <summary>
		/// Assigns a suggested name to a waypoint.
		/// <para>Does not</para>
		/// Add it to Db
		/// </summary>

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static async Task<int> SetNewWpName(IMark wpmark, int MobNameMode, int MobNameNextNumber, string MobNameFormat, string ShareMyID)
		{
			// Every later step reads or writes wp, so callers must pass a Waypoint; the 'as' cast
			// gives null for any other mark.
			var wp = wpmark as Waypoint;

			try
			{
				// Mode 0 names by share ID, so without an ID it falls back to numbering (mode 1).
				if (MobNameMode == 0 && string.IsNullOrEmpty(ShareMyID))
				{
					MobNameMode = 1;
				}

				if ((MobNameMode == 0) && !string.IsNullOrEmpty(ShareMyID))
				{
					// The name is the share ID, a pipe, then the current time as formatted by
					// HelperX.NowToString.
					wp.Name = ShareMyID + "|" + HelperX.NowToString();
				}
				else if (MobNameMode == 1)
				{
					// Example: counter 7 with format "000" gives "007" and the counter becomes 8.
					// The counter is a value parameter, so the caller sees the advance only
					// through the return value.
					wp.Name = MobNameNextNumber.ToString(MobNameFormat);
					// The increment must follow the formatting so the number just used is not
					// handed out again.
					MobNameNextNumber++;
				}
				else if (MobNameMode == 2)
				{
					// The address lookup is awaited and may find nothing; the name then stays as
					// it was.
					var address = await LanraVia.Portal.MultiSearch.SearchAddress(wp.Coordinate, 15);

					if (address != null)
					{
						// Only a found address changes the mark, and ApplyToMark decides which
						// fields it sets.
						address.ApplyToMark(wp);
					}
				}
			}
			catch (Exception ex)
			{
			}
			finally
			{
				// This runs for every mode, for unknown modes, and after an exception swallowed
				// above. Any waypoint still without a name gets the next number, so a failed
				// address search in mode 2 also uses up one number.
				if (string.IsNullOrEmpty(wp.Name))
				{
					wp.Name = MobNameNextNumber.ToString(MobNameFormat);
					MobNameNextNumber++;
				}
			}
			// The counter returned has advanced once for each number written into the name, so the
			// caller should store it as the next value.
			return MobNameNextNumber;
		}

		#region ---------- DbXmlColumns---------
		/// <summary>
		/// Fills instance lazily. It runs only while instance is null, deserialises the XML if
		/// there is any, and falls back to a default-constructed T. On return instance is never
		/// null unless T cannot be created.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void GetFromDbXml<T>(string xml, ref T instance)
		{

			// An instance that already exists wins, and the XML is ignored, so repeated calls do
			// not parse again or overwrite changes made in memory.
			if (instance != null)
			{
				return;
			}
			if (!string.IsNullOrEmpty(xml))
			{
				Exception ex;
				// The error in ex is not inspected; a failed parse just leaves instance null for
				// the fallback below.
				instance = HelperX.DeserialiseXmlString<T>(xml, out ex);
			}

			if (instance == null)
			{
				// Activator.CreateInstance<T> needs a public parameterless constructor on T.
				instance = Activator.CreateInstance<T>();
			}

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string WriteToDbXml<T>(T instance)
		{

			string dbxml;

			Exception ex;
			// Counterpart to GetFromDbXml; a serialisation error in ex is ignored and whatever
			// string came back is returned.
			dbxml = HelperX.SerialiseXmlString<T>(instance, out ex);

			return dbxml;

		}




		#endregion


		#region ---------- Datenzugriff---------
		/// <summary>
		/// returns PCl instance
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ViewModel GetMapCache(string map_name, EnumsConsts.eDatatypes datatype)
		{
			try
			{
				string filename;
				long size;
				// The size from GetMapCacheName is not needed here; only the cache path with
				// MAP_CACHE_EXTENSION is used.
				filename = DbHelper.GetMapCacheName(map_name, out size, LanraVia.Declares.Constants.MAP_CACHE_EXTENSION);
				// The ViewModel gets a new SQLite connection on the cache file, the full path, and
				// the file name without extension as its name.
				return new ViewModel(new SQLiteConnectionEx(filename, false, false), filename, Path.GetFileNameWithoutExtension(filename), datatype);
			}
			catch (Exception ex)
			{
				// The bare throw rethrows with the original stack trace.
				throw;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetMapCacheName(string map_name, out long size, string ext = "_cache.qvmdb")
		{
			size = 0;
			try
			{
				// The map name is passed through HelperX.StringAZ_09 before it becomes a file
				// name.
				var filename = HelperX.StringAZ_09(map_name, false);
				// Cache files sit in the TILECACHE folder under the app data root. Example: name
				// "Alps" with the default ext gives <root>/<TILECACHE>/Alps_cache.qvmdb if the
				// filter keeps the name as it is.
				var file = Path.Combine(Path.Combine(PlatformDependant.AppDataRootFolder, LanraVia.Declares.Constants.TILECACHE), filename + ext);
				// A missing file leaves size at 0, but the path is still returned so callers can
				// create the cache there.
				if (File.Exists(file))
				{
					FileInfo fileinfo = new FileInfo(file);
					size = fileinfo.Length;
				}
				return file;
			}
			catch (Exception ex)
			{
				throw;
			}

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsInternalLayer(IMark mark)
		{
			if (mark == null)
			{
				return false;
			}

			// A Route never counts as an internal layer, whatever its flags.
			return !(mark is Route) &&
				HelperX.IsFlagSet(mark.Flags, (int)EnumsConsts.MarkFlagsEnum.IsInternal);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsInternalCursor(IMark mark)
		{
			// Both flags go to HelperX.IsFlagSet as one OR-ed mask; IsInternalMyLocation below
			// differs only in its second flag.
			return HelperX.IsFlagSet(mark.Flags,
		 (int)EnumsConsts.MarkFlagsEnum.IsInternal |
		 (int)EnumsConsts.MarkFlagsEnum.IsNotShareMyLocation);
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsInternalMyLocation(IMark mark)
		{
			return HelperX.IsFlagSet(mark.Flags,
		 (int)EnumsConsts.MarkFlagsEnum.IsInternal | (int)EnumsConsts.MarkFlagsEnum.IsCurrentLocation);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsMapCacheFile(string file)
		{
			// This compares the end of the whole name, so a suffix with more than one dot can
			// match, unlike the Path.GetExtension checks below.
			return file.EndsWith(LanraVia.Declares.Constants.MAP_CACHE_EXTENSION,
				StringComparison.CurrentCultureIgnoreCase);
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsDbFile(string file)
		{
			// Path.GetExtension returns the part from the last dot, dot included, so
			// DATABASE_EXTENSION and the constants below must carry the leading dot to match.
			return Path.GetExtension(file).Equals(LanraVia.Declares.Constants.DATABASE_EXTENSION,
				StringComparison.CurrentCultureIgnoreCase);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsGpxFile(string file)
		{
			return Path.GetExtension(file).Equals(LanraVia.Declares.Constants.GPX_EXTENSION,
				StringComparison.CurrentCultureIgnoreCase);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsKmlFile(string file)
		{
			return Path.GetExtension(file).Equals(LanraVia.Declares.Constants.KML_EXTENSION,
				StringComparison.CurrentCultureIgnoreCase);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsPackageFile(string file)
		{
			return Path.GetExtension(file).Equals(LanraVia.Declares.Constants.PACKAGE_EXTENSION,
				StringComparison.CurrentCultureIgnoreCase);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsRoutingFile(string file)
		{
			return Path.GetExtension(file).Equals(LanraVia.Declares.Constants.ROUTING_EXTENSION,
				StringComparison.CurrentCultureIgnoreCase);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsZipfile(string file)
		{
			return Path.GetExtension(file).Equals(LanraVia.Declares.Constants.ZIPFILE_EXTENSION,
				StringComparison.CurrentCultureIgnoreCase);
		}

		/// <summary>
		/// Hängt der Mark bei gleichem Namen " (Doppelt)" an
		/// </summary>
		/// <param name="markex"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AssignDuplicateName(IMarkEx markex)
		{
			var newname = string.Empty;

			//Namen suchen, der noch nicht existiert
			var dupl1 = markex.Mark.Name.Split(new string[] { AppResources.TextDuplicate }, StringSplitOptions.None).FirstOrDefault();
			if (string.IsNullOrEmpty(dupl1))
			{
				// A mark with an empty name, or a name starting with the marker, gets "No name" as
				// its base.
				dupl1 = "No name";
			}
			const int maxduplicates = 99;
			dupl1 = dupl1.Trim() + " " + AppResources.TextDuplicate;
			for (int i = 1; i <= maxduplicates; i++)
			{
				// i = 1 and i = 99 give the bare marker form; 2 to 98 append " (i)". Example: if
				// "Hut <marker>" exists, the next try is "Hut <marker> (2)".
				newname = dupl1 + ((i == 1 || i == maxduplicates) ? "" : " (" + i + ")");
				// A name is free when no mark of the same datatype in the same category has it. If
				// every try is taken, newname keeps the last value tried.
				if (markex.Viewmodel.FindFirstMark(newname, markex.Datatype, markex.Mark.IdCat) == null)
				{
					break;
				}
			}
			try
			{
				// Any exception while assigning the name is swallowed, and the mark keeps its old
				// name.
				markex.Mark.Name = newname;
			}
			catch (Exception ex)
			{

			}

		}




		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsMapFile(string file)
		{
			string ext;
			ext = Path.GetExtension(file).ToLower();
			return LanraVia.Declares.Constants.MAP_DOT_EXTENSIONS.Contains(ext);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string StripRoot(string file, IAllDatatabases allmydata)
		{
			var root = allmydata.RootFolder;

			// The prefix test ignores case, and a file outside the root comes back unchanged.
			if (file.StartsWith(root, StringComparison.CurrentCultureIgnoreCase))
			{
				// The +1 also skips the separator after the root. Example: root "C:\data" and file
				// "C:\data\maps\a.db" give "maps\a.db".
				return file.Substring(root.Length + 1);
			}
			else
			{
				return file;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IMark ReadMarkFromDb(IMarkEx markex)
		{
			if (markex.Viewmodel != null)
			{
				// Reloads the mark by its Id and datatype and replaces markex.Mark with the
				// result. Without a ViewModel the method returns null and markex is left
				// unchanged.
				markex.Mark = markex.Viewmodel.GetMark(markex.Mark.Id, markex.Datatype);
				return markex.Mark;
			}
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetDatabaseName(IMarkEx markex, bool addnewifnew = true)
		{
			try
			{
				// A null markex, or any exception from the private overload, gives an empty
				// string.
				if (markex != null)
				{
					return GetDatabaseName(markex.Mark, markex.Viewmodel, addnewifnew);
				}
			}
			catch (Exception ex)
			{

			}
			return string.Empty;
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string GetDatabaseName(IMark mark, ViewModel viewmodel, bool addnewifnew)
		{
			string retval;
			if (viewmodel != null)
			{
				retval = viewmodel.Name;
			}
			else
			{
				// Without a ViewModel the path is just the mark's own name.
				return mark.Name;
			}

			// A mark in a category gets "<db>/<category name>" with the platform separator. A
			// category itself (IdCat 0) gets its own name, so both give the same form, e.g.
			// "Trip/Huts".
			if (mark?.IdCat != 0)
			{
				retval += Path.DirectorySeparatorChar + viewmodel.GetCategorie(mark.IdCat)?.Name;
			}
			else
			{
				if (mark is Categorie)
				{
					retval += Path.DirectorySeparatorChar + mark.Name;
				}
			}

			// Unsaved marks get the localised "new" text appended only when addnewifnew is set.
			if (IsNewMark(mark) && addnewifnew)
			{
				retval += " (" + AppResources.AppBarNewText + ")";
			}

			return retval;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetUniqueKey(IMarkEx markex)
		{
			if (markex != null && markex.Viewmodel != null)
			{
				// The key is "<db name>_<IdCat>_<Id>", e.g. "Trip_3_42". Unsaved marks (Id 0) in
				// one category share a key.
				return markex.Viewmodel.Name + "_" + markex.Mark.IdCat.ToString() + "_" + markex.Mark.Id.ToString();
			}
			return null;
		}

		/// <summary>
		/// Für neue, noch nicht abgespeicherte Datenfelder ist id = 0
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsNewMark(IMark mark)
		{
			// Only these record types can count as new, and only when their Id is 0. Files,
			// folders, devices and other mark types always return false.
			if (mark is Waypoint ||
				mark is PoiMark ||
				mark is Route ||
				mark is Track ||
				mark is Drawing ||
				mark is Photo ||
				mark is DrawingEntity ||
				mark is Project ||
				mark is Trackpoint ||
				mark is RouteWaypoint ||
				mark is MapItem ||
				mark is Categorie)
			{
				return mark.Id == 0;
			}
			return false;
		}


		/// <summary>
		/// Gibt den Datentyp des Markers als Int in Anlehnung and den EnumsConsts zurück
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static EnumsConsts.eDatatypes Datatype(IMark mark)
		{

			if (mark != null)
			{
				// The checks run top to bottom and the first match wins. If one of these types
				// derives from a later one, moving a branch changes the result.
				if (mark is PoiMark)
				{
					return EnumsConsts.eDatatypes.Poi;
				}
				else if (mark is RouteWaypoint)
				{
					return EnumsConsts.eDatatypes.RouteWP;
				}
				else if (mark is Waypoint)
				{
					return EnumsConsts.eDatatypes.Waypoint;
				}
				else if (mark is Route)
				{
					return EnumsConsts.eDatatypes.Route;
				}
				else if (mark is Track)
				{
					return EnumsConsts.eDatatypes.Track;
				}
				else if (mark is MapItem)
				{
					return EnumsConsts.eDatatypes.Map;
				}
				else if (mark is Trackpoint)
				{
					return EnumsConsts.eDatatypes.Trackpoint;
				}
				else if (mark is Categorie)
				{
					return EnumsConsts.eDatatypes.Categorie;
				}
				else if (mark is GpsDeviceListItem)
				{
					// Both device classes map to the same GpsDevice datatype.
					return EnumsConsts.eDatatypes.GpsDevice;
				}
				else if (mark is GpsDevice)
				{
					return EnumsConsts.eDatatypes.GpsDevice;
				}
				else if (mark is FolderItem)
				{
					return EnumsConsts.eDatatypes.Folder;
				}
				else if (mark is FileItem)
				{
					return EnumsConsts.eDatatypes.Database;
				}
				else if (mark is Project)
				{
					return EnumsConsts.eDatatypes.Project;
				}
				else if (mark is ProjectItem)
				{
					return EnumsConsts.eDatatypes.ProjectItem;
				}
				else if (mark is Connection)
				{
					return EnumsConsts.eDatatypes.Connection;
				}
				else if (mark is ProjParams)
				{
					return EnumsConsts.eDatatypes.ProjParams;
				}
				else if (mark is Drawing)
				{
					return EnumsConsts.eDatatypes.Drawing;
				}
				else if (mark is DrawingEntity)
				{
					return EnumsConsts.eDatatypes.DrawingEntity;
				}
				else if (mark is Photo)
				{
					return EnumsConsts.eDatatypes.Photo;
				}
			}
			// Null marks and types not listed above give None.
			return EnumsConsts.eDatatypes.None;
		}


		/// <summary>
		/// New 1.12.16: Create new MARK according to CAT Datatype
		/// </summary>

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IMark NewMark(Categorie cat, string name, Coordinate coordinate = null)
		{
			IMark mark = null;
			// Only these five datatypes create a mark. Categories of any other datatype give null,
			// which callers must handle.
			switch (cat.Datatype)
			{
				case EnumsConsts.eDatatypes.Waypoint:
					mark = new Waypoint();
					break;
				case EnumsConsts.eDatatypes.Track:
					mark = new Track();
					break;
				case EnumsConsts.eDatatypes.Route:
					mark = new Route();
					break;
				case EnumsConsts.eDatatypes.Map:
					mark = new MapItem();
					break;
				case EnumsConsts.eDatatypes.Project:
					mark = new Project();
					break;
				default:
					break;
			}
			if (mark != null)
			{
				mark.Name = name;
				// IdCat ties the new mark to its category; nothing is written to the database
				// here.
				mark.IdCat = cat.Id;
			}
			return mark;
		}



		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IMarkEx GetParent(IMarkEx markex)
		{
			// New since 5.11.18
			try
			{
				var vm = markex?.Viewmodel;
				var mark = markex?.Mark;
				if (mark != null)
				{
					// Top-level records get their category, wrapped in a CatEx on the same
					// ViewModel. Points get their owning wrapper through IMarkPointEx.Parent, a
					// database gets its folder, and a category gets its database file. Any
					// exception, such as a null ViewModel or a failed cast, is swallowed and gives
					// null.
					switch (DbHelper.Datatype(mark))
					{
						case eDatatypes.Waypoint:
							return new CatEx(vm.GetCategorie(mark.IdCat), vm);
						case eDatatypes.RouteWP:
							return (markex as IMarkPointEx).Parent;
						case eDatatypes.Route:
							return new CatEx(vm.GetCategorie(mark.IdCat), vm);
						case eDatatypes.Track:
							return new CatEx(vm.GetCategorie(mark.IdCat), vm);
						case eDatatypes.Map:
							return new CatEx(vm.GetCategorie(mark.IdCat), vm);
						case eDatatypes.Poi:
							return new CatEx(vm.GetCategorie(mark.IdCat), vm);
						case eDatatypes.Drawing:
							return new CatEx(vm.GetCategorie(mark.IdCat), vm);
						case eDatatypes.Project:
							return new CatEx(vm.GetCategorie(mark.IdCat), vm);
						case eDatatypes.Photo:
							return new CatEx(vm.GetCategorie(mark.IdCat), vm);
						case eDatatypes.Trackpoint:
							return (markex as IMarkPointEx).Parent;
						case eDatatypes.DrawingEntity:
							return (markex as IMarkPointEx).Parent;
						case eDatatypes.Database:
							return (markex as FileEx).ParentFolder;
						case eDatatypes.Categorie:
							// The Database is the parent
							return new FileEx(new FileItem() { Source = vm.Path }, vm);
						case eDatatypes.Folder:
							// The Folder is the parent
							return (markex as FolderEx).ParentFolder;
						case eDatatypes.GpsDevice:
						case eDatatypes.Connection:
							return null;
					}
				}
			}
			catch (Exception ex)
			{

			}
			return null;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IMarkEx NewMarkEx(IMark mark, ViewModel viewmodel = null, IDbOperations dboperations = null, IMarkEx parent = null)
		{
			if (mark != null)
			{
				// Branches are tested in order and the first match wins, so their order decides
				// the wrapper for any type that derives from another in the list.
				if (mark is Waypoint)
				{
					return new WaypointEx(mark as Waypoint, viewmodel);
				}
				else if (mark is Route)
				{
					return new RouteEx(mark as Route, viewmodel);
				}
				else if (mark is RouteWaypoint)
				{
					// Route points attach to the given parent route wrapper when there is one,
					// else only to the ViewModel; the Trackpoint branch below works the same way.
					if (parent != null)
					{
						return new RouteWaypointEx(mark as RouteWaypoint, parent as RouteEx);
					}
					else
					{
						return new RouteWaypointEx(mark as RouteWaypoint, viewmodel);
					}
				}
				else if (mark is Track)
				{
					return new TrackEx(mark as Track, viewmodel);
				}
				else if (mark is Trackpoint)
				{
					if (parent != null)
					{
						return new TrackpointEx(mark as Trackpoint, parent as TrackEx);
					}
					else
					{
						return new TrackpointEx(mark as Trackpoint, viewmodel);
					}
				}
				else if (mark is MapItem)
				{
					return new MapEx(mark as MapItem, viewmodel);
				}
				else if (mark is GpsDevice)
				{
					// The GPS device wrapper takes neither the ViewModel nor dboperations.
					return new LanraVia.Gps.GpsDeviceEx(mark as GpsDevice);
				}
				else if (mark is FolderItem)
				{
					return new FolderEx(mark as FolderItem, dboperations);
				}
				else if (mark is FileItem)
				{
					return new FileEx(mark as FileItem, viewmodel, dboperations);
				}
				else if (mark is Categorie)
				{
					return new CatEx(mark as Categorie, viewmodel);
				}
				else if (mark is Project)
				{
					return new ProjectEx(mark as Project, viewmodel, dboperations);
				}
				else if (mark is ProjectItem)
				{
					return new ProjectItemEx(mark as ProjectItem, viewmodel, dboperations);
				}
				else if (mark is ProjParams)
				{
					return new ProjParamsEx(mark as ProjParams, viewmodel);
				}
				else if (mark is Drawing)
				{
					return new DrawingEx(mark as Drawing, viewmodel);
				}
				else if (mark is DrawingEntity)
				{
					// Drawing entities have no ViewModel fallback and always take the parent cast
					// to DrawingEx, which is null if the parent is missing or of another type.
					return new DrawingEntityEx(mark as DrawingEntity, parent as DrawingEx);
				}
				else if (mark is Photo)
				{
					return new PhotoEx(mark as Photo, viewmodel);
				}
			}
			// Null marks and unlisted types give null.
			return null;
		}




		/// <summary>
		/// Returns the Type of the underlying data object - for NEW fields
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Type DatatypesToType(EnumsConsts.eDatatypes datatype)
		{
			// Reverse of Datatype for the storable record types; Poi, devices, folders, databases
			// and the rest give null.
			switch (datatype)
			{
				case eDatatypes.Waypoint:
					return typeof(Waypoint);
				case eDatatypes.Track:
					return typeof(Track);
				case eDatatypes.Trackpoint:
					return typeof(Trackpoint);
				case eDatatypes.Route:
					return typeof(Route);
				case eDatatypes.RouteWP:
					return typeof(RouteWaypoint);
				case eDatatypes.Map:
					return typeof(MapItem);
				case eDatatypes.Project:
					return typeof(Project);
				case eDatatypes.Categorie:
					return typeof(Categorie);
				case eDatatypes.Drawing:
					return typeof(Drawing);
				case eDatatypes.DrawingEntity:
					return typeof(DrawingEntity);
				case eDatatypes.Photo:
					return typeof(Photo);

				default:
					return null;
			}
		}

		/// <summary>
		/// DropDownText in ViewmodelItemAdd
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string CategorieDefaultName(EnumsConsts.eDatatypes datatype)
		{
			// The IsLanraVia platform uses a fixed German pattern, and other platforms use the
			// localised one. Both must hold a {0} placeholder.
			var my = PlatformDependant.IsLanraVia ? "mein {0}" : AppResources.TextDbMy;
			// Poi always returns its fixed text; MapTile and unlisted datatypes put the enum
			// member name into the pattern.
			switch (datatype)
			{
				case eDatatypes.Waypoint:
					return string.Format(my, AppResources.TextDbWps);
				case eDatatypes.Poi:
					return "meine Punkte";
				case eDatatypes.Track:
					return string.Format(my, AppResources.TextDbTracks);
				case eDatatypes.Route:
					return string.Format(my, AppResources.TextDbRoutes);
				case eDatatypes.Map:
					return string.Format(my, AppResources.TextDbMaps);
				case eDatatypes.MapTile:
					return string.Format(my, datatype.ToString());
				case eDatatypes.Project:
					return string.Format(my, AppResources.TextDbProjects);
				case eDatatypes.Drawing:
					return string.Format(my, AppResources.TextDbDrawings);
				case eDatatypes.Photo:
					return string.Format(my, AppResources.TextDbPhotos);
				default:
					return string.Format(my, datatype.ToString());
			}
		}

		/// <summary>
		/// Returns count so many Records, Routes etc.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string CountRecords(EnumsConsts.eDatatypes datatype, int count)
		{
			// "N0" adds group separators from the current culture, e.g. 1234 gives "1,234" under
			// en-US. A count of 0 or less shows TextNone, with the plural label, e.g. "None
			// Tracks" in English.
			string counttext = count > 0 ? count.ToString("N0") : AppResources.TextNone;
			string typetext = DatatypeToString(datatype, count);
			return counttext + " " + typetext;
		}

		/// <summary>
		/// Save as 20 waypoints
		/// </summary>

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string SaveAsNewString(Selection selection)
		{
			// The selection's count picks the singular or plural label, e.g. 20 gives "Save as"
			// plus the plural waypoint label.
			return AppResources.TextSaveAs + " " + DatatypeToString(selection.Datatype, selection.Count);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string DatatypeToString(EnumsConsts.eDatatypes datatype, int count)
		{
			// The singular form is used only for exactly 1; 0, negative and larger counts all get
			// the plural. Unlisted datatypes return the enum member name.
			switch (datatype)
			{
				case eDatatypes.Waypoint:
					return count == 1 ? AppResources.TextDbWp : AppResources.TextDbWps;
				case eDatatypes.Photo:
					return count == 1 ? AppResources.TextDbPhoto : AppResources.TextDbPhotos;
				case eDatatypes.Track:
					return count == 1 ? AppResources.TextDbTrack : AppResources.TextDbTracks;
				case eDatatypes.Route:
					return count == 1 ? AppResources.TextDbRoute : AppResources.TextDbRoutes;
				case eDatatypes.Map:
					return count == 1 ? AppResources.TextDbMap : AppResources.TextDbMaps;
				case eDatatypes.Record:
					return count == 1 ? AppResources.TextDbRecord : AppResources.TextDbRecords;
				case eDatatypes.Categorie:
					return count == 1 ? AppResources.TextDbCat : AppResources.TextDbCats;
				case eDatatypes.Folder:
					return count == 1 ? AppResources.TextDbFolder : AppResources.TextDbFolders;
				case eDatatypes.Database:
					return count == 1 ? AppResources.TextDbDb : AppResources.TextDbDbs;
				case eDatatypes.Package:
					return count == 1 ? AppResources.TextPackage : AppResources.TextPackages;
				case eDatatypes.Poi:
					return count == 1 ? "POI" : "meine Punkte";
				case eDatatypes.Trackpoint:
					return count == 1 ? AppResources.TextDbTrackpoint : AppResources.TextDbTrackpoints;
				case eDatatypes.RouteWP:
					return count == 1 ? AppResources.TextDbRouteWP : AppResources.TextDbRouteWPs;
				case eDatatypes.Drawing:
					return count == 1 ? AppResources.TextDbDrawing : AppResources.TextDbDrawings;
				case eDatatypes.Project:
					return count == 1 ? AppResources.TextDbProject : AppResources.TextDbProjects;
				case eDatatypes.ProjectItem:
					return count == 1 ? AppResources.TextDbRecord : AppResources.TextDbRecords;
				case eDatatypes.GpsDevice:
					return count == 1 ? AppResources.TextDevice : AppResources.TextDevices;
				case eDatatypes.Files:
					return count == 1 ? AppResources.TextFile : AppResources.TextFiles;
				case eDatatypes.ProjParams:
				case eDatatypes.None:
					return count == 1 ? AppResources.TextDbRecord : AppResources.TextDbRecords;
				default:
					return datatype.ToString();
			}
		}





		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string NewRecord(EnumsConsts.eDatatypes datatype)
		{
			// ProjParams falls through to the photo text; unlisted datatypes get the generic "new"
			// label.
			switch (datatype)
			{
				case eDatatypes.Waypoint:
					return AppResources.TextNewWp;

				case eDatatypes.Track:
					return AppResources.TextNewTrack;

				case eDatatypes.Route:
					return AppResources.TextNewRoute;

				case eDatatypes.RouteWP:
					return AppResources.TextNewRouteWP;

				case eDatatypes.Map:
					return AppResources.TextNewMap;

				case eDatatypes.Database:
					return AppResources.TextNewTable;

				case eDatatypes.Folder:
					// Folder combines two resources with a space between them.
					return AppResources.TextNewFolder + " " + AppResources.MessageNewDatabase;

				case eDatatypes.Project:
					return AppResources.TextNewProject;

				case eDatatypes.Drawing:
					return AppResources.TextNewDrawing;

				case eDatatypes.ProjParams:
				case eDatatypes.Photo:
					return "New Photo";

				default:
					return AppResources.AppBarNewText;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string NewTableName(EnumsConsts.eDatatypes datatype)
		{
			// Datatypes without their own new-table text get the generic "new" label.
			switch (datatype)
			{
				case eDatatypes.Waypoint:
					return AppResources.TextNewTableWp;

				case eDatatypes.Track:
					return AppResources.TextNewTableTrack;

				case eDatatypes.Route:
					return AppResources.TextNewTableRoute;

				case eDatatypes.Map:
					return AppResources.TextNewTableMap;

				case eDatatypes.Project:
					return AppResources.TextNewTableProject;

				case eDatatypes.Drawing:
					return AppResources.TextNewTableDrawing;

				case eDatatypes.Photo:
					return AppResources.TextNewTablePhoto;

				default:
					return AppResources.AppBarNewText;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string DatatypesToString(EnumsConsts.eDatatypes datatype)
		{
			// Plural or collective labels without a count; unmatched datatypes get the same
			// records label as All.
			switch (datatype)
			{
				case eDatatypes.Waypoint:
					return AppResources.TextDbWps;
				case eDatatypes.Track:
					return AppResources.TextDbTracks;
				case eDatatypes.Route:
					return AppResources.TextDbRoutes;
				case eDatatypes.RouteWP:
					return AppResources.TextDbRouteWPs;

				case eDatatypes.Map:
					return AppResources.TextDbMaps;
				case eDatatypes.Project:
					return AppResources.TextDbProjects;
				case eDatatypes.Drawing:
					return  AppResources.TextDbDrawings;

				case eDatatypes.Poi:
					return "meine Punkte";

				case eDatatypes.ProjParams:
					return "Project Parameters";

				case eDatatypes.SharedLocation:
					return AppResources.TextShared;
				case eDatatypes.Database:
					return AppResources.TextDbDb;
				case eDatatypes.Photo:
					return AppResources.TextDbPhotos;
				case eDatatypes.All:
					return AppResources.TextDbRecords;

				case eDatatypes.Categorie:
					return AppResources.TextDbTable;
				default:
					return AppResources.TextDbRecords;
			}
		}





		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string DatatypeToString(EnumsConsts.eDatatypes datatype)
		{
			// Singular labels without a count; ProjectItem shares the project label, DrawingEntity
			// shares the drawing label, and anything unlisted is a record.
			switch (datatype)
			{
				case eDatatypes.Database:
					return AppResources.TextDbDb;
				case eDatatypes.Categorie:
					return AppResources.TextDbTable;
				case eDatatypes.Waypoint:
					return AppResources.TextDbWp;
				case eDatatypes.Track:
					return AppResources.TextDbTrack;
				case eDatatypes.Trackpoint:
					return AppResources.TextDbTrackpoint;
				case eDatatypes.Route:
					return AppResources.TextDbRoute;
				case eDatatypes.RouteWP:
					return AppResources.TextDbRouteWP;

				case eDatatypes.Map:
					return AppResources.TextDbMap;
				case eDatatypes.Project:
					return AppResources.TextDbProject;
				case eDatatypes.ProjectItem:
					return AppResources.TextDbProject;
				case eDatatypes.Drawing:
					return AppResources.TextDbDrawing;
				case eDatatypes.Poi:
					return "POI";

				case eDatatypes.GpsDevice:
					return "GPS Device";
				case eDatatypes.Connection:
					return "Connection";
				case eDatatypes.Folder:
					return AppResources.TextDbFolder;

				case eDatatypes.DrawingEntity:
					return AppResources.TextDbDrawing;
				case eDatatypes.Photo:
					return AppResources.TextDbPhoto;
				default:
					return AppResources.TextDbRecord;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string DatatypeToStringProperCase(EnumsConsts.eDatatypes datatype)
		{
			var s = DatatypeToString(datatype);

			// .ToLower() would do 
			// "Deutsche Großkatzen" => "deutsche großkatzen"
			// "Deutscher Pflanzen Katalog" => Pflanzen ??? => "deutscher pflanzen Katalog"

			return HelperX.IsGerman ?
				s : s.ToLower();
		}

		/// <summary>
		/// New v3.3
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetIntermediatePoint(RouteWaypoint rwp)
		{
			// Marks the point as intermediate and overwrites its style fields with fixed values,
			// so any earlier symbol, size and second colour are lost.
			rwp.IsIntermediatePoint = true;
			rwp.Flagstyle = 2;
			rwp.Symbol = "cross-arrow";
			rwp.Size1 = 100;
			rwp.Color2 = 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void NewMarkOverwriteIfExist(IMarkEx newmarkex)
		{
			// The lookup uses the same key as AssignDuplicateName: name, datatype and category.
			var exist = newmarkex.Viewmodel.FindFirstMark(newmarkex.Mark.Name, newmarkex.Datatype, newmarkex.Mark.IdCat);
			if (exist != null)
			{
				// Overwrite the Info properties of our exist...
				// because Category/Folder assignment ...
				newmarkex.Mark.Id = exist.Id;
			}
		}

		/// <summary>
		/// obsolete: Ersetzen durch MarkStyleFactory.GetStyleToString
		/// </summary>

		[MethodImpl(MethodImplOptions.NoInlining)]
		[System.Obsolete("use MarkStyleFactory.GetStyleToString from now on")]
		public static string GetStyleToString(IMarkStyle mark)
		{
			// Joins the parts that are set with "|" through HelperX.AddToString. Zero or empty
			// fields are left out entirely, so position alone does not show which field a part
			// came from.
			var retval = "";
			if (!string.IsNullOrEmpty(mark.Symbol))
			{
				HelperX.AddToString(ref retval, "|", mark.Symbol);
			}
			if (mark.Color1 != 0)
			{
				// Colours are written in hexadecimal, e.g. Color1 255 gives "FF".
				HelperX.AddToString(ref retval, "|", mark.Color1.ToString("X"));
			}
			if (mark.Color2 != 0)
			{
				HelperX.AddToString(ref retval, "|", mark.Color2.ToString("X"));
			}
			if (mark.Size1 != 0)
			{
				// Sizes use "N2", so 1.5 gives "1.50" under a culture with a dot as decimal
				// separator.
				HelperX.AddToString(ref retval, "|", mark.Size1.ToString("N2"));
			}
			if (mark.Size2 != 0)
			{
				HelperX.AddToString(ref retval, "|", mark.Size2.ToString("N2"));
			}
			return retval;
		}
		#endregion


	}

}
