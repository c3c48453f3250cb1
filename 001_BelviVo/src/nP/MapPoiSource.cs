/*
 * Wraps a POI database opened through PoiManager for a map item and serves it through IPoiSource:
 * categories, list icons, styled marks and query text. The constructor opens the database and
 * reads its metadata type at once, failing unless the type is "mapsforge" or "vectortile". That
 * stored type then decides which query GetMapQuery builds and which reason text GetQueryParams
 * reports. Categories are read once and cached. ToWp styles marks with a render theme loaded
 * lazily from the map item, while GetListIcon uses the separately settable RenderthemeEx.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraVia;
using LanraVia.Db;
using LanraVia.Pois;
using LanraVia.Qmv;
using LanraVia.Portal;

namespace nP
{
    public class MapPoiSource : IPoiSource
    {
        MapItem Mapitem;
        string DBType = "";
        private ViewModel viewmodel;

        private List<Category> m_PoiCategories;
        readonly Dictionary<PoiGroup, string> poiGroups;
        private RenderThemeEx m_rRenderthemeEx;
        private RenderThemeEx renderTheme;

        /// <summary>
        /// Any exception from ReadDBType leaves the constructor, so no instance exists for a file
        /// of another type.
        /// </summary>
        public MapPoiSource( MapItem item, string filename)
        {
            Mapitem = item;
            Viewmodel = (ViewModel)PoiManager.GetOrCreatePoiDb(filename);
            
            ReadDBType();

        }

        /// <summary>
        /// Reads the "type" row of the metadata table into DBType. A missing row, a failed query or
        /// an unaccepted value all end in an exception whose message starts with "Reading POI
        /// file". The exception thrown inside the try is also caught and wrapped there.
        /// </summary>
        void ReadDBType()
        {
            try
            {
                var query = ((SQLite.SQLiteConnectionEx)Viewmodel.GetConenction()).Query<MetadataRow>("select * from metadata", false, Array.Empty<object>());

                DBType = query.First<MetadataRow>((m) => m.name == "type").value;
                if (DBType != "mapsforge")
                {
                    if (DBType == "vectortile")
                        return;
                    else
                        throw new Exception("No MAPSFORGE or VECTORTILE : " + DBType);
                }

            }
            catch (Exception err)
            {
                throw new Exception("Reading POI file" + Environment.NewLine + err.Message);
            }

        }

        /// <summary>
        /// Loaded from Mapitem on first access and then kept. Only ToWp reads it; GetListIcon uses
        /// RenderthemeEx instead.
        /// </summary>
        private RenderThemeEx RenderTheme
        {
            get
            {
                if (renderTheme == null)
                    renderTheme = (RenderThemeEx)SylaNor.Maps.Source.MapsforgeHelpers.LoadRenderTheme(Mapitem);
                return renderTheme;
            }
        }

        #region IPoiSource Members

        public RenderThemeEx RenderthemeEx
        {
            get => m_rRenderthemeEx;
            set =>  m_rRenderthemeEx = value;
        }

        public object GetListIcon(string icon_path)
        {
            return SylaNor.Maps.Source.MapsforgeHelpers.GetListIcon(icon_path, RenderthemeEx, 16);
        }

        /// <summary>
        /// Built on first read and cached afterwards. The category with parent 0 is the root, and
        /// each of its direct children becomes one Category. That Category's Key joins the ids of
        /// the child's own children with commas. Example: root 1, child 5 named "Essen/Food",
        /// children 12 and 13 give Key "12,13" and Label "Food" when not German.
        /// </summary>
        public List<Category> PoiCategories
        {
            get 
            {
                if (m_PoiCategories != null)
                    return m_PoiCategories;
                var pois = Viewmodel.GetConenction().QueryVec<SylaNor.Maps.Source.MapsforgePoisVectorMapSource.poi_categories>("select * from poi_categories", Array.Empty<object>()).ToList();
                var main = pois.Find((c) => c.parent == 0);
                var allowed_pois = pois.Where((c) => c.parent == main.id).ToList();

                // Takes the first slash-separated part when IsGerman is true and the second
                // otherwise, ignoring any later parts. A name without a slash is only trimmed.
                Func<string, string> text = (s) =>
                {
                    var lst = s.Split('/');
                    if( lst.Length < 2)
                        return s.Trim();
                    if ( LanraVia.HelperX.IsGerman)
                        return lst[0].Trim();
                    return lst[1].Trim();
                };

                m_PoiCategories = allowed_pois.Select((p) => new Category()
                {
                    Key = string.Join(",", pois.Where((c) => c.parent == p.id).Select((c) => c.id.ToString())),
                    Icon = "",
                    Label = text(p.name)
                })         
                .ToList();
                return m_PoiCategories;
            }
        }

        public Dictionary<PoiGroup, string> PoiGroupKeys => poiGroups;

        public ViewModel Viewmodel
        {
            get => viewmodel;
            private set => viewmodel = value;
        }

        /// <summary>
        /// Changes and returns the same mark instance. It turns x.Info from JSON into a dictionary,
        /// matches it against RenderTheme and sets Name from the match. With a style found, a mark
        /// that is also IMarkStyle gets the style image as a Base64 Symbol and Flagstyle 1. Without
        /// a style, only the name changes.
        /// </summary>
        public IMark ToWp(IMark x)
        {
            IMark wp = x;
            SingleStyle singleStyle;

            SylaNor.Maps.Source.MapsforgeHelpers.MakeSingleStyle(
                SylaNor.Maps.Source.MapsforgeHelpers.JsonToDict(x.Info), RenderTheme, out singleStyle, out SingleStyle _, out string name, 0f);

            wp.Name = name;
            if (singleStyle == null)
            {
                return wp;
            }
            var icon = singleStyle.Image.ArrayToBase64String();

            if (wp is IMarkStyle s)
            {
                s.Symbol = icon;
                s.Flagstyle = 1;
            }

            return wp;
        }

        
        /// <summary>
        /// serverquery is the same variable-based query on every call. filter stays empty for a
        /// null or empty point and otherwise wraps point in a WHERE clause. reason labels the
        /// database type, or gives an error text for any other type.
        /// </summary>
        public void GetQueryParams(string point, out string serverquery, out string filter, out string reason)
        {
            serverquery = "query($poileft:Float!,$poibottom:Float!,$poiright:Float!,$poitop:Float!,$limit:Int!){poi_map(poileft: $poileft, poibottom: $poibottom, poiright: $poiright, poitop: $poitop, limit: $limit) { lat lon description name pointinfo }}";

            if (string.IsNullOrEmpty(point))
                filter = "";
            else
                filter = string.Format(" WHERE {0}.contains(line)", "CONTAINS(" + point + ",ST_POINT");

            if (DBType == "mapsforge")
                reason = "MAPSFORGE (" + serverquery + ")";
            else if (DBType == "vectortile")
                reason = "VECTORTILE";
            else
                reason = string.Format("Wrong type of database {0}. The file must either be a MAPSFORGE or VECTORTILE", DBType);
        }

        /// <summary>
        /// para must start with four boxed doubles, or the casts throw, followed by a fifth value
        /// used unformatted. For mapsforge the five values fill the box edges and limit of an
        /// inline query. For vectortile, para[0] and para[1] are distances measured from sl_x and
        /// sl_y, para[2] becomes Masstab and para[4] is compared against osm_id. The nearest row by
        /// dx+dy is kept. Any other type returns an empty string.
        /// </summary>
        public string GetMapQuery(string bundleid, object[] para)
        {
            string serverquery = "";
            if (DBType == "mapsforge")
            {
                // Doubled braces are string.Format escapes for literal braces in the query text.
                serverquery = string.Format("query{{poi_map(poileft: {0}, poibottom: {1}, poiright: {2}, poitop: {3}, limit: {4}) {{ lat lon description name pointinfo }}}}",
                    LanraVia.Geo.Units.FormatDouble5US((double)para[0]),
                    LanraVia.Geo.Units.FormatDouble5US((double)para[1]),
                    LanraVia.Geo.Units.FormatDouble5US((double)para[2]),
                    LanraVia.Geo.Units.FormatDouble5US((double)para[3]),
                    para[4]);
            }
            else if (DBType == "vectortile")
            {
                serverquery = string.Format("SELECT line AS Point,abs(sl_x-{0}) as dx,abs(sl_y-{1}) as dy,{2} as Masstab" +
                                        " FROM IndexZOrder" +
                                        " WHERE cistrcmp('{4}', osm_id) == 0 ORDER BY dx+dy LIMIT 1",
                                        LanraVia.Geo.Units.FormatDouble5US((double)para[0]),
                                        LanraVia.Geo.Units.FormatDouble5US((double)para[1]),
                                        LanraVia.Geo.Units.FormatDouble5US((double)para[2]),
                                        LanraVia.Geo.Units.FormatDouble5US((double)para[3]),
                                        para[4]);
            }

            return serverquery;
        }

        #endregion

        /// <summary>
        /// Row shape that Query fills from the name and value columns of the metadata table.
        /// </summary>
        public class MetadataRow
        {
            public string name { get; set; }
            public string value { get; set; }
        }
    }
}
