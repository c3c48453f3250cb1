


/*
 * Supplies points of interest for a map by implementing the IPoiSource interface. The constructor
 * keeps the map and loads a view model from a file through PoiManager, and the other members
 * answer callers' requests. Two tables are built lazily: one pairs each of 23 POI groups with a
 * key string, the other with a category object. Each table is filled on its first read, and that
 * same instance is returned on every later read. Icons come from the render theme, which callers
 * must assign before asking for one.
 */
using System.Net.Http;


using QvLoc;



using Eto.Forms;

using Eto.Drawing;



using System.Collections.Generic;


using QvxItinero;





using Newtonsoft.Json;


using System.Windows;

using BelviVo;


using Windows.Media.Ocr;


using System.Net.WebSockets;

using Eto;









using System.ComponentModel;

using BelviVo.PointsOfInterest;



using QvxXod = LanraVia.Qmv; 



using mp;




#nullable disable 

namespace BelviVo.PointsOfInterest {
	public class T4aPoiSource : LanraVia.Pois.IPoiSource {



		/// <summary>
		/// Holds the map item handed to the constructor.
		/// </summary>
		LanraVia.Db.MapItem _map; 



		/// <summary>
		/// Must be set before GetListIcon is called, because that method dereferences it directly.
		/// </summary>
		public QvxXod.RenderThemeEx RenderthemeEx { get; set; }



		/// <summary>
		/// Stays null until PoiGroupKeys is first read.
		/// </summary>
		Dictionary<QvxXod.PoiGroup, string> _poiGroupKeys;



		public Dictionary<QvxXod.PoiGroup, string> PoiGroupKeys {

			get {

				// Fills the dictionary only once, so later reads return the same object and any
				// change a caller makes to it persists. Because Add is used, a duplicate group
				// here would throw ArgumentException on that first read.
				if (_poiGroupKeys == null) {

					_poiGroupKeys = new Dictionary<QvxXod.PoiGroup, string>();

					_poiGroupKeys.Add(QvxXod.PoiGroup.animal, mp.B6X.rmQz(52068));

					_poiGroupKeys.Add(QvxXod.PoiGroup.ArtsCulture, mp.B6X.rmQz(52088));

					_poiGroupKeys.Add(QvxXod.PoiGroup.EatAndDrink, mp.B6X.rmQz(52112));

					_poiGroupKeys.Add(QvxXod.PoiGroup.others, mp.B6X.rmQz(52124));

					_poiGroupKeys.Add(QvxXod.PoiGroup.food, mp.B6X.rmQz(52154));

					_poiGroupKeys.Add(QvxXod.PoiGroup.health, mp.B6X.rmQz(52172));

					_poiGroupKeys.Add(QvxXod.PoiGroup.huntingfishing, mp.B6X.rmQz(52216));

					_poiGroupKeys.Add(QvxXod.PoiGroup.landuse, mp.B6X.rmQz(52266));

					_poiGroupKeys.Add(QvxXod.PoiGroup.lieuxtouristiques, mp.B6X.rmQz(52306));

					_poiGroupKeys.Add(QvxXod.PoiGroup.Military, mp.B6X.rmQz(52336));

					_poiGroupKeys.Add(QvxXod.PoiGroup.motorvehicle, mp.B6X.rmQz(52364));

					_poiGroupKeys.Add(QvxXod.PoiGroup.natural, mp.B6X.rmQz(52386));

					_poiGroupKeys.Add(QvxXod.PoiGroup.paysage, mp.B6X.rmQz(52404));

					_poiGroupKeys.Add(QvxXod.PoiGroup.PlacesOfWorship, mp.B6X.rmQz(52452));

					_poiGroupKeys.Add(QvxXod.PoiGroup.equipements, mp.B6X.rmQz(52466));

					_poiGroupKeys.Add(QvxXod.PoiGroup.public_safety, mp.B6X.rmQz(52484));

					_poiGroupKeys.Add(QvxXod.PoiGroup.ShoppingAndService, mp.B6X.rmQz(52518));

					_poiGroupKeys.Add(QvxXod.PoiGroup.sport, mp.B6X.rmQz(52544));

					_poiGroupKeys.Add(QvxXod.PoiGroup.structure, mp.B6X.rmQz(52574));

					_poiGroupKeys.Add(QvxXod.PoiGroup.education, mp.B6X.rmQz(52594));

					_poiGroupKeys.Add(QvxXod.PoiGroup.telecommunication, mp.B6X.rmQz(52614));

					_poiGroupKeys.Add(QvxXod.PoiGroup.transport, mp.B6X.rmQz(52656));

					_poiGroupKeys.Add(QvxXod.PoiGroup.maintenanceservices, mp.B6X.rmQz(52698));

				}

				return _poiGroupKeys;

			}

		}



		/// <summary>
		/// Stays null until PoiCategories is first read.
		/// </summary>
		List<LanraVia.Portal.Category> _cats;



		public List<LanraVia.Portal.Category> PoiCategories {

			get {

				// Builds one Category per group, covering the same 23 groups in the same order as
				// PoiGroupKeys, each constructed with true as its third argument. A caller's edits
				// to the returned list persist across reads.
				if (_cats == null) {

					_cats = new List<LanraVia.Portal.Category>();

					_cats.Add(new LanraVia.Portal.Category(QvxXod.PoiGroup.animal, mp.B6X.rmQz(52730), true));

					_cats.Add(new LanraVia.Portal.Category(QvxXod.PoiGroup.ArtsCulture, mp.B6X.rmQz(52774), true));

					_cats.Add(new LanraVia.Portal.Category(QvxXod.PoiGroup.EatAndDrink, mp.B6X.rmQz(52818), true));

					_cats.Add(new LanraVia.Portal.Category(QvxXod.PoiGroup.others, mp.B6X.rmQz(52856), true));

					_cats.Add(new LanraVia.Portal.Category(QvxXod.PoiGroup.food, mp.B6X.rmQz(52910), true));

					_cats.Add(new LanraVia.Portal.Category(QvxXod.PoiGroup.health, mp.B6X.rmQz(52944), true));

					_cats.Add(new LanraVia.Portal.Category(QvxXod.PoiGroup.huntingfishing, mp.B6X.rmQz(52996), true));

					_cats.Add(new LanraVia.Portal.Category(QvxXod.PoiGroup.landuse, mp.B6X.rmQz(53034), true));

					_cats.Add(new LanraVia.Portal.Category(QvxXod.PoiGroup.lieuxtouristiques, mp.B6X.rmQz(53082), true));

					_cats.Add(new LanraVia.Portal.Category(QvxXod.PoiGroup.Military, mp.B6X.rmQz(53130), true));

					_cats.Add(new LanraVia.Portal.Category(QvxXod.PoiGroup.motorvehicle, mp.B6X.rmQz(53168), true));

					_cats.Add(new LanraVia.Portal.Category(QvxXod.PoiGroup.natural, mp.B6X.rmQz(53208), true));

					_cats.Add(new LanraVia.Portal.Category(QvxXod.PoiGroup.paysage, mp.B6X.rmQz(53244), true));

					_cats.Add(new LanraVia.Portal.Category(QvxXod.PoiGroup.PlacesOfWorship, mp.B6X.rmQz(53286), true));

					_cats.Add(new LanraVia.Portal.Category(QvxXod.PoiGroup.equipements, mp.B6X.rmQz(53326), true));

					_cats.Add(new LanraVia.Portal.Category(QvxXod.PoiGroup.public_safety, mp.B6X.rmQz(53360), true));

					_cats.Add(new LanraVia.Portal.Category(QvxXod.PoiGroup.ShoppingAndService, mp.B6X.rmQz(53404), true));

					_cats.Add(new LanraVia.Portal.Category(QvxXod.PoiGroup.sport, mp.B6X.rmQz(53456), true));

					_cats.Add(new LanraVia.Portal.Category(QvxXod.PoiGroup.structure, mp.B6X.rmQz(53506), true));

					_cats.Add(new LanraVia.Portal.Category(QvxXod.PoiGroup.education, mp.B6X.rmQz(53552), true));

					_cats.Add(new LanraVia.Portal.Category(QvxXod.PoiGroup.telecommunication, mp.B6X.rmQz(53592), true));

					_cats.Add(new LanraVia.Portal.Category(QvxXod.PoiGroup.transport, mp.B6X.rmQz(53644), true));

					_cats.Add(new LanraVia.Portal.Category(QvxXod.PoiGroup.maintenanceservices, mp.B6X.rmQz(53682), true));

				}

				return _cats;

			}

		}



		/// <summary>
		/// Delegates the icon name to the render theme. A null RenderthemeEx raises
		/// NullReferenceException here.
		/// </summary>
		public object GetListIcon(string iconname) {

			return RenderthemeEx.GetStyleIconPoi(iconname);

		}



		public LanraVia.Db.ViewModel Viewmodel { get; private set; }

		public T4aPoiSource(LanraVia.Db.MapItem map, string file) {
			_map = map;
			// The view model is loaded once, at construction, and the property has a private
			// setter, so it is never replaced from outside.
			Viewmodel = PoiManager.GetPois(file);
		}



		/// <summary>
		/// Returns the given mark unchanged.
		/// </summary>
		public LanraVia.Db.IMark ToWp(LanraVia.Db.IMark mark) {

			return mark; 

		}



		/// <summary>
		/// Always reports the "poi" layer. For example, qvid "42" gives sql "qvid=42" and path
		/// "Menupoi\". A null or empty qvid gives an empty sql string, so no filter is applied.
		/// </summary>
		public void GetQueryParams(string qvid, out string layerkey, out string sql, out string path) {

			layerkey = "poi";

			sql = string.IsNullOrEmpty(qvid) ? "" : string.Format("qvid={0}", qvid);

			// Built from layerkey rather than a literal, so the path stays in step with the layer
			// name.
			path = "Menu" + layerkey + "\\";

		}

	}

}
