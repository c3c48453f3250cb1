/*
 * Adds a batch of string properties to the nested Tags class. Because TankerkoenigTools and Tags
 * are both partial, the compiler merges these members with every other declaration of Tags into a
 * single type, so code using Tags sees them alongside the rest. None of these members has logic of
 * its own: each is a plain read-write auto-property.
 */
namespace LanraVia.Portal.Petrol
{
  public partial class TankerkoenigTools
  {
    public partial class Tags
    {
      /// <summary>
      /// Each of these auto-properties is null until something assigns it, so code reading them
      /// must handle null, which is not the same as empty text.
      /// </summary>
      public string electricity { get; set; }
      public string notenl { get; set; }
      public string paymentopendrive_flottenkarte { get; set; }
      public string paymentstar_fottenkarte { get; set; }
      public string paymentgpay { get; set; }
      public string paymentpay { get; set; }
      public string paymentcard { get; set; }
      public string check { get; set; }
      public string noname { get; set; }
      public string fuelcarbamide { get; set; }
      public string addrnumber { get; set; }
      public string fuelfuel_oil { get; set; }
      public string fuelgnr { get; set; }
      public string old_operator { get; set; }
      public string paymenteurocard { get; set; }
      public string fueltweetakt { get; set; }
      public string outdoor_seating { get; set; }
      public string paymentgulf_card { get; set; }
      public string paymenthoyer_card { get; set; }
      public string abandonedamenity { get; set; }
      public string fueldiesel_ultimate { get; set; }
      public string capacityhgv { get; set; }
      public string opening_hoursself_service { get; set; }
      public string paymentmyone { get; set; }
      public string gosmore_note { get; set; }
      public string todo { get; set; }
      public string sourceaddrhousenumber { get; set; }
      public string beverages { get; set; }
      /// <summary>
      /// C# names are case-sensitive, so any code that refers to a mixed-case member such as this
      /// one must match its spelling exactly.
      /// </summary>
      public string fuelJetA1 { get; set; }
      public string paymentaral_plus { get; set; }
      public string paymentdiners { get; set; }
      public string fuel1_33 { get; set; }
      /// <summary>
      /// The leading underscore is needed because private is a reserved C# keyword, and an
      /// identifier spelled exactly private would not compile without the @ escape. Renaming this
      /// member changes the name every caller must use.
      /// </summary>
      public string
        _private
      { get; set; }
      public string paymentata { get; set; }
      public string sourceurl { get; set; }
      public string mobile { get; set; }
      public string is_incity { get; set; }
      public string paymenttnd { get; set; }
      public string full_serviceconditional { get; set; }
      public string self_serviceconditional { get; set; }
      public string post_officecollection_times { get; set; }
      public string post_officedelivery_times { get; set; }
      public string refDHL { get; set; }
      public string paymentmembership_card { get; set; }
      public string removedbrand { get; set; }
      public string removedbrandwikidata { get; set; }
      public string removedbrandwikipedia { get; set; }
      public string removedname { get; set; }
      public string removedopening_hours { get; set; }
      public string addrcitysimc { get; set; }
      public string paymentmoveri_card { get; set; }
      public string refUPS { get; set; }
      public string post_officeservices { get; set; }
      public string fuelHGV_dieselname { get; set; }
      public string brandwebsite { get; set; }
      public string motorway_direction { get; set; }
      public string designation { get; set; }
      public string wheelchairDienstRufSystem { get; set; }
      public string bin { get; set; }
      public string wifi { get; set; }
      public string vehicle { get; set; }
      public string paymentikea_card { get; set; }
      public string paymentjet_card { get; set; }
      /// <summary>
      /// A member added here must not share its name with one in another declaration of Tags,
      /// because duplicate member names across partial parts fail to compile.
      /// </summary>
      public string paymentcb { get; set; }

    }
  }
}
