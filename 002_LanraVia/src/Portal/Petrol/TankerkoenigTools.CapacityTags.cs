/*
 * Adds string properties to the nested Tags class, each reading and writing its own backing field.
 * Every accessor passes the value straight through. A setter stores exactly the string it
 * receives, null or empty included. The getter returns the last stored value with no parsing,
 * defaulting or validation. Each property in this list uses a distinct field, so they can be set
 * in any order and none affects another.
 */
namespace LanraVia.Portal.Petrol

    {
    public partial class TankerkoenigTools
        {


        // Список тегов из OSM, которые ожидаются (попадаются) в выборке
            public partial class Tags
            {
                /// <summary>
                /// The value stays text, so leading zeros or inner spaces in an identifier come
                /// back unchanged, and nothing checks its length or its digits.
                /// </summary>
                public string refFRSIRET { get { return eae; } set { eae = value; } }
                public string fuelmogas_super_plus { get { return eaf; } set { eaf = value; } }
                public string recyclingcans { get { return eag; } set { eag = value; } }
                public string paymentap_card { get { return eah; } set { eah = value; } }
                public string button_operated { get { return eai; } set { eai = value; } }
                public string descriptionen { get { return eaj; } set { eaj = value; } }
                public string tendant { get { return eak; } set { eak = value; } }
                public string constructionamenity { get { return eal; } set { eal = value; } }
                /// <summary>
                /// Kept as a string rather than a number, so a unit suffix or a malformed value is
                /// stored as received. A caller that needs a number must parse it and handle a
                /// failed parse itself.
                /// </summary>
                public string height { get { return eam; } set { eam = value; } }
                public string railway { get { return ean; } set { ean = value; } }
                public string paymentep_avant { get { return eao; } set { eao = value; } }
                public string paymentep_mep { get { return eap; } set { eap = value; } }
                public string paymentep_minicash { get { return eaq; } set { eaq = value; } }
                public string paymentep_minipay { get { return ear; } set { ear = value; } }
                public string paymentep_monedero { get { return eas; } set { eas = value; } }
                public string paymentep_monedero4b { get { return eat; } set { eat = value; } }
                public string rev { get { return eau; } set { eau = value; } }
                /// <summary>
                /// This and the next property use separate fields, so setting one leaves the other
                /// untouched, and a record can carry both, either or neither.
                /// </summary>
                public string fueloctane_96 { get { return eav; } set { eav = value; } }
                public string fueloctane_99 { get { return eaw; } set { eaw = value; } }
                public string operatorpetrol { get { return eax; } set { eax = value; } }
                public string refpaymentoperator { get { return eay; } set { eay = value; } }
                public string toiletsopening_hours { get { return eaz; } set { eaz = value; } }
                public string wall { get { return eba; } set { eba = value; } }
                public string refbag { get { return ebb; } set { ebb = value; } }
                public string fuelhvo20 { get { return ebc; } set { ebc = value; } }
                public string noteopening_hours { get { return ebd; } set { ebd = value; } }
                public string fuelB7 { get { return ebe; } set { ebe = value; } }
                public string rental { get { return ebf; } set { ebf = value; } }
                public string fuelavgas { get { return ebg; } set { ebg = value; } }
                /// <summary>
                /// A setter here neither trims nor lowercases, so "yes", "Yes" and " yes" are three
                /// different stored values for any caller comparing them.
                /// </summary>
                public string paymentamexco { get { return ebh; } set { ebh = value; } }
                public string fuel100LL { get { return ebi; } set { ebi = value; } }
                public string fuel91UL { get { return ebj; } set { ebj = value; } }
                public string descriptionpayment { get { return ebk; } set { ebk = value; } }
                public string website_1 { get { return ebl; } set { ebl = value; } }
                public string contactxing { get { return ebm; } set { ebm = value; } }
                public string addrstreetsym_ul { get { return ebn; } set { ebn = value; } }
                public string refHermes { get { return ebo; } set { ebo = value; } }
                public string refaddr { get { return ebp; } set { ebp = value; } }
                public string flickr { get { return ebq; } set { ebq = value; } }
                public string paymenttankcard24 { get { return ebr; } set { ebr = value; } }
                /// <summary>
                /// Like the other capacity properties, this is text, so a count is compared as a
                /// string. Under ordinal comparison "9" sorts after "12" because '9' is greater
                /// than '1', so callers should parse before comparing sizes.
                /// </summary>
                public string capacityshower { get { return ebs; } set { ebs = value; } }
                public string capacitysmoker_free { get { return ebt; } set { ebt = value; } }
                public string capacitytruck { get { return ebu; } set { ebu = value; } }
                public string contactsuburb { get { return ebv; } set { ebv = value; } }
                public string paymentmotorway_dicount_card { get { return ebw; } set { ebw = value; } }
                public string capacityrestaurant { get { return ebx; } set { ebx = value; } }
                public string capacitytoilets { get { return eby; } set { eby = value; } }
                public string playground { get { return ebz; } set { ebz = value; } }
                /// <summary>
                /// This name and the next one differ by a single letter but use different fields.
                /// Swapping them still compiles because both are strings, so only the values would
                /// reveal the mix-up.
                /// </summary>
                public string paymentgcard { get { return eca; } set { eca = value; } }
                public string paymentrcard { get { return ecb; } set { ecb = value; } }
                public string capacitycharging_station { get { return ecc; } set { ecc = value; } }
                public string sb_vacuum_cleaners { get { return ecd; } set { ecd = value; } }
                public string steam_cleaner { get { return ece; } set { ece = value; } }
                public string truck_oil_changes { get { return ecf; } set { ecf = value; } }
                public string truck_repair { get { return ecg; } set { ecg = value; } }
                public string tyres_service { get { return ech; } set { ech = value; } }
                public string corporationvatin { get { return eci; } set { eci = value; } }
                public string fuelexcellium_diesel { get { return ecj; } set { ecj = value; } }
                public string paymentids { get { return eck; } set { eck = value; } }
                /// <summary>
                /// Stored verbatim. Reading it before any set returns whatever the backing field
                /// currently holds, not a substituted default.
                /// </summary>
                public string fee { get { return ecl; } set { ecl = value; } }
                public string water_point { get { return ecm; } set { ecm = value; } }
                public string paymentavia_int_card { get { return ecn; } set { ecn = value; } }
                public string paymenttamoil_card { get { return eco; } set { eco = value; } }
                /// <summary>
                /// As with every property in this list, setting it again simply overwrites the
                /// earlier value. The setter keeps no history and raises no change notification.
                /// </summary>
                public string cake { get { return ecp; } set { ecp = value; } }
            }
        }
    }
