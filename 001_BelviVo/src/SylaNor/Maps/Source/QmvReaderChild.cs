/*
 * Wraps a vector map and its mark, builds a render theme from the map's styles, and keeps a POI
 * layer and a filter of POI style ids matched to the map's settings. InitRenderTheme creates
 * RenderThemeEx and then calls Load, so it must run before OnDataChanged, whose Load call uses
 * that theme object. OnDataChanged takes the new mark, sets visibility, reloads the theme and
 * filter, then passes the change to the POI layer. LoadMarksAsync answers searches: an area yields
 * POIs and, in expert edit mode, nearby line features; a coordinate yields the map itself when it
 * lies inside the bounding box.
 */
namespace SylaNor.Maps.Source
{
    using LanraVia;
    using LanraVia.Geo;
    using LanraVia.Db;
    using LanraVia.Qmv;
    using LanraVia.Portal;
    using LanraVia.Pois;
    using BelviVo;
    using SylaNor.Maps.World;
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Imaging;

    /// <summary>
    /// A child source reading QMV type vector map data from file
    /// </summary>
    public class QmvReaderChild : VectorMapSource
    {
        internal RenderThemeEx RenderThemeEx { get; private set; }
        internal VectorMap VecMap { get; private set; }
        internal VecmapSettings VecmapSettings { get { return _map.Vecmapsettings; } }
        internal float Scale { get; set; }
        /// <summary>
        /// Enumerable.First throws if the POI layer holds no world render objects yet.
        /// </summary>
        internal IRenderObject RenderObject { get { return PoisLayer.RenderObjectsWorld.First(); } }
        internal QmvPoisLayer PoisLayer { get; private set; }

        public QmvReaderChild(VectorMap vecMap, LanraVia.Db.IMarkEx mark, IMapControlQvx1 mapControl)
        {
            MarkEx = mark;
            VecMap = vecMap;
            PoisLayer = new QmvPoisLayer(vecMap, (IMarkEx)MarkEx, mapControl);
            // _map stays null when the mark's Mark is not a MapItem.
            _map = ((IMarkEx)MarkEx).Mark as MapItem;
        }

        /// <summary>
        /// Create the render theme from the styles of the map
        /// </summary>
        public void InitRenderTheme()
        {
            var styles = VecMap.GetAllStyles();

            RenderThemeEx = new RenderThemeEx(styles);

            Load();
        }

        public override void Dispose()
        {
            // VecMap is set to null afterwards, so a second Dispose call does nothing.
            if (VecMap != null)
                VecMap.Dispose();

            VecMap = null;
        }

        public override bool Contains(LanraVia.Db.IMarkEx mark)
        {
            return ((IMarkEx)MarkEx).IsSame(mark);
        }

        public override void OnDataChanged(LanraVia.Db.IMarkEx mex, WhatsChanging what)
        {
            MarkEx = mex;
            _map = mex.Mark as MapItem;

            Visible = !MarkEx.Hidden;

            // Clearing the cached name makes Load fetch the theme again even if its name is
            // unchanged, unless the configured name is itself empty.
            if (what == WhatsChanging.Content)
                _renderThemeName = "";

            Load();

            // This runs after Load, so the POI layer already has the updated theme from Load.
            PoisLayer.OnDataChanged(mex, what);
        }

        void Load()
        {
            var renderThemeName = ((VecmapSettings)_map.Vecmapsettings).RenderTheme;
            // The theme is fetched only when the configured name differs from the cached one; the
            // cache starts null, so the first Load fetches it for any non-null name.
            if (_renderThemeName != renderThemeName)
            {
                var renderTheme = VecMap.GetRenderTheme(renderThemeName, true);
                RenderThemeEx.SetRenderTheme(renderTheme, null);
                _renderThemeName = renderThemeName;
            }
            PoisLayer.SetRenderTheme(RenderThemeEx);

            // One PoiSource is created per MapEx and reused by later Load calls.
            if ((MarkEx as MapEx).PoiSource == null)
            {
                (MarkEx as MapEx).PoiSource = PoiManager.Create(_map, RenderThemeEx, null);
            }

            var poicategories = (MarkEx as MapEx).VisiblePoiCategories;

            // When the Other category is visible, the filter is null and HasPoiStyle accepts every
            // style id; otherwise the ids for all visible categories are gathered, and with no
            // visible categories the list is empty and every id is rejected.
            if (poicategories.FirstOrDefault(c => c.Key == PoiGroup.Other.ToString()) != null)
            {
                _poiStyleIds = null;
            }
            else
            {
                _poiStyleIds = new List<int>();

                foreach (var c in poicategories) foreach (var id in VecMap.GetStylePoiFilter(c, (MarkEx as MapEx).PoiSource))
                        _poiStyleIds.Add(id);
            }
        }

        /// <summary>
        /// For example, with ids [3, 7], styleId 7 returns true and 4 returns false; with a null
        /// list both return true.
        /// </summary>
        public bool HasPoiStyle(int styleId) { return _poiStyleIds == null ? true : _poiStyleIds.Contains(styleId); }
        MapItem _map;
        string _renderThemeName;

        List<int> _poiStyleIds;

        /// <summary>
        /// Search for Pois and streets
        /// </summary>
        /// <param name="parameter">Search parameter</param>
        /// <param name="hits">Result list</param>
        public override async Task LoadMarksAsync(object parameter, List<IMarkEx> hits)
        {
            // Any exception, including one from searches that interrupt each other, is swallowed,
            // and hits keeps whatever was added before the failure.
            try
            {
                var vecChild = this; // we need the child

                // if Locationarea, then search POIs in area
                if (parameter is LocationArea)
                {
                    await vecChild.PoisLayer?.LoadMarksAsync(parameter, hits);

                    // in expert mode also search the closest lines
                    if (QvxApp.Settings.Maps.QmvExpertEditMode)
                    {
                        var searchArea = parameter as LocationArea;
                        var center = searchArea.Center;
                        // The map control's level plus the map's zoom offset, e.g. level 14 with
                        // offset -2 gives 12.
                        int zoomLevelOffset = _mapControl.Level + _map.Vecmapsettings.ZoomOffset;

                        // Half the area's height, the distance from the center to the top or
                        // bottom edge.
                        var distance = searchArea.Height / 2;

                        var createPolygonsTask = vecChild.VecMap.GetCloseLinesAsync(center.Latitude, center.Longitude, zoomLevelOffset, distance, null);
                        List<IVectorMapItem> items = await createPolygonsTask;

                        // show only 5
                        foreach (var item in items.Take(5))
                        {
                            // Only the first five items are examined, and skipped items count
                            // toward the five, so fewer than five hits can be added.
                            var style = vecChild.RenderThemeEx.GetStyleRender(item);
                            // Area styles and unknown styles are skipped, so only line features
                            // are reported.
                            if (style.HasAreas || style.Unknown)
                                continue;

                            var styleTags = (StyleTags)vecChild.VecMap.GetStyle(item.StyleId);
                            if (styleTags == null)
                                continue;

                            var tags = styleTags.Tags.Trim(',');
                            var name = (string)QmvHelper.BuildNameFromLabel(item, "");
                            var info = name;

                            // Tags go into the popup info only when the tag mapping allows it,
                            // while the name always gets them.
                            if (LanraVia.Qmv.TagMappingEx.CheckTagShowInPopup(tags))
                            {
                                LanraVia.HelperX.AddToString(ref info, StringResources.aJl2(8468), tags);
                            }

                            LanraVia.HelperX.AddToString(ref name, StringResources.aJl2(17054), tags);

                            // Items whose name is still empty after adding tags are dropped.
                            if (string.IsNullOrEmpty(name))
                                continue;

                            info = string.Format(StringResources.aJl2(228886), info, LanraVia.HelperX.HtmlLink(VecMap.GetUrlItem(item), null, false));

                            // The waypoint sits at the search area's center, not at the line's own
                            // position.
                            var waypoint = new Waypoint { Name = name, Info = info, Coordinate = searchArea.Center };
                            var poi = new LanraVia.Db.PoiMarkEx(waypoint, (LanraVia.Db.ViewModel)null);

                            // Hits are deduplicated by name against all existing entries,
                            // including POIs added by the layer search.
                            if (!hits.Any(c => ((IMark)c.Mark).Name == waypoint.Name))
                            {
                                hits.Add(poi);
                            }
                        }
                    }
                }
                else if (parameter is LanraVia.Geo.Coordinate)
                {
                    // The bounding box check uses zero tolerance, so only coordinates inside the
                    // map's coverage return the map's mark.
                    if (((LanraVia.Geo.LocationArea)(((VectorMapSource)vecChild).Boundingbox)).IsPointIn(parameter as Coordinate, 0d)) // get features only in layer coverage area
                    {
                        hits.Add((IMarkEx)vecChild.MarkEx); // return the map itself
                    }
                }
            }
            catch (Exception)
            {
                // searches may interrupt each other, ignore
            }

        }
    }
}
