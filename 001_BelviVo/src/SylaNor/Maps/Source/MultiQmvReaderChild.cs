/*
 * Wraps one vector map as a map source that answers hit tests and keeps its render theme and POI
 * style filter in step with the map's settings. Dispose disposes the wrapped map and clears it.
 * UpdateRenderTheme reloads the theme only when the configured theme name changes, attaches a POI
 * source if the map has none, and rebuilds the POI style id set from the visible categories. dYSZ,
 * given a location area, appends nearby POIs and then at most one named nearby line to the hit
 * list as waypoints.
 */
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Qmv;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace SylaNor.Maps.Source
{
    public class MultiQmvReaderChild : VectorMapSource
    {
        /// <summary>
        /// Rebuilt from scratch on every UpdateRenderTheme call; null before the first call.
        /// </summary>
        internal HashSet<int> _poiStyleIds;
        /// <summary>
        /// Name of the theme last loaded, compared so the theme is fetched only when the setting
        /// changes.
        /// </summary>
        private string _renderThemeName;

        internal LanraVia.Qmv.RenderThemeEx _renderTheme
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        internal LanraVia.Qmv.VectorMap _vecMap
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        internal LanraVia.Db.MapItem _map
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Null when the mark is not a MapItem.
                return MarkEx.Mark as LanraVia.Db.MapItem;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MultiQmvReaderChild(LanraVia.Qmv.VectorMap vecMap)
        {
            _vecMap = vecMap;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Dispose()
        {
            _vecMap?.Dispose();
            _vecMap = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Contains(LanraVia.Db.IMarkEx mark)
        {
            return MarkEx.IsSame(mark);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void UpdateRenderTheme()
        {
            string renderThemeName = _map.Vecmapsettings.RenderTheme;
            // On the first call the stored name is null, so the theme loads unless the setting is
            // also null.
            if (_renderThemeName != renderThemeName)
            {
                var renderTheme = (LanraVia.Qmv.RenderTheme)_vecMap.GetRenderTheme(renderThemeName, true);
                _renderThemeName = renderThemeName;
                // Updates the existing theme object in place, so _renderTheme must already be set
                // before this runs.
                _renderTheme.SetRenderTheme(renderTheme, (Func<string, byte[]>)null);
            }

            var mapEx = MarkEx as LanraVia.Db.MapEx;
            // Creates the POI source once and leaves an existing one in place on later calls.
            if (mapEx.PoiSource == null)
                mapEx.PoiSource = BelviVo.PointsOfInterest.PoiManager.QRc(_map, _renderTheme);

            _poiStyleIds = new HashSet<int>();
            foreach (var category in mapEx.VisiblePoiCategories)
            {
                // Each category key must name a PoiGroup member, or Enum.Parse throws.
                var group = (Pois.PoiGroup)Enum.Parse(typeof(Pois.PoiGroup), category.Key);
                foreach (var id in Pois.GetStylePoiFilter(group, _vecMap))
                    _poiStyleIds.Add(id);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task dYSZ(object parameter, List<IMarkEx> hits)
        {
            if (!(parameter is LanraVia.Geo.LocationArea))
                return;

            var area = parameter as LanraVia.Geo.LocationArea;
            var currentpois = _vecMap.CurrentPoiFilter;
            LanraVia.Geo.Coordinate coordinate = area.Center;
            // The search radius is half the area height, so a height of 200 gives a radius of 100.
            double radius = area.Height / 2d;
            // Without a current POI filter the query uses zoom 2.
            float zoom = currentpois != null ? currentpois.QueryZoom : 2f;

            var list = await _vecMap.GetClosestPoisAsync(coordinate.Latitude, coordinate.Longitude, zoom, radius, (HashSet<int>)null);
            // The query passes no style set, so the POI filter is applied afterwards to the
            // returned list.
            if (currentpois != null && currentpois.HasPoiFilter)
                list = list.Where(poi => Pois.UsePoi(poi, currentpois)).ToList();

            if (list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    var waypoint = QmvHelper.ToWP(list[i], _vecMap.GetUrlItem(list[i]), _renderTheme);
                    hits.Add(new PoisEx(waypoint, null));
                }
            }

            var lxy = await _vecMap.GetClosestLineAsync(coordinate.Latitude, coordinate.Longitude, zoom, radius, (string)null);
            if (lxy == null)
                return;

            var renderStyle = (LanraVia.Qmv.Style)_renderTheme.GetStyleRender(lxy);
            // Lines drawn as areas, or with an unknown style, add no hit.
            if (renderStyle.HasAreas || renderStyle.Unknown)
                return;

            var style = (LanraVia.Qmv.StyleTags)_vecMap.GetStyle(lxy.StyleId);
            if (style == null)
                return;

            // Trims commas from both ends, so ",highway,primary," becomes "highway,primary".
            var filter = style.Tags.Trim(',');
            var name = QmvHelper.BuildNameFromLabel(lxy, "");
            var info = name;
            // Tags follow " : " in the info text only when the tag mapping allows them in a popup.
            if (TagMappingEx.CheckTagShowInPopup(filter))
                LanraVia.HelperX.AddToString(ref info, " : ", filter);

            // Unnamed lines add nothing, even when they have tags.
            if (string.IsNullOrEmpty(name))
                return;

            // The waypoint sits at the area centre rather than on the line.
            var point = new LanraVia.Db.Waypoint
            {
                Name = name,
                Info = info,
                Coordinate = area.Center
            };

            hits.Add(new PoisEx(point, null));
        }
    }
}
