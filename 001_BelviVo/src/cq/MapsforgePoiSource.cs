/*
 * Reads POI data for a Mapsforge map from a POI database and exposes it through IPoiSource. The
 * constructor opens the database and reads the POI type tag at once, so an unsupported type fails
 * construction. That type then decides which SQL GetQueryParams and GetMapQuery produce.
 * Categories and the render theme load lazily on first use and are cached in fields.
 */
using LanraVia;
using LanraVia.Portal;
using Newtonsoft.Json;
using LanraVia.Db;
using LanraVia.Pois;
using SimpleAuth;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security.Cryptography;
using System.Linq;
using LanraVia.Logging;
using LanraVia.Geo;
using System.Net.Http;
using static LanraVia.Internet.Rnd;
using LanraVia.Http;
using SkiaSharp;
using SkiaSharp.Extended.Svg;

using LanraVia.Qmv;
using QvxMapsforge;
using static SylaNor.Maps.Source.MapsforgeHelpers;
using SylaNor.Maps.Source;


namespace cq
{
    public class MapsforgePoiSource : IPoiSource
    {
        object mapItem;//MapItem
        string poiType;
        object renderTheme;
        List<Category> categories;
        readonly Dictionary<PoiGroup, string> poiGroupKeys;
        RenderThemeEx renderThemeEx;
        ViewModel viewModel;

        public MapsforgePoiSource(MapItem mapItem, string poiDbName)
        {

            poiType = "";
            this.mapItem = mapItem;
	        // Must run before LoadPoiType, which queries this database.
	        Viewmodel = PoiManager.GetOrCreatePoiDb(poiDbName);
            LoadPoiType();
        }


        void LoadPoiType()
        {

			try
			{

                // vCq is the row shape for this query. First throws if no row has the expected
                // name, and the catch below wraps that like any other failure.
                var tags = Viewmodel.GetConenction().Query<vCq>("select * from poi_tags where key='category'", false);
                poiType = tags.First(j => j.name == "fjgj").Value;
                // Only these two type values are accepted. Every later branch on poiType assumes
                // one of them.
                if (poiType != "kk" && poiType != "iippp")
					throw new Exception("some error :"+ poiType );
            }
			catch (System.Exception ex)
			{
				// Only the message text is kept. The original exception type and stack trace are
				// lost.
				throw new Exception("CategroiesException" + Environment.NewLine + ex.Message);
			}
        }



        RenderThemeEx GetRenderTheme()
        {
            // The theme is built once from mapItem and reused by every ToWp call.
            if (renderTheme == null)
            {
                renderTheme = MapsforgeHelpers.ViV(mapItem);
            }
            return (RenderThemeEx)renderTheme;
        }
        public object GetListIcon(string iconName)
        {
            // Uses the RenderthemeEx property, which is set from outside, not the theme cached by
            // GetRenderTheme. 16 is passed as the icon size argument.
            return MapsforgeHelpers.xil(iconName, RenderthemeEx,16);
        }

        static string CategoryLabel(string name)
        {
            // A name such as "Brot/Bread" gives "Brot" when HelperX.IsGerman is true and "Bread"
            // otherwise. A name with no slash is returned trimmed and whole.
            var parts = name.Split('/');
            if (parts.Length < 2)
                return name.Trim();
            return (HelperX.IsGerman ? parts[0] : parts[1]).Trim();
        }

        public List<Category> PoiCategories
        {
            get
            {
                // Built on first read, then cached for the life of the source.
                if (categories == null)
                {
                    var c = Viewmodel.GetConenction().QueryVec<MapsforgePoisVectorMapSource.poi_categories>("SELECT id, name, parent FROM poi_categories ORDER BY lower(name)").ToList();
                    // The root is the row with parent 0. If there is no root, Find returns null
                    // and reading def.id throws.
                    var def = c.Find(j=>j.parent==0);
                    // Only direct children of the root become categories, in the lower(name) order
                    // of the query.
                    var p = c.Where(x => x.parent == def.id).ToList();

                    // Each key joins the ids of that category's own children with "-". For
                    // example, children 12 and 15 give "12-15", and no children give an empty key.
                    categories = p.Select(g => new Category()
					{
                        Key = String.Join("-", c.Where(x => x.parent == g.id).Select(x1=>x1.id.ToString())),
                        Icon = ".png",
                        Label = CategoryLabel(g.name),
                    }).ToList();
                }
                return categories;
            }
        }

        public Dictionary<PoiGroup, string> PoiGroupKeys
        {
    
            get { return poiGroupKeys; }
        }
        public RenderThemeEx RenderthemeEx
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
        public ViewModel Viewmodel
        {
            get => viewModel; private set
            {
                viewModel = value;
            }
        }

        public IMark ToWp(IMark a)
        {
            IMark iMark = a;
            // Looks up the style and description for the mark's Info against the lazily loaded
            // theme. The last argument is passed as 0f.
            MapsforgeHelpers.Yia(MapsforgeHelpers.mib(a.Info), GetRenderTheme(), out SingleStyle styledata, out SingleStyle _x, out string description, 0f);
            // Changes the mark that was passed in and returns that same instance.
            iMark.Name = description;
            if (styledata != null)
            {
                IMarkStyle obj = iMark as IMarkStyle;
                // Symbol receives the style image as a Base64 string, and Flagstyle 1 goes with
                // it.
                obj.Symbol = LanraVia.Extensions.ArrayToBase64String(styledata.Image);
                obj.Flagstyle = 1;
            }
            return iMark;
        }
        public void GetQueryParams(string a, out string fromQuery, out string selectQuery, out string error)
        {
            fromQuery = "poi_data";
            // Single quotes are doubled so the text stays inside the SQL string literal. Null or
            // empty input adds no filter.
            selectQuery = string.IsNullOrEmpty(a) ? "" : string.Format(" AND poi_categories.name LIKE '%{0}%' ", a.Replace("'", "''"));

            if (poiType == "kk")
            {
                // The error text depends on poiType, and for "kk" it names the table.
                error = "Other POIs (" + fromQuery + ")";
            }
            else if (poiType == "iippp")
            {
                error = "Type not supported";
            }
            else
            {
                error = string.Format("Type {0} not inplemented", poiType);
            }
        }
        /// <summary>
        /// vals holds the maximum latitude, minimum latitude, minimum longitude and maximum
        /// longitude, each a boxed double, followed by the row limit. A value of another boxed type
        /// throws on the cast.
        /// </summary>
        public string GetMapQuery(string type, object[] vals)
        {
            string s = "";
            // The "kk" query also appends way_data rows through a union.
            if (poiType == "kk")
                s = string.Format("SELECT latitude as lat, longitude as lon, ID AS info_short, name AS disp FROM poi_data WHERE " +
                        "latitude<{0} " +
                        "and latitude>{1} " +
                        "and longitude>{2} " +
                        "and longitude<{3} " +
                        "union select * from way_data limit {4}",
                        Units.FormatDouble5US((double)vals[0]),
                        Units.FormatDouble5US((double)vals[1]),
                        Units.FormatDouble5US((double)vals[2]),
                        Units.FormatDouble5US((double)vals[3]),
                        vals[4]);
            else if (poiType == "iippp")
                s = String.Format("SELECT latitude as lat, longitude as lon, ID AS info_short, name AS disp FROM poi_data WHERE " +
                    "latitude<{0} " +
                    "and latitude>{1} " +
                    "and longitude>{2} " +
                    "and longitude<{3} " +
                    "limit {4}",
                    Units.FormatDouble5US((double)vals[0]),
                    Units.FormatDouble5US((double)vals[1]),
                    Units.FormatDouble5US((double)vals[2]),
                    Units.FormatDouble5US((double)vals[3]),
                    vals[4]);
            // Empty when poiType matches neither branch.
            return s;
        }
        /// <summary>
        /// Row type for the poi_tags query in LoadPoiType. The name property is backed by tagName.
        /// </summary>
        public class vCq
        {

            string tagName;
            public string Value { get; set; }
            public string name
            {
                get
                {
                    return tagName;
                }
                set
                {
                    tagName = value;
                }
            }
        }
    }
}
