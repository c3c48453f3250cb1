/*
 * Holds a flat record of independent string values on the nested Tags type, one property per
 * value. Each property reads and writes exactly one field of its own, with no parsing, trimming,
 * validation or conversion, so whatever a caller assigns, null or empty included, is what the next
 * read returns. Every get and set accessor is marked NoInlining, so the JIT keeps each access as a
 * real method call rather than folding it into the caller. No property depends on another, so
 * values can be set in any order and reading one never changes another.
 */
using System.Runtime.CompilerServices;

namespace LanraVia.Portal.Petrol
{
   public partial class TankerkoenigTools
   {
      public partial class Tags
      {
         /// <summary>
         /// Sets the pattern every property below repeats: the getter hands back the field as
         /// stored and the setter overwrites it, so the property adds no logic of its own and
         /// changing one accessor pair leaves all the others untouched.
         /// </summary>
         public string takeaway
         {
            // NoInlining forces the JIT to emit this getter as a separate method and call it, so
            // each read pays for a call and the accessor shows up as its own frame in stack traces
            // and profilers; dropping the attribute would let the JIT inline the one-line body
            // into callers.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.ecq; }
            // The setter keeps no history and raises no notification: assigning twice leaves only
            // the second value, and assigning null replaces any earlier text with null, which the
            // getter then returns.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.ecq = value; }
         }

         /// <summary>
         /// The value stays a plain string even where a caller might treat it as a yes/no answer;
         /// text such as "yes", "Yes" or "yes " is kept exactly, case and spaces included, so
         /// comparisons in callers must allow for each spelling.
         /// </summary>
         public string paymentcss
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.ecr; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.ecr = value; }
         }

         /// <summary>
         /// Property names are kept verbatim, underscores and all; lookup by name through
         /// reflection with default binding flags is case-sensitive, so such code must use this
         /// exact spelling.
         /// </summary>
         public string paymenttotal_voucher_card
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.ecs; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.ecs = value; }
         }

         public string fuelpremium_superplus
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.ect; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.ect = value; }
         }

         public string fuelbioethanol
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.ecu; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.ecu = value; }
         }

         public string refFRSIREN
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.ecv; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.ecv = value; }
         }

         public string fuelAUS_32
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.ecw; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.ecw = value; }
         }

         public string icao
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.ecx; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.ecx = value; }
         }

         public string paymentavia
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.ecy; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.ecy = value; }
         }

         public string paymentromac_fuels
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.ecz; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.ecz = value; }
         }

         public string paymentas24
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.eda; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.eda = value; }
         }

         public string paymentTanknetz_Deutschland
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.edb; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.edb = value; }
         }

         public string paymentr_card
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.edc; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.edc = value; }
         }

         public string fuelvpower_diesel
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.edd; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.edd = value; }
         }

         public string fueloil
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.ede; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.ede = value; }
         }

         /// <summary>
         /// Accessors take no lock; reading or writing a string reference is atomic in .NET, so a
         /// concurrent reader sees either the old or the new string, never a mix, but updates to
         /// several properties are not applied together.
         /// </summary>
         public string refgls
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.edf; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.edf = value; }
         }

         public string loc_name
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.edg; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.edg = value; }
         }

         public string contactlinkedin
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.edh; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.edh = value; }
         }

         public string contactyoutube
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.edi; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.edi = value; }
         }

         public string fueleco_Diesel_B7
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.edj; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.edj = value; }
         }

         public string paymentsms
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.edk; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.edk = value; }
         }

         /// <summary>
         /// The property assigns no default of its own, so a value that was never set reads as
         /// whatever the field held when the object was built.
         /// </summary>
         public string addrfloor
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.edl; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.edl = value; }
         }

         public string fuelhvo100
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.edm; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.edm = value; }
         }

         public string fuelmogas
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.edn; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.edn = value; }
         }

         public string notecaclr
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.edo; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.edo = value; }
         }

         /// <summary>
         /// Despite the digits in the name, nothing here is numeric: the value is stored and
         /// returned as text, so no range check or conversion happens on assignment.
         /// </summary>
         public string fueloctane_85
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.edp; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.edp = value; }
         }

         public string fueldiesel_tech
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.edq; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.edq = value; }
         }

         public string refmtzs
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.edr; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.edr = value; }
         }

         public string paymentefa_kundenkarte
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.eds; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.eds = value; }
         }

         public string fuelnatural_gas
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.edt; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.edt = value; }
         }

         public string paymenth2live_card
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.edu; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.edu = value; }
         }

         public string paymentiq_card
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.edv; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.edv = value; }
         }

         public string fueldiesel_G2
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.edw; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.edw = value; }
         }

         public string fuelother
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.edx; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.edx = value; }
         }

         public string breakfast
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.edy; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.edy = value; }
         }

         /// <summary>
         /// Null and the empty string are different states here: the setter stores either one as
         /// given and the getter never turns one into the other, so callers testing for a missing
         /// value need to check for both.
         /// </summary>
         public string toiletsdisposal
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.edz; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.edz = value; }
         }

         public string supervised
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.eea; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.eea = value; }
         }

         public string paymentdankort
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.eeb; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.eeb = value; }
         }

         public string fuelbiocng
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.eec; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.eec = value; }
         }

         /// <summary>
         /// Each instance holds its own set of fields, so two Tags objects never share values;
         /// copying a Tags reference, by contrast, makes every property shared between the holders
         /// of that reference.
         /// </summary>
         public string car
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.eed; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.eed = value; }
         }

         public string fuelAVGAS_100LL
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.eee; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.eee = value; }
         }

         public string roofcolour
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.eef; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.eef = value; }
         }

         public string roofshape
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.eeg; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.eeg = value; }
         }

         public string fueldiesel_1
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.eeh; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.eeh = value; }
         }

         public string paymentagip_card
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.eei; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.eei = value; }
         }

         public string paymentwire_transfer
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.eej; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.eej = value; }
         }

         /// <summary>
         /// Storing the string does not copy it, but because a .NET string cannot be modified in
         /// place, nothing the caller does afterwards can change the text held here.
         /// </summary>
         public string addrprovisionalnumber
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.eek; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.eek = value; }
         }

         public string hgvparking
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.eel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.eel = value; }
         }

         public string paymentmolgroup_cards
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.eem; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.eem = value; }
         }

         public string paymentflottenkarte
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.een; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.een = value; }
         }

         /// <summary>
         /// Backed by its own field, separate from the fuel-prefixed properties, so setting this
         /// one never changes them and setting them never changes this one.
         /// </summary>
         public string reffuel
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.eeo; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.eeo = value; }
         }

         public string fuelSuper_Petrol
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.eep; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.eep = value; }
         }

         public string paymentSchillhorn_Touchbutton
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.eeq; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.eeq = value; }
         }

         public string content
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.eer; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.eer = value; }
         }

         /// <summary>
         /// Because operator is a C# keyword, a member with that plain name would need the @
         /// prefix; this property is reached only as operator2, which matters for any code that
         /// looks it up by name.
         /// </summary>
         public string operator2
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.ees; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.ees = value; }
         }

         public string paymentprepaid_cards
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.eet; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.eet = value; }
         }

         /// <summary>
         /// Kept as text rather than a number, so a value like "3.5" or "3,5 m" is stored verbatim;
         /// code that compares heights must parse it itself and decide what to do when parsing
         /// fails.
         /// </summary>
         public string min_height
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.eeu; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.eeu = value; }
         }

         public string removedcontactwebsite
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.eev; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.eev = value; }
         }

         public string fuelair
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.eew; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.eew = value; }
         }

         public string fuelAviation
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.eex; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.eex = value; }
         }

         public string paymentpost_finance
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.eey; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.eey = value; }
         }

         public string refavia
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.eez; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.eez = value; }
         }

         /// <summary>
         /// The getter returns the stored schedule text unchanged; no parsing of days or times
         /// happens here, so a malformed value is only noticed by whatever code later interprets
         /// it.
         /// </summary>
         public string opening_hoursvending_machine
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.efa; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.efa = value; }
         }

         /// <summary>
         /// A new property added after this one needs a field of its own; pointing two properties
         /// at one field would make each overwrite the other and break the independence every other
         /// property here keeps.
         /// </summary>
         public string paymentreka_card
         {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.efb; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.efb = value; }
         }
      }
   }
}
