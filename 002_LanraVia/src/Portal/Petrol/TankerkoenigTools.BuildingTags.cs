/*
 * Declares a set of string properties on the nested Tags class of TankerkoenigTools. Each property
 * is a plain get/set pass-through to its own backing field, efc through eho. None of them parses,
 * validates, trims or converts anything, so whatever string a caller assigns, including null or
 * empty, is exactly what the getter returns later. No property touches another's field. That means
 * related values, such as a minimum and maximum level, can be set in any order and are never
 * checked against each other. No call order is required.
 */
namespace LanraVia.Portal.Petrol
{
    public partial class TankerkoenigTools
    {

        public partial class Tags
        {
            /// <summary>
            /// This property uses the field efc alone, so it is stored separately from the
            /// fueloctane property further down. Assigning one never changes the other, and both
            /// may hold different or conflicting text at the same time.
            /// </summary>
            public string fueloctane_97
            {
                get { return efc; }
                // Stores the incoming value exactly as given, with no null check, trimming or
                // conversion. A later read returns the same string reference.
                set { efc = value; }
            }

            public string amperage
            {
                get { return efd; }
                set { efd = value; }
            }

            /// <summary>
            /// The type is string, not bool, so any text can be stored here, not only true or
            /// false. A caller that needs a flag must interpret the text itself and decide what
            /// null or an empty string means.
            /// </summary>
            public string authenticationnone
            {
                get { return efe; }
                set { efe = value; }
            }

            public string socketchademo
            {
                get { return eff; }
                set { eff = value; }
            }

            public string sockettype2
            {
                get { return efg; }
                set { efg = value; }
            }

            public string paymenthectronic
            {
                get { return efh; }
                set { efh = value; }
            }

            public string parking
            {
                get { return efi; }
                set { efi = value; }
            }

            /// <summary>
            /// The value is kept as text even when it looks numeric. A caller needing a count must
            /// parse it: int.Parse on "3" gives 3, but on "" or null it throws, so int.TryParse is
            /// the safer way to read it.
            /// </summary>
            public string buildinglevels
            {
                get { return efj; }
                set { efj = value; }
            }

            public string refbuilding
            {
                get { return efk; }
                set { efk = value; }
            }

            public string fueloctane
            {
                get { return efl; }
                set { efl = value; }
            }

            public string full_name
            {
                get { return efm; }
                set { efm = value; }
            }

            public string paymentrev_tankchip
            {
                get { return efn; }
                set { efn = value; }
            }

            public string notepayment
            {
                get { return efo; }
                set { efo = value; }
            }

            public string amenitytruck_stop
            {
                get { return efp; }
                set { efp = value; }
            }

            public string reusable_packagingoffer
            {
                get { return efq; }
                set { efq = value; }
            }

            public string reusable_packagingofferbrand
            {
                get { return efr; }
                set { efr = value; }
            }

            public string paymentHulshofpas
            {
                get { return efs; }
                set { efs = value; }
            }

            public string paymentUeffing_creditcard
            {
                get { return eft; }
                set { eft = value; }
            }

            public string paymentVissersoliepas
            {
                get { return efu; }
                set { efu = value; }
            }

            public string operatordivision
            {
                get { return efv; }
                set { efv = value; }
            }

            public string paymenttankpool_card
            {
                get { return efw; }
                set { efw = value; }
            }

            public string picture
            {
                get { return efx; }
                set { efx = value; }
            }

            public string paymentdiesel24
            {
                get { return efy; }
                set { efy = value; }
            }

            /// <summary>
            /// No date parsing or format checking happens here. A string in any format, or one that
            /// is not a date at all, is stored and returned unchanged.
            /// </summary>
            public string date
            {
                get { return efz; }
                set { efz = value; }
            }

            public string airconditioned
            {
                get { return ega; }
                set { ega = value; }
            }

            public string paymentpayback_app
            {
                get { return egb; }
                set { egb = value; }
            }

            public string local_ref
            {
                get { return egc; }
                set { egc = value; }
            }

            public string sourceoutline
            {
                get { return egd; }
                set { egd = value; }
            }

            public string internet_accessoperator
            {
                get { return ege; }
                set { ege = value; }
            }

            public string paymentsamsung_pay
            {
                get { return egf; }
                set { egf = value; }
            }

            /// <summary>
            /// The max_level field, egg, and the min_level field, egh, are independent. Setting
            /// max_level to "2" and then min_level to "5" is accepted without error, and nothing
            /// here keeps the minimum at or below the maximum.
            /// </summary>
            public string max_level
            {
                get { return egg; }
                set { egg = value; }
            }

            public string min_level
            {
                get { return egh; }
                set { egh = value; }
            }

            public string construction
            {
                get { return egi; }
                set { egi = value; }
            }

            public string area
            {
                get { return egj; }
                set { egj = value; }
            }

            public string food
            {
                get { return egk; }
                set { egk = value; }
            }

            /// <summary>
            /// The house number uses egl and the street uses egm. Either one can be null while the
            /// other is set, so a reader must not assume the two arrive together.
            /// </summary>
            public string old_addrhousenumber
            {
                get { return egl; }
                set { egl = value; }
            }

            public string old_addrstreet
            {
                get { return egm; }
                set { egm = value; }
            }

            public string paymentgascom_card
            {
                get { return egn; }
                set { egn = value; }
            }

            public string buildingmaterial
            {
                get { return ego; }
                set { ego = value; }
            }

            public string historic
            {
                get { return egp; }
                set { egp = value; }
            }

            public string fuelh35
            {
                get { return egq; }
                set { egq = value; }
            }

            public string landuse
            {
                get { return egr; }
                set { egr = value; }
            }

            public string sourcegeometry
            {
                get { return egs; }
                set { egs = value; }
            }

            public string bus
            {
                get { return egt; }
                set { egt = value; }
            }

            public string minibus
            {
                get { return egu; }
                set { egu = value; }
            }

            public string truck_wash
            {
                get { return egv; }
                set { egv = value; }
            }

            /// <summary>
            /// This property is backed by egw, which is separate from egh used by min_level.
            /// Writing one does not update the other, so code that reads both must decide which to
            /// trust when they differ.
            /// </summary>
            public string buildingmin_level
            {
                get { return egw; }
                set { egw = value; }
            }

            /// <summary>
            /// The height is stored as raw text, with no unit handling or range check. "12" and "12
            /// m" are both kept as written, and converting either to a number is left to the
            /// reader.
            /// </summary>
            public string roofheight
            {
                get { return egx; }
                set { egx = value; }
            }

            /// <summary>
            /// The roof level count sits in egy, independent of buildinglevels in efj. No sum or
            /// comparison between them is computed here.
            /// </summary>
            public string rooflevels
            {
                get { return egy; }
                set { egy = value; }
            }

            public string nohousenumber
            {
                get { return egz; }
                set { egz = value; }
            }

            public string roofmaterial
            {
                get { return eha; }
                set { eha = value; }
            }

            public string drive_in
            {
                get { return ehb; }
                set { ehb = value; }
            }

            public string roof
            {
                get { return ehc; }
                set { ehc = value; }
            }

            public string buildingruiantype
            {
                get { return ehd; }
                set { ehd = value; }
            }

            public string refruianbuilding
            {
                get { return ehe; }
                set { ehe = value; }
            }

            public string buildinguse
            {
                get { return ehf; }
                set { ehf = value; }
            }

            public string operatorlocal
            {
                get { return ehg; }
                set { ehg = value; }
            }

            public string buildingcolour
            {
                get { return ehh; }
                set { ehh = value; }
            }

            /// <summary>
            /// This value is also held as unparsed text, so a negative number or a non-numeric
            /// string is accepted as readily as a valid height.
            /// </summary>
            public string est_height
            {
                get { return ehi; }
                set { ehi = value; }
            }

            public string buildinguseretail
            {
                get { return ehj; }
                set { ehj = value; }
            }

            public string motorway_service
            {
                get { return ehk; }
                set { ehk = value; }
            }

            public string noteref
            {
                get { return ehl; }
                set { ehl = value; }
            }

            public string paymentaral_cardplus
            {
                get { return ehm; }
                set { ehm = value; }
            }

            public string paymentwestfalen_servicecard
            {
                get { return ehn; }
                set { ehn = value; }
            }

            /// <summary>
            /// This is the last property of the run. Its field, eho, ends the sequence that began
            /// with efc, and each field in that sequence is read and written by exactly one
            /// property. Renaming or reusing a field would therefore silently link two properties.
            /// </summary>
            public string kvl_hrotype
            {
                get { return eho; }
                // As with every setter in this class, assignment has no side effects, so setting
                // the same value twice leaves the object unchanged.
                set { eho = value; }
            }
        }
    }
}
