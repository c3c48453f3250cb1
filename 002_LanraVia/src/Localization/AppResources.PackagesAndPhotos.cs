#pragma warning disable 1591

namespace LanraVia.Localization {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    public partial class AppResources {
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Avoid highways ähnelt.
        /// </summary>
        public static string OptionAvoidHighway {
            get {
                // Every getter asks for a fresh lookup instead of caching, so a change of
                // resourceCulture or of the UI culture shows up on the next read. The key string
                // must match the resource entry name character for character. A key absent from
                // every culture's resources makes GetString return null rather than throw, so a
                // mistyped key shows up as an empty label.
                return ResourceManager.GetString("OptionAvoidHighway", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Avoid tolls ähnelt.
        /// </summary>
        public static string OptionAvoidToll {
            get {
                // The key is a string literal, not derived from the property name, so renaming the
                // property through a refactoring tool leaves this key unchanged. Renaming the key
                // alone breaks the lookup for every language at once.
                return ResourceManager.GetString("OptionAvoidToll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Original ähnelt.
        /// </summary>
        public static string OriginalPhoto {
            get {
                // A missing translation for the current culture falls back to the neutral
                // resources, so a language without this entry shows the neutral text, not null.
                return ResourceManager.GetString("OriginalPhoto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Do you want to delete the package? ähnelt.
        /// </summary>
        public static string PackageDeleteMessage {
            get {
                // The text is phrased as a yes/no question, so it only reads correctly inside a
                // confirmation dialog, not as a status line.
                return ResourceManager.GetString("PackageDeleteMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Download ähnelt.
        /// </summary>
        public static string PackageDownload {
            get {
                return ResourceManager.GetString("PackageDownload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die The map package is downloaded from the server and imported ähnelt.
        /// </summary>
        public static string PackageDownloadHint {
            get {
                // The text describes two steps in order, download first and then import, so its
                // wording assumes the download step runs before the import step.
                return ResourceManager.GetString("PackageDownloadHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Import ähnelt.
        /// </summary>
        public static string PackageImport {
            get {
                return ResourceManager.GetString("PackageImport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Do you want to import the map package? ähnelt.
        /// </summary>
        public static string PackageInstallHint {
            get {
                return ResourceManager.GetString("PackageInstallHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Map Package installed in ähnelt.
        /// </summary>
        public static string PackageInstallMenu {
            get {
                // The text ends without an object and without punctuation, so it reads as the
                // start of a longer line. Translations keep that open ending so whatever the
                // caller appends after it still fits.
                return ResourceManager.GetString("PackageInstallMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No, thanks ähnelt.
        /// </summary>
        public static string PackageInstallNo {
            get {
                return ResourceManager.GetString("PackageInstallNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Maps could be updated on server ähnelt.
        /// </summary>
        public static string PackageUpdatesAvailable {
            get {
                // The lookup is case-sensitive by default, so "PackageUpdatesAvailable" and a key
                // differing only in letter case are separate entries.
                return ResourceManager.GetString("PackageUpdatesAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Use alternative colors ähnelt.
        /// </summary>
        public static string ParameterAlt {
            get {
                return ResourceManager.GetString("ParameterAlt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Cache only ähnelt.
        /// </summary>
        public static string ParameterCacheOnly {
            get {
                // This key and ParameterCacheServer are a pair of cache-mode labels. A shared
                // wording in one language does not merge their entries; each key is looked up
                // separately.
                return ResourceManager.GetString("ParameterCacheOnly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Server only ähnelt.
        /// </summary>
        public static string ParameterCacheServer {
            get {
                // The neutral text equals that of ParameterServerOnly, but the two keys are
                // separate entries. A translator may word them differently, so neither can stand
                // in for the other without checking every language.
                return ResourceManager.GetString("ParameterCacheServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Color ähnelt.
        /// </summary>
        public static string ParameterColor {
            get {
                return ResourceManager.GetString("ParameterColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Background-Color ähnelt.
        /// </summary>
        public static string ParameterColorBackground {
            get {
                // The hyphen in the neutral text is part of the resource value. It is not produced
                // by code, so each language sets its own spelling.
                return ResourceManager.GetString("ParameterColorBackground", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Course ähnelt.
        /// </summary>
        public static string ParameterCourse {
            get {
                return ResourceManager.GetString("ParameterCourse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Date ähnelt.
        /// </summary>
        public static string ParameterDate {
            get {
                // ParameterDate, ParameterTime, ParameterLat and ParameterLon yield labels only.
                // Formatting of the values shown next to them is not done here, and the culture
                // used here does not format those values.
                return ResourceManager.GetString("ParameterDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Latitude ähnelt.
        /// </summary>
        public static string ParameterLat {
            get {
                return ResourceManager.GetString("ParameterLat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Line width ähnelt.
        /// </summary>
        public static string ParameterLineWidth {
            get {
                return ResourceManager.GetString("ParameterLineWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Longitude ähnelt.
        /// </summary>
        public static string ParameterLon {
            get {
                return ResourceManager.GetString("ParameterLon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Autorefresh progress ähnelt.
        /// </summary>
        public static string ParameterMapAutorefresh {
            get {
                return ResourceManager.GetString("ParameterMapAutorefresh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Server only ähnelt.
        /// </summary>
        public static string ParameterServerOnly {
            get {
                // Same neutral text as ParameterCacheServer, under its own key. Editing one entry
                // leaves the other unchanged.
                return ResourceManager.GetString("ParameterServerOnly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Speed ähnelt.
        /// </summary>
        public static string ParameterSpeed {
            get {
                return ResourceManager.GetString("ParameterSpeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Symbol size ähnelt.
        /// </summary>
        public static string ParameterSymbolSize {
            get {
                return ResourceManager.GetString("ParameterSymbolSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Time ähnelt.
        /// </summary>
        public static string ParameterTime {
            get {
                return ResourceManager.GetString("ParameterTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Visible Map ähnelt.
        /// </summary>
        public static string ParameterVisibleInMap {
            get {
                return ResourceManager.GetString("ParameterVisibleInMap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Next map ähnelt.
        /// </summary>
        public static string ParamNext {
            get {
                // The property name is shorter than its key's theme suggests. The key "ParamNext"
                // is what has to stay in step with the resource file, not the text.
                return ResourceManager.GetString("ParamNext", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Number strokes ähnelt.
        /// </summary>
        public static string ParamNumber {
            get {
                return ResourceManager.GetString("ParamNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Download tiles via WiFi ähnelt.
        /// </summary>
        public static string ParamTileWifi {
            get {
                // The text names a connection type only as a label. Enforcing that tiles download
                // only over WiFi is not done in this getter.
                return ResourceManager.GetString("ParamTileWifi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Location ähnelt.
        /// </summary>
        public static string PermissionLocationAlways {
            get {
                // The key says "Always" while the neutral text is just "Location". The displayed
                // wording comes only from the resource entry, never from the key.
                return ResourceManager.GetString("PermissionLocationAlways", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die click on map to set position ähnelt.
        /// </summary>
        public static string PhotoAssign1 {
            get {
                // PhotoAssign1 and PhotoAssign2 are two halves of one instruction, and the
                // numbering sets their reading order. Translations must keep each half readable
                // when they are shown in that order.
                return ResourceManager.GetString("PhotoAssign1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die move while holding photo to drag symbol ähnelt.
        /// </summary>
        public static string PhotoAssign2 {
            get {
                return ResourceManager.GetString("PhotoAssign2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No position available for this photo ähnelt.
        /// </summary>
        public static string PhotoAssignErr1 {
            get {
                // The numbered error keys 1 to 3 are distinct messages. The digits carry no value
                // beyond keeping the keys apart.
                return ResourceManager.GetString("PhotoAssignErr1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wrong map format ähnelt.
        /// </summary>
        public static string PhotoAssignErr2 {
            get {
                return ResourceManager.GetString("PhotoAssignErr2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Nothing found to assign! ähnelt.
        /// </summary>
        public static string PhotoAssignErr3 {
            get {
                return ResourceManager.GetString("PhotoAssignErr3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die delete existing table, if exists ähnelt.
        /// </summary>
        public static string PhotoImport1 {
            get {
                // PhotoImport1 and PhotoImport2 are option labels that share a numbered key
                // scheme. Reordering the numbers changes which text each caller receives.
                return ResourceManager.GetString("PhotoImport1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die copy original photos ähnelt.
        /// </summary>
        public static string PhotoImport2 {
            get {
                return ResourceManager.GetString("PhotoImport2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die create new database ähnelt.
        /// </summary>
        public static string PhotoImportNewDb {
            get {
                return ResourceManager.GetString("PhotoImportNewDb", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die select folder ähnelt.
        /// </summary>
        public static string PhotoImportSelectFolder {
            get {
                return ResourceManager.GetString("PhotoImportSelectFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die select photos ähnelt.
        /// </summary>
        public static string PhotoImportSelectPhotos {
            get {
                return ResourceManager.GetString("PhotoImportSelectPhotos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die DB table ähnelt.
        /// </summary>
        public static string PhotoImportTable {
            get {
                return ResourceManager.GetString("PhotoImportTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die load original image ähnelt.
        /// </summary>
        public static string PhotoLoadOriginal {
            get {
                return ResourceManager.GetString("PhotoLoadOriginal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die move while holding symbol ähnelt.
        /// </summary>
        public static string PhotoSettings1 {
            get {
                // PhotoSettings1 ends mid-sentence and PhotoSettings2 continues it with "and
                // release…", so the two must be shown together and in this order to form one
                // instruction.
                return ResourceManager.GetString("PhotoSettings1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die and release over map to set new position ähnelt.
        /// </summary>
        public static string PhotoSettings2 {
            get {
                // Starts lower-case with "and", so it only reads correctly after PhotoSettings1.
                // Translations must keep that continuation form.
                return ResourceManager.GetString("PhotoSettings2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die click to select symbol ähnelt.
        /// </summary>
        public static string PhotoSettings3 {
            get {
                return ResourceManager.GetString("PhotoSettings3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die New drawing ähnelt.
        /// </summary>
        public static string PlanNewDrawing {
            get {
                return ResourceManager.GetString("PlanNewDrawing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die New route ähnelt.
        /// </summary>
        public static string PlanNewRoute {
            get {
                return ResourceManager.GetString("PlanNewRoute", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die New track ähnelt.
        /// </summary>
        public static string PlanNewTrack {
            get {
                return ResourceManager.GetString("PlanNewTrack", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die New waypoint ähnelt.
        /// </summary>
        public static string PlanNewWps {
            get {
                return ResourceManager.GetString("PlanNewWps", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die please restart the app ähnelt.
        /// </summary>
        public static string PleaseRestartApp {
            get {
                return ResourceManager.GetString("PleaseRestartApp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die please restart the app, ähnelt.
        /// </summary>
        public static string PleaseRestartAppSetting {
            get {
                // Differs from PleaseRestartApp only by the trailing comma in the neutral text.
                // That comma lets the text lead into further words, so the two keys are not
                // interchangeable.
                return ResourceManager.GetString("PleaseRestartAppSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Only selected data sets ähnelt.
        /// </summary>
        public static string PmDrawOnlySelected {
            get {
                return ResourceManager.GetString("PmDrawOnlySelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Group by data source ähnelt.
        /// </summary>
        public static string PmTextGroupByDatasource {
            get {
                return ResourceManager.GetString("PmTextGroupByDatasource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Group by content type ähnelt.
        /// </summary>
        public static string PmTextGroupByDatatype {
            get {
                return ResourceManager.GetString("PmTextGroupByDatatype", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Highlight from selected POIs in map ähnelt.
        /// </summary>
        public static string PmTextHighlightSelectedInMap {
            get {
                // The neutral text is the only place this wording lives. The lookup adds nothing
                // to it, so any change to the wording is made in the resource entry.
                return ResourceManager.GetString("PmTextHighlightSelectedInMap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Too much data. Reduce range or filter POIs. ähnelt.
        /// </summary>
        public static string PrintErrorTooMuch {
            get {
                // The message gives two remedies, reducing the range or filtering POIs. The limit
                // that triggers it is not set by this getter.
                return ResourceManager.GetString("PrintErrorTooMuch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Printer settings ähnelt.
        /// </summary>
        public static string Printersettings {
            get {
                return ResourceManager.GetString("Printersettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Printing ähnelt.
        /// </summary>
        public static string Printing {
            get {
                return ResourceManager.GetString("Printing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sending print-job to server. Wait ähnelt.
        /// </summary>
        public static string PrintingSending {
            get {
                // The text ends without a full stop after "Wait". Any ellipsis or progress marker
                // has to come from the caller or from the resource entry.
                return ResourceManager.GetString("PrintingSending", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Recreate print area ähnelt.
        /// </summary>
        public static string PrintRecreateArea {
            get {
                return ResourceManager.GetString("PrintRecreateArea", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bicycle (yellow, purple and green paths) ähnelt.
        /// </summary>
        public static string ProfileHintVehicleBicycle {
            get {
                // The colours named in the profile hints describe path colours on the map. The
                // getter does not check them against the map styling, so a styling change needs
                // matching edits to these texts in every language.
                return ResourceManager.GetString("ProfileHintVehicleBicycle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Hiking (green path) ähnelt.
        /// </summary>
        public static string ProfileHintVehicleHiking {
            get {
                return ResourceManager.GetString("ProfileHintVehicleHiking", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Motorcycle (curvy roads) ähnelt.
        /// </summary>
        public static string ProfileHintVehicleMotorcycleCurvy {
            get {
                return ResourceManager.GetString("ProfileHintVehicleMotorcycleCurvy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Mountain bike (purple path) ähnelt.
        /// </summary>
        public static string ProfileHintVehicleMoutainbike {
            get {
                // The key is spelled "Moutainbike", and the lookup only succeeds while the
                // resource entry uses that exact spelling. Correcting the spelling in one place
                // alone makes this return null.
                return ResourceManager.GetString("ProfileHintVehicleMoutainbike", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Racing Bike ähnelt.
        /// </summary>
        public static string ProfileHintVehicleRacebike {
            get {
                return ResourceManager.GetString("ProfileHintVehicleRacebike", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Scooter ähnelt.
        /// </summary>
        public static string ProfileHintVehicleScooter {
            get {
                return ResourceManager.GetString("ProfileHintVehicleScooter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Small delivery truck ähnelt.
        /// </summary>
        public static string ProfileHintVehicleSmallTruck {
            get {
                return ResourceManager.GetString("ProfileHintVehicleSmallTruck", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Truck ähnelt.
        /// </summary>
        public static string ProfileHintVehicleTruck {
            get {
                return ResourceManager.GetString("ProfileHintVehicleTruck", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Walking (green path) ähnelt.
        /// </summary>
        public static string ProfileHintVehicleWalking {
            get {
                return ResourceManager.GetString("ProfileHintVehicleWalking", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Could not open *.qvproject-file ähnelt.
        /// </summary>
        public static string ProjectLoadError {
            get {
                // The file extension in the text is literal resource content, so it stays the same
                // in every translation unless a translator changes it.
                return ResourceManager.GetString("ProjectLoadError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Properties ähnelt.
        /// </summary>
        public static string Properties {
            get {
                return ResourceManager.GetString("Properties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Estimated calculation time ähnelt.
        /// </summary>
        public static string QmrEstimations {
            get {
                return ResourceManager.GetString("QmrEstimations", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Generate new GeoPackage containing new routing map features. ähnelt.
        /// </summary>
        public static string QmrHint {
            get {
                // The neutral text ends with a full stop, unlike most labels here. Translations
                // follow the entry, not a rule set in code.
                return ResourceManager.GetString("QmrHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die merge PBF files ähnelt.
        /// </summary>
        public static string QmrMergePbfs {
            get {
                return ResourceManager.GetString("QmrMergePbfs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die New routing ähnelt.
        /// </summary>
        public static string QmrNew {
            get {
                return ResourceManager.GetString("QmrNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die use contracted graph ähnelt.
        /// </summary>
        public static string QmrParameterContracted {
            get {
                return ResourceManager.GetString("QmrParameterContracted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die select osm.pbf ähnelt.
        /// </summary>
        public static string QmrSelectPbf {
            get {
                // The file name pattern is part of the translatable text, so a translator may
                // alter it. Code that filters files must not read its pattern from this string.
                return ResourceManager.GetString("QmrSelectPbf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Enable expert mode ähnelt.
        /// </summary>
        public static string QmvExpertMode {
            get {
                return ResourceManager.GetString("QmvExpertMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die some important languages are set by default. ähnelt.
        /// </summary>
        public static string QmvExpertModeTooltip {
            get {
                // Starts lower-case, so it reads as a continuation of other tooltip text rather
                // than a standalone sentence.
                return ResourceManager.GetString("QmvExpertModeTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Create or edit map view ähnelt.
        /// </summary>
        public static string QmvHint {
            get {
                return ResourceManager.GetString("QmvHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die New map view ähnelt.
        /// </summary>
        public static string QmvNew {
            get {
                return ResourceManager.GetString("QmvNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die (*.shp not found) Download? ähnelt.
        /// </summary>
        public static string QmvShpnotfoundDownload {
            get {
                // The text begins with a parenthesised clause and ends in a question, so it is
                // meant to follow a name or path supplied by the caller.
                return ResourceManager.GetString("QmvShpnotfoundDownload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die key not found ähnelt.
        /// </summary>
        public static string QmzKeyNoMatch {
            get {
                // A lookup message only; the key comparison it reports happens elsewhere.
                return ResourceManager.GetString("QmzKeyNoMatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Send again? ähnelt.
        /// </summary>
        public static string QuestionSendAgain {
            get {
                return ResourceManager.GetString("QuestionSendAgain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die add land poly.zip ähnelt.
        /// </summary>
        public static string Qvc_addland {
            get {
                // The underscore key style of the Qvc_ entries differs from the rest of the class,
                // but the lookup treats all keys alike. Only the exact string matters.
                return ResourceManager.GetString("Qvc_addland", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Some maps were already added! ähnelt.
        /// </summary>
        public static string Qvc_alreadyincluded {
            get {
                return ResourceManager.GetString("Qvc_alreadyincluded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die create map ähnelt.
        /// </summary>
        public static string Qvc_createmap {
            get {
                return ResourceManager.GetString("Qvc_createmap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die create package ähnelt.
        /// </summary>
        public static string Qvc_createpackage {
            get {
                return ResourceManager.GetString("Qvc_createpackage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die create routing ähnelt.
        /// </summary>
        public static string Qvc_createrouting {
            get {
                return ResourceManager.GetString("Qvc_createrouting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die grab list item and move to sort maps ähnelt.
        /// </summary>
        public static string Qvc_draghint {
            get {
                // An instruction for a drag gesture. The getter does not check that sorting by
                // drag is available where the text is shown.
                return ResourceManager.GetString("Qvc_draghint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Languages: ähnelt.
        /// </summary>
        public static string Qvc_labellanguages {
            get {
                // Ends with a colon so that a list can follow on the same line. Translations must
                // keep a trailing separator for that layout.
                return ResourceManager.GetString("Qvc_labellanguages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Not all vector maps support the combine function ! ähnelt.
        /// </summary>
        public static string Qvc_notmixed {
            get {
                // The space before the exclamation mark is part of the neutral resource value. It
                // comes from the entry, not from code.
                return ResourceManager.GetString("Qvc_notmixed", resourceCulture);
            }
        }
    }
}
