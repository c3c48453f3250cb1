/*
 * Holds one part of a partial Tags class nested inside TankerkoenigTools, made only of public
 * string auto-properties that every part of the partial class shares as one type. Each property
 * starts as null and keeps whatever text is assigned, with no parsing, checking or conversion. No
 * attribute renames any property here, so a name-based mapper such as Newtonsoft.Json would pair
 * each one with a key spelled like the property name, matching case-insensitively by default.
 */
using Newtonsoft.Json;

namespace LanraVia.Portal.Petrol
{
    public partial class TankerkoenigTools
    {
        public partial class Tags
        {
            /// <summary>
            /// Each property is independent: setting one never changes another, and an unset one
            /// reads as null, so callers must check for null before using a value.
            /// </summary>
            public string disusedwheelchair { get; set; }
            public string short_name { get; set; }
            public string fuel95E10 { get; set; }
            public string fuel98E5 { get; set; }
            public string refDKcvrpnummer { get; set; }
            public string indoor { get; set; }
            public string post_officetype { get; set; }
            public string paymentfleet_card_lokal { get; set; }
            public string refshopnum { get; set; }
            public string fuelavgas_100_ll { get; set; }
            public string paymentcustomer_card { get; set; }
            public string contactinstagram { get; set; }
            public string phonemobile { get; set; }
            public string wikidata { get; set; }
            public string phonefreecall { get; set; }
            public string station_id { get; set; }
            public string addrdistrict { get; set; }
            public string cash_withdrawalcurrency { get; set; }
            public string paymentvisa_contactless { get; set; }
            public string pos { get; set; }
            public string fueloctane_87 { get; set; }
            public string paymentapp { get; set; }
            public string paymentbaywa_card { get; set; }
            public string refesso { get; set; }
            public string paymentbp_card { get; set; }
            public string paymentdiners_card { get; set; }
            public string addrhousenumberold { get; set; }
            public string addrstreetold { get; set; }
            public string fuel2cycle_mix { get; set; }
            public string namero { get; set; }
            public string addrstreetnumber { get; set; }
            /// <summary>
            /// These payment properties are free text like the rest, so any yes or no meaning must
            /// be worked out by the caller, since no boolean conversion happens.
            /// </summary>
            public string paymentbitcoin { get; set; }
            public string paymentdogecoin { get; set; }
            public string paymentlitecoin { get; set; }
            public string old_amenity { get; set; }
            public string comment { get; set; }
            public string sourcefuele85 { get; set; }
            public string fuelelectric { get; set; }
            public string snacks { get; set; }
            public string odbl { get; set; }
            public string capacitytruck_diesel_pumps { get; set; }
            public string paymentmotorway_discount_card { get; set; }
            public string paymentprepaid { get; set; }
            public string namehsb { get; set; }
            public string contactmobile { get; set; }
            public string fuelheating_oil { get; set; }
            public string fuel95_eurosuper { get; set; }
            public string paymentcustomer_cards { get; set; }
            public string second_hand { get; set; }
            /// <summary>
            /// Kept as a string rather than a number, so decimal separators or currency text
            /// survive unchanged and assignment can never fail on a parse.
            /// </summary>
            public string price { get; set; }
            public string compressed_airvalves { get; set; }
            public string drinking_water { get; set; }
            public string vhf { get; set; }
            public string sourceref { get; set; }
            public string namegsw { get; set; }
            public string check_dateexistence { get; set; }
            /// <summary>
            /// Newtonsoft.Json matches names case-insensitively by default, so an incoming key with
            /// the same letters in any case would still bind here despite the upper-case spelling.
            /// </summary>
            public string ID_SLH_IMPORT { get; set; }
            public string paymenttoll_collect { get; set; }
            public string old_website { get; set; }
            public string paymentpostcard { get; set; }
            public string emergency_telephone_code { get; set; }
            public string opening_hoursoffice { get; set; }
            public string namesigned { get; set; }
            /// <summary>
            /// Any other part of this partial class must not declare a property whose name is
            /// already used here, or the class won't compile.
            /// </summary>
            public string check_datecompressed_air { get; set; }
        }
    }
}
