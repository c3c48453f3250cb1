/*
 * Holds a flat set of optional text fields describing one place, such as its name, brand, address,
 * contacts, fuels, payments and opening hours, as a nested class inside TankerkoenigTools. Every
 * member is a public string auto-property with no logic or checks, so each value stays exactly as
 * assigned and an unset one is null.
 */
namespace LanraVia.Portal.Petrol
{
    public partial class TankerkoenigTools
    {
        public partial class Tags
        {
            /// <summary>
            /// Values are kept as raw text rather than parsed into bools, numbers or times, so
            /// callers must interpret them and handle null.
            /// </summary>
            public string amenity { get; set; }
            public string brand { get; set; }
            public string brandwikidata { get; set; }
            public string compressed_air { get; set; }
            public string fuelGTL_diesel { get; set; }
            /// <summary>
            /// The fuel fields follow one pattern: each names a fuel in the property itself and
            /// carries its own independent text value.
            /// </summary>
            public string fueldiesel { get; set; }
            public string fuele10 { get; set; }
            public string fuellpg { get; set; }
            public string fueloctane_98 { get; set; }
            public string hgvlanes { get; set; }
            public string name { get; set; }
            public string opening_hours { get; set; }
            public string refFRprixcarburants { get; set; }
            public string shop { get; set; }
            public string source { get; set; }
            public string toilets { get; set; }
            /// <summary>
            /// The address parts are separate and optional, so a consumer that builds a full
            /// address must cope with any subset being null.
            /// </summary>
            public string addrcity { get; set; }
            public string addrcountry { get; set; }
            public string addrhousenumber { get; set; }
            public string addrpostcode { get; set; }
            public string addrstreet { get; set; }
            public string addrsuburb { get; set; }
            public string contactfacebook { get; set; }
            public string contactphone { get; set; }
            public string contactwebsite { get; set; }
            public string description { get; set; }
            public string entrance { get; set; }
            public string fueloctane_100 { get; set; }
            public string fueloctane_95 { get; set; }
            /// <summary>
            /// The leading underscore is needed because operator is a reserved C# keyword and
            /// cannot be a plain identifier.
            /// </summary>
            public string _operator { get; set; }
            public string wheelchair { get; set; }
            public string brandwikipedia { get; set; }
            public string cameratype { get; set; }
            public string fuel1_25 { get; set; }
            public string fuel1_50 { get; set; }
            public string fuelHGV_diesel { get; set; }
            public string fuelbiodiesel { get; set; }
            public string fuelcng { get; set; }
            public string fuele85 { get; set; }
            public string fueloctane_80 { get; set; }
            public string fueloctane_91 { get; set; }
            public string fueloctane_92 { get; set; }
            public string surveillance { get; set; }
            public string surveillancetype { get; set; }
            public string check_date { get; set; }
            public string note { get; set; }
            public string website { get; set; }
            public string man_made { get; set; }
            public string building { get; set; }
            public string fax { get; set; }
            public string fueloctane_102 { get; set; }
            /// <summary>
            /// Each payment method has its own field rather than a list, so a new method means a
            /// new property.
            /// </summary>
            public string paymentamerican_express { get; set; }
            public string paymentcash { get; set; }
            public string paymentdiners_club { get; set; }
            public string paymentdkv { get; set; }
            public string paymentmastercard { get; set; }
            public string paymentuta { get; set; }
            public string paymentvisa { get; set; }
            public string phone { get; set; }
            public string tenant { get; set; }
            public string addrhamlet { get; set; }
            public string fueladblue { get; set; }
            public string image { get; set; }
            public string surveydate { get; set; }
            /// <summary>
            /// Unlike check_date above, this field is separate and is not kept in step with it or
            /// with opening_hours.
            /// </summary>
            public string check_dateopening_hours { get; set; }
        }
    }
}
