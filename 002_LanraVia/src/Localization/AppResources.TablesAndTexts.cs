namespace LanraVia.Localization {
    using System.Runtime.CompilerServices;
    
    
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen Sie dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    public partial class AppResources {
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Style ähnelt.
        /// </summary>
        public static string StylePageTitle {
            // NoInlining stops the JIT from folding this getter into its callers, so every read of
            // the property runs the lookup below at that moment. The result therefore always
            // reflects the resourceCulture that is current when the property is read, not when the
            // caller was compiled.
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
// When resourceCulture is null, the ResourceManager uses the thread's CurrentUICulture. If a
// culture lacks this key, lookup falls back through parent cultures to the neutral resources, for
// example from de-AT to de to neutral.
return ResourceManager.GetString("StylePageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge für den Hinweis auf die Support-E-Mail-Adresse.
        /// </summary>
        public static string SupportEmailHint {
            // Each property reads the culture fresh on every call, so nothing here is cached per
            // culture. A text stored in a field keeps the language of the moment it was read, even
            // if the user later switches culture.
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
// Only the key string links this property to its .resx entry. Renaming the property alone keeps
// working, but renaming the key here without renaming the entry makes the lookup return null.
return ResourceManager.GetString("SupportEmailHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Bitte fügen Sie diese Info in dieKaufbestätung an den QvX-Support&quot; ähnelt.
        /// </summary>
        public static string SupportEmailPleaseAddHere {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
// The neutral text for this key ends without a period and is meant to sit in front of further
// support details, so translations should keep that trailing position.
return ResourceManager.GetString("SupportEmailPleaseAddHere", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Ihr QvX-Abo ist abgelaufen oder noch nicht aktiv.\n\nDieMeldungen erscheinen, bis Ihr Abonnement aktiv wird.&quot; ähnelt.
        /// </summary>
        public static string SupportExpiredMessage {
            // The neutral text contains a "\n\n" sequence. Whether this is a real line break or
            // the two literal characters depends on how the entry is stored in the .resx, so a
            // dialog may show it either way.
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
// This is the same lookup as the other properties. The returned string is a new reference on each
// call, so callers must compare it by value and not by reference.
return ResourceManager.GetString("SupportExpiredMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Symbol ähnelt.
        /// </summary>
        public static string Symbol {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("Symbol", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Symbolwähler ähnelt.
        /// </summary>
        public static string SymbolPickerTitle {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("SymbolPickerTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die add ähnelt.
        /// </summary>
        public static string TableAdd {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
// TableAdd, TableSelect, TableDelete and TableSetDefault are separate keys. Translating one of
// them never changes the others, so a menu built from them can end up mixing languages if a
// culture lacks some of the entries.
return ResourceManager.GetString("TableAdd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ALTER TABLE ähnelt.
        /// </summary>
        public static string TableChangeCommand {
            // The neutral text looks like SQL keywords, but the returned value follows the culture
            // like every other entry. A caller that joined it into a statement would receive
            // whatever the culture's .resx holds for this key.
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
// As with every entry, a missing key yields null here, and that null would end up inside any text
// that is built from this value.
return ResourceManager.GetString("TableChangeCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TABLE löschen ähnelt.
        /// </summary>
        public static string TableDelete {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
// The neutral comment mixes the SQL word TABLE with a German verb. The value actually returned is
// whatever the .resx holds for the chosen culture.
return ResourceManager.GetString("TableDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Do you realy want to DELETE the Table &apos;{%1}&apos;? ähnelt.
        /// </summary>
        public static string TableDeleteMessage {
            // This text carries the marker '{%1}', whose braces hold no numeric index, so passing
            // it to string.Format as a format string throws FormatException. The marker has to be
            // replaced as plain text, and every translation must keep it spelled exactly the same.
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
// The key must match the .resx entry name exactly, because the ResourceManager compares names
// case-sensitively unless IgnoreCase is set. If the entry is missing from every culture, GetString
// returns null rather than throwing, so callers that format or concatenate the result get null.
return ResourceManager.GetString("TableDeleteMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die select ähnelt.
        /// </summary>
        public static string TableSelect {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TableSelect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die SELECT-Anweisung und ausführen… ähnelt.
        /// </summary>
        public static string TableSelectHint {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
// The neutral text ends in an ellipsis character and not three dots, so a check of the string's
// length or ending has to count it as one char.
return ResourceManager.GetString("TableSelectHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die make default table X ähnelt.
        /// </summary>
        public static string TableSetDefault {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
// The neutral text ends in "X", which is kept as it stands. No format placeholder is visible in
// it, so string.Format with arguments would return the text unchanged.
return ResourceManager.GetString("TableSetDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Tippen Sie, um für zu kaufen ähnelt.
        /// </summary>
        public static string TapToBuy {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
// The neutral text reads as if a price or product was meant to go between the words, yet no
// placeholder is visible. Any value has to be combined with it outside of this lookup.
return ResourceManager.GetString("TapToBuy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Nutzungsbedingungen ähnelt.
        /// </summary>
        public static string TermsOfUse {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TermsOfUse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Konto ähnelt.
        /// </summary>
        public static string TextAccount {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Genauigkeit ähnelt.
        /// </summary>
        public static string TextAccuracy {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextAccuracy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Adresse ähnelt.
        /// </summary>
        public static string TextAddress {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die alle ähnelt.
        /// </summary>
        public static string TextAll {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Möchten Sie QvX beenden? ähnelt.
        /// </summary>
        public static string TextAppMustQuit {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
// This text is a question, so it fits a confirmation dialog. The property only supplies the
// wording and has no effect on whether the app quits.
return ResourceManager.GetString("TextAppMustQuit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bereich ähnelt.
        /// </summary>
        public static string TextArea {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextArea", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die automatisch ähnelt.
        /// </summary>
        public static string TextAutomatic {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextAutomatic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die vermeiden ähnelt.
        /// </summary>
        public static string TextAvoid {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextAvoid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Achse ähnelt.
        /// </summary>
        public static string TextAxis {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextAxis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Hintergrund ähnelt.
        /// </summary>
        public static string TextBackground {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextBackground", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Cache auffüllen ähnelt.
        /// </summary>
        public static string TextCacheFill {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextCacheFill", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kadenz ähnelt.
        /// </summary>
        public static string TextCadence {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextCadence", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Berechnen mit ähnelt.
        /// </summary>
        public static string TextCalculateWith {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextCalculateWith", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kalorien ähnelt.
        /// </summary>
        public static string TextCalories {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextCalories", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kamera LED ähnelt.
        /// </summary>
        public static string TextCameraLed {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextCameraLed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die abgebrochen ähnelt.
        /// </summary>
        public static string TextCancelled {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextCancelled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kategorie ähnelt.
        /// </summary>
        public static string TextCategorie {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
// TextCategorie and TextDbCat share the same neutral text but are separate keys, so each can be
// translated differently. Changing one never updates the other.
return ResourceManager.GetString("TextCategorie", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zentrum ähnelt.
        /// </summary>
        public static string TextCenter {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextCenter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Nach Update suchen ähnelt.
        /// </summary>
        public static string TextCheckUpdate {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextCheckUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Stadt ähnelt.
        /// </summary>
        public static string TextCity {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextCity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Digitalen Zwilling löschen ähnelt.
        /// </summary>
        public static string TextClearCache {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
// The key is named ClearCache, but the neutral text speaks of deleting the digital twin. The key
// name stays as it is because callers bind to it, and only the .resx value decides what the user
// reads.
return ResourceManager.GetString("TextClearCache", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Historie löschen ähnelt.
        /// </summary>
        public static string TextClearHistory {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextClearHistory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kartenfenster schließen ähnelt.
        /// </summary>
        public static string TextCloseMapWindow {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextCloseMapWindow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Alles zuklappen ähnelt.
        /// </summary>
        public static string TextCollapseAll {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextCollapseAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Spalte ähnelt.
        /// </summary>
        public static string TextColumn {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Spalten ähnelt.
        /// </summary>
        public static string TextColumns {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextColumns", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kompass ähnelt.
        /// </summary>
        public static string TextCompass {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextCompass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Verbinden ähnelt.
        /// </summary>
        public static string TextConnecting {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextConnecting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kontakte ähnelt.
        /// </summary>
        public static string TextContacts {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextContacts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Inhalt ähnelt.
        /// </summary>
        public static string TextContent {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kontinent ähnelt.
        /// </summary>
        public static string TextContinent {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextContinent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Koordinaten ähnelt.
        /// </summary>
        public static string TextCoordinate {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
// The key is singular while the neutral text is plural. Only the stored value is shown, and the
// key name has no effect on it.
return ResourceManager.GetString("TextCoordinate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Anzahl ähnelt.
        /// </summary>
        public static string TextCount {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Land ähnelt.
        /// </summary>
        public static string TextCountry {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextCountry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Landescode ähnelt.
        /// </summary>
        public static string TextCountryCode {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextCountryCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Anlegen ähnelt.
        /// </summary>
        public static string TextCreate {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextCreate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die neue Datenbank erstellen ähnelt.
        /// </summary>
        public static string TextCreateNewIn {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
// The key suggests "create new in", while the neutral text names creating a new database. Callers
// that add a target after this text get that value exactly as it is stored.
return ResourceManager.GetString("TextCreateNewIn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kategorie ähnelt.
        /// </summary>
        public static string TextDbCat {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
// This entry is separate from TextCategorie, even though both show the same neutral text.
return ResourceManager.GetString("TextDbCat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kategorien ähnelt.
        /// </summary>
        public static string TextDbCats {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
// Singular and plural forms are stored as separate entries, as in TextDbCat and TextDbCats. A
// plural must always be read from its own key and never built by adding a suffix, because the two
// forms can differ in any language.
return ResourceManager.GetString("TextDbCats", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Datenbank ähnelt.
        /// </summary>
        public static string TextDbDb {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextDbDb", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Datenbanken ähnelt.
        /// </summary>
        public static string TextDbDbs {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextDbDbs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zeichnung ähnelt.
        /// </summary>
        public static string TextDbDrawing {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextDbDrawing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zeichnungen ähnelt.
        /// </summary>
        public static string TextDbDrawings {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextDbDrawings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ordner ähnelt.
        /// </summary>
        public static string TextDbFolder {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextDbFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Mappen ähnelt.
        /// </summary>
        public static string TextDbFolders {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
// The plural here is not simply the singular word with an ending added: the neutral text for
// TextDbFolder is "Ordner", but this one is "Mappen". This is why plurals always need their own
// lookup.
return ResourceManager.GetString("TextDbFolders", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Info ähnelt.
        /// </summary>
        public static string TextDbInfo {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextDbInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Karte ähnelt.
        /// </summary>
        public static string TextDbMap {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextDbMap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Karten ähnelt.
        /// </summary>
        public static string TextDbMaps {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextDbMaps", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Meine ähnelt.
        /// </summary>
        public static string TextDbMy {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
// The neutral text is a single possessive word meant to go in front of another label, for example
// with TextDbMaps. The order of the words within each culture is decided by the caller, not by
// this entry.
return ResourceManager.GetString("TextDbMy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Foto ähnelt.
        /// </summary>
        public static string TextDbPhoto {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextDbPhoto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fotos ähnelt.
        /// </summary>
        public static string TextDbPhotos {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextDbPhotos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Projekt ähnelt.
        /// </summary>
        public static string TextDbProject {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextDbProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Projekte ähnelt.
        /// </summary>
        public static string TextDbProjects {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextDbProjects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Datensatz ähnelt.
        /// </summary>
        public static string TextDbRecord {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextDbRecord", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Datensätze ähnelt.
        /// </summary>
        public static string TextDbRecords {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextDbRecords", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Route ähnelt.
        /// </summary>
        public static string TextDbRoute {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextDbRoute", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Routen ähnelt.
        /// </summary>
        public static string TextDbRoutes {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextDbRoutes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RoutenPunkt ähnelt.
        /// </summary>
        public static string TextDbRouteWP {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
// The neutral text keeps an inner capital letter as it stands. Changing it only alters what is
// displayed and does not affect any key.
return ResourceManager.GetString("TextDbRouteWP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RoutenPunkte ähnelt.
        /// </summary>
        public static string TextDbRouteWPs {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextDbRouteWPs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Tabelle ähnelt.
        /// </summary>
        public static string TextDbTable {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextDbTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Tabellen ähnelt.
        /// </summary>
        public static string TextDbTables {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextDbTables", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Track ähnelt.
        /// </summary>
        public static string TextDbTrack {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextDbTrack", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Trackpoint ähnelt.
        /// </summary>
        public static string TextDbTrackpoint {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
// Here the neutral text is the same in both languages. It is still looked up per culture, so a
// translation added later takes effect without any change to the code.
return ResourceManager.GetString("TextDbTrackpoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Trackpoints ähnelt.
        /// </summary>
        public static string TextDbTrackpoints {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextDbTrackpoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Tracks ähnelt.
        /// </summary>
        public static string TextDbTracks {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextDbTracks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die WP ähnelt.
        /// </summary>
        public static string TextDbWp {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
// WP and WPs are short forms kept exactly as stored. How long a translation may be is not limited
// here, so the layout has to cope with longer text.
return ResourceManager.GetString("TextDbWp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die WPs ähnelt.
        /// </summary>
        public static string TextDbWps {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextDbWps", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Grad ähnelt.
        /// </summary>
        public static string TextDegree {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextDegree", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Löschen ähnelt.
        /// </summary>
        public static string TextDelete {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Alles löschen ähnelt.
        /// </summary>
        public static string TextDeleteAll {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
// TextDelete and TextDeleteAll are separate entries, so a culture that only translates one of them
// shows the other in the neutral language.
return ResourceManager.GetString("TextDeleteAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Gelöscht am ähnelt.
        /// </summary>
        public static string TextDeletedAt {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
// The neutral text ends without a date. Whoever displays it adds the time stamp after it, and in
// languages where the date belongs before these words, the order can come out wrong.
return ResourceManager.GetString("TextDeletedAt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Tiefe ähnelt.
        /// </summary>
        public static string TextDepth {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextDepth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Gerät ähnelt.
        /// </summary>
        public static string TextDevice {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Gerätename ähnelt.
        /// </summary>
        public static string TextDeviceName {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextDeviceName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Geräte ähnelt.
        /// </summary>
        public static string TextDevices {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextDevices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Richtung ähnelt.
        /// </summary>
        public static string TextDirection {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextDirection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Richtung als Text ähnelt.
        /// </summary>
        public static string TextDirectionCardinal {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
// TextDirection and TextDirectionCardinal are separate keys for a numeric heading and a heading
// given as a compass point in words. Choosing between them is up to the caller.
return ResourceManager.GetString("TextDirectionCardinal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wollen Sie die Änderungen verwerfen? ähnelt.
        /// </summary>
        public static string TextDiscardChanges {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
// This text is a yes/no question. The property only supplies the wording, and discarding the
// changes happens elsewhere.
return ResourceManager.GetString("TextDiscardChanges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Erledigt ähnelt.
        /// </summary>
        public static string TextDone {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
return ResourceManager.GetString("TextDone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Punkte, Pfeile ähnelt.
        /// </summary>
        public static string TextDotsArrows {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)] get {
// The neutral text lists two items separated by a comma. The separator belongs to the text itself,
// so every translation decides its own punctuation.
return ResourceManager.GetString("TextDotsArrows", resourceCulture);
            }
        }
    }
}
