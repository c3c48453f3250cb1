namespace LanraVia.Localization {
    public partial class AppResources {
        
        public static string TextDrive {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(143794), resourceCulture);
            }
        }
        
        public static string TextDuplicate {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(143816), resourceCulture);
            }
        }
        
        public static string TextDuration {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(143846), resourceCulture);
            }
        }
        
        public static string TextDuration2 {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(143874), resourceCulture);
            }
        }
        
        public static string TextEmpty {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(143904), resourceCulture);
            }
        }
        
        public static string TextEmptyTrash {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(143926), resourceCulture);
            }
        }
        
        public static string TextExtents {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(143958), resourceCulture);
            }
        }
        
        public static string TextFavourites {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(143984), resourceCulture);
            }
        }
        
        public static string TextFile {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(144016), resourceCulture);
            }
        }
        
        public static string TextFiles {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(144036), resourceCulture);
            }
        }
        
        public static string TextFind {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(144058), resourceCulture);
            }
        }
        
        public static string TextFine {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(144078), resourceCulture);
            }
        }
        
        public static string TextGeneral {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(144098), resourceCulture);
            }
        }
        
        public static string TextGpsIsOff {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(144124), resourceCulture);
            }
        }
        
        public static string TextGrid {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(144152), resourceCulture);
            }
        }
        
        public static string TextGridNorth {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(144172), resourceCulture);
            }
        }
        
        public static string TextHeader {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(144202), resourceCulture);
            }
        }
        
        public static string TextHeartbeats {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(144226), resourceCulture);
            }
        }
        
        public static string TextHigh {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(144258), resourceCulture);
            }
        }
        
        public static string TextImExport {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(144278), resourceCulture);
            }
        }
        
        public static string TextImportInto {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(144306), resourceCulture);
            }
        }
        
        public static string TextIncomplete {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(144338), resourceCulture);
            }
        }
        
        public static string TextInvalid {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(144370), resourceCulture);
            }
        }
        
        public static string TextInvalidLocation {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(144396), resourceCulture);
            }
        }
        
        public static string TextJoin {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(144438), resourceCulture);
            }
        }
        
        public static string TextKeys {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(144458), resourceCulture);
            }
        }
        
        public static string TextLabel {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(144478), resourceCulture);
            }
        }
        
        public static string TextLastPosition {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(144500), resourceCulture);
            }
        }
        
        public static string TextLegend {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(144536), resourceCulture);
            }
        }
        
        public static string TextLength {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(144560), resourceCulture);
            }
        }
        
        public static string TextLight {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(144584), resourceCulture);
            }
        }
        
        public static string TextLine {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(144606), resourceCulture);
            }
        }
        
        public static string TextLoading {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(144626), resourceCulture);
            }
        }
        
        public static string TextLocation {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(144652), resourceCulture);
            }
        }
        
        public static string TextLogin {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(144680), resourceCulture);
            }
        }
        
        public static string TextLoginEmail {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(144702), resourceCulture);
            }
        }
        
        public static string TextLoginPassword {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(144734), resourceCulture);
            }
        }
        
        public static string TextLoginRegistration {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(144772), resourceCulture);
            }
        }
        
        public static string TextLoginUsername {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(144818), resourceCulture);
            }
        }
        
        public static string TextLow {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(144856), resourceCulture);
            }
        }
        
        public static string TextMagneticNorth {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(144874), resourceCulture);
            }
        }
        
        public static string TextMainMap {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(144912), resourceCulture);
            }
        }
        
        public static string TextManageMsMaps {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(144938), resourceCulture);
            }
        }
        
        public static string TextManageMsMapsInfo {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(144974), resourceCulture);
            }
        }
        
        public static string TextMapContent {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(145018), resourceCulture);
            }
        }
        
        public static string TextMapDetail {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(145050), resourceCulture);
            }
        }
        
        public static string TextMapDetail1 {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(145080), resourceCulture);
            }
        }
        
        public static string TextMarks {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(145112), resourceCulture);
            }
        }
        
        public static string TextMoonPhases {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(145134), resourceCulture);
            }
        }
        
        public static string TextMoreInfo {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(145166), resourceCulture);
            }
        }
        
        public static string TextMove {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(145194), resourceCulture);
            }
        }
        
        public static string TextName {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(145214), resourceCulture);
            }
        }
        
        public static string TextNewDrawing {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(145234), resourceCulture);
            }
        }
        
        public static string TextNewFolder {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(145266), resourceCulture);
            }
        }
        
        public static string TextNewMap {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(145296), resourceCulture);
            }
        }
        
        public static string TextNewMapWindow {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(145320), resourceCulture);
            }
        }
        
        public static string TextNewProject {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(145356), resourceCulture);
            }
        }
        
        public static string TextNewRoundtrip {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(145388), resourceCulture);
            }
        }
        
        public static string TextNewRoute {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(145424), resourceCulture);
            }
        }
        
        public static string TextNewRouteWP {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(145452), resourceCulture);
            }
        }
        
        public static string TextNewTable {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(145484), resourceCulture);
            }
        }
        
        public static string TextNewTableDrawing {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(145512), resourceCulture);
            }
        }
        
        public static string TextNewTableFor {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(145554), resourceCulture);
            }
        }
        
        public static string TextNewTableMap {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(145588), resourceCulture);
            }
        }
        
        public static string TextNewTablePhoto {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(145622), resourceCulture);
            }
        }
        
        public static string TextNewTableProject {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(145660), resourceCulture);
            }
        }
        
        public static string TextNewTableRoute {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(145702), resourceCulture);
            }
        }
        
        public static string TextNewTableTrack {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(145740), resourceCulture);
            }
        }
        
        public static string TextNewTableWp {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(145778), resourceCulture);
            }
        }
        
        public static string TextNewTrack {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(145810), resourceCulture);
            }
        }
        
        public static string TextNewVersion {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(145838), resourceCulture);
            }
        }
        
        public static string TextNewWp {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(145870), resourceCulture);
            }
        }
        
        public static string TextNewXplorerWindow {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(145892), resourceCulture);
            }
        }
        
        public static string TextNoGpsPosition {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(145936), resourceCulture);
            }
        }
        
        public static string TextNoInternet {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(145974), resourceCulture);
            }
        }
        
        public static string TextNoInternetWifi {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(146006), resourceCulture);
            }
        }
        
        public static string TextNone {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(146046), resourceCulture);
            }
        }
        
        public static string TextNoNewVersion {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(146066), resourceCulture);
            }
        }
        
        public static string TextNormal {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(146102), resourceCulture);
            }
        }
        
        public static string TextNotFound {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(146126), resourceCulture);
            }
        }
        
        public static string TextNotPermitted {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(146154), resourceCulture);
            }
        }
        
        public static string TextNotSignedIn {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(146190), resourceCulture);
            }
        }
        
        public static string TextNoWifiDownlaod {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(146224), resourceCulture);
            }
        }
        
        public static string TextOff {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(146264), resourceCulture);
            }
        }
        
        public static string TextOfflinemode {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(146282), resourceCulture);
            }
        }
        
        public static string TextOn {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(146316), resourceCulture);
            }
        }
        
        public static string TextOpen {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(146332), resourceCulture);
            }
        }
        
        public static string TextOpenmapClosedialog {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(146352), resourceCulture);
            }
        }
        
        public static string TextOrientation {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(146400), resourceCulture);
            }
        }
        
        public static string TextOutline {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(146434), resourceCulture);
            }
        }
        
        public static string TextOutput {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(146460), resourceCulture);
            }
        }
        
        public static string TextOverlayFirst {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(146484), resourceCulture);
            }
        }
        
        public static string TextPackage {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(146520), resourceCulture);
            }
        }
        
        public static string TextPackages {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(146546), resourceCulture);
            }
        }
        
        public static string TextPhrase {
            get {
                return ResourceManager.GetString(StringDecryptor.Get(146574), resourceCulture);
            }
        }
    }
}
