namespace LanraVia.Localization {
    public partial class AppResources {

        public static string ErrrorRouterDbVersionUpdateQmr {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(122898), resourceCulture);
            }
        }
        
        public static string ExpireDate {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(122962), resourceCulture);
            }
        }

        public static string ExpireDaysLeft {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(122986), resourceCulture);
            }
        }

        public static string ExpireExpired {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(123018), resourceCulture);
            }
        }

        public static string ExpireValidUntil {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(123048), resourceCulture);
            }
        }

        public static string Export {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(123084), resourceCulture);
            }
        }

        public static string ExportFillupRoutepoints {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(123100), resourceCulture);
            }
        }
        
        public static string ExportFillupRwpsAsk {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(123150), resourceCulture);
            }
        }

        public static string ExportRouteCapabilities {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(123192), resourceCulture);
            }
        }
        
        public static string ExportScalePercentCurrent {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(123242), resourceCulture);
            }
        }

        public static string ExportSeparateFiles {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(123296), resourceCulture);
            }
        }
        
        public static string FilesPageTitle {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(123338), resourceCulture);
            }
        }

        public static string FindAddressHint {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(123370), resourceCulture);
            }
        }
        
        public static string FindAddressHint1 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(123404), resourceCulture);
            }
        }

        public static string FindAll {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(123440), resourceCulture);
            }
        }

        public static string FindAreaCenter {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(123458), resourceCulture);
            }
        }

        public static string FindAreaCursor {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(123490), resourceCulture);
            }
        }
        
        public static string FindAreaLocation {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(123522), resourceCulture);
            }
        }

        public static string FindAreaMapdetail {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(123558), resourceCulture);
            }
        }

        public static string FindAreaWorld {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(123596), resourceCulture);
            }
        }
        
        public static string FindBusy {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(123626), resourceCulture);
            }
        }
        
        public static string FindDbHint {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(123646), resourceCulture);
            }
        }

        public static string FindHint3 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(123670), resourceCulture);
            }
        }

        public static string FindHintWhatWhere {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(123692), resourceCulture);
            }
        }

        public static string FindHits {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(123730), resourceCulture);
            }
        }
        
        public static string FindInArea {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(123750), resourceCulture);
            }
        }
        
        public static string FindInDb {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(123774), resourceCulture);
            }
        }

        public static string FindOptions {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(123794), resourceCulture);
            }
        }
        
        public static string FindOtherMapsHint {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(123820), resourceCulture);
            }
        }

        public static string FindPoiHint {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(123858), resourceCulture);
            }
        }
        
        public static string FindResults {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(123884), resourceCulture);
            }
        }

        public static string FindSpecFilter {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(123910), resourceCulture);
            }
        }
        
        public static string FindTooMuch {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(123942), resourceCulture);
            }
        }

        public static string FindTours {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(123968), resourceCulture);
            }
        }

        public static string FindWhat {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(123990), resourceCulture);
            }
        }
        
        public static string FindWhere {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124010), resourceCulture);
            }
        }

        public static string FindWhichFields {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124032), resourceCulture);
            }
        }

        public static string FontSize {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124066), resourceCulture);
            }
        }
        
        public static string FtpActivateServer {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124086), resourceCulture);
            }
        }
        
        public static string FtpEnableWifi {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124124), resourceCulture);
            }
        }
        
        public static string FtpHint {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124154), resourceCulture);
            }
        }

        public static string FtpHintQvx {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124172), resourceCulture);
            }
        }

        public static string GECopyFirst {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124196), resourceCulture);
            }
        }

        public static string GetElevetion {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124222), resourceCulture);
            }
        }

        public static string GetElevOnline {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124250), resourceCulture);
            }
        }

        public static string GetElevOnline1 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124280), resourceCulture);
            }
        }

        public static string GpsInfo {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124312), resourceCulture);
            }
        }

        public static string GpsNavi {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124330), resourceCulture);
            }
        }
        
        public static string GpsNotFound {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124348), resourceCulture);
            }
        }

        public static string GpsReceiver {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124374), resourceCulture);
            }
        }

        public static string GpsSendOk {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124400), resourceCulture);
            }
        }
        
        public static string Height {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124422), resourceCulture);
            }
        }

        public static string HelpPageTitle {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124438), resourceCulture);
            }
        }

        public static string HelpTextDatabase {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124468), resourceCulture);
            }
        }

        public static string HideAll {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124504), resourceCulture);
            }
        }
        
        public static string HideMark {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124522), resourceCulture);
            }
        }
        
        public static string HideWP {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124542), resourceCulture);
            }
        }

        public static string Home1 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124558), resourceCulture);
            }
        }

        public static string Home2 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124572), resourceCulture);
            }
        }

        public static string Home3 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124586), resourceCulture);
            }
        }

        public static string Home4 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124600), resourceCulture);
            }
        }

        public static string Home5 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124614), resourceCulture);
            }
        }

        public static string Home6 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124628), resourceCulture);
            }
        }

        public static string Html {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124642), resourceCulture);
            }
        }
        
        public static string Import {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124654), resourceCulture);
            }
        }

        public static string ImportAsDb {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124670), resourceCulture);
            }
        }

        public static string ImportedNothing {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124694), resourceCulture);
            }
        }
        
        public static string ImportError {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124728), resourceCulture);
            }
        }
        
        public static string ImportHasErrorMessage {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124754), resourceCulture);
            }
        }

        public static string ImportHintNoFile {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124800), resourceCulture);
            }
        }
        
        public static string Importing {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124836), resourceCulture);
            }
        }

        public static string ImportNothingFound {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124858), resourceCulture);
            }
        }

        public static string ImportOtherTypes {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124898), resourceCulture);
            }
        }
        
        public static string ImportReady {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124934), resourceCulture);
            }
        }

        public static string ImportSaveHint {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124960), resourceCulture);
            }
        }

        public static string ImportSelectFile {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(124992), resourceCulture);
            }
        }
        
        public static string ImportSuccessful {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(125028), resourceCulture);
            }
        }
        
        public static string ImportUnknown {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(125064), resourceCulture);
            }
        }

        public static string Info {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(34096), resourceCulture);
            }
        }

        public static string InsertRwp {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(125094), resourceCulture);
            }
        }
        
        public static string InsertRwpVia {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(125116), resourceCulture);
            }
        }

        public static string InstallPackageInfo {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(125144), resourceCulture);
            }
        }
        
        public static string ItineroHintUpdateApp {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(125184), resourceCulture);
            }
        }

        public static string ItineroHintUpdatePackage {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(125228), resourceCulture);
            }
        }

        public static string Label {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(33954), resourceCulture);
            }
        }

        public static string LegendHint1 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(125280), resourceCulture);
            }
        }

        public static string LegendShowOnLoad {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(125306), resourceCulture);
            }
        }

        public static string Length {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(125342), resourceCulture);
            }
        }

        public static string Levelofdetail {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(125358), resourceCulture);
            }
        }

        public static string LicDeactivateAllDevices {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(125388), resourceCulture);
            }
        }
        
        public static string LicDeactivateAllThisDevice {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(125438), resourceCulture);
            }
        }
        
        public static string LicDeactivateMenuAll {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(125494), resourceCulture);
            }
        }

        public static string LicDeactivateMenuThis {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(125538), resourceCulture);
            }
        }
        
        public static string License {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(125584), resourceCulture);
            }
        }
        
        public static string Link {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return global::LanraVia.Localization.AppResources.ResourceManager.GetString(LanraVia.Qt.StringDecoder.Decode(125602), resourceCulture);
            }
        }
    }
}
