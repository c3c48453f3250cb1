/*
 * Declares a nested Tags class that is purely a bag of string properties with public getters and
 * setters and no logic, nested inside the partial TankerkoenigTools class. Every value is kept as
 * raw text, so callers must parse or interpret it themselves, and any property that is never
 * assigned stays null.
 */
using System.Net.NetworkInformation;
using System.IO.Compression;

using Newtonsoft.Json;


using Newtonsoft.Json.Linq;

namespace LanraVia.Portal.Petrol
{
	public partial class TankerkoenigTools
	{
		public partial class Tags
		{
			/// <summary>
			/// Each property is an auto-property with no validation or default, so reading one that
			/// was never set yields null rather than an empty string.
			/// </summary>
			public string fuelMaxxMotion_Diesel { get; set; }
			public string fuelsuper { get; set; }
			/// <summary>
			/// Kept as a string rather than a number, so any unit or formatting in the text passes
			/// through unchanged and must be parsed by the caller before comparing.
			/// </summary>
			public string maxheight { get; set; }
			public string paymentgirocard { get; set; }
			public string paymentmaestro { get; set; }
			public string paymentothers { get; set; }
			public string paymentv_pay { get; set; }
			public string paymentzg_raiffeisen { get; set; }
			public string foot { get; set; }
			public string self_service { get; set; }
			public string fuelothers { get; set; }
			public string paymentcoins { get; set; }
			public string paymentnotes { get; set; }
			public string contactfax { get; set; }
			/// <summary>
			/// Flag-like values such as this one are strings, not booleans, so checks must compare
			/// the text itself.
			/// </summary>
			public string atm { get; set; }
			public string atmoperator { get; set; }
			public string contactpostcode { get; set; }
			public string address { get; set; }
			public string is_in { get; set; }
			public string postal_code { get; set; }
			public string vending { get; set; }
			public string vending_machine { get; set; }
			public string contactcity { get; set; }
			public string addrdescription { get; set; }
			public string paymentroutex { get; set; }
			public string fueldieselclass2 { get; set; }
			public string fixme { get; set; }
			public string contactcountry { get; set; }
			public string contacthousenumber { get; set; }
			public string contactstreet { get; set; }
			public string network { get; set; }
			public string operatorwebsite { get; set; }
			public string operatorwikidata { get; set; }
			public string operatorwikipedia { get; set; }
			public string paymentcards { get; set; }
			public string source_ref { get; set; }
			public string addrfull { get; set; }
			public string paymentesso_card { get; set; }
			public string paymenteuroshell { get; set; }
			public string paymentbancomat { get; set; }
			public string paymentcryptocurrencies { get; set; }
			public string paymentavia_ringcard { get; set; }
			public string paymentcredit_cards { get; set; }
			public string car_wash { get; set; }
			public string deliverycovid19 { get; set; }
			public string opening_hourscovid19 { get; set; }
			public string paymentdebit_cards { get; set; }
			public string service { get; set; }
			public string takeawaycovid19 { get; set; }
			public string paymentbft_card { get; set; }
			public string paymentcontactless { get; set; }
			public string fueladbluecanister { get; set; }
			public string fuele5 { get; set; }
			public string branch { get; set; }
			public string fuelelectricity { get; set; }
			public string old_name { get; set; }
			/// <summary>
			/// ref is a reserved C# keyword and cannot be a bare identifier. With Newtonsoft.Json's
			/// default name matching, this property would bind to a key spelled _ref, not ref,
			/// unless a mapping is added.
			/// </summary>
			public string _ref { get; set; }
			/// <summary>
			/// Stored as text with no date parsing, so the value is kept exactly as received.
			/// </summary>
			public string start_date { get; set; }
			public string paymentaccount_cards { get; set; }
			public string car_repair { get; set; }
			public string snack { get; set; }
			public string vehicle_inspection { get; set; }
			public string fuelpropane { get; set; }
			public string paymentelectronic_purses { get; set; }
		}
}
}
