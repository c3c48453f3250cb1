/*
 * Adapts a Mapsforge POI database, opened through PoiManager for the given version, to IPoiSource.
 * The constructor reads map_version from the metadata table and accepts only v1 or v2; later query
 * building branches on that stored version. Categories are read once from poi_categories and
 * cached, and their comma-joined id keys feed the type filter in GetQueryParams. ToWp styles marks
 * with a render theme built lazily from the map, while GetListIcon uses the separately settable
 * RenderthemeEx.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Pois;
using LanraVia.Portal;
using LanraVia.Qmv;
using SQLite;
using SylaNor.Maps.Source;

namespace BelviVo.PointsOfInterest
{
    public class MapsforgePoiSource : IPoiSource
    {
        private MapItem _map;
        private string _version = "";
        private RenderThemeEx _renderThemeEx;
        private readonly Dictionary<PoiGroup, string> _poiGroupKeys;
        private RenderThemeEx _renderThemeXml;

        public class MfMetadata
        {
            public string name { get; set; }
            public string value { get; set; }
        }

        public MapsforgePoiSource(MapItem map, string version)
        {
            // GetPois runs before the try block, so its failures are not wrapped in the
            // invalid-file message below.
            Viewmodel = PoiManager.GetPois(version);
            _map = map;
            try
            {
                var query = Viewmodel.GetConenction().Query<MfMetadata>("Select * from metadata", false);

                // First throws when no map_version row exists; that exception is caught below and
                // rethrown with its message appended.
                _version = query.First(m => m.name == "map_version").value;
                if (_version != "v2" && _version != "v1")
                    throw new Exception("Unknown query version: " + _version);
            }
            catch (Exception e)
            {
                throw new Exception("Invalid POI VMT file." + Environment.NewLine + e.Message);
            }
        }

        /// <summary>
        /// Built from _map on first access and cached, so ToWp pays the conversion cost only once.
        /// </summary>
        private RenderThemeEx RenderThemeEx => _renderThemeEx ?? (_renderThemeEx = MapsforgeHelpers.ToRenderTheme(_map));

        public object GetListIcon(string category)
        {
            // Uses the public RenderthemeEx, not the lazily built theme, so it depends on whatever
            // a caller assigned there.
            return PoiHelper.GetListIconAsByteArray(category, RenderthemeEx, 16);
        }

        private List<Category> _cats;

        public List<Category> PoiCategories
        {
            get
            {
                if (_cats == null)
                {
                    {
                        var cmd = "select id, name, short_name, parent from poi_categories;";

                        var allcats = Viewmodel.GetConenction().QueryVec<MapsforgePoisVectorMapSource.poi_categories>(cmd).ToList(); // ToList() ist notwendig, denn QueryVec returned ein IEnumerable;

                        // The root is the category whose parent is 0; only its direct children
                        // become listed categories.
                        var rootcat = allcats.Find(c => c.parent == 0);
                        var cats = allcats.Where(c => c.parent == rootcat.id).ToList();
                        // Names hold a German and an English part split by '/': "Essen / Food"
                        // gives "Essen" when German and "Food" otherwise; a name without '/' is
                        // trimmed and used whole.
                        Func<string, string> languagefunc = s =>
                        {
                            var names = s.Split('/');
                            if (names.Length < 2)
                                return s.Trim();

                            if (HelperX.IsGerman)
                                return names[0].Trim();

                            return names[1].Trim();
                        };
                        // Each key lists the ids of the category's direct children, e.g. child 5
                        // with children 12 and 13 gets Key "12,13"; deeper descendants are not
                        // added.
                        _cats = cats.Select(c => new Category()
                        {
                            Key = string.Join(",", allcats.Where(p => p.parent == c.id).Select(p => p.id.ToString())),
                            Icon = "image:16x16:",
                            Label = languagefunc(c.name),
                        })
                        .ToList();
                    }
                }
                return _cats;
            }
        }

        public Dictionary<PoiGroup, string> PoiGroupKeys => _poiGroupKeys;

        public RenderThemeEx RenderthemeEx
        {
            get { return _renderThemeXml; }
            set
            {
                _renderThemeXml = value;
            }
        }

        public ViewModel Viewmodel { get; private set; }

        public IMark ToWp(IMark mark)
        {
            // result is the same object as mark, so the caller's mark is changed in place.
            IMark result = mark;
            SingleStyle style;
            string icon;

            // Tags come from mark.Info; the second style output is discarded.
            MapsforgeHelpers.GetStyleForTags(MapsforgeHelpers.SplitTags(mark.Info), RenderThemeEx, out style, out _, out icon, 0f);

            result.Name = icon;

            // Without a matching style only the name is set and the symbol stays unchanged.
            if (style != null)
            {
                (result as IMarkStyle).Symbol = LanraVia.Extensions.ArrayToBase64String(style.Image);
                (result as IMarkStyle).Flagstyle = 1;
            }

            return result;
        }

        public void GetQueryParams(string category, out string column, out string whereConditions, out string table)
        {
            column = "poi";

            if (string.IsNullOrEmpty(category))
                whereConditions = "";
            else
                whereConditions = string.Format("and v.type in ({0})", ToIdList(category));

            if (_version == "v2")
                table = "view_" + column + "_v2";
            else if (_version == "v1")
                table = "view_poi_v1";
            else
                table = string.Format("view_poi_v3_{0}", _version);
        }

        private static string ToIdList(string category)
        {
            var ids = new List<string>();
            foreach (var part in category.Split(','))
            {
                int id;
                // Non-integer parts are dropped and numbers are normalized, so " 12, x,13" becomes
                // "12,13".
                if (int.TryParse(part.Trim(), out id))
                    ids.Add(id.ToString());
            }
            return string.Join(",", ids);
        }

        public string GetMapQuery(string category, object[] widget_boundingBox)
        {
            string query = "";
            if (_version == "v2")
            {
                // Entries 0 to 3 must be boxed doubles or the casts throw; entry 4 is passed
                // through unformatted.
                query = string.Format(
                    QvxResources.mapsforge_poisV2,
                    Units.FormatDouble5US((double)widget_boundingBox[0]), // lon left
                    Units.FormatDouble5US((double)widget_boundingBox[1]), // lat low
                    Units.FormatDouble5US((double)widget_boundingBox[2]), // lon right
                    Units.FormatDouble5US((double)widget_boundingBox[3]), // lat high
                    widget_boundingBox[4]); // category
            }
            else
                if (_version == "v1")
            {
                query = string.Format(
                    QvxResources.mapsforge_poisV1,
                    Units.FormatDouble5US((double)widget_boundingBox[0]), // lon left
                    Units.FormatDouble5US((double)widget_boundingBox[1]), // lat low
                    Units.FormatDouble5US((double)widget_boundingBox[2]), // lon right
                    Units.FormatDouble5US((double)widget_boundingBox[3]),// lat high
                    widget_boundingBox[4]); // category
            }
            // Empty when the version is neither v1 nor v2.
            return query;
        }

    }
}
