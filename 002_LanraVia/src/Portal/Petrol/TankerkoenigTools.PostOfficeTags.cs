/*
 * Holds a set of free-text string values on the nested Tags type, one property per key, each
 * reading and writing its own backing field with no checks, conversion or side effects. No
 * property is tied to another, so setting one never changes another, and there is no required call
 * order: any property can be set or read at any time. An unset property returns whatever its field
 * holds. Null and empty strings pass through unchanged, so callers that need numbers, dates or
 * flags must parse the text themselves.
 */
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace LanraVia.Portal.Petrol
{
    public partial class TankerkoenigTools
    {
        public partial class Tags
        {
            /// <summary>
            /// The getter and setter go straight to diu: assigning "yes" and then reading returns
            /// "yes". Every property below works the same way against its own field.
            /// </summary>
            public string toiletswheelchair
            {
                get { return this.diu; }
                set { this.diu = value; }
            }

            public string smoking
            {
                get { return this.div; }
                set { this.div = value; }
            }

            public string lottery
            {
                get { return this.diw; }
                set { this.diw = value; }
            }

            public string lotterybrand
            {
                get { return this.dix; }
                set { this.dix = value; }
            }

            /// <summary>
            /// The value is kept as text in diy and its format is never checked or normalised, so
            /// the same date written two different ways compares as two different strings.
            /// </summary>
            public string sourcedate
            {
                get { return this.diy; }
                set { this.diy = value; }
            }

            public string mapillary
            {
                get { return this.diz; }
                set { this.diz = value; }
            }

            /// <summary>
            /// refvatin, like every other identifier-style property here, stores the text exactly
            /// as assigned in dja, including any spaces or prefixes.
            /// </summary>
            public string refvatin
            {
                get { return this.dja; }
                set { this.dja = value; }
            }

            public string vacuum_cleaner
            {
                get { return this.djb; }
                set { this.djb = value; }
            }

            /// <summary>
            /// email uses djc and contactemail further down uses dji, so a value set through one is
            /// not visible through the other, and a reader wanting any address must check both.
            /// </summary>
            public string email
            {
                get { return this.djc; }
                set { this.djc = value; }
            }

            /// <summary>
            /// fuelautogas (djd) and fuelautogas_lpg (dje) are independent slots. Either, both or
            /// neither may be set, and nothing keeps them in agreement.
            /// </summary>
            public string fuelautogas
            {
                get { return this.djd; }
                set { this.djd = value; }
            }

            public string fuelautogas_lpg
            {
                get { return this.dje; }
                set { this.dje = value; }
            }

            public string fuelbiogas
            {
                get { return this.djf; }
                set { this.djf = value; }
            }

            public string websiteofficial
            {
                get { return this.djg; }
                set { this.djg = value; }
            }

            public string kiosk
            {
                get { return this.djh; }
                set { this.djh = value; }
            }

            public string contactemail
            {
                get { return this.dji; }
                set { this.dji = value; }
            }

            /// <summary>
            /// amenity_1, amenity_2 and amenity_3 are three separate fields (djj, djk, djl). Values
            /// never shift between them, so amenity_2 can be set while amenity_1 is null, and a
            /// reader collecting all three must check each one and skip nulls.
            /// </summary>
            public string amenity_1
            {
                get { return this.djj; }
                set { this.djj = value; }
            }

            public string amenity_2
            {
                get { return this.djk; }
                set { this.djk = value; }
            }

            public string amenity_3
            {
                get { return this.djl; }
                set { this.djl = value; }
            }

            public string fvstnavnelbnr
            {
                get { return this.djm; }
                set { this.djm = value; }
            }

            public string refDKcvr
            {
                get { return this.djn; }
                set { this.djn = value; }
            }

            public string wheelchairdescription
            {
                get { return this.djo; }
                set { this.djo = value; }
            }

            public string internet_access
            {
                get { return this.djp; }
                set { this.djp = value; }
            }

            public string toll_collect
            {
                get { return this.djq; }
                set { this.djq = value; }
            }

            /// <summary>
            /// The two adblue properties (djr, djs) hold separate values, and setting one leaves
            /// the other as it was.
            /// </summary>
            public string fueladbluehgv
            {
                get { return this.djr; }
                set { this.djr = value; }
            }

            public string fueladbluemotorcar
            {
                get { return this.djs; }
                set { this.djs = value; }
            }

            public string paymentaral_card
            {
                get { return this.djt; }
                set { this.djt = value; }
            }

            public string paymentaral_card_plus
            {
                get { return this.dju; }
                set { this.dju = value; }
            }

            public string paymenttotal_card
            {
                get { return this.djv; }
                set { this.djv = value; }
            }

            public string paymentwestfalen_card
            {
                get { return this.djw; }
                set { this.djw = value; }
            }

            public string alt_name
            {
                get { return this.djx; }
                set { this.djx = value; }
            }

            /// <summary>
            /// capacity is a string, so "12" stays text. Arithmetic needs an explicit parse such as
            /// int.Parse, which throws a FormatException on an empty string, or an
            /// ArgumentNullException when the property is null.
            /// </summary>
            public string capacity
            {
                get { return this.djy; }
                set { this.djy = value; }
            }

            public string fuelGTL_dieselname
            {
                get { return this.djz; }
                set { this.djz = value; }
            }

            public string fueloctane_102name
            {
                get { return this.dka; }
                set { this.dka = value; }
            }

            public string atmotorway
            {
                get { return this.dkb; }
                set { this.dkb = value; }
            }

            public string addrplace
            {
                get { return this.dkc; }
                set { this.dkc = value; }
            }

            /// <summary>
            /// lastcheck (dkd) is raw text, like sourcedate, and is unrelated to it: updating one
            /// does not touch the other.
            /// </summary>
            public string lastcheck
            {
                get { return this.dkd; }
                set { this.dkd = value; }
            }

            public string internet_accessfee
            {
                get { return this.dke; }
                set { this.dke = value; }
            }

            public string paymentshell_clubsmart
            {
                get { return this.dkf; }
                set { this.dkf = value; }
            }

            public string addrconscriptionnumber
            {
                get { return this.dkg; }
                set { this.dkg = value; }
            }

            public string paymentsvg
            {
                get { return this.dkh; }
                set { this.dkh = value; }
            }

            public string nameen
            {
                get { return this.dki; }
                set { this.dki = value; }
            }

            /// <summary>
            /// Even for names such as lit, and automated below, the value is raw text rather than a
            /// bool. A test like lit == "yes" is therefore case-sensitive, and "Yes" will not
            /// match.
            /// </summary>
            public string lit
            {
                get { return this.dkj; }
                set { this.dkj = value; }
            }

            public string paymentec_cards
            {
                get { return this.dkk; }
                set { this.dkk = value; }
            }

            /// <summary>
            /// opening_hourscash (dkl) and opening_hoursnote (dkm) are separate strings, and
            /// neither is checked against the other.
            /// </summary>
            public string opening_hourscash
            {
                get { return this.dkl; }
                set { this.dkl = value; }
            }

            public string opening_hoursnote
            {
                get { return this.dkm; }
                set { this.dkm = value; }
            }

            public string FIXME
            {
                get { return this.dkn; }
                set { this.dkn = value; }
            }

            public string fuelgasoline
            {
                get { return this.dko; }
                set { this.dko = value; }
            }

            public string automated
            {
                get { return this.dkp; }
                set { this.dkp = value; }
            }

            /// <summary>
            /// post_office and the three post_office properties that follow keep their values in
            /// dkq to dkt. Setting post_office neither fills nor clears the brand, wikidata or
            /// service-provider values.
            /// </summary>
            public string post_office
            {
                get { return this.dkq; }
                set { this.dkq = value; }
            }

            public string post_officebrand
            {
                get { return this.dkr; }
                set { this.dkr = value; }
            }

            public string post_officebrandwikidata
            {
                get { return this.dks; }
                set { this.dks = value; }
            }

            public string post_officeservice_provider
            {
                get { return this.dkt; }
                set { this.dkt = value; }
            }

            public string refdeutsche_post
            {
                get { return this.dku; }
                set { this.dku = value; }
            }

            public string fuelLH2
            {
                get { return this.dkv; }
                set { this.dkv = value; }
            }

            /// <summary>
            /// fuelethanol (dkw) and ethanol (dky) are distinct properties, so code looking for
            /// either value has to read both.
            /// </summary>
            public string fuelethanol
            {
                get { return this.dkw; }
                set { this.dkw = value; }
            }

            public string fuelmethanol
            {
                get { return this.dkx; }
                set { this.dkx = value; }
            }

            public string ethanol
            {
                get { return this.dky; }
                set { this.dky = value; }
            }

            /// <summary>
            /// Each payment property holds one raw string in its own field. Nothing collects them
            /// into a list, so enumerating accepted payment methods means reading each property in
            /// turn and interpreting its text.
            /// </summary>
            public string paymentipay
            {
                get { return this.dkz; }
                set { this.dkz = value; }
            }

            public string paymentmultitankcard
            {
                get { return this.dla; }
                set { this.dla = value; }
            }

            public string paymentpin
            {
                get { return this.dlb; }
                set { this.dlb = value; }
            }

            public string paymentq8_liberty
            {
                get { return this.dlc; }
                set { this.dlc = value; }
            }

            public string paymenttravelcard
            {
                get { return this.dld; }
                set { this.dld = value; }
            }

            public string paymentvpay
            {
                get { return this.dle; }
                set { this.dle = value; }
            }

            /// <summary>
            /// paymentxximo, the last property, follows the same pattern, reading and writing dlf
            /// directly with no validation.
            /// </summary>
            public string paymentxximo
            {
                get { return this.dlf; }
                set { this.dlf = value; }
            }
        }
    }
}
