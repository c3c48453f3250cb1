/*
 * Provides points-of-interest data for maps. A static dictionary caches one view model per POI
 * database path; all callers share it and never remove entries. For a map item, it builds an
 * online POI source, or, for an offline map, validates the file and builds a T4a, Qmv or Mapsforge
 * source. The first time a source is built, it also fills the map settings' visible categories.
 */
using LanraVia.Db;
using LanraVia.Files;
using LanraVia.Pois;
using LanraVia.Portal;
using LanraVia.Qmv;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SylaNor.Maps.Source;
using SQLite;

namespace BelviVo.PointsOfInterest {
    public class PoiManager {
        /// <summary>
        /// Keyed by the exact path string, so two spellings of one file get separate entries and
        /// connections.
        /// </summary>
        static Dictionary<string, ViewModel> _allPoiDbs;

        static PoiManager() {
	        _allPoiDbs = new Dictionary<string, ViewModel>();
        }

        public static ViewModel GetPois(string path) {

            // Only the first request for a path opens a connection; later requests return the
            // cached view model.
            if (_allPoiDbs.ContainsKey(path) == false) {
                var poiConn = new SQLiteConnectionEx(path, true, false);
                poiConn.AutoClose = true;
	            
	            var vm = new ViewModel(poiConn, poiConn.DatabasePath, Path.GetFileNameWithoutExtension(path), EnumsConsts.eDatatypes.Poi);
                _allPoiDbs.Add(path, vm);
            }

            return _allPoiDbs[path];
        }

        public static IPoiSource GetPoiSource(MapItem mapItem, RenderThemeEx renderTheme = null) {
            IPoiSource poiSource = null;
            if (mapItem.IsOnlinePoiLayer) {
                poiSource = new OnlinePoisPoiSource(mapItem) {
                    RenderthemeEx = renderTheme
                };
            }

            else if (mapItem.IsOfflineMap) {
                var path = mapItem.ValidateOfflineFile(out string error);

                // With no valid offline file path, no source is built and null is returned.
                if (String.IsNullOrEmpty(path)) {
                    return null;
                }
                
                if (mapItem.IsT4a) {
                    poiSource = new T4aPoiSource(mapItem, path) {
                        RenderthemeEx = renderTheme
                    };
                }
                
                else if (mapItem.IsQmv) {
                    var qmv = new QmvPoiSource(mapItem, path);
                    qmv.RenderthemeEx = renderTheme; 
                    poiSource = qmv;
                }
                
                else if (mapItem.IsMapsforgePoi) {
                    poiSource = new MapsforgePoiSource(mapItem, path) {
                        RenderthemeEx = renderTheme
                    };
                }
            }

            if (poiSource != null) {
                var vecmapSettings = mapItem.Vecmapsettings;
                // Categories are seeded only while unset, so a user's saved choice is kept.
                if (vecmapSettings.VisiblePoiCategories == null) {
                    List<string> poiCategories = poiSource.PoiCategories.Where(c => c.DefaultVisible).Select(c => c.Key).ToList();
                    // If no category is visible by default, the first category is shown instead;
                    // with no categories at all, the list holds a single null key.
                    if (poiCategories.Count == 0) {
                        poiCategories = new List<string>();
                        poiCategories.Add(poiSource.PoiCategories.FirstOrDefault()?.Key);
                    }
                    vecmapSettings.VisiblePoiCategories = poiCategories;
                    mapItem.Vecmapsettings = vecmapSettings;
                }
            }
            return poiSource;
        }

       /// <summary>
       /// A null or non-MapItem object gives false.
       /// </summary>
       public static bool MeetsRequirements(object obj) {
            if (obj is MapItem) {
                return (obj as MapItem).IsOfflinePoiLayer;
            }
            return false;
        }

        public static bool MeetsRequirementsForAoiAdd(object obj) {
            // A non-string object becomes null through the as cast before the content match.
            return Filetypes.MatchContent(obj as string, Subtype.MAP);
        }
    }
}
