/*
 * Defines a plain data holder, the nested Tags class inside TankerkoenigTools, made only of public
 * string auto-properties with no logic or validation. No property depends on another, nothing is
 * shared between them, and they can be set in any order. Every property starts as null, so a
 * consumer must treat null as "not present".
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http.Headers;

namespace LanraVia.Portal.Petrol
{
    public partial class TankerkoenigTools
    {
        public partial class Tags
        {
            /// <summary>
            /// Each value stays raw text, so a flag, fee or count is parsed only by whatever reads
            /// it; an empty string and null remain distinct values here.
            /// </summary>
            public string namefr { get; set; }
            /// <summary>
            /// payment and the payment-prefixed members are separate properties, so setting one
            /// never fills or clears another.
            /// </summary>
            public string payment { get; set; }
            public string paymentapple_pay { get; set; }
            public string paymentgoogle_pay { get; set; }
            public string paymentlogpay { get; set; }
            public string paymentnovofleet { get; set; }
            public string baby_change { get; set; }
            public string cb_communication_shop { get; set; }
            public string charging_station { get; set; }
            public string copier { get; set; }
            public string fast_food { get; set; }
            public string restaurant { get; set; }
            public string sanitary_dump_station { get; set; }
            public string shower { get; set; }
            public string tv { get; set; }
            public string open_until { get; set; }
            /// <summary>
            /// The six TMCcid_58tabcd_1 members are grouped by name only; their codes are stored as
            /// strings, so they compare as text, and "012" is not equal to "12".
            /// </summary>
            public string TMCcid_58tabcd_1Class { get; set; }
            public string TMCcid_58tabcd_1Direction { get; set; }
            public string TMCcid_58tabcd_1LCLversion { get; set; }
            public string TMCcid_58tabcd_1LocationCode { get; set; }
            public string TMCcid_58tabcd_1NextLocationCode { get; set; }
            public string TMCcid_58tabcd_1PrevLocationCode { get; set; }
            /// <summary>
            /// The fuel-prefixed members are independent strings, and the class keeps no list of
            /// fuel kinds, so supporting another kind means adding another property.
            /// </summary>
            public string fuelcetane_60 { get; set; }
            public string created_by { get; set; }
            public string fuelultimate_diesel { get; set; }
            public string compressed_airfee { get; set; }
            public string fuelgts_diesel { get; set; }
            public string mapping_status { get; set; }
            public string diethalal { get; set; }
            public string dietkosher { get; set; }
            public string currencyEUR { get; set; }
            public string parkinghgv { get; set; }
            public string paymentaral_cardkomfort { get; set; }
            public string fuelyes { get; set; }
            public string level { get; set; }
            public string vacuum_cleanerfee { get; set; }
            public string vacuum_cleanerself_service { get; set; }
            public string fuelgas { get; set; }
            public string paymentavia_card { get; set; }
            public string paymentbp_plus { get; set; }
            public string paymentomv_card { get; set; }
            public string paymentwestfalen_service_card { get; set; }
            public string full_service { get; set; }
            public string paymentpostfinance_card { get; set; }
            public string paymentreka { get; set; }
            public string paymentvisa_electron { get; set; }
            public string fuelh70 { get; set; }
            public string notede { get; set; }
            public string addrhousename { get; set; }
            public string servicebicyclerepair { get; set; }
            public string notbrandwikidata { get; set; }
            public string car_service { get; set; }
            public string hgv { get; set; }
            public string diesel { get; set; }
            /// <summary>
            /// Although it reads like a measurement, fuelcngmaxheight is stored as a string, so any
            /// unit or decimal separator in it is kept exactly as given.
            /// </summary>
            public string fuelcngmaxheight { get; set; }
            public string fueloctane_95name { get; set; }
            public string fueloctane_98name { get; set; }
            public string paymentshell { get; set; }
            public string post_officeparcel_from { get; set; }
            public string post_officeparcel_pickup { get; set; }
            public string post_officeparcel_to { get; set; }
            public string paymentep_geldkarte { get; set; }
            public string paymentfuel_cards { get; set; }
            public string paymentprofi_card { get; set; }
        }
    }
}
