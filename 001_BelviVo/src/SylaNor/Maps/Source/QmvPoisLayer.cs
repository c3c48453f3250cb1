/*
 * Supplies points of interest from a VectorMap to the PoisLayer base, whose overrides here give
 * level keys, icon scales, searches, minimum levels and storage. SearchPoisAsync filters the map's
 * POIs inside a tile area and wraps each one as a PoiMarkEx. StorePoiMarks turns marks into styled
 * icons and labels for the POI renderer, using the theme stored by SetRenderTheme. Every override
 * goes through the VectorMap given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OpenTK;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps;
using LanraVia.Pois;
using LanraVia.Portal;
using LanraVia.Qmv;


namespace SylaNor.Maps.Source
{
    // render POIs from a QMV map
    public class QmvPoisLayer : PoisLayer
    {
        private VectorMap _vecMap;
        const string SCENEPOIS_KEY = "scenepois";

        public QmvPoisLayer(VectorMap vecMap, IMarkEx mark, IMapControlQvx1 mapControl)
        {
            _vecMap = vecMap;
            Init(mark, mapControl, null);
        }

        public void SetRenderTheme(RenderThemeEx rtheme)
        {
            _renderThemeEx = rtheme;
        }

        protected override string GetLevelKey(int lvl)
        {
            // The key is the constant followed by the level, so level 7 gives "scenepois7".
            return SCENEPOIS_KEY + lvl;
        }

        protected override double GetLevelScale(int lvl)
        {
            double d = LanraVia.Tiles.TileLevel.GetTileWidthDegree(lvl);
            // The scale is ten tile widths in degrees, capped at 45: a width of 2 gives 20, and a
            // width of 10 gives 45.
            return Math.Min(45, d * 10); // clamp potentially large icon radius
        }

        protected override async Task<SearchResults> SearchPoisAsync(LocationArea tile1, string searchText, int scenelevel, Category cat)
        {
            var filter = _vecMap.GetStylePoiFilter(cat, _mapex.PoiSource);
            // The query is bounded by the tile's four edges and uses the filter built from the
            // category and the map's POI source.
            var mapPois = _vecMap.GetPoisInArea(tile1.North, tile1.South, tile1.East, tile1.West, scenelevel, filter, null);
            List<Poi> pois = mapPois.ToList();

            if (MarkEx.Mark.Source == SceneSource.MAPS_MARKS_ID)
            {
                // The cast refers to the same list, so whatever ModifyPoisInfo changes in it is
                // what gets wrapped into marks below.
                LanraVia.Lorreren.LorrerenTools.ModifyPoisInfo((List<Poi>)pois);
            }

            var searchResults = new SearchResults
            {
                Marks = pois.Select(p => (IMarkEx)new PoiMarkEx(p)).ToList()
            };

            return searchResults;
        }

        // reduce level for POIs
        protected override int GetLevelMin(Category cat)
        {
            var scenescat = _vecMap.GetStylePoiFilter(cat, _mapex.PoiSource);
            // This uses the same filter as SearchPoisAsync, so the minimum layer is taken over the
            // same POI selection.
            return _vecMap.GetPoisMinLayer(scenescat);
        }

        protected override void StorePoiMarks(IEnumerable<PoiMark> pois, Category cat, int minLevel)
        {
            foreach (PoiMark mark in pois)
            {
                Poi poi = (Poi)(mark).Tag;
                Style style =  _renderThemeEx.GetStyleRender(poi);
                // POIs whose theme style has no node styles, or is unknown, produce nothing.
                if (!style.HasNodeStyles || style.Unknown)
                {
                    continue;
                }
                SingleStyle poiStyle = null;
                List<SingleStyle> labelStyles = new List<SingleStyle>();
                List<string> labels = new List<string>();
                foreach (var s in style.Styles)
                {
                    // MinZoom is measured from the POI's own Z down to minLevel, so Z 15 with
                    // minLevel 12 gives 3. MaxZoom is raised to 32 when it would fall below that
                    // value.
                    s.MinZoom = poi.Z - minLevel;
                    if (s.MaxZoom < s.MinZoom)
                        s.MaxZoom = 32;
                    s.Draworder += (int)poi.Z;
                    if (s.IsPoiOk)
                    {
                        // When several styles qualify, the last one becomes the icon style.
                        poiStyle = s;
                    }
                    else if (s.IsLabel)
                    {
                        var l = QmvHelper.GetLabelK(poi, s.K, false);

                        // A label style is kept only when it yields non-empty text for this POI.
                        if (!string.IsNullOrEmpty(l))
                        {
                            labelStyles.Add(s);
                            labels.Add(l);
                        }
                    }
                }
                if (labelStyles.Count == 0)
                {
                    // dummy
                    labelStyles.Add(SingleStyle.LabelDontRender);
                    labels.Add(poi.Label);
                }

                if (poiStyle != null || labelStyles.Count > 0)
                {
                    string url = _vecMap.GetUrlItem(poi); // url for better infowindow
                    // T4A maps build their info text with their own formatter, and other maps turn
                    // the POI's tags into info text. Both forms include the item URL.
                    string infotxt = _vecMap.IsT4A() ? _vecMap.MakeInfoT4A(poi.Info, url) : new TagsList(poi.Info).ToInfo(url);

                    // The POI is placed at its latitude and longitude with a zero offset. It is
                    // sized by the settings' icon and font factors and tagged with its category
                    // key and id.
                    _poisRenderer.AddStyledPoi(poiStyle, labelStyles, labels, new Coordinate(poi.Lat, poi.Lon), Vector3.Zero, _vmapSettings.IconFactor, _vmapSettings.FontFactor, infotxt, cat.Key, false, poi.Id);

                }
            }
            // This flag is set after all additions so the renderer rechecks which POIs are
            // visible.
            _poisRenderer._needVisibleCheck = true;
        }
    }
}
