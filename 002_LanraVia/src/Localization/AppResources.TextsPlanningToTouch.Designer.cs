#pragma warning disable 1591

namespace LanraVia.Localization {
    using LanraVia.Qt;

    public partial class AppResources {
        
        public static string TextPlanning {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(146598), resourceCulture);
            }
        }
        
        public static string TextPleaseWait {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(146626), resourceCulture);
            }
        }
        
        public static string TextPoints {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(146658), resourceCulture);
            }
        }
        
        public static string TextPredefined {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(146682), resourceCulture);
            }
        }
        
        public static string TextPressure {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(146714), resourceCulture);
            }
        }
        
        public static string TextPreview {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(146742), resourceCulture);
            }
        }
        
        public static string TextPrint {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(146768), resourceCulture);
            }
        }
        
        public static string TextPrintLists {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(146790), resourceCulture);
            }
        }
        
        public static string TextProgress {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(146822), resourceCulture);
            }
        }
        
        public static string TextProject {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(146850), resourceCulture);
            }
        }
        
        public static string TextPurchaseQvm {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(146876), resourceCulture);
            }
        }
        
        public static string TextReadonly {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(146910), resourceCulture);
            }
        }
        
        public static string TextRecent {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(146938), resourceCulture);
            }
        }
        
        public static string TextRecordCreated {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(146962), resourceCulture);
            }
        }
        
        public static string TextRecordLastused {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(147000), resourceCulture);
            }
        }
        
        public static string TextRefresh {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(147040), resourceCulture);
            }
        }
        
        public static string TextRefreshSkyDrive {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(147066), resourceCulture);
            }
        }
        
        public static string TextRefreshWeather {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(147108), resourceCulture);
            }
        }
        
        public static string TextRemoveAllFromMap {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(147148), resourceCulture);
            }
        }
        
        public static string TextRemoveFromMap {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(147192), resourceCulture);
            }
        }
        
        public static string TextRemoveFromMap2 {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(147230), resourceCulture);
            }
        }
        
        public static string TextRendertheme {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(147270), resourceCulture);
            }
        }
        
        public static string TextResolution {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(147304), resourceCulture);
            }
        }
        
        public static string TextRestore {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(147336), resourceCulture);
            }
        }
        
        public static string TextRoads {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(147362), resourceCulture);
            }
        }
        
        public static string TextRouteSummary {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(147384), resourceCulture);
            }
        }
        
        public static string TextSampleResolution {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(147420), resourceCulture);
            }
        }
        
        public static string TextSaveAs {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(147464), resourceCulture);
            }
        }
        
        public static string TextSaveTrack {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(147488), resourceCulture);
            }
        }
        
        public static string TextSearch {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(147518), resourceCulture);
            }
        }
        
        public static string TextSecondMap {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(147542), resourceCulture);
            }
        }
        
        public static string TextSelectAddress {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(147572), resourceCulture);
            }
        }
        
        public static string TextSelectCloud {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(147610), resourceCulture);
            }
        }
        
        public static string TextSelection {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(147644), resourceCulture);
            }
        }
        
        public static string TextSelectList {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(147674), resourceCulture);
            }
        }
        
        public static string TextSend {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(147706), resourceCulture);
            }
        }
        
        public static string TextSendMyStatus {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(147726), resourceCulture);
            }
        }
        
        public static string TextSendToSomeone {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(147762), resourceCulture);
            }
        }
        
        public static string TextShare {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(147800), resourceCulture);
            }
        }
        
        public static string TextShareAccess {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(147822), resourceCulture);
            }
        }
        
        public static string TextShared {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(147856), resourceCulture);
            }
        }
        
        public static string TextShowInDb {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(147880), resourceCulture);
            }
        }
        
        public static string TextShowInMap {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(147908), resourceCulture);
            }
        }
        
        public static string TextShowOnDisc {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(147938), resourceCulture);
            }
        }
        
        public static string TextSignedIn {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(147970), resourceCulture);
            }
        }
        
        public static string TextSignIn {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(147998), resourceCulture);
            }
        }
        
        public static string TextSignOut {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(148022), resourceCulture);
            }
        }
        
        public static string TextSize {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(148048), resourceCulture);
            }
        }
        
        public static string TextSource {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(148068), resourceCulture);
            }
        }
        
        public static string TextStatistics {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(148092), resourceCulture);
            }
        }
        
        public static string TextSteps {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(148124), resourceCulture);
            }
        }
        
        public static string TextSubscription {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(148146), resourceCulture);
            }
        }
        
        public static string TextSuccess {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(148182), resourceCulture);
            }
        }
        
        public static string TextSuccessItunes {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(148208), resourceCulture);
            }
        }
        
        public static string TextSummary {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(148246), resourceCulture);
            }
        }
        
        public static string TextSyncGeoJpg {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(148272), resourceCulture);
            }
        }
        
        public static string TextTemperature {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(148304), resourceCulture);
            }
        }
        
        public static string TextTileResolutionLevel {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(148338), resourceCulture);
            }
        }
        
        public static string TextTimezone {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(148388), resourceCulture);
            }
        }
        
        public static string TextToday {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(148416), resourceCulture);
            }
        }
        
        public static string TextTomorrow {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(148438), resourceCulture);
            }
        }
        
        public static string TextToolbar {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(148466), resourceCulture);
            }
        }
        
        public static string TextTools {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(148492), resourceCulture);
            }
        }
        
        public static string TextTrackSummary {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(148514), resourceCulture);
            }
        }
        
        public static string TextTrackSummaryEx {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(148550), resourceCulture);
            }
        }
        
        public static string TextTraffic {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(148590), resourceCulture);
            }
        }
        
        public static string TextTransparency {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(148616), resourceCulture);
            }
        }
        
        public static string TextTrashbin {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(148652), resourceCulture);
            }
        }
        
        public static string TextUnpacking {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(148680), resourceCulture);
            }
        }
        
        public static string TextUpdate {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(148710), resourceCulture);
            }
        }
        
        public static string TextUpOneLevel {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(148734), resourceCulture);
            }
        }
        
        public static string TextUservalues {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(148766), resourceCulture);
            }
        }
        
        public static string TextVisitHomepage {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(148798), resourceCulture);
            }
        }
        
        public static string TextVisitQvShop {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(148836), resourceCulture);
            }
        }
        
        public static string TextWeather {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(148870), resourceCulture);
            }
        }
        
        public static string TextWide {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(148896), resourceCulture);
            }
        }
        
        public static string TextWidthAuto {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(148916), resourceCulture);
            }
        }
        
        public static string TextWikiBrowser {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(148946), resourceCulture);
            }
        }
        
        public static string TextWindow {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(148980), resourceCulture);
            }
        }
        
        public static string TextWindowSelection {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(149004), resourceCulture);
            }
        }
        
        public static string TextWith {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(149046), resourceCulture);
            }
        }
        
        public static string TextYesterday {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(149066), resourceCulture);
            }
        }
        
        public static string TextZoomInMap {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(149096), resourceCulture);
            }
        }
        
        public static string TextZoomScale {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(149126), resourceCulture);
            }
        }
        
        public static string ThisIsA {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(149156), resourceCulture);
            }
        }
        
        public static string tides {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(149174), resourceCulture);
            }
        }
        
        public static string tides_falling {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(149188), resourceCulture);
            }
        }
        
        public static string tides_hightide {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(149218), resourceCulture);
            }
        }
        
        public static string tides_lowtide {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(149250), resourceCulture);
            }
        }
        
        public static string tides_rising {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(149280), resourceCulture);
            }
        }
        
        public static string TimeDifference {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(149308), resourceCulture);
            }
        }
        
        public static string TimePhrases {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(149340), resourceCulture);
            }
        }
        
        public static string TimePhrasesOne {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(149366), resourceCulture);
            }
        }
        
        public static string Tooltips {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(149398), resourceCulture);
            }
        }
        
        public static string TouchscreenToolbar {
            get {
                return ResourceManager.GetString(StringDecoder.Decode(149418), resourceCulture);
            }
        }
    }
}


#pragma warning restore 1591
