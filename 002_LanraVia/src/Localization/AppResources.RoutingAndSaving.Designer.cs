namespace LanraVia.Localization {
    public partial class AppResources {
        
        public static string Qvc_routingsinglepbf {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(134990), resourceCulture);
            }
        }

        public static string Qvc_shpadded {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(135034), resourceCulture);
            }
        }

        public static string Qvc_shpnotfound {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(135062), resourceCulture);
            }
        }

        public static string Qvc_sourcefiles {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(135096), resourceCulture);
            }
        }

        public static string QvKeyMapexport {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(135130), resourceCulture);
            }
        }

        public static string QvKeyMapexportHint {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(135162), resourceCulture);
            }
        }

        public static string QVMPEavailableuntil {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(135202), resourceCulture);
            }
        }

        public static string QVMPEcantuseprofile {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(135244), resourceCulture);
            }
        }

        public static string QVMPEexpired {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(135286), resourceCulture);
            }
        }

        public static string QVMPEnotavailable {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(135314), resourceCulture);
            }
        }

        public static string QvShopAccount {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(135352), resourceCulture);
            }
        }

        public static string QvShopAccountHint {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(135382), resourceCulture);
            }
        }

        public static string QvShopHint1 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(135420), resourceCulture);
            }
        }

        public static string QvShopLockedImportError {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(135446), resourceCulture);
            }
        }

        public static string QvShopLoginError {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(135496), resourceCulture);
            }
        }

        public static string QvShopMyDownloadsHint {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(135532), resourceCulture);
            }
        }

        public static string QvShopMyMaps {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(135578), resourceCulture);
            }
        }

        public static string QvShopMyPurchases {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(135606), resourceCulture);
            }
        }

        public static string QvShopOrder {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(135644), resourceCulture);
            }
        }

        public static string QvShopOrderHint {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(135670), resourceCulture);
            }
        }

        public static string QvShopResults {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(135704), resourceCulture);
            }
        }

        public static string Rastermaps {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(135734), resourceCulture);
            }
        }

        public static string Rating {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(135758), resourceCulture);
            }
        }

        public static string RecentItems {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(135774), resourceCulture);
            }
        }

        public static string RecordsDeleted {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(135800), resourceCulture);
            }
        }

        public static string RecordsSelected {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(135832), resourceCulture);
            }
        }

        public static string RenameRouteHint {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(135866), resourceCulture);
            }
        }

        public static string RenameText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(135900), resourceCulture);
            }
        }

        public static string RenderthemeExportEditTooltip {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(135924), resourceCulture);
            }
        }

        public static string RenderthemeReloadTooltip {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(135984), resourceCulture);
            }
        }

        public static string RenumberPoints {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(136036), resourceCulture);
            }
        }

        public static string RenumberPointsHint {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(136068), resourceCulture);
            }
        }

        public static string ReportProblem {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(136108), resourceCulture);
            }
        }

        public static string RequestSupport {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(136138), resourceCulture);
            }
        }

        public static string ResetDefaultValues {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(136170), resourceCulture);
            }
        }

        public static string ResourceFlowDirection {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(136210), resourceCulture);
            }
        }

        public static string ResourceLanguage {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(136256), resourceCulture);
            }
        }

        public static string RestorePurchase {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(136292), resourceCulture);
            }
        }

        public static string Revert {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(136326), resourceCulture);
            }
        }

        public static string Roadbook {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(99028), resourceCulture);
            }
        }

        public static string RoundtripHint1 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(136342), resourceCulture);
            }
        }

        public static string RoundtripNoStart {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(136374), resourceCulture);
            }
        }

        public static string RoundtripSetStart {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(136410), resourceCulture);
            }
        }

        public static string RouteCollapse {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(136448), resourceCulture);
            }
        }

        public static string RouteNeedRecalc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(136478), resourceCulture);
            }
        }

        public static string RouteOptimize {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(136512), resourceCulture);
            }
        }

        public static string RouteOptimizeHint {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(136542), resourceCulture);
            }
        }

        public static string RouteOption {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(136580), resourceCulture);
            }
        }

        public static string RouterDbAskDeleteOld {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(136606), resourceCulture);
            }
        }

        public static string RouterDbNoInstalledHint {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(136650), resourceCulture);
            }
        }

        public static string RouteRecalc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(136700), resourceCulture);
            }
        }

        public static string RouteRevert {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(136726), resourceCulture);
            }
        }

        public static string RoutingEngine {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(136752), resourceCulture);
            }
        }

        public static string RoutingProfile {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(136782), resourceCulture);
            }
        }

        public static string RoutingProvider {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(136814), resourceCulture);
            }
        }

        public static string RoutingProviderOptions {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(136848), resourceCulture);
            }
        }

        public static string RtprocLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(136896), resourceCulture);
            }
        }

        public static string RtTooMuchStations {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(136922), resourceCulture);
            }
        }

        public static string RwpDown {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(136960), resourceCulture);
            }
        }

        public static string RwpUp {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(136978), resourceCulture);
            }
        }

        public static string SarchErrorNoArea {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(136992), resourceCulture);
            }
        }

        public static string SaveAll {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(137028), resourceCulture);
            }
        }

        public static string SaveAndExit {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(137046), resourceCulture);
            }
        }

        public static string SaveAsNew {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(137072), resourceCulture);
            }
        }

        public static string SaveRouteQuestion {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(137094), resourceCulture);
            }
        }

        public static string SaveRouteWp {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(137132), resourceCulture);
            }
        }

        public static string SaveRouteWpAsk {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(137158), resourceCulture);
            }
        }

        public static string SaveTracklog {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(137190), resourceCulture);
            }
        }

        public static string SaveWpCursor {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(16924), resourceCulture);
            }
        }

        public static string SaveWpGetAddress {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(16888), resourceCulture);
            }
        }

        public static string SaveWpPageTitle {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(137218), resourceCulture);
            }
        }

        public static string SaveWpPosition {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(137252), resourceCulture);
            }
        }

        public static string ScaleInfo {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(137284), resourceCulture);
            }
        }

        public static string ScanDems {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(137306), resourceCulture);
            }
        }

        public static string SearchNothingFound {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(137326), resourceCulture);
            }
        }

        public static string SearchRadiusAround {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(137366), resourceCulture);
            }
        }

        public static string SearchStartpoint {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(137406), resourceCulture);
            }
        }

        public static string SelectAll {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(137442), resourceCulture);
            }
        }

        public static string SelectCoordinateSystems {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(137464), resourceCulture);
            }
        }

        public static string SelectDatabase {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(137514), resourceCulture);
            }
        }

        public static string SelectedPoints {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(137546), resourceCulture);
            }
        }

        public static string SelectedPointsFrom {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(137578), resourceCulture);
            }
        }

        public static string SelectMapOnDisk {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(137618), resourceCulture);
            }
        }

        public static string SelectPois {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(137652), resourceCulture);
            }
        }

        public static string SelectRootTiles {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(137676), resourceCulture);
            }
        }

        public static string SelectTwoPointsInMap {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(137710), resourceCulture);
            }
        }

        public static string SelectTypeOfMap {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(137754), resourceCulture);
            }
        }

        public static string SeletcAMap {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(137788), resourceCulture);
            }
        }

        public static string SendBugReportHint1 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(137812), resourceCulture);
            }
        }

        public static string SendBugReportHint2 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(137852), resourceCulture);
            }
        }

        public static string SendBugReportParameter {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(137892), resourceCulture);
            }
        }

        public static string SendNoDeviceFound {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(137940), resourceCulture);
            }
        }

        public static string SendUsageStats {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(137978), resourceCulture);
            }
        }

        public static string SerialNo {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.Get(138010), resourceCulture);
            }
        }
    }
}
