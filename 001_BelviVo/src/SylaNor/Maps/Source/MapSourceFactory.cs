/*
 * Turns map files into MapItem descriptions and into live map layers, choosing a reader by file
 * extension and falling back to SQLite-header and DEM detection for unknown extensions.
 * ReadMapItem builds the description and LoadMapAsync runs it off the calling thread.
 * TryGetMapSource checks the module license, then resolves a local file path for file-based maps
 * and writes it back into MapItem.Url. CreateMapLayer reads that Url as a filesystem path to build
 * and initialize the IMapLayer for a map control. GetMapFiles lists what on disk belongs to a map,
 * and the only shared state is the QvxApp services.
 */
using System;
using System.Collections.Generic;
using LanraVia;
using LanraVia.Db;
using LanraVia.Dems;
using LanraVia.Qmv;
using BelviVo;
using SylaNor.Maps.Source.Cal;
using SylaNor.Maps.Source.Sqlite;
using Path = System.IO.Path;
using Rootfolder = LanraVia.Files.Rootfolder;
using SylaNor.Maps.Dems;
using System.Threading.Tasks;
using Imaging;
using LanraVia.Localization;
using System.Linq;
using Eto.Forms;

namespace SylaNor.Maps.Source
{
    /// <summary>
    /// Stateless factory: every member is static and works only on its arguments and the QvxApp
    /// services.
    /// </summary>
    public class MapSourceFactory
    {
        public enum Capabilities
        {
            GlobeMainMap = 1,
        }

        /// <summary>
        /// Exceptions thrown by ReadMapItem, such as an unsupported extension, surface at the
        /// await; reportprogress is invoked on the thread-pool thread, not the caller's.
        /// </summary>
        public static async Task<MapItem> LoadMapAsync(string mapfile, ReportProgressDelegate reportprogress)
        {
            MapItem newmap = null;
            // The lambda assigns the captured local, which is read only after the task completes.
            await Task.Run(() => newmap = MapSourceFactory.ReadMapItem(mapfile, reportprogress));
            return newmap;
        }

        /// <summary>
        /// Gets all of the files associated with the map.
        /// </summary>
        public static List<string> GetMapFiles(IMarkEx m)
        {
            // Returns an empty list when nothing is found or a directory or the map file is
            // missing, never null.
            List<string> files = new List<string>();

            var fp = QvxApp.FileOperations;

            var mi = m.Mark as MapItem;

            // Online maps own no source file, so at most their tile cache file is returned, and
            // only if it already exists.
            if (mi.IsOnlineMap)
            {
                var tilepath = QvxApp.DatabaseFactory.GetTileCacheName(mi);
                if (fp.FileExists(tilepath))
                    files.Add(tilepath);
            }
            else
            {
                // The resolve error is discarded; an unresolvable map simply yields an empty list.
                string mapfile = MapSourceExtensions.ResolveMapFile(mi, out var _);

                if (!string.IsNullOrEmpty(mapfile))
                {
                    // fn is the map's folder and fn2 its parent, e.g. C:\maps\Alps\alps.tif gives
                    // fn C:\maps\Alps and fn2 C:\maps.
                    string fn = Path.GetDirectoryName(mapfile);
                    string fn2 = Path.GetDirectoryName(fn);
                    string ext = Path.GetExtension(mapfile).ToLower();
                    string filenamenoext = Path.GetFileNameWithoutExtension(mapfile);

                    if (!fp.DirectoryExists(fn))
                        return files;

                    if(!fp.FileExists(mapfile))
                        return files;

                    // jak je to syroky soubor, tak to musim vsechno dat do adresare:
                    if (ext == ".png")
                    {
                        // For .png maps the folder itself is the single entry, not the individual
                        // files inside it.
                        files.Add(fn);
                        return files;
                    }

                    // A map whose folder sits directly under PackageRoot also returns just that
                    // folder, e.g. PackageRoot\Alps\alps.tif yields PackageRoot\Alps.
                    if (fn2.EqualCaseInvariant(QvxApp.PackageRoot))
                    {
                        files.Add(fn);
                        return files;
                    }

                    //tady pripojim vsechny soubory, co maji stejny nazev, ale jinou koncovku:
                    var si = from files2 in fp.GetFiles(fn, filenamenoext + ".*", false, false)
                        select files2.LocalPathFile;

                    // The pattern is built from the base name, so alps.tif yields alps.tif itself
                    // plus companions such as alps.tfw or alps.cal in the same folder.
                    files.AddRange(si);
                }
            }

            return files;
        }
        
        /// <summary>
        /// Creates a new map from the map file.
        /// </summary>
        public static MapItem ReadMapItem(string mapfile, ReportProgressDelegate reportprogress)
        {
            MapItem mi = null;

            // Lowercasing lets .TIF and .tif take the same branch.
            string ext = Path.GetExtension(mapfile).ToLower();

            // reportprogress is invoked directly, so callers must pass a non-null delegate.
            reportprogress.Invoke(AppResources.LoadingMapX + mapfile, eReportStatus.level3, 0);

            switch (ext)
            {
                case ".ovl":
                    mi = new QmzReader().Import(mapfile, reportprogress);
                    break;

                case ".spk":
                    mi = new TelogisMapReader().Import(mapfile);
                    break;

                case ".map":
                    mi = (MapItem) MapsforgeHelpers.Import(mapfile);
                    break;

                case ".gmap":
                    // The SQLite connection is disposed with the VectorMap once the item is read;
                    // only the description survives this block.
                    using (var vectormap = new VectorMap(new SQLite.SQLiteConnectionEx(mapfile, true, false)))
                    {
                        vectormap.OpenForRead((MapItem) null, null);
                        mi = (MapItem) vectormap.Map;
                        // The id read from the database is cleared here and again after the
                        // switch.
                        mi.Id = 0;
                    }

                    break;

                case ".vmi":
                    using (var reader = new VmiMapReader())
                    {
                        mi = (MapItem) reader.Import(mapfile);
                    }

                    break;

                // These rasters get their item from CalConverter and their georeference from
                // StandardRasterMapReader. For .sid this differs from CreateMapLayer, which draws
                // .sid with SidMapReader.
                case ".bmp":
                case ".jpg":
                case ".pcx":
                case ".sid":
                    mi = CalConverter.OpenMap(mapfile);
                    new StandardRasterMapReader(mapfile, 0).ApplyCalibration(mi);
                    // Every raster branch sets Layer to 10, overriding whatever the reader filled
                    // in.
                    mi.Layer = 10;
                    break;

                case ".png":
                    mi = CalConverter.OpenMap(mapfile);
                    new QbrMapReader().ApplyQbr(mapfile, mi);
                    mi.Layer = 10;
                    break;

                case ".tif":
                case ".tiff":
                    mi = CalConverter.OpenMap(mapfile);
                    using (var r = new TiffMapReader(mapfile))
                    {
                        r.FillMapItem(mi);
                    }

                    mi.Layer = 10;
                    break;

                case ".ecw":
                    mi = CalConverter.OpenMap(mapfile);
                    new EcwMapReader(mapfile).ResolveMapItemInfo(mi);
                    mi.Layer = 10;
                    break;
                
                // Unknown extensions are probed by content: a valid SQLite map header wins over
                // DEM detection. If neither matches, e.g. for .xyz, the exception names the
                // extension.
                default:
                    if (SqliteMapManager.HasValidHeader(mapfile) == true)
                    {
                        mi = (MapItem) SqliteMapManager.LoadMapItem(mapfile, reportprogress);
                    }
                    else if (DemTools.IsDem(mapfile) == true)
                    {
                        mi = DemManager.ReadMapItem(mapfile, reportprogress);
                    }

                    if (mi == null)
                        throw new Exception(AppResources.MsgFileExtensionNotSupported + ext + AppResources.MsgTryForExample);

                    break;
            }

            // Url is stored in Rootfolder's ToQvmPath form. Id is reset to 0 on every successful
            // path, overriding any reader-set id.
            mi.Url = Rootfolder.ToQvmPath(mapfile);
            mi.Id = 0;
            return mi;
        }
        
		/// <summary>
		/// Only MapEx items are checked, and the first failure stops the loop and returns its
		/// error. An empty list or one without maps returns true with an empty error.
		/// </summary>
		public static bool TryGetFirstMapUrl (List<IMarkEx> src, out string error) {
			error = string.Empty;

			foreach (var item in src) {
				if (item is MapEx) {
					if (TryGetMapSource (item.Mark as MapItem, out error) == false) {
						return false;
					}
				}
			}

			return true;
		}
		
        /// <summary>
        /// Order matters: the license check runs first, then kinds that need no local file return
        /// true before any path is resolved. On success for file maps, mi.Url is overwritten with
        /// the resolved path.
        /// </summary>
        public static bool TryGetMapSource(MapItem mi, out string error)
        {
	        error = string.Empty;
	        var moduleid = (string) mi.GetModuleId();

            if (!string.IsNullOrEmpty(moduleid) && QvxApp.AccountManager != null)
            {
                // A failed license check returns false with an empty error string.
                if (QvxApp.AccountManager.CheckModuleLicense(moduleid, mi.Name) == false)
                    return false;
            }

            if (mi.IsUrlFolder == true)
                return true;

            if (mi.IsOnlinePoiLayer == true)
                return true;

            if (mi.Url.StartsWith(SimpleAuth.Dictionary.PubKey, StringComparison.CurrentCultureIgnoreCase))
                return true;

            if (StandardMaps.IsInternal (mi) == true)
                return true;

            // DEM maps additionally need the DemShader feature, checked only after the shortcuts
            // above.
            if (mi.IsDem && QvxApp.AccountManager.ApplySearchTarget(LicenseFeature.DemShader) == false)
                return false;

            var path = MapSourceExtensions.ResolveMapFile(mi, out var resolveerror);

            if (string.IsNullOrEmpty(path))
            {
                error = resolveerror;
                return false;
            }

            // This mutation is what later lets CreateMapLayer treat Url as a filesystem path.
            mi.Url = path;
            return true;
        }
        
        /// <summary>
        /// Returns null both when the map is unsupported or missing, after showing a message, and
        /// when any exception is caught, so callers must handle null.
        /// </summary>
        public static IMapLayer CreateMapLayer(MapEx m, IMapControlQvx1 mapcontrol)
        {
            IMapLayer map = null;
            var mi = (MapItem) m.Mark;

            try
            {
                var progress = mapcontrol.ReportProgress;

                // Thrown inside the try, so it ends up in the catch below as a shown exception.
                if (mi.Url == null)
                    throw new Exception("The map has no address.");

                if (mi.IsOnlinePoiLayer == true)
                {
                    map = new OnlinePoisLayer();
                    map.Init(m, mapcontrol, null);
                    return map;
                }

                if (mi.Url.StartsWith(SimpleAuth.Dictionary.PubKey, StringComparison.CurrentCultureIgnoreCase))
                {
                    // The .mbtiles check is a substring test anywhere in the Url, not just an
                    // extension match.
                    if (mi.Url.Contains(".mbtiles"))
                        map = new MapboxVectorTileReader();
                    else
                        map = new WebTileReader();

                    map.Init(m, mapcontrol, progress);
                    return map;
                }

                if (StandardMaps.IsInternal(mi) == true)
                {
                    // Among internal maps only the empty-world map has a layer; any other internal
                    // map gets the unsupported warning.
                    if (StandardMaps.IsEmptyWorld(mi) == true)
                        map = new EmptyWorld();

                    if (map == null)
                    {
                        Helper.ShowMessage(string.Format(AppResources.MapNotSupported, mi.Url), MessageBoxType.Warning);
                        return null;
                    }

                    map.Init(m, mapcontrol, null);
                    return map;
                }

                if (mi.IsUrlFolder == true)
                {
                    // This calls the MapSourceExtensions variant, not this class's
                    // TryGetMapSource, and discards its error text.
                    if (MapSourceExtensions.TryGetMapSource(mi, out var _) == false)
                    {
                        Helper.ShowMessage(AppResources.MessageFileNotFound + ": " + mi.Url, MessageBoxType.Information);
                        return null;
                    }

                    map = new LocalWebTileReader();
                    map.Init(m, mapcontrol, progress);
                    return map;
                }

                var path = mi.Url;

                // Files are checked with System.IO directly, unlike GetMapFiles, which uses
                // QvxApp.FileOperations.
                if (!System.IO.File.Exists(path))
                {
                    Helper.ShowMessage(AppResources.MessageFileNotFound + ": " + mi.Url, MessageBoxType.Information);
                    return null;
                }

                var ext = Path.GetExtension(path).ToLower();

                // Extensions not listed here fall through to the content-based probing below.
                switch (ext)
                {
                    case ".bmp":
                    case ".jpg":
                    case ".pcx":
                        map = new StandardRasterMapReader(path, 0);
                        map.Init(m, mapcontrol, progress);
                        return map;
                    case ".ecw":
                        map = new EcwMapReader(path);
                        map.Init(m, mapcontrol, progress);
                        return map;
                    case ".vmi":
                        map = new VmiMapReader();
                        map.Init(m, mapcontrol, progress);
                        return map;
                    case ".map":
                        map = new MapsforgeMapVectorMapSource();
                        map.Init(m, mapcontrol, progress);
                        return map;
                    case ".poi":
                        map = new MapsforgePoisVectorMapSource();
                        map.Init(m, mapcontrol, progress);
                        return map;
                    case ".gmap":
                    {
                        // The VectorMap is handed to the child reader and not disposed here,
                        // unlike in ReadMapItem.
                        var vectormap = new VectorMap(new SQLite.SQLiteConnectionEx(path, true, false));
                        vectormap.OpenForRead(mi, progress);

                        // All .gmap maps share one IQmvReader layer on the control, found by
                        // searching the existing layers.
                        var multimap = ((ConcurrentList<IMapLayer>) mapcontrol.Layer).Find(x => x is IQmvReader);

                        // A map with Layer 0 discards the existing shared reader and starts a new
                        // one. The first .gmap creates and returns a new QmvReaderMultiSkia; a
                        // later one with Layer 5 joins the existing reader and the child is
                        // returned; a later one with Layer 0 replaces the reader.
                        if (multimap != null && mi.Layer == 0)
                        {
                            mapcontrol.RemoveLayers(new IMapLayer[] { multimap });
                            multimap = null;
                        }

                        var child = new QmvReaderChild(vectormap, m, mapcontrol);
                        child.Init(m, mapcontrol, progress);

                        if (multimap != null)
                        {
                            map = child;
                        }
                        else
                        {
                            // The shared reader is initialized with no mark of its own; it only
                            // aggregates child readers.
                            multimap = new QmvReaderMultiSkia();
                            multimap.Init(null, mapcontrol, progress);
                            map = multimap;
                        }

                        ((IQmvReader) multimap).AddChildReader(child);
                        return map;
                    }
                    case ".png":
                        map = new QbrMapReader();
                        map.Init(m, mapcontrol, progress);
                        return map;
                    case ".ovl":
                        map = new QmzReader();
                        map.Init(m, mapcontrol, progress);
                        return map;
                    case ".sid":
                        map = new SidMapReader(path);
                        map.Init(m, mapcontrol, progress);
                        return map;
                    case ".tif":
                    case ".tiff":
                        map = TiffMapReader.OpenReader(path);
                        map.Init(m, mapcontrol, progress);
                        return map;
                    case ".spk":
                        map = new TelogisMapReader();
                        map.Init(m, mapcontrol, progress);
                        return map;
                }

                map = null;

                // Same fallback order as ReadMapItem: a SQLite header first, then DEM detection.
                if (SqliteMapManager.HasValidHeader(path) == true)
                {
                    map = (IMapLayer) SqliteMapManager.OpenMapSource(mi);
                }
                else if (DemTools.IsDem(path) == true)
                {
                    map = new DemShadingLayer();
                }

                if (map == null)
                {
                    Helper.ShowMessage(string.Format(AppResources.MapNotSupported, mi.Url), MessageBoxType.Warning);
                    return null;
                }

                map.Init(m, mapcontrol, progress);
                return map;
            }
            catch (Exception ex)
            {
                // The message includes the map Url; execution continues to the final return null.
                Helper.ShowException(ex, false, AppResources.CreateMap + mi.Url);
            }

            return null;
        }
    }
}
