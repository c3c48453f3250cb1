/*
 * Supplies point-of-interest metadata for a map, built from a map item and a view model that is
 * looked up by name when the object is created. Group-to-key pairs and the category list are each
 * built on the first read and then cached in fields, so later reads get the same instances. List
 * icons are produced from the render theme, which callers must assign before asking for icons.
 * GetQueryParams builds three query fragments from fixed text and an optional view value.
 */
using LanraVia.Db;
using LanraVia.Pois;
using LanraVia.Portal;
using LanraVia.Qmv;
using System.Collections.Generic;
using mp;
using SylaNor.Maps.Source;


namespace BelviVo.PointsOfInterest
{
    public class QmvPoiSource : IPoiSource
    {
        private MapItem _map;

        private RenderThemeEx _renderThemeEx;


        private Dictionary<PoiGroup, string> _poiGroupKeys;

        private List<Category> _cats;

        private ViewModel _viewModel;

        public QmvPoiSource(MapItem map, string viewModel)
        {
            _map = map;
            // The lookup result is cast to ViewModel, so a non-null result of any other type
            // throws InvalidCastException here and the object is never constructed.
            Viewmodel = (ViewModel)PoiManager.GetPois(viewModel);
        }


        public object GetListIcon(string key)
        {
            // The icon uses whatever RenderthemeEx holds at call time, which is null until the
            // setter has run; 16 is passed to the helper as the icon size.
            return PoiHelper.GetListIconAsByteArray(key, RenderthemeEx, 16);
        }

        
        public RenderThemeEx RenderthemeEx
        {
            get { return _renderThemeEx; }
            set { _renderThemeEx = value; }
        }

        
        public Dictionary<PoiGroup, string> PoiGroupKeys
        {
            // The dictionary is filled only when the field is null, so every later read returns
            // the same cached instance, including any changes callers make to it.
            get
            {
                if (_poiGroupKeys == null)
                {
                    _poiGroupKeys = new Dictionary<PoiGroup, string>();

                    _poiGroupKeys.Add(PoiGroup.Culture, B6X.rmQz(54018));
                    _poiGroupKeys.Add(PoiGroup.Food, B6X.rmQz(54066));
                    _poiGroupKeys.Add(PoiGroup.Healthcare, B6X.rmQz(54086));
                    _poiGroupKeys.Add(PoiGroup.Outdoor, B6X.rmQz(54222));
                    _poiGroupKeys.Add(PoiGroup.Recreation, B6X.rmQz(54350));
                    _poiGroupKeys.Add(PoiGroup.Events, B6X.rmQz(54404));
                    _poiGroupKeys.Add(PoiGroup.Services, B6X.rmQz(54564));

                    _poiGroupKeys.Add(PoiGroup.Travel, B6X.rmQz(54756));
                    _poiGroupKeys.Add(PoiGroup.Accommodation, B6X.rmQz(54816));
                    _poiGroupKeys.Add(PoiGroup.Amenities, B6X.rmQz(54876));
                    _poiGroupKeys.Add(PoiGroup.Facilities, B6X.rmQz(54894));
                    _poiGroupKeys.Add(PoiGroup.Transport, B6X.rmQz(55032));
                    _poiGroupKeys.Add(PoiGroup.MotorCar, B6X.rmQz(55052));
                    _poiGroupKeys.Add(PoiGroup.GasStation, B6X.rmQz(55072));
                    _poiGroupKeys.Add(PoiGroup.RestStop, B6X.rmQz(55092));
                    _poiGroupKeys.Add(PoiGroup.Parking, B6X.rmQz(55112));
                    _poiGroupKeys.Add(PoiGroup.Underground, B6X.rmQz(55132));
                    _poiGroupKeys.Add(PoiGroup.SaveStellplatz, B6X.rmQz(55154));
                    _poiGroupKeys.Add(PoiGroup.POI, B6X.rmQz(55228));
                    _poiGroupKeys.Add(PoiGroup.WapeTravelPlace, B6X.rmQz(55250));

                    // The join runs before All, Default and User are added, so the combined value
                    // covers only the twenty groups above, each separated by the fixed separator.
                    var all = string.Join(B6X.rmQz(35690), _poiGroupKeys.Values);

                    _poiGroupKeys.Add(PoiGroup.All, all);
                    // Default and User are present as keys but map to null, so callers get null
                    // for them rather than a KeyNotFoundException.
                    _poiGroupKeys.Add(PoiGroup.Default, null);
                    _poiGroupKeys.Add(PoiGroup.User, null);
                }

                return _poiGroupKeys;
            }
        }


        public List<Category> PoiCategories
        {
            get
            {
                // The list is built once and cached; its order follows the order of the Add calls,
                // starting with Default and ending with All.
                if (_cats == null)
                {
                    _cats = new List<Category>();

                    _cats.Add(new Category(PoiGroup.Default, B6X.rmQz(60198), false));
                    // The third argument is true only for WapeTravelPlace, Culture, Healthcare and
                    // Travel, and false for every other category.
                    _cats.Add(new Category(PoiGroup.WapeTravelPlace, B6X.rmQz(60220), true));
                    _cats.Add(new Category(PoiGroup.Culture, B6X.rmQz(60244), true));

                    _cats.Add(new Category(PoiGroup.Healthcare, B6X.rmQz(60272), true));
                    _cats.Add(new Category(PoiGroup.Food, B6X.rmQz(60302), false));
                    _cats.Add(new Category(PoiGroup.Events, B6X.rmQz(60340), false));
                    _cats.Add(new Category(PoiGroup.Recreation, B6X.rmQz(60380), false));
                    _cats.Add(new Category(PoiGroup.Outdoor, B6X.rmQz(60408), false));
                    _cats.Add(new Category(PoiGroup.SaveStellplatz, B6X.rmQz(60444), false));

                    _cats.Add(new Category(PoiGroup.Travel, B6X.rmQz(60534), true));

                    _cats.Add(new Category(PoiGroup.Transport, B6X.rmQz(60570), false));
                    _cats.Add(new Category(PoiGroup.Services, B6X.rmQz(60622), false));
                    _cats.Add(new Category(PoiGroup.Accommodation, B6X.rmQz(60664), false));
                    _cats.Add(new Category(PoiGroup.Amenities, B6X.rmQz(60698), false));
                    _cats.Add(new Category(PoiGroup.Facilities, B6X.rmQz(60732), false));
                    _cats.Add(new Category(PoiGroup.MotorCar, B6X.rmQz(60764), false));

                    _cats.Add(new Category(PoiGroup.GasStation, B6X.rmQz(60198), false));
                    _cats.Add(new Category(PoiGroup.RestStop, B6X.rmQz(60792), false));
                    _cats.Add(new Category(PoiGroup.Parking, B6X.rmQz(60832), false));
                    _cats.Add(new Category(PoiGroup.Underground, B6X.rmQz(60874), false));
                    _cats.Add(new Category(PoiGroup.POI, B6X.rmQz(60912), false));

                    _cats.Add(new Category(PoiGroup.All, B6X.rmQz(60198), false));
                }

                return _cats;
            }
        }

        public ViewModel Viewmodel
        {
            get { return _viewModel; }
            private set { _viewModel = value; }
        }

        public IMark ToWp(IMark i)
        {
            // Returns the same mark it was given, unchanged.
            return i;
        }

        public void GetQueryParams(string view, out string except, out string around, out string poiType)
        {
            // except is assigned first because poiType below is built from it.
            except = B6X.rmQz(53728);
            // A null or empty view gives an empty around; otherwise the view is wrapped between
            // two fixed pieces and placed into a format string, e.g. any non-empty view yields
            // that format's text with the wrapped view in its first placeholder.
            around = string.IsNullOrEmpty(view) ? "" : string.Format(B6X.rmQz(53740), B6X.rmQz(53800) + view + B6X.rmQz(53818));
            // poiType is except with fixed text added before and after it.
            poiType = B6X.rmQz(53826) + except + B6X.rmQz(53926);
        }
    }
}
