namespace LanraVia.Portal.Petrol
{
	public partial class TankerkoenigTools
	{
		#region Tags

		public partial class Tags
		{
			/// <summary>
			/// cash_withdrawal
			/// </summary>
			public string cash_withdrawal { get; set; }
			/// <summary>
			/// cash_withdrawalfee
			/// </summary>
			public string cash_withdrawalfee { get; set; }
			/// <summary>
			/// cash_withdrawalpurchase_required
			/// </summary>
			public string cash_withdrawalpurchase_required { get; set; }
			/// <summary>
			/// cash_withdrawaltype
			/// </summary>
			public string cash_withdrawaltype { get; set; }
			/// <summary>
			/// paymentroadrunner
			/// </summary>
			public string paymentroadrunner { get; set; }
			/// <summary>
			/// fuelultimate_super
			/// </summary>
			public string fuelultimate_super { get; set; }
			/// <summary>
			/// namede
			/// </summary>
			public string namede { get; set; }
			/// <summary>
			/// drinkclubmate
			/// </summary>
			public string drinkclubmate { get; set; }
			/// <summary>
			/// fuelH2
			/// </summary>
			public string fuelH2 { get; set; }
			/// <summary>
			/// currencyCHF
			/// </summary>
			public string currencyCHF { get; set; }
			/// <summary>
			/// paymentpayback
			/// </summary>
			public string paymentpayback { get; set; }
			/// <summary>
			/// refcaclr
			/// </summary>
			public string refcaclr { get; set; }
			/// <summary>
			/// fueloctane_100name
			/// </summary>
			public string fueloctane_100name { get; set; }
			/// <summary>
			/// wikimedia_commons
			/// </summary>
			public string wikimedia_commons { get; set; }
			/// <summary>
			/// at_bevaddr_date
			/// </summary>
			public string at_bevaddr_date { get; set; }
			/// <summary>
			/// paymentnotesdenominations
			/// </summary>
			public string paymentnotesdenominations { get; set; }
			/// <summary>
			/// accesscovid19
			/// </summary>
			public string accesscovid19 { get; set; }
			/// <summary>
			/// disused
			/// </summary>
			public string disused { get; set; }
			/// <summary>
			/// motorcar
			/// </summary>
			public string motorcar { get; set; }
			/// <summary>
			/// access
			/// </summary>
			public string access { get; set; }
			/// <summary>
			/// layer
			/// </summary>
			public string layer { get; set; }
			/// <summary>
			/// disusedname
			/// </summary>
			public string disusedname { get; set; }
			/// <summary>
			/// opening_date
			/// </summary>
			public string opening_date { get; set; }
			/// <summary>
			/// paymentedenred_card
			/// </summary>
			public string paymentedenred_card { get; set; }
			/// <summary>
			/// kioskname
			/// </summary>
			public string kioskname { get; set; }
			/// <summary>
			/// paymentpaypal
			/// </summary>
			public string paymentpaypal { get; set; }
			/// <summary>
			/// service_times
			/// </summary>
			public string service_times { get; set; }
			/// <summary>
			/// wheelchairdescriptionde
			/// </summary>
			public string wheelchairdescriptionde { get; set; }
			/// <summary>
			/// cash_withdrawalpurchase_minimum
			/// </summary>
			public string cash_withdrawalpurchase_minimum { get; set; }
			/// <summary>
			/// fuellng
			/// </summary>
			public string fuellng { get; set; }
			/// <summary>
			/// addrinterpolation
			/// </summary>
			public string addrinterpolation { get; set; }
			/// <summary>
			/// fuel_CAT
			/// </summary>
			public string fuel_CAT { get; set; }
			/// <summary>
			/// paymentmycard
			/// </summary>
			public string paymentmycard { get; set; }
			/// <summary>
			/// paymentgirogo
			/// </summary>
			public string paymentgirogo { get; set; }
			/// <summary>
			/// fuelsvo
			/// </summary>
			public string fuelsvo { get; set; }
			/// <summary>
			/// sourceaddr
			/// </summary>
			public string sourceaddr { get; set; }
			/// <summary>
			/// fueldiscount
			/// </summary>
			public string fueldiscount { get; set; }
			/// <summary>
			/// fuel
			/// </summary>
			public string fuel { get; set; }
			/// <summary>
			/// fueldiesel_plus
			/// </summary>
			public string fueldiesel_plus { get; set; }
			/// <summary>
			/// fuelsuper_plus
			/// </summary>
			public string fuelsuper_plus { get; set; }
			/// <summary>
			/// post_officeservice_providerwikidata
			/// </summary>
			public string post_officeservice_providerwikidata { get; set; }
			/// <summary>
			/// refDeutschePost
			/// </summary>
			public string refDeutschePost { get; set; }
			/// <summary>
			/// vignette_swiss
			/// </summary>
			public string vignette_swiss { get; set; }
			/// <summary>
			/// opening_hourslastcheck
			/// </summary>
			public string opening_hourslastcheck { get; set; }
			/// <summary>
			/// wheelchairdescriptionen
			/// </summary>
			public string wheelchairdescriptionen { get; set; }
			/// <summary>
			/// paymentvisa_debit
			/// </summary>
			public string paymentvisa_debit { get; set; }
			/// <summary>
			/// namepl
			/// </summary>
			public string namepl { get; set; }
			/// <summary>
			/// fuelH2_700
			/// </summary>
			public string fuelH2_700 { get; set; }
			/// <summary>
			/// ele
			/// </summary>
			public string ele { get; set; }
			/// <summary>
			/// nameuk
			/// </summary>
			public string nameuk { get; set; }
			/// <summary>
			/// web
			/// </summary>
			public string web { get; set; }
			/// <summary>
			/// nameru
			/// </summary>
			public string nameru { get; set; }
			/// <summary>
			/// post_officeopening_hours
			/// </summary>
			public string post_officeopening_hours { get; set; }
			/// <summary>
			/// fuelsynergie_diesel
			/// </summary>
			public string fuelsynergie_diesel { get; set; }
			/// <summary>
			/// opening_hoursatm
			/// </summary>
			public string opening_hoursatm { get; set; }
			/// <summary>
			/// disusedamenity
			/// </summary>
			public string disusedamenity { get; set; }
			/// <summary>
			/// dog
			/// </summary>
			public string dog { get; set; }
			/// <summary>
			/// paymentcheque
			/// </summary>
			public string paymentcheque { get; set; }
			/// <summary>
			/// opening_hoursurl
			/// </summary>
			public string opening_hoursurl { get; set; }
			/// <summary>
			/// paymentgiropay
			/// </summary>
			public string paymentgiropay { get; set; }
			/// <summary>
			/// paymentlaser
			/// </summary>
			public string paymentlaser { get; set; }
			/// <summary>
			/// fuelHGV_biodiesel
			/// </summary>
			public string fuelHGV_biodiesel { get; set; }
			/// <summary>
			/// seamarksmall_craft_facilitycategory
			/// </summary>
			public string seamarksmall_craft_facilitycategory { get; set; }
			/// <summary>
			/// seamarktype
			/// </summary>
			public string seamarktype { get; set; }

		}
		#endregion
	}
}
