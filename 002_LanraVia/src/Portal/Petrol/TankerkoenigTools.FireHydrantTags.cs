/*
 * Holds a flat set of optional text values on the nested Tags class, one public string property
 * per key, each a plain pass-through to its own field. Getters return the field as it is, and
 * setters store the assigned value without trimming, checking or conversion, so null and empty
 * strings are kept and handed back unchanged. No property reads or writes another property's
 * field, so assigning one key never alters a related one. Keys whose names suggest numbers or
 * dates still hold text, and any parsing falls to the caller.
 */
namespace LanraVia.Portal.Petrol
{
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;

	public partial class TankerkoenigTools
	{
		public partial class Tags
		{
			/// <summary>
			/// Backed by dss. The fields run in sequence through the block, from dss and dsu up to
			/// dvf, and every property maps to a different one. A new property needs a fresh field,
			/// because two properties sharing one would overwrite each other.
			/// </summary>
			public string sourceposition
			{
				get => dss;
				set
				{
					dss = value;
				}
			}


			public string emergency
			{
				get => dsu;
				set
				{
					dsu = value;
				}
			}


			/// <summary>
			/// Kept as text like every value here, so a diameter is never parsed. Sorting ordinally
			/// puts "100" before "80", because '1' sorts before '8'.
			/// </summary>
			public string fire_hydrantdiameter
			{
				get => dsv;
				set
				{
					dsv = value;
				}
			}


			public string fire_hydrantposition
			{
				get => dsw;
				set
				{
					dsw = value;
				}
			}


			public string fire_hydranttype
			{
				get => dsx;
				set
				{
					dsx = value;
				}
			}


			/// <summary>
			/// No date handling happens on get or set, so whatever format was assigned comes back
			/// verbatim.
			/// </summary>
			public string last_check
			{
				get => dsy;
				set
				{
					dsy = value;
				}
			}


			public string fueldiesel_B
			{
				get => dsz;
				set
				{
					dsz = value;
				}
			}


			public string repair
			{
				get => dta;
				set
				{
					dta = value;
				}
			}


			public string traffic_sign
			{
				get => dtb;
				set
				{
					dtb = value;
				}
			}


			public string toll_point
			{
				get => dtc;
				set
				{
					dtc = value;
				}
			}


			public string cafe
			{
				get => dtd;
				set
				{
					dtd = value;
				}
			}


			public string refmtsk
			{
				get => dte;
				set
				{
					dte = value;
				}
			}


			public string strapline
			{
				get => dtf;
				set
				{
					dtf = value;
				}
			}


			/// <summary>
			/// Has its own field, separate from currencyXBT below, so setting one leaves the other
			/// as it was.
			/// </summary>
			public string check_datecurrencyXBT
			{
				get => dtg;
				set
				{
					dtg = value;
				}
			}


			public string currencyXBT
			{
				get => dth;
				set
				{
					dth = value;
				}
			}


			public string paymentlightning
			{
				get => dti;
				set
				{
					dti = value;
				}
			}


			/// <summary>
			/// Independent of paymentlightning above, so a value on the plain key says nothing
			/// about this one.
			/// </summary>
			public string paymentlightning_contactless
			{
				get => dtj;
				set
				{
					dtj = value;
				}
			}


			public string paymentonchain
			{
				get => dtk;
				set
				{
					dtk = value;
				}
			}


			public string refTotalEnergies
			{
				get => dtl;
				set
				{
					dtl = value;
				}
			}


			public string opening_hoursshop
			{
				get => dtm;
				set
				{
					dtm = value;
				}
			}


			public string branden
			{
				get => dtn;
				set
				{
					dtn = value;
				}
			}


			public string contacttwitter
			{
				get => dto;
				set
				{
					dto = value;
				}
			}


			public string fuelvpower
			{
				get => dtp;
				set
				{
					dtp = value;
				}
			}


			public string internet_accessssid
			{
				get => dtq;
				set
				{
					dtq = value;
				}
			}


			public string paymente100
			{
				get => dtr;
				set
				{
					dtr = value;
				}
			}


			public string fuelsuper_unleaded
			{
				get => dts;
				set
				{
					dts = value;
				}
			}


			public string addrstate
			{
				get => dtt;
				set
				{
					dtt = value;
				}
			}


			public string aeroway
			{
				get => dtu;
				set
				{
					dtu = value;
				}
			}


			public string biodiesel
			{
				get => dtv;
				set
				{
					dtv = value;
				}
			}


			public string official_name
			{
				get => dtw;
				set
				{
					dtw = value;
				}
			}


			public string tourism
			{
				get => dtx;
				set
				{
					dtx = value;
				}
			}


			/// <summary>
			/// The property is named type and stores its value in dty, like its neighbours.
			/// </summary>
			public string type
			{
				get => dty;
				set
				{
					dty = value;
				}
			}


			public string country
			{
				get => dtz;
				set
				{
					dtz = value;
				}
			}


			public string drinkcoffee
			{
				get => dua;
				set
				{
					dua = value;
				}
			}


			public string namecs
			{
				get => dub;
				set
				{
					dub = value;
				}
			}


			public string highway
			{
				get => duc;
				set
				{
					duc = value;
				}
			}


			public string refruianaddr
			{
				get => dud;
				set
				{
					dud = value;
				}
			}


			public string tax
			{
				get => due;
				set
				{
					due = value;
				}
			}


			public string descriptionde
			{
				get => duf;
				set
				{
					duf = value;
				}
			}


			public string craft
			{
				get => dug;
				set
				{
					dug = value;
				}
			}


			public string addrlocality
			{
				get => duh;
				set
				{
					duh = value;
				}
			}


			public string fuelheatingoil
			{
				get => dui;
				set
				{
					dui = value;
				}
			}


			/// <summary>
			/// An amount, but kept as a string, so "10" and "10.00" are distinct values and
			/// arithmetic needs parsing first.
			/// </summary>
			public string cash_withdrawalmin_amount
			{
				get => duj;
				set
				{
					duj = value;
				}
			}


			public string fueltaxfree_diesel
			{
				get => duk;
				set
				{
					duk = value;
				}
			}


			public string facebook
			{
				get => dul;
				set
				{
					dul = value;
				}
			}


			public string operatorshort
			{
				get => dum;
				set
				{
					dum = value;
				}
			}


			public string operatortype
			{
				get => dun;
				set
				{
					dun = value;
				}
			}


			public string fueloctane_95_e10
			{
				get => duo;
				set
				{
					duo = value;
				}
			}


			public string alt_name_1
			{
				get => dup;
				set
				{
					dup = value;
				}
			}


			/// <summary>
			/// Names are used exactly as written, including case, as in UID and fuelSuper_95 beside
			/// their lowercase neighbours. Any name-based mapping, such as Json.NET's default
			/// contract, sees these spellings, so renaming a property changes the key it pairs
			/// with.
			/// </summary>
			public string UID
			{
				get => duq;
				set
				{
					duq = value;
				}
			}


			public string notename
			{
				get => dur;
				set
				{
					dur = value;
				}
			}


			public string paymentgift_card
			{
				get => dus;
				set
				{
					dus = value;
				}
			}


			public string fuele10name
			{
				get => dut;
				set
				{
					dut = value;
				}
			}


			public string sourcebrand
			{
				get => duu;
				set
				{
					duu = value;
				}
			}


			public string fuelSuper_95
			{
				get => duv;
				set
				{
					duv = value;
				}
			}


			public string paymentip_multicard
			{
				get => duw;
				set
				{
					duw = value;
				}
			}


			public string paymentstatoil_europecard
			{
				get => dux;
				set
				{
					dux = value;
				}
			}


			public string fuelvpower_racing
			{
				get => duy;
				set
				{
					duy = value;
				}
			}


			public string seamarkname
			{
				get => duz;
				set
				{
					duz = value;
				}
			}


			public string toiletshandwashing
			{
				get => dva;
				set
				{
					dva = value;
				}
			}


			/// <summary>
			/// fuelbenzin, fuelbenzine, fuelnafta and fuelpetrol each keep their own field. A value
			/// set on one is not copied to the others, so code that looks for petrol has to check
			/// all four.
			/// </summary>
			public string fuelbenzin
			{
				get => dvb;
				set
				{
					dvb = value;
				}
			}


			public string fuelbenzine
			{
				get => dvc;
				set
				{
					dvc = value;
				}
			}


			public string fuelnafta
			{
				get => dvd;
				set
				{
					dvd = value;
				}
			}


			public string fuelpetrol
			{
				get => dve;
				set
				{
					dve = value;
				}
			}


			/// <summary>
			/// Also text. "230" comes back as a string, and the result is null until a value is
			/// assigned, so callers must handle null before they parse or compare numerically.
			/// </summary>
			public string voltage
			{
				get => dvf;
				set
				{
					dvf = value;
				}
			}
		}
	}
}
