/*
 * Defines classes that Newtonsoft.Json fills from a fuel-station response: RootobjectTk takes the
 * top-level "stations" array as StationCsv records, Tags holds free-form station attributes as
 * text, and Center holds a latitude and longitude pair. Each property is an auto-property that the
 * serializer sets by name, so any key missing from the input leaves its property at the default
 * value.
 */
using System.IO.Compression;
using System.Runtime.Serialization.Json;
using Newtonsoft.Json;

namespace LanraVia.Portal.Petrol
{
    public partial class TankerkoenigTools
    {

        public partial class Tags
        {

            /// <summary>
            /// Every tag is a string, so values such as speeds or pressures are kept as text and
            /// any parsing is left to callers. With no JsonProperty attributes, each property binds
            /// only to a key whose name matches it, and Newtonsoft's default matching ignores case.
            /// </summary>
            public string paymenttransponder { get; set; }

            public string maxspeed { get; set; }

            public string oneway { get; set; }

            public string sourcefax { get; set; }

            public string paymentas_24 { get; set; }

            public string paymenteuropean_partner_tank { get; set; }

            public string paymentvaro { get; set; }

            public string paymentccs { get; set; }

            public string cars { get; set; }

            public string trucks { get; set; }

            public string buildinglevelsunderground { get; set; }

            public string paymentCNG_karta { get; set; }

            /// <summary>
            /// Mixed casing here still binds, because the default name match is not case-sensitive.
            /// </summary>
            public string fuelLH2pressure { get; set; }

            public string fuelbluesuper { get; set; }

            public string barrier { get; set; }

            public string park_ride { get; set; }

            public string military { get; set; }

            public string toilet { get; set; }

            public string amenityconstruction { get; set; }

            public string kartaview { get; set; }

            public string pressure { get; set; }

            public string operational_status { get; set; }

            public string high_pressure_washer { get; set; }

            public string post_officebrandwikipedia { get; set; }

            public string trailerrental { get; set; }

            public string paymentcrt { get; set; }

            public string paymentdts { get; set; }

            public string paymentept { get; set; }

            public string paymentlukoil { get; set; }

            public string paymentsalland { get; set; }

            public string paymentscheier_card { get; set; }

            public string public_transport { get; set; }

            public string train { get; set; }

            public string fuelcoal { get; set; }

            public string servicevehiclebrakes { get; set; }

            public string servicevehiclecar_repair { get; set; }

            public string servicevehiclediagnostics { get; set; }

            public string servicevehicleinspection { get; set; }

            public string servicevehiclemotor { get; set; }

            public string servicevehicleoil_change { get; set; }

            public string servicevehicleused_car_sales { get; set; }

            /// <summary>
            /// Non-ASCII letters are part of the name, so the incoming key must contain the same
            /// characters to bind.
            /// </summary>
            public string paymentböhm { get; set; }

            public string paymentconnected_fueling { get; set; }

            public string paymentedc { get; set; }

            public string paymentfischer_mineralöle { get; set; }

            public string paymentkuster_energy_card { get; set; }

            public string paymentmorgan_fuels { get; set; }

            public string paymentonturtle { get; set; }

            public string paymentsigmund_hoffmann { get; set; }

            public string paymentsmart_diesel { get; set; }

            public string paymentthe_fuel_company { get; set; }

            public string paymentunionpay { get; set; }

            public string paymentwittmannoil { get; set; }

            public string paymentwölfl { get; set; }

            public string fuelhcng { get; set; }

            public string paymentedecard { get; set; }

            public string drinkcoffeetogo { get; set; }

            public string paymentryd_pay { get; set; }

            public string site { get; set; }

            public string paymentShellSmartPay { get; set; }
        }

        /// <summary>
        /// Coordinates are single-precision floats with about seven significant digits, so a
        /// longitude such as 13.404954 keeps only around five decimal places.
        /// </summary>
        public class Center
        {
            public float lat { get; set; }
            public float lon { get; set; }
        }

        public partial class RootobjectTk
        {
            /// <summary>
            /// Maps the JSON key "stations" onto AllStations. If the key is absent the array stays
            /// null rather than empty, so code that loops over it must check for null first.
            /// </summary>
            [JsonProperty("stations")]
            public StationCsv[] AllStations { get; set; }
        }
    }
}
