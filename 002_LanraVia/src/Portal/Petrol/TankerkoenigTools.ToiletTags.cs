/*
 * Declares part of a nested partial Tags class inside TankerkoenigTools as a flat set of
 * read-write string properties. The class has no logic, validation or defaults, so each property
 * stays null until something assigns it. Other parts of Tags may add further members, so this list
 * need not be the whole type.
 */
using Newtonsoft.Json;
using System.Net.Http;

namespace LanraVia.Portal.Petrol
{
  public partial class TankerkoenigTools
  {
    public partial class Tags
    {
      /// <summary>
      /// Every value is kept as raw text. No property here parses or constrains what it holds, so
      /// callers must interpret each value themselves.
      /// </summary>
      public string changing_table { get; set; }
      public string drive_through { get; set; }
      public string paymentEVFTankkarte { get; set; }
      public string goods { get; set; }
      public string paymentcard_lokal { get; set; }
      public string paymenteurotrafic { get; set; }
      public string paymentmol { get; set; }
      public string paymentprepaid_mobility { get; set; }
      public string paymenttotal_club { get; set; }
      public string paymenttotal_whash { get; set; }
      public string url { get; set; }
      public string paymentloyalty_card { get; set; }
      public string sourcename { get; set; }
      public string namenl { get; set; }
      /// <summary>
      /// Even a fuel grade such as this one is a string rather than a number or flag, so an empty,
      /// unexpected or missing value is stored as given.
      /// </summary>
      public string fueldiesel_hvo_20 { get; set; }
      public string covered { get; set; }
      public string urllpg { get; set; }
      public string wikipedia { get; set; }
      public string paymentec { get; set; }
      public string paymenteurowag { get; set; }
      public string paymentticket_plus_card { get; set; }
      public string opening_hourssigned { get; set; }
      public string fueldiesel_extra { get; set; }
      public string paymentfuel_card { get; set; }
      public string paymentmobile_phone { get; set; }
      public string self_checkout { get; set; }
      public string paymenttankpool24 { get; set; }
      public string servicevehicletyres { get; set; }
      /// <summary>
      /// Held as a string rather than a date type, so no format is checked and nothing is parsed on
      /// assignment.
      /// </summary>
      public string last_checked { get; set; }
      public string owner { get; set; }
      public string sourceopening_hours { get; set; }
      public string paymentfleet_card { get; set; }
      public string paymentticket_plus { get; set; }
      public string servicevehiclecar_wash { get; set; }
      public string supermarket { get; set; }
      public string paymentraiffeisen_card { get; set; }
      public string fuelsupreme { get; set; }
      public string fuelHGV_yes { get; set; }
      public string suburb { get; set; }
      public string rentlpg_bottles { get; set; }
      public string currencyothers { get; set; }
      public string fuelkerosene { get; set; }
      /// <summary>
      /// If Newtonsoft.Json, which this file imports, serializes this type, a property without a
      /// JsonProperty attribute binds to the key matching its name. Renaming any of these names
      /// would then change which key fills it.
      /// </summary>
      public string paymentcredit_cardsconditional { get; set; }
      public string seamarkinformation { get; set; }
      public string paymentdiscover_card { get; set; }
      public string paymentjcb { get; set; }
      public string toiletsaccess { get; set; }
      public string toiletsfee { get; set; }
      public string toiletssupervised { get; set; }
      public string waterway { get; set; }
      public string fuelcgh2_700 { get; set; }
      public string paymentbankaxess { get; set; }
      public string ft_link { get; set; }
      public string old_brand { get; set; }
      public string wheelchairaccess { get; set; }
      public string paymentlomo { get; set; }
      public string internet_accessdescription { get; set; }
      public string paymentbebeco { get; set; }
      public string fuelb7 { get; set; }
      public string boat { get; set; }
      public string motor_vehicle { get; set; }
      public string safetymaskcovid19 { get; set; }
      public string rent { get; set; }
      public string paymenteni { get; set; }
    };
  }
}
