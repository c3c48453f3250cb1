namespace LanraVia.Localization {
    public partial class AppResources {
        
        public static string AppBarSavePosText {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(106474), resourceCulture);
            }
        }
        
        public static string AppBarSaveText {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(106512), resourceCulture);
            }
        }
        
        public static string AppBarSelect {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(106544), resourceCulture);
            }
        }
        
        public static string AppBarShowInMap {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(106572), resourceCulture);
            }
        }
        
        public static string AppBarToggleLandmarksButtonText {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(106606), resourceCulture);
            }
        }
        
        public static string AppBarToggleLandmarksMenuItemText {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(106672), resourceCulture);
            }
        }
        
        public static string AppBarToggleLocationMenuItemText {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(106742), resourceCulture);
            }
        }
        
        public static string AppBarTracklogActivate {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(106810), resourceCulture);
            }
        }
        
        public static string AppBarTracklogDeactivate {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(106858), resourceCulture);
            }
        }
        
        public static string AppBarZoomInButtonText {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(106910), resourceCulture);
            }
        }
        
        public static string AppBarZoomOutButtonText {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(106958), resourceCulture);
            }
        }
        
        public static string AppendToRoute {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(107008), resourceCulture);
            }
        }
        
        public static string AppUI {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(107038), resourceCulture);
            }
        }
        
        public static string AroundMapCenter {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(107052), resourceCulture);
            }
        }
        
        public static string ArrangeHorizonzal {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(107086), resourceCulture);
            }
        }
        
        public static string ArrangeIn {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(107124), resourceCulture);
            }
        }
        
        public static string ArrangeTabs {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(107146), resourceCulture);
            }
        }
        
        public static string ArrangeVertical {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(107172), resourceCulture);
            }
        }
        
        public static string ArticleNo {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(107206), resourceCulture);
            }
        }
        
        public static string AskDelete {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(107228), resourceCulture);
            }
        }
        
        public static string AskDeleteRelatedMapfiles {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(107250), resourceCulture);
            }
        }
        
        public static string AskMoreFiles {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(107302), resourceCulture);
            }
        }
        
        public static string AskNewProject {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(107330), resourceCulture);
            }
        }
        
        public static string AskSaveChanged {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(107360), resourceCulture);
            }
        }
        
        public static string AstroSunMoon {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(107392), resourceCulture);
            }
        }
        
        public static string AstroTimes {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(107420), resourceCulture);
            }
        }
        
        public static string AutoHideButtons {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(107444), resourceCulture);
            }
        }
        
        public static string AutomaticCheckForNewModules {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(107478), resourceCulture);
            }
        }
        
        public static string Autozoom {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(107536), resourceCulture);
            }
        }
        
        public static string AvoidBorderCrossings {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(107556), resourceCulture);
            }
        }
        
        public static string AvoidLowEmissionZone {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(107600), resourceCulture);
            }
        }
        
        public static string AvoidTunnels {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(107644), resourceCulture);
            }
        }
        
        public static string AvoidUnpavedRoads {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(107672), resourceCulture);
            }
        }
        
        public static string AvoidUTurns {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(107710), resourceCulture);
            }
        }
        
        public static string Button {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(107736), resourceCulture);
            }
        }
        
        public static string Buttons {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(107752), resourceCulture);
            }
        }
        
        public static string CacheFillAroundMarks {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(107770), resourceCulture);
            }
        }
        
        public static string CacheFillLimit {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(107814), resourceCulture);
            }
        }
        
        public static string CacheTilesToLoad {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(107846), resourceCulture);
            }
        }
        
        public static string Cadenz {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(107882), resourceCulture);
            }
        }
        
        public static string CalcSpeedCourse {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(107898), resourceCulture);
            }
        }
        
        public static string CaliAddpointCursor {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(107932), resourceCulture);
            }
        }
        
        public static string CaliAddpointEnterCoo {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(107972), resourceCulture);
            }
        }
        
        public static string CaliCenterPointMap {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(108016), resourceCulture);
            }
        }
        
        public static string CaliChooseHint1 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(108056), resourceCulture);
            }
        }
        
        public static string CaliDeletePoint {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(108090), resourceCulture);
            }
        }
        
        public static string CaliEditPoints {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(108124), resourceCulture);
            }
        }
        
        public static string CaliHint2 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(108156), resourceCulture);
            }
        }
        
        public static string CalIncomplete {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(108178), resourceCulture);
            }
        }
        
        public static string CaliNot {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(108208), resourceCulture);
            }
        }
        
        public static string CaliPleaseReimport {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(108226), resourceCulture);
            }
        }
        
        public static string CaliReimport {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(108266), resourceCulture);
            }
        }
        
        public static string CaliSetPixelXy {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(108294), resourceCulture);
            }
        }
        
        public static string CaliText {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(108326), resourceCulture);
            }
        }
        
        public static string Calories {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(88770), resourceCulture);
            }
        }
        
        public static string CantRecalcNoInternet {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(108346), resourceCulture);
            }
        }
        
        public static string CenterLocationAuto {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(108390), resourceCulture);
            }
        }
        
        public static string CenterOnNewLocation {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(108430), resourceCulture);
            }
        }
        
        public static string CharSample {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(108472), resourceCulture);
            }
        }
        
        public static string ChooseFolder {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(108496), resourceCulture);
            }
        }
        
        public static string ChooseNewSymbol {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(108524), resourceCulture);
            }
        }
        
        public static string CloseButton {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(108558), resourceCulture);
            }
        }
        
        public static string CloseFPs {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(108584), resourceCulture);
            }
        }
        
        public static string ClosePlanning {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(108604), resourceCulture);
            }
        }
        
        public static string CloudConnected {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(108634), resourceCulture);
            }
        }
        
        public static string CloudConnectedRoot {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(108666), resourceCulture);
            }
        }
        
        public static string CloudConnectOD {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(108706), resourceCulture);
            }
        }
        
        public static string CloudCreate {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(108738), resourceCulture);
            }
        }
        
        public static string CloudHello {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(108764), resourceCulture);
            }
        }
        
        public static string CloudLinked {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(108788), resourceCulture);
            }
        }
        
        public static string CloudLocating {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(108814), resourceCulture);
            }
        }
        
        public static string CloudLogin {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(108844), resourceCulture);
            }
        }
        
        public static string CloudNotLinked {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(108868), resourceCulture);
            }
        }
        
        public static string CloudNotUploaded {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(108900), resourceCulture);
            }
        }
        
        public static string CloudUploaded {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(108936), resourceCulture);
            }
        }
        
        public static string CloudUploading {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(108966), resourceCulture);
            }
        }
        
        public static string ColorBlack {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(108998), resourceCulture);
            }
        }
        
        public static string ColorMode {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(109022), resourceCulture);
            }
        }
        
        public static string ColormodeData {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(109044), resourceCulture);
            }
        }
        
        public static string ColorModeSymbol {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(109074), resourceCulture);
            }
        }
        
        public static string ColorPickerTitle {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(109108), resourceCulture);
            }
        }
        
        public static string ColorRed {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(109144), resourceCulture);
            }
        }
        
        public static string Colors {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(109164), resourceCulture);
            }
        }
        
        public static string ColorWhite {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(109180), resourceCulture);
            }
        }
        
        public static string Comment {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(7580), resourceCulture);
            }
        }
        
        public static string Comments {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(109204), resourceCulture);
            }
        }
        
        public static string CompassCalibrate {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(109224), resourceCulture);
            }
        }
        
        public static string CompassMagnetic {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(109260), resourceCulture);
            }
        }
        
        public static string CompassMap {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(109294), resourceCulture);
            }
        }
        
        public static string CompassMode {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(19166), resourceCulture);
            }
        }
        
        public static string CompassNaviSyms {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(109318), resourceCulture);
            }
        }
        
        public static string ConnNewCloud {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(109352), resourceCulture);
            }
        }
        
        public static string ConnNewFolder {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(109380), resourceCulture);
            }
        }
        
        public static string ConnNewQvmFtp {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.Get(109410), resourceCulture);
            }
        }
    }
}
