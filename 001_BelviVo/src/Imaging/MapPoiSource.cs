/*
 * Adapts a SQLite POI database to the IPoiSource interface so the rest of the app can search and
 * show map points. The constructor fetches the database through PoiManager and reads a category
 * filter value, either "dpi" or "poi". GetQueryParams and GetMapQuery then use that value to pick
 * the key and the table to query. PoiCategories builds the category list on first use, and ToWp
 * gives each mark a name and symbol from a render theme that is loaded lazily from the map item.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Imaging
{
    public class MapPoiSource : LanraVia.Pois.IPoiSource
    {
        private readonly bool defaultPoiCategories = true;
        private List<LanraVia.Portal.Category> poiCategories = null;
        private readonly Dictionary<LanraVia.Qmv.PoiGroup, string> poiGroupKeys;
        private string categoryFilter = "";


        public bool DefaultPoiCategories
        {
            get
            {
                return defaultPoiCategories;
            }
        }

        public List<LanraVia.Portal.Category> PoiCategories
        {
            get
            {
                if (poiCategories == null)
                {
                    // Rows come back sorted by name, ignoring case, and that order carries through
                    // to the resulting category list.
                    var p = Viewmodel.GetConenction().QueryVec<SylaNor.Maps.Source.MapsforgePoisVectorMapSource.poi_categories>("SELECT id, parent, name FROM 'poi_categories' ORDER BY name COLLATE NOCASE").ToList();

                    var parent = p.Find(c => c.parent == 0); // Wurzel finden

                    // Only the direct children of the root become top-level categories.
                    var f = p.Where(c => c.parent == parent.id).ToList();
                    // Picks the language part of a category name, so "Bäckerei/Bakery" yields
                    // "Bäckerei" when German is active and "Bakery" otherwise. A name with no
                    // slash is returned trimmed.
                    Func<string, string> Endung = (s) =>
                    {
                        var parts = s.Split('/');

                        return parts.Length >= 2 ? (LanraVia.HelperX.IsGerman ? parts[0] : parts[1]).Trim() : s.Trim();
                    };
                    // Each Key joins the ids of direct children only, so category 5 with children
                    // 12 and 13 gets "12;13", and a childless category gets an empty key.
                    poiCategories = f.Select(c => new LanraVia.Portal.Category
                    {
                        Key = string.Join(";", p.Where(t => t.parent == c.id).Select(x => x.id.ToString())),
                        Icon = "32",
                        Label = Endung(c.name)
                    }).ToList();
                }
                return poiCategories;
            }

        }

        public MapPoiSource(LanraVia.Db.MapItem mapitem, string filepath)
        {
            mapItem = mapitem;
            Viewmodel = (LanraVia.Db.ViewModel)LanraVia.Pois.PoiManager.GetOrCreatePoiDb(filepath);
            GetCategoriesFilter();
        }

        private void GetCategoriesFilter()
        {
            try
            {
                // Collects the distinct names of categories that poi_views refers to.
                var query4 = ((SQLiteConnectionEx)Viewmodel.GetConenction()).Query<CategoryRow>("SELECT poi_categories.name FROM [poi_views] INNER JOIN [poi_categories] ON poi_views.category_id = poi_categories.id GROUP BY poi_categories.name", false);


                // First throws if no row is named "dpi", and the catch below wraps that, so on
                // success categoryFilter holds "dpi".
                categoryFilter = query4.First(m => m.Name == "dpi").Name;

                if (categoryFilter != "dpi" && categoryFilter != "poi")
                {
                    throw new Exception("POI-Kategorien Abfrage Fehler :" + categoryFilter);
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the one thrown above, is rethrown as a new exception
                // that carries only the inner message after a line break, not the inner exception
                // itself.
                throw new Exception("POI-Kategorien Abfrage Fehler :" + Environment.NewLine + ex.Message);
            }
        }

        public Dictionary<LanraVia.Qmv.PoiGroup, string> PoiGroupKeys
        {
            get
            {
                return poiGroupKeys;
            }
        }

        private object mapItem;
        private object renderTheme;
        /// <summary>
        /// Set from outside and read only by GetListIcon, separate from the theme that ToWp uses.
        /// </summary>
        public LanraVia.Qmv.RenderThemeEx RenderthemeEx
        {
            get
            {
                return renderThemeEx;
            }
            set
            {
                renderThemeEx = value;
            }
        }

        private LanraVia.Qmv.RenderThemeEx LoadedRenderTheme
        {
            get
            {
                // Loads the theme from the map item on first access and caches it in renderTheme.
                // This depends on the constructor having stored a MapItem.
                return (LanraVia.Qmv.RenderThemeEx)(renderTheme ?? (renderTheme = BelviVo.Renderthemes.RenderThemeFactory.GetMapItemRenderTheme((LanraVia.Db.MapItem)mapItem)));
            }
        }

        private LanraVia.Db.ViewModel viewModel;
        public LanraVia.Db.ViewModel Viewmodel
        {
            get
            {
                return viewModel;
            }
            private set
            {
                viewModel = value;
            }
        }



        private LanraVia.Qmv.RenderThemeEx renderThemeEx;


        public LanraVia.Db.IMark ToWp(LanraVia.Db.IMark wp)
        {
            LanraVia.Qmv.SingleStyle style = null;

            // Splits the mark's Info into tags and looks up the matching style and display name in
            // the loaded theme.
            SylaNor.Maps.Source.MapsforgeHelpers.GetStyleForTags(SylaNor.Maps.Source.MapsforgeHelpers.SplitTags(((LanraVia.Db.IMark)wp).Info), LoadedRenderTheme, out style, out _, out var namestr, 0);

            {
                ((LanraVia.Db.IMark)wp).Name = namestr;
            }
            {
                // The name is always overwritten, but the symbol and flag style stay unchanged
                // when no style matches.
                if (style != null)
                {
                    (((LanraVia.Db.IMarkStyle)wp)).Symbol = LanraVia.Extensions.ArrayToBase64String(style.Image);
                    (((LanraVia.Db.IMarkStyle)wp)).Flagstyle = 1;
                }
            }
            return wp;
        }

        /// <summary>
        /// paramstr is a code fragment that binds parameter 2 with wildcards, so "Post" gives
        /// "\nstmt.Bind(2, '%Post%');". The key ends up equal to categoryFilter.
        /// </summary>
        public void GetQueryParams(string fullname, out string catstr, out string paramstr, out string key)
        {
            catstr = "dpi";
            paramstr = string.IsNullOrEmpty(fullname) ? "" : $"\nstmt.Bind(2, '%{fullname}%');";
            key = $"{categoryFilter}";
            if (categoryFilter == "dpi")
            {
                key = $"{catstr}";
             }
            else if (categoryFilter == "poi")
            {
                key = "poi";
            }
        }

        /// <summary>
        /// paras[0] to paras[3] must be boxed doubles for minimum x, maximum x, minimum y and
        /// maximum y, formatted with five decimals in US style. paras[4] goes into LIKE as it
        /// stands, so it must already be a quoted pattern. The result is an empty string when the
        /// filter is neither value.
        /// </summary>
        public string GetMapQuery(string fullname, object[] paras)
        {
            string strSQL = "";

            if (categoryFilter == "poi")
            {
                // Fills the two category columns with null so this query has the same seven
                // columns as the "dpi" query.
                strSQL = string.Format("SELECT id, category_id, name, x ,y , null,null FROM 'pois' where pois.x >= " + "{0}" + " and pois.x <= " + "{1}" + " and pois.y >= " + "{2}" + " and pois.y <= " + "{3}" + "  and pois.name like " + "{4}" + " LIMIT 500", LanraVia.Geo.Units.FormatDouble5US((double)paras[0]), LanraVia.Geo.Units.FormatDouble5US((double)paras[1]), LanraVia.Geo.Units.FormatDouble5US((double)paras[2]), LanraVia.Geo.Units.FormatDouble5US((double)paras[3]), paras[4]);
            }

            if (categoryFilter == "dpi")
            {
                // Joins poi_categories so the last two columns hold the category id and name. Both
                // variants cap the result at 500 rows.
                strSQL = string.Format("SELECT poi_items.id, category_id, name, x, y, poi_categories.id, poi_categories.name FROM 'poi_items' INNER JOIN poi_categories ON poi_items.category_id = poi_categories.id where poi_items.x >= " + "{0}" + " and poi_items.x <= " + "{1}" + " and poi_items.y >= " + "{2}" + " and poi_items.y <= " + "{3}" + "  and poi_items.name like " + "{4}" + " LIMIT 500", LanraVia.Geo.Units.FormatDouble5US((double)paras[0]), LanraVia.Geo.Units.FormatDouble5US((double)paras[1]), LanraVia.Geo.Units.FormatDouble5US((double)paras[2]), LanraVia.Geo.Units.FormatDouble5US((double)paras[3]), paras[4]);
            }

            return strSQL;
        }

        public byte[] GetCatImage(string cat)
        {
            // Always throws, because this source provides no category images.
            throw new NotSupportedException();
        }

        public object GetListIcon(string cat)
        {
            // Asks for a 16-pixel icon from the externally set theme.
            return SylaNor.Maps.Source.MapsforgeHelpers.GetMarkIcon(cat, RenderthemeEx, 16);
        }

   

        /// <summary>
        /// Row type filled by the category query in GetCategoriesFilter, whose Name receives the
        /// poi_categories.name column.
        /// </summary>
        public class CategoryRow
        {
            private string name;
            private string filterValue;

            public CategoryRow()
            {
            }

            public string Name
            {
                get
                {
                    return name;
                }
                set
                {
                    name = value;
                }
            }

            public string GetValue()
            {
                return filterValue;
            }

            public void SetValue(string value)
            {
                filterValue = value;
            }
        }
    }
}
