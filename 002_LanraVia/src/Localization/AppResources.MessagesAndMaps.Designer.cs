namespace LanraVia.Localization {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class AppResources {
        
        public static string LinkEnter {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(125614), resourceCulture);
            }
        }
        
        public static string LinkEnterAsk {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(125636), resourceCulture);
            }
        }
        
        public static string Links {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(125664), resourceCulture);
            }
        }
        
        public static string LivePageTitle {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(125678), resourceCulture);
            }
        }
        
        public static string MainPageTitle {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(125708), resourceCulture);
            }
        }
        
        public static string MainSettingsPageTitle {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(125738), resourceCulture);
            }
        }
        
        public static string Maintenance1 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(125784), resourceCulture);
            }
        }
        
        public static string Maintenance2 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(125812), resourceCulture);
            }
        }
        
        public static string Maintenance3 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(125840), resourceCulture);
            }
        }
        
        public static string Maintenance4 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(125868), resourceCulture);
            }
        }
        
        public static string Maintenance5 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(125896), resourceCulture);
            }
        }
        
        public static string Maintenance6 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(125924), resourceCulture);
            }
        }
        
        public static string MapCartographicModeAerial {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(125952), resourceCulture);
            }
        }
        
        public static string MapCartographicModeHybrid {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(126006), resourceCulture);
            }
        }
        
        public static string MapCartographicModeRoad {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(126060), resourceCulture);
            }
        }
        
        public static string MapCartographicModeTerrain {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(126110), resourceCulture);
            }
        }
        
        public static string MapChooserPageTitle {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(126166), resourceCulture);
            }
        }
        
        public static string MapContentPageTitle {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(126208), resourceCulture);
            }
        }
        
        public static string MapDisplayLandmarks {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(16360), resourceCulture);
            }
        }
        
        public static string MapDisplayPedestrian {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(16440), resourceCulture);
            }
        }
        
        public static string MapDisplayTraffic {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(16402), resourceCulture);
            }
        }
        
        public static string MapExport {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(126250), resourceCulture);
            }
        }
        
        public static string MapExportHint {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(126272), resourceCulture);
            }
        }
        
        public static string MapHideMaps {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(126302), resourceCulture);
            }
        }
        
        public static string MapHideRoutes {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(126328), resourceCulture);
            }
        }
        
        public static string MapHideTracks {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(126358), resourceCulture);
            }
        }
        
        public static string MapHideWPs {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(126388), resourceCulture);
            }
        }
        
        public static string MapNotSupported {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(126412), resourceCulture);
            }
        }
        
        public static string MapPageTitle {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(126446), resourceCulture);
            }
        }
        
        public static string MapScale {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(126474), resourceCulture);
            }
        }
        
        public static string MapScale1 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(126494), resourceCulture);
            }
        }
        
        public static string MapScaleHint {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(126516), resourceCulture);
            }
        }
        
        public static string MapSettingAlwaysAskParameter {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(126544), resourceCulture);
            }
        }
        
        public static string MapSettingAnimation {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(16618), resourceCulture);
            }
        }
        
        public static string MapSettingColormodeDark {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(126604), resourceCulture);
            }
        }
        
        public static string MapSettingGlobalScalefactor {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(126654), resourceCulture);
            }
        }
        
        public static string MapSettingHeadingUp {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(16522), resourceCulture);
            }
        }
        
        public static string MapSettingPitch60 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(16484), resourceCulture);
            }
        }
        
        public static string MapSettingRememberActivetMapView {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(126712), resourceCulture);
            }
        }
        
        public static string MapSettingReverseMouseWheel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(126780), resourceCulture);
            }
        }
        
        public static string MapSettingsCursorAddress {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(16188), resourceCulture);
            }
        }
        
        public static string MapSettingsDisplayCenterCoords {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(16296), resourceCulture);
            }
        }
        
        public static string MapSettingsPageTitle {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(126838), resourceCulture);
            }
        }
        
        public static string MapSettingZoomCentersCursor {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(16660), resourceCulture);
            }
        }
        
        public static string MapSettingZoomMarkAfterDrop {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(126882), resourceCulture);
            }
        }
        
        public static string MarkBreaks {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(126940), resourceCulture);
            }
        }
        
        public static string MarkNotFoundError {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(126964), resourceCulture);
            }
        }
        
        public static string MarkScaleHint {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(127002), resourceCulture);
            }
        }
        
        public static string MarksDefault {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(127032), resourceCulture);
            }
        }
        
        public static string MarksDefaultHint {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(127060), resourceCulture);
            }
        }
        
        public static string MarksPageTitle {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(127096), resourceCulture);
            }
        }
        
        public static string MarksSetAsDefault {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(127128), resourceCulture);
            }
        }
        
        public static string MarksShowname {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(127166), resourceCulture);
            }
        }
        
        public static string MaxDuration {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(127196), resourceCulture);
            }
        }
        
        public static string Measurement {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(127222), resourceCulture);
            }
        }
        
        public static string MeasurementAdd {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(127248), resourceCulture);
            }
        }
        
        public static string MeasurementStart {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(127280), resourceCulture);
            }
        }
        
        public static string MemNeededForDownload {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(127316), resourceCulture);
            }
        }
        
        public static string MenuAbout {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(127360), resourceCulture);
            }
        }
        
        public static string MenuEdit {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(127382), resourceCulture);
            }
        }
        
        public static string MenuFile {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(127402), resourceCulture);
            }
        }
        
        public static string MenuQuit {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(127422), resourceCulture);
            }
        }
        
        public static string MenuShowAllMap {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(127442), resourceCulture);
            }
        }
        
        public static string MenuView {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(127474), resourceCulture);
            }
        }
        
        public static string MessageClearActivelog {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(127494), resourceCulture);
            }
        }
        
        public static string MessageClearDatabase {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(127540), resourceCulture);
            }
        }
        
        public static string MessageCloseQvm {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(127584), resourceCulture);
            }
        }
        
        public static string MessageCutItems {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(127618), resourceCulture);
            }
        }
        
        public static string MessageDatabaseName {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(127652), resourceCulture);
            }
        }
        
        public static string MessageDeleteDatabase {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(127694), resourceCulture);
            }
        }
        
        public static string MessageDeleteItems {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(127740), resourceCulture);
            }
        }
        
        public static string MessageDeleteItemsFromDb {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(127780), resourceCulture);
            }
        }
        
        public static string MessageDeleteRwp {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(127832), resourceCulture);
            }
        }
        
        public static string MessageDownloadFull {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(127868), resourceCulture);
            }
        }
        
        public static string MessageExistsOverwrite {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(127910), resourceCulture);
            }
        }
        
        public static string MessageFileExists {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(127958), resourceCulture);
            }
        }
        
        public static string MessageFileNotFound {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(127996), resourceCulture);
            }
        }
        
        public static string MessageMaxDatabases {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(128038), resourceCulture);
            }
        }
        
        public static string MessageNewCursorroute {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(128080), resourceCulture);
            }
        }
        
        public static string MessageNewDatabase {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(128126), resourceCulture);
            }
        }
        
        public static string MessageNoSpace {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(128166), resourceCulture);
            }
        }
        
        public static string MessageNoUndo {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(128198), resourceCulture);
            }
        }
        
        public static string MessageRemoveRwp {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(128228), resourceCulture);
            }
        }
        
        public static string MessageRoutingHint {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(128264), resourceCulture);
            }
        }
        
        public static string Messages {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(128304), resourceCulture);
            }
        }
        
        public static string MessagesActivate {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(128324), resourceCulture);
            }
        }
        
        public static string MessageSaveActivelog {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(128360), resourceCulture);
            }
        }
        
        public static string MessageSdcardMissing {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(128404), resourceCulture);
            }
        }
        
        public static string MessageSetCursor {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(128448), resourceCulture);
            }
        }
        
        public static string MessageSetCursor1 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(128484), resourceCulture);
            }
        }
        
        public static string MessageTestExpired {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(128522), resourceCulture);
            }
        }
        
        public static string MessageUndoTrash {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(128562), resourceCulture);
            }
        }
        
        public static string MessNoPointsNav {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(128598), resourceCulture);
            }
        }
        
        public static string MessNoPointsShow {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringDecryptor.Decrypt(128632), resourceCulture);
            }
        }
    }
}
