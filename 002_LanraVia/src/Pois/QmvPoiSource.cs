/*
 * Serves points of interest from a Qmv file through the database view shared by PoiManager.
 * Categories come from the render theme or, failing that, a built-in list whose DefaultVisible
 * flags drive PoiManager.Create's first-use seeding. PoiGroupKeys maps each group to its key
 * string, and GetQueryParams turns a comma-separated key filter into a groupname clause over the
 * poi_marks table. RenderthemeEx must be set before PoiCategories is read, since the getter calls
 * into it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using LanraVia.Db;
using LanraVia.Files;
using LanraVia.Portal;
using LanraVia.Qmv;

namespace LanraVia.Pois
{
	public class QmvPoiSource : IPoiSource
	{
		private MapItem _map;
		private RenderThemeEx _renderthemeEx;
		Dictionary<PoiGroup, string> _poiGroupKeys;
		private bool _defaultPoiCategories;
		private List<Category> _cats;
		private ViewModel _viewmodel;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public QmvPoiSource(MapItem map, string file)
		{
			// Reuses the cached view for this path, so sources over one file share a connection.
			Viewmodel = PoiManager.GetOrCreatePoiDb(file);
			_map = map;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public object GetListIcon(string iconname)
		{
			// Icons are looked up by name in the render theme at a fixed size of 16.
			return PoiHelper.GetListIconAsByteArray(iconname, RenderthemeEx, 16);
		}

		public RenderThemeEx RenderthemeEx
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _renderthemeEx; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _renderthemeEx = value; }
		}

		public Dictionary<PoiGroup, string> PoiGroupKeys
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (_poiGroupKeys == null)
				{
					// Built on first read and kept for the object's life.
					_poiGroupKeys = new Dictionary<PoiGroup, string>()
					{
						{PoiGroup.Road_Surface, "TRANSPORT.RETAIL.FUEL.CHARGING_ELECTRIC"},
						{PoiGroup.Petrol, "TRANSPORT.RETAIL.FUEL.PETROL"},
						{PoiGroup.Camping, "REST.LODGING.CAMPING"},
						{PoiGroup.Caravan, "REST.LODGING.CAMPING.CARAVAN"},
						{PoiGroup.Accommodation, "REST.LODGING"},
						{PoiGroup.Supermarket, "RETAIL.SUPERMARKET"},
						{PoiGroup.Toilet, "SERVICES.FACILITIES.TOILETS"},
						{PoiGroup.Health, "HEALTH_CARE"},
						{PoiGroup.ATM, "TRANSPORT.RETAIL.MONEY"},
						{PoiGroup.Bank, "TRANSPORT.RETAIL.MONEY.BANK"},
						{PoiGroup.Restaurant, "REST.RESTAURANT"},
						{PoiGroup.Fastfood, "FASTFOOD"},
						{PoiGroup.PublicTransport, "TRANSPORT.MOBILITY.PUBLIC"},
						{PoiGroup.Shopping, "SHOPPING"},
						{PoiGroup.Laundry, "SERVICES.FACILITIES.LAUNDRY"},
						{PoiGroup.Parking, "TRANSPORT.PARKING"},
						{PoiGroup.Police, "PUBLIC_SERVICES.SECURITY.POLICE"},
						{PoiGroup.E_Charging, "TRANSPORT.RETAIL.FUEL.CHARGING"},
						{PoiGroup.Natural, "PLACES.NATURE"},
						{PoiGroup.Amenity, "SERVICES.FACILITIES"},
						{PoiGroup.Leisure, "LEISURE"},
						{PoiGroup.Tourism, "PLACES.TOURISM"},
						{PoiGroup.Historic, "PLACES.CIVIL.HISTORIC"},
						{PoiGroup.Religion, "PLACES.CIVIL.RELIGION"},
						{PoiGroup.Military, "PLACES.CIVIL.MILITARY"},
						{PoiGroup.Places, "PLACES"},
						{PoiGroup.QVWP, "PERSONAL_GROUP.QVWP"},
					};
					// Joined before AllOthers, All and None are added, so AllOthers holds the 27
					// keys above as one comma list, such as
					// "TRANSPORT.RETAIL.FUEL.CHARGING_ELECTRIC,TRANSPORT.RETAIL.FUEL.PETROL,...",
					// the shape GetQueryParams splits. All and None map to null, which as a filter
					// yields no where clause.
					var keysall = string.Join(",", _poiGroupKeys.Values);
					_poiGroupKeys.Add(PoiGroup.AllOthers, keysall);
					_poiGroupKeys.Add(PoiGroup.All, null);
					_poiGroupKeys.Add(PoiGroup.None, null);
				}

				return _poiGroupKeys;
			}
		}

		/// <summary>
		/// True only after PoiCategories has been read and the theme returned null; an empty list
		/// from the theme counts as theme categories and leaves this false.
		/// </summary>
		public bool DefaultPoiCategories
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _defaultPoiCategories; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { _defaultPoiCategories = value; }
		}

		public List<Category> PoiCategories
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (_cats == null)
				{
					// A null RenderthemeEx here throws NullReferenceException; PoiManager.Create
					// sets it in the object initializer right after construction.
					_cats = RenderthemeEx.GetPoiCategories();
					DefaultPoiCategories = (_cats == null);

					if (_cats == null)
					{
						// Fallback list; DefaultVisible is true for Places, Petrol, Accommodation,
						// Camping, Caravan and Supermarket.
						_cats = new List<Category>()
						{
							new Category(PoiGroup.All, "0x000000", false),
							new Category(PoiGroup.Places, "9A7E59",true),
							new Category(PoiGroup.Road_Surface, "ed1c24",false),
							new Category(PoiGroup.Petrol, "EE9900",true),
							new Category(PoiGroup.Accommodation, "B34F63",true),
							new Category(PoiGroup.Camping, "56A74F",true),
							new Category(PoiGroup.Caravan, "E6572D",true),
							new Category(PoiGroup.Supermarket, "0055AA",true),
							new Category(PoiGroup.Restaurant, "DB8035",false),
							new Category(PoiGroup.ATM, "737373",false),
							new Category(PoiGroup.Shopping, "D21E6A",false),
							new Category(PoiGroup.Fastfood, "E82626",false),
							new Category(PoiGroup.Laundry, "5555BB",false),
							new Category(PoiGroup.Tourism, "994BCC",false),
							new Category(PoiGroup.Bank, "505050",false),
							new Category(PoiGroup.Health, "52AA98",false),
							new Category(PoiGroup.Toilet, "4AA057",false),
							new Category(PoiGroup.Religion, "396EA2",false),
							new Category(PoiGroup.E_Charging, "44F2A5",false),
							new Category(PoiGroup.PublicTransport, "0E8744",false),
							new Category(PoiGroup.Parking, "486BDD",false),
							new Category(PoiGroup.Police, "BBBBFF",false),
							new Category(PoiGroup.Natural, "337733",false),
							new Category(PoiGroup.Amenity, "0x000000",false),
							new Category(PoiGroup.Leisure, "B377D1",false),
							new Category(PoiGroup.Historic, "AD8D4A",false),
							new Category(PoiGroup.Military, "007766",false),
							new Category(PoiGroup.AllOthers, "0x000000",false),
							new Category(PoiGroup.QVWP, "0x000000",false),
						};
					}
				}

				return _cats;
			}
		}

		public ViewModel Viewmodel
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _viewmodel; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { _viewmodel = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IMark ToWp(IMark poimark)
		{
			return poimark;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetQueryParams(string filter, out string tablename, out string where, out string sql)
		{
			tablename = "poi_marks";
			where = !string.IsNullOrEmpty(filter) ? string.Format(" where ({0}) ", "groupname in (" + string.Join(",", filter.Split(',').Select(k => "'" + k.Replace("'", "''") + "'")) + ") ") : "";
			// The statement holds no where clause; that text is returned separately in where.
			sql = @"select * from " + tablename + " p ";
		}
	}
}
