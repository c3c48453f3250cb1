/*
 * Holds a flat set of text values as public string properties on a nested Tags type inside
 * TankerkoenigTools, with no logic, validation or constructor of its own. Every property is a
 * nullable string that starts as null and is read and written directly, so callers decide what
 * each value means and when it is set.
 */
namespace LanraVia.Portal.Petrol
{
    public partial class TankerkoenigTools
    {
        public partial class Tags
        {
            /// <summary>
            /// Each property is an independent auto-property, and no property depends on another.
            /// Any binder that matches keys by property name needs the exact spelling and case used
            /// here, so renaming one changes which key fills it.
            /// </summary>
            public string cuisine { get; set; }
            public string buildingcullisheight { get; set; }
            public string buildinglevelsaboveground { get; set; }
            public string buildinglevelstop { get; set; }
            /// <summary>
            /// Height and level values are kept as text rather than numbers, so a caller must parse
            /// them and handle null or non-numeric text itself.
            /// </summary>
            public string buildingheight { get; set; }
            public string paymentmastercard_contactless { get; set; }
            public string sellstobacco { get; set; }
            public string tobacco { get; set; }
            public string heritage { get; set; }
            public string paymentdk_pool { get; set; }
            public string paymenteurotoll { get; set; }
            public string fuelExcellium_98 { get; set; }
            public string nameetymologywikidata { get; set; }
            /// <summary>
            /// The double underscore and mixed case are part of the identifier and must be kept as
            /// they are for name-based matching.
            /// </summary>
            public string paymentWalther_Tank__Drive { get; set; }
            public string paymentaustrocard { get; set; }
            public string paymentqr_code { get; set; }
            public string paymentsmatrics { get; set; }
            public string fuelhgv { get; set; }
            public string wikipediaen { get; set; }
            public string fuelcgh2_350 { get; set; }
            public string paymentWieselburger_10er { get; set; }
            public string paymenteptcard { get; set; }
            public string operatorperson { get; set; }
            public string lpg_filler { get; set; }
            public string addrneighbourhood { get; set; }
            public string attendant { get; set; }
            public string opening_hoursattendant { get; set; }
            public string historic1990building { get; set; }
            public string addrlast_update { get; set; }
            public string refcorporationvatin { get; set; }
            public string descriptioncovid19 { get; set; }
            /// <summary>
            /// C# allows the non-ASCII letter in this identifier, and it is matched exactly like
            /// any other character.
            /// </summary>
            public string fuelHeizöl { get; set; }
            public string paymentroth_tankkarte { get; set; }
            public string buildingobm { get; set; }
            /// <summary>
            /// The count is stored as a string, so no numeric range is enforced here.
            /// </summary>
            public string step_count { get; set; }
            public string brandparcel { get; set; }
            public string compressed_airbicycle { get; set; }
            public string parcel_mail_in { get; set; }
            public string surveillancezone { get; set; }
            public string sourcehousenumber { get; set; }
            public string fuelnumber { get; set; }
            public string paymenteaps { get; set; }
            /// <summary>
            /// The date is kept as raw text and is not parsed into a DateTime.
            /// </summary>
            public string checked_date { get; set; }
            public string contactemergency { get; set; }
            public string paymentina { get; set; }
            public string paymentstar_card { get; set; }
            public string buildingfireproof { get; set; }
            public string buildingtypepl { get; set; }
            public string buildingusepl { get; set; }
            public string paymentamex { get; set; }
            public string wasname { get; set; }
            public string opening_hourslpg { get; set; }
            public string operatortax { get; set; }
            public string buildingdisused { get; set; }
            public string fuelfuelsave_95 { get; set; }
            public string old_namenote { get; set; }
            public string constructionstart_date { get; set; }
            public string old_ref { get; set; }
            public string networkwebsite { get; set; }
            public string tmp { get; set; }
            public string generatortype { get; set; }
            public string toiletsposition { get; set; }
            public string fuelultimate { get; set; }
            /// <summary>
            /// The last property follows the same pattern: a string that is null until it is
            /// assigned.
            /// </summary>
            public string paymenttoken { get; set; }
        }
    }
}
