/*
 * Adds more string attributes to the nested Tags class of TankerkoenigTools. Each one is a
 * read-write property that returns and assigns its own field directly. No property validates,
 * trims or converts its value. Whatever a caller assigns, including null or an empty string, comes
 * back unchanged on the next read. Each property uses a different field, so the properties share
 * no state and can be set or read in any order.
 */
namespace LanraVia.Portal.Petrol
{
    public partial class TankerkoenigTools
    {
        public partial class Tags
        {
            /// <summary>
            /// Every property here has the same shape: the getter returns its field and the setter
            /// stores value as given. A read before any write returns whatever the field currently
            /// holds.
            /// </summary>
            public string kvl_hrodesc { get { return ehp; } set { ehp = value; } }
            public string paymentpickpoint { get { return ehq; } set { ehq = value; } }
            public string alt_operator { get { return ehr; } set { ehr = value; } }
            public string buildingpart { get { return ehs; } set { ehs = value; } }
            public string indoor_seating { get { return eht; } set { eht = value; } }
            public string stroller { get { return ehu; } set { ehu = value; } }
            public string paymentraiwa { get { return ehv; } set { ehv = value; } }
            public string buildingroof { get { return ehw; } set { ehw = value; } }
            public string sourceroofshape { get { return ehx; } set { ehx = value; } }
            public string tunnel { get { return ehy; } set { ehy = value; } }
            public string paymenttelephone_cards { get { return ehz; } set { ehz = value; } }
            public string buildingusagepl { get { return eia; } set { eia = value; } }
            public string servicebicyclepump { get { return eib; } set { eib = value; } }
            public string surface { get { return eic; } set { eic = value; } }
            public string sourcebuilding { get { return eid; } set { eid = value; } }
            public string bistro { get { return eie; } set { eie = value; } }
            /// <summary>
            /// The three opening_hours properties each keep a separate field. Setting one leaves
            /// the other two untouched, and no combined value is derived from them here.
            /// </summary>
            public string opening_hoursgarage { get { return eif; } set { eif = value; } }
            public string opening_hourssales { get { return eig; } set { eig = value; } }
            public string opening_hoursservice { get { return eih; } set { eih = value; } }
            public string int_name { get { return eii; } set { eii = value; } }
            public string notemapping_status { get { return eij; } set { eij = value; } }
            public string contactyelp { get { return eik; } set { eik = value; } }
            public string drinkbeer { get { return eil; } set { eil = value; } }
            public string drinktea { get { return eim; } set { eim = value; } }
            public string drinkwine { get { return ein; } set { ein = value; } }
            public string franchise { get { return eio; } set { eio = value; } }
            public string franchisewikidata { get { return eip; } set { eip = value; } }
            /// <summary>
            /// The four generator properties are independent strings. Nothing here checks that they
            /// agree with each other or with power, so inconsistent combinations are stored as
            /// given.
            /// </summary>
            public string generatormethod { get { return eiq; } set { eiq = value; } }
            public string generatoroutputelectricity { get { return eir; } set { eir = value; } }
            public string generatorplace { get { return eis; } set { eis = value; } }
            public string generatorsource { get { return eit; } set { eit = value; } }
            public string power { get { return eiu; } set { eiu = value; } }
            public string refEEG { get { return eiv; } set { eiv = value; } }
            /// <summary>
            /// Payment-related properties such as this one hold raw text rather than a bool. Any
            /// yes or no meaning has to be interpreted by whoever reads the string.
            /// </summary>
            public string paymentfillibri { get { return eiw; } set { eiw = value; } }
            public string paymentrydpay { get { return eix; } set { eix = value; } }
            public string imagelicense { get { return eiy; } set { eiy = value; } }
            public string imagelicensewikidata { get { return eiz; } set { eiz = value; } }
            public string paymentstar_flottenkarte { get { return eja; } set { eja = value; } }
            public string paymentstar_gutscheinkarte { get { return ejb; } set { ejb = value; } }
            public string refGLS { get { return ejc; } set { ejc = value; } }
            public string disusedoperator { get { return ejd; } set { ejd = value; } }
            public string attended { get { return eje; } set { eje = value; } }
            public string location { get { return ejf; } set { ejf = value; } }
            /// <summary>
            /// Names such as LPG, refEEG, refGLS and fueloctane_95_VPower keep their mixed casing.
            /// C# member names are case-sensitive, so a differently cased name would be a separate
            /// member.
            /// </summary>
            public string LPG { get { return ejg; } set { ejg = value; } }
            public string fuelpremium_diesel { get { return ejh; } set { ejh = value; } }
            public string paymentedenred_ticket { get { return eji; } set { eji = value; } }
            public string paymentf_and_f_card { get { return ejj; } set { ejj = value; } }
            public string addrinclusion { get { return ejk; } set { ejk = value; } }
            /// <summary>
            /// Although the name mentions a date, the value is an ordinary string. No parsing or
            /// format check happens, so any text is accepted and returned as is.
            /// </summary>
            public string sourcegeometrydate { get { return ejl; } set { ejl = value; } }
            public string fuelgtd { get { return ejm; } set { ejm = value; } }
            public string fueloctane_95_VPower { get { return ejn; } set { ejn = value; } }
            public string sourcead { get { return ejo; } set { ejo = value; } }
            public string addrcityhsb { get { return ejp; } set { ejp = value; } }
            public string paymentMercedesServiceCard { get { return ejq; } set { ejq = value; } }
            public string addrsubdistrict { get { return ejr; } set { ejr = value; } }
            public string boduble { get { return ejs; } set { ejs = value; } }
            public string refshell { get { return ejt; } set { ejt = value; } }
            public string changing_tablelocation { get { return eju; } set { eju = value; } }
            public string refaral { get { return ejv; } set { ejv = value; } }
            public string contactwebsite_description { get { return ejw; } set { ejw = value; } }
            public string demolishedbuilding { get { return ejx; } set { ejx = value; } }
            public string fueldieselname { get { return ejy; } set { ejy = value; } }
            public string buildingtype { get { return ejz; } set { ejz = value; } }
            /// <summary>
            /// Like every property above, office reads and writes only its own field. Assigning it
            /// cannot change any other property on the same Tags instance.
            /// </summary>
            public string office { get { return eka; } set { eka = value; } }
        }
    }
}
