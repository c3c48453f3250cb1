/*
 * Supplies POI categories, group-to-key mappings and icon images for a map whose Source names an
 * online search portal. Categories are fetched once from a portal that MultiSearch.CreateServer
 * builds for the parsed Source. Icons come either from embedded resources under the map's icon
 * path or from the RenderthemeEx render theme, and list icons go through PoiHelper's shared cache.
 * RenderthemeEx must be set before GetListIcon is called, because PoiHelper reads the theme's Name
 * without a null check.
 */
using LanraVia.Db;
using LanraVia.Portal;
using LanraVia.Qmv;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LanraVia.Pois {
    public class OnlinePoisPoiSource : IPoiSource {
        /// <summary>
        /// The constructor stores this map without a null check; PoiCategories reads its Source and
        /// GetCatImage reads its Vecmapsettings.
        /// </summary>
        MapItem _map;
        public OnlinePoisPoiSource(MapItem map) {
            _map = map;
        }

        private RenderThemeEx _renderthemeEx;
        public RenderThemeEx RenderthemeEx { get => _renderthemeEx; set => _renderthemeEx = value; }
        Dictionary<PoiGroup, string> _poiGroupKeys;
        /// <summary>
        /// Built on first read and then reused. Each of the 25 listed groups maps to one key.
        /// AllOthers gets all of those keys joined by commas in enumeration order, e.g.
        /// "amenity_fuel,tourism_camp_site,...,place_town". All and None map to null.
        /// </summary>
        public Dictionary<PoiGroup, string> PoiGroupKeys {
            get {
                if (_poiGroupKeys == null) {
                    _poiGroupKeys = new Dictionary<PoiGroup, string>() {
                        {PoiGroup.Petrol, "amenity_fuel"},
                        {PoiGroup.Camping, "tourism_camp_site"},
                        {PoiGroup.Accommodation, "tourism_alpine_hut"},
                        {PoiGroup.Supermarket, "shop_supermarket"},
                        {PoiGroup.Toilet, "amenity_toilets"},
                        {PoiGroup.SpeedCamera, "highway_speed_camera"},
                        {PoiGroup.Health, "amenity_doctors"},
                        {PoiGroup.ATM, "amenity_atm"},
                        {PoiGroup.Bank, "amenity_bank"},
                        {PoiGroup.Restaurant, "amenity_biergarten"},
                        {PoiGroup.Fastfood, "amenity_fast_food"},
                        {PoiGroup.PublicTransport, "amenity_airport"},
                        {PoiGroup.Shopping, "shop_bakery"},
                        {PoiGroup.Laundry, "shop_butcher"},
                        {PoiGroup.Parking, "amenity_parking"},
                        {PoiGroup.Police, "amenity_embassy"},
                        {PoiGroup.E_Charging, "amenity_charging_station"},
                        {PoiGroup.Natural, "amenity_drinking_water"},
                        {PoiGroup.Amenity, "amenity_church_bell"},
                        {PoiGroup.Leisure, "leisure_ice_rink"},
                        {PoiGroup.Tourism, "tourism_entrance"},
                        {PoiGroup.Historic, "historic_memorial"},
                        {PoiGroup.Religion, "religion_baptist"},
                        {PoiGroup.Military, "amenity_gun"},
                        {PoiGroup.Places, "place_town"},
                    };
                    // The join must run before the three Add calls, so that the combined string
                    // holds only the 25 single keys and no null entries.
                    string all = String.Join(",", _poiGroupKeys.Values);
                    _poiGroupKeys.Add(PoiGroup.AllOthers, all);
                    _poiGroupKeys.Add(PoiGroup.All, null);
                    _poiGroupKeys.Add(PoiGroup.None, null);
                }
                return _poiGroupKeys;
            }
        }

        public bool DefaultPoiCategories { get { return true; } }
        List<Category> _cats;
        /// <summary>
        /// Computed once. A Source that does not parse as eSearchWhere caches an empty list, and
        /// later changes to Source are not picked up. Enum.TryParse also accepts numeric text as a
        /// parse.
        /// </summary>
        public List<Category> PoiCategories {
            get {
                if (_cats == null) {
                    eSearchWhere where;
                    if (Enum.TryParse<eSearchWhere>(_map.Source, out where)) {
                        IOnlinePortal p = MultiSearch.CreateServer(new SearchJob(where));
                        // Categories with a null or empty Icon are dropped, so every returned
                        // category has an icon name to look up.
                        _cats = p.Categories.Where(c => !string.IsNullOrEmpty(c.Icon)).ToList();
                    } else {
                        _cats = new List<Category>();
                    }
                }

                return _cats;
            }
        }

        /// <summary>
        /// Returns a byte array, or null, boxed as object. It comes from the theme's first POI node
        /// style at PoiHelper's default size of 16.
        /// </summary>
        public object GetListIcon(string iconname) {
            return PoiHelper.GetListIconAsByteArray(iconname, RenderthemeEx);
        }

        public byte[] GetCatImage(string iconname) {
            byte[] im = null;
            // A non-empty resource path takes precedence. If the named resource is not found, the
            // result is null and the render theme is not consulted. The theme is used only when
            // the path is empty and RenderthemeEx is set.
            if (!string.IsNullOrEmpty(_map.Vecmapsettings.IconsResourcePath)) {
                var name = HelperX.FindResourceName(_map.Vecmapsettings.IconsResourcePath + "/" + iconname);
                if (!string.IsNullOrEmpty(name))
                    im = HelperX.ReadImageFromResource(name);

            }else if (RenderthemeEx !=null){
                im= RenderthemeEx.MapsforgeLoadImage(iconname);
            }
            return im;
        }
        readonly ViewModel _viewmodel;
        public ViewModel Viewmodel => _viewmodel;

        public IMark ToWp(IMark poimark) {
            throw new NotImplementedException();
        }

        public void GetQueryParams(string filter, out string tablename, out string where, out string sql) {
            throw new NotImplementedException();
        }

        public string GetMapQuery(string categorielistcomma, object[] args) {
            throw new NotImplementedException();
        }
    }
}
