namespace LanraVia.Localization {
    public partial class AppResources {
        
        public static string enum_DashElementInfos_AddresseOnline {
            get {
                return ResourceManager.GetString("enum_DashElementInfos_AddresseOnline", resourceCulture);
            }
        }
        
        public static string enum_DashElementInfos_Coordinates {
            get {
                return ResourceManager.GetString("enum_DashElementInfos_Coordinates", resourceCulture);
            }
        }
        
        public static string enum_DashElementInfos_DistLocationCursor {
            get {
                return ResourceManager.GetString("enum_DashElementInfos_DistLocationCursor", resourceCulture);
            }
        }
        
        public static string enum_DashElementInfos_DistTimeToDest {
            get {
                return ResourceManager.GetString("enum_DashElementInfos_DistTimeToDest", resourceCulture);
            }
        }
        
        public static string enum_DashElementInfos_Elevation {
            get {
                return ResourceManager.GetString("enum_DashElementInfos_Elevation", resourceCulture);
            }
        }
        
        public static string enum_DashElementInfos_ElevationOnline {
            get {
                return ResourceManager.GetString("enum_DashElementInfos_ElevationOnline", resourceCulture);
            }
        }
        
        public static string enum_DashElementInfos_GpsAlt {
            get {
                return ResourceManager.GetString("enum_DashElementInfos_GpsAlt", resourceCulture);
            }
        }
        
        public static string enum_DashElementInfos_GpsCourse {
            get {
                return ResourceManager.GetString("enum_DashElementInfos_GpsCourse", resourceCulture);
            }
        }
        
        public static string enum_DashElementInfos_GpsHorizontalAccuracy {
            get {
                return ResourceManager.GetString("enum_DashElementInfos_GpsHorizontalAccuracy", resourceCulture);
            }
        }
        
        public static string enum_DashElementInfos_GpsOkFix {
            get {
                return ResourceManager.GetString("enum_DashElementInfos_GpsOkFix", resourceCulture);
            }
        }
        
        public static string enum_DashElementInfos_GpsSatellites {
            get {
                return ResourceManager.GetString("enum_DashElementInfos_GpsSatellites", resourceCulture);
            }
        }
        
        public static string enum_DashElementInfos_GpsSpeed {
            get {
                return ResourceManager.GetString("enum_DashElementInfos_GpsSpeed", resourceCulture);
            }
        }
        
        public static string enum_DashElementInfos_GpsTime {
            get {
                return ResourceManager.GetString("enum_DashElementInfos_GpsTime", resourceCulture);
            }
        }
        
        public static string enum_DashElementInfos_GpsVerticalAccuracy {
            get {
                return ResourceManager.GetString("enum_DashElementInfos_GpsVerticalAccuracy", resourceCulture);
            }
        }
        
        public static string enum_DashElementInfos_Info123 {
            get {
                return ResourceManager.GetString("enum_DashElementInfos_Info123", resourceCulture);
            }
        }
        
        public static string enum_DashElementInfos_InstructionIcon {
            get {
                return ResourceManager.GetString("enum_DashElementInfos_InstructionIcon", resourceCulture);
            }
        }
        
        public static string enum_DashElementInfos_InstructionSpeech {
            get {
                return ResourceManager.GetString("enum_DashElementInfos_InstructionSpeech", resourceCulture);
            }
        }
        
        public static string enum_DashElementInfos_InstructionText {
            get {
                return ResourceManager.GetString("enum_DashElementInfos_InstructionText", resourceCulture);
            }
        }
        
        public static string enum_DashElementInfos_MagneticVariation {
            get {
                return ResourceManager.GetString("enum_DashElementInfos_MagneticVariation", resourceCulture);
            }
        }
        
        public static string enum_DashElementInfos_RoadsurfaceOnline {
            get {
                return ResourceManager.GetString("enum_DashElementInfos_RoadsurfaceOnline", resourceCulture);
            }
        }
        
        public static string enum_DashElementInfos_TimeZoneOnline {
            get {
                return ResourceManager.GetString("enum_DashElementInfos_TimeZoneOnline", resourceCulture);
            }
        }
        
        public static string enum_eFilter_Cursor {
            get {
                return ResourceManager.GetString("enum_eFilter_Cursor", resourceCulture);
            }
        }
        
        public static string enum_eFilter_Info {
            get {
                return ResourceManager.GetString("enum_eFilter_Info", resourceCulture);
            }
        }
        
        public static string enum_eFilter_MapDetail {
            get {
                return ResourceManager.GetString("enum_eFilter_MapDetail", resourceCulture);
            }
        }
        
        public static string enum_eFilter_MyLocation {
            get {
                return ResourceManager.GetString("enum_eFilter_MyLocation", resourceCulture);
            }
        }
        
        public static string enum_eFilter_Name {
            get {
                return ResourceManager.GetString("enum_eFilter_Name", resourceCulture);
            }
        }
        
        public static string enum_eFilter_NoOnlineMaps {
            get {
                return ResourceManager.GetString("enum_eFilter_NoOnlineMaps", resourceCulture);
            }
        }
        
        public static string enum_eLevelOfDetail_High {
            get {
                return ResourceManager.GetString("enum_eLevelOfDetail_High", resourceCulture);
            }
        }
        
        public static string enum_eLevelOfDetail_Low {
            get {
                return ResourceManager.GetString("enum_eLevelOfDetail_Low", resourceCulture);
            }
        }
        
        public static string enum_eLevelOfDetail_Manual {
            get {
                return ResourceManager.GetString("enum_eLevelOfDetail_Manual", resourceCulture);
            }
        }
        
        public static string enum_eLevelOfDetail_Medium {
            get {
                return ResourceManager.GetString("enum_eLevelOfDetail_Medium", resourceCulture);
            }
        }
        
        public static string enum_eUnits_AreaAr {
            get {
                return ResourceManager.GetString("enum_eUnits_AreaAr", resourceCulture);
            }
        }
        
        public static string enum_eUnits_AreaHectar {
            get {
                return ResourceManager.GetString("enum_eUnits_AreaHectar", resourceCulture);
            }
        }
        
        public static string enum_eUnits_AreaSquareKilometer {
            get {
                return ResourceManager.GetString("enum_eUnits_AreaSquareKilometer", resourceCulture);
            }
        }
        
        public static string enum_eUnits_AreaSquareMeter {
            get {
                return ResourceManager.GetString("enum_eUnits_AreaSquareMeter", resourceCulture);
            }
        }
        
        public static string enum_eUnits_English {
            get {
                return ResourceManager.GetString("enum_eUnits_English", resourceCulture);
            }
        }
        
        public static string enum_eUnits_Metric {
            get {
                return ResourceManager.GetString("enum_eUnits_Metric", resourceCulture);
            }
        }
        
        public static string enum_eUnits_Nautical {
            get {
                return ResourceManager.GetString("enum_eUnits_Nautical", resourceCulture);
            }
        }
        
        public static string enum_eWhat_Coordinates {
            get {
                return ResourceManager.GetString("enum_eWhat_Coordinates", resourceCulture);
            }
        }
        
        public static string enum_eWhat_Dbs {
            get {
                return ResourceManager.GetString("enum_eWhat_Dbs", resourceCulture);
            }
        }
        
        public static string enum_eWhat_Maps {
            get {
                return ResourceManager.GetString("enum_eWhat_Maps", resourceCulture);
            }
        }
        
        public static string enum_eWhat_MyDataSmart {
            get {
                return ResourceManager.GetString("enum_eWhat_MyDataSmart", resourceCulture);
            }
        }
        
        public static string enum_eWhat_PlaceOrAddress {
            get {
                return ResourceManager.GetString("enum_eWhat_PlaceOrAddress", resourceCulture);
            }
        }
        
        public static string enum_eWhat_PlacesSmart {
            get {
                return ResourceManager.GetString("enum_eWhat_PlacesSmart", resourceCulture);
            }
        }
        
        public static string enum_eWhat_Pois {
            get {
                return ResourceManager.GetString("enum_eWhat_Pois", resourceCulture);
            }
        }
        
        public static string enum_eWhat_Routes {
            get {
                return ResourceManager.GetString("enum_eWhat_Routes", resourceCulture);
            }
        }
        
        public static string enum_eWhat_Tables {
            get {
                return ResourceManager.GetString("enum_eWhat_Tables", resourceCulture);
            }
        }
        
        public static string enum_eWhat_Tours {
            get {
                return ResourceManager.GetString("enum_eWhat_Tours", resourceCulture);
            }
        }
        
        public static string enum_eWhat_Tracks {
            get {
                return ResourceManager.GetString("enum_eWhat_Tracks", resourceCulture);
            }
        }
        
        public static string enum_eWhat_Wps {
            get {
                return ResourceManager.GetString("enum_eWhat_Wps", resourceCulture);
            }
        }
        
        public static string enum_eWhere_CurrentFolder {
            get {
                return ResourceManager.GetString("enum_eWhere_CurrentFolder", resourceCulture);
            }
        }
        
        public static string enum_eWhere_DbCurrent {
            get {
                return ResourceManager.GetString("enum_eWhere_DbCurrent", resourceCulture);
            }
        }
        
        public static string enum_eWhere_DbsAllConnections {
            get {
                return ResourceManager.GetString("enum_eWhere_DbsAllConnections", resourceCulture);
            }
        }
        
        public static string enum_eWhere_DbsCurrentConnection {
            get {
                return ResourceManager.GetString("enum_eWhere_DbsCurrentConnection", resourceCulture);
            }
        }
        
        public static string enum_eWhere_easyROUTES {
            get {
                return ResourceManager.GetString("enum_eWhere_easyROUTES", resourceCulture);
            }
        }
        
        public static string enum_eWhere_GeoNamesOrg {
            get {
                return ResourceManager.GetString("enum_eWhere_GeoNamesOrg", resourceCulture);
            }
        }
        
        public static string enum_eWhere_GoogleGeocoding {
            get {
                return ResourceManager.GetString("enum_eWhere_GoogleGeocoding", resourceCulture);
            }
        }
        
        public static string enum_eWhere_GooglePlaces {
            get {
                return ResourceManager.GetString("enum_eWhere_GooglePlaces", resourceCulture);
            }
        }
        
        public static string enum_eWhere_GPSies {
            get {
                return ResourceManager.GetString("enum_eWhere_GPSies", resourceCulture);
            }
        }
        
        public static string enum_eWhere_MicrosoftMaps {
            get {
                return ResourceManager.GetString("enum_eWhere_MicrosoftMaps", resourceCulture);
            }
        }
        
        public static string enum_eWhere_None {
            get {
                return ResourceManager.GetString("enum_eWhere_None", resourceCulture);
            }
        }
        
        public static string enum_eWhere_OsmNominatim {
            get {
                return ResourceManager.GetString("enum_eWhere_OsmNominatim", resourceCulture);
            }
        }
        
        public static string enum_eWhere_OsmOverpass {
            get {
                return ResourceManager.GetString("enum_eWhere_OsmOverpass", resourceCulture);
            }
        }
        
        public static string enum_eWhere_QmvAll {
            get {
                return ResourceManager.GetString("enum_eWhere_QmvAll", resourceCulture);
            }
        }
        
        public static string enum_eWhere_QmvCurrent {
            get {
                return ResourceManager.GetString("enum_eWhere_QmvCurrent", resourceCulture);
            }
        }
        
        public static string enum_eWhere_QvDownloadPortal {
            get {
                return ResourceManager.GetString("enum_eWhere_QvDownloadPortal", resourceCulture);
            }
        }
        
        public static string enum_eWhere_TableCurrent {
            get {
                return ResourceManager.GetString("enum_eWhere_TableCurrent", resourceCulture);
            }
        }
        
        public static string enum_eWhere_Wikidata {
            get {
                return ResourceManager.GetString("enum_eWhere_Wikidata", resourceCulture);
            }
        }
        
        public static string enum_ExportWhat_CurrentMapDetail {
            get {
                return ResourceManager.GetString("enum_ExportWhat_CurrentMapDetail", resourceCulture);
            }
        }
        
        public static string enum_ExportWhat_CurrentSelection {
            get {
                return ResourceManager.GetString("enum_ExportWhat_CurrentSelection", resourceCulture);
            }
        }
        
        public static string enum_ExportWhat_MainmapExtents {
            get {
                return ResourceManager.GetString("enum_ExportWhat_MainmapExtents", resourceCulture);
            }
        }
        
        public static string enum_ExportWhat_SelectWithRectangle {
            get {
                return ResourceManager.GetString("enum_ExportWhat_SelectWithRectangle", resourceCulture);
            }
        }
        
        public static string enum_MapCenter_HeadingForward {
            get {
                return ResourceManager.GetString("enum_MapCenter_HeadingForward", resourceCulture);
            }
        }
        
        public static string enum_MapCenter_MapCenter {
            get {
                return ResourceManager.GetString("enum_MapCenter_MapCenter", resourceCulture);
            }
        }
        
        public static string enum_MapExportFormat_Printer {
            get {
                return ResourceManager.GetString("enum_MapExportFormat_Printer", resourceCulture);
            }
        }
        
        public static string enum_MapExportFormat_Raster_Jpg {
            get {
                return ResourceManager.GetString("enum_MapExportFormat_Raster_Jpg", resourceCulture);
            }
        }
        
        public static string enum_MapExportFormat_Raster_Png_24 {
            get {
                return ResourceManager.GetString("enum_MapExportFormat_Raster_Png_24", resourceCulture);
            }
        }
        
        public static string enum_MapExportFormat_Raster_Qmv {
            get {
                return ResourceManager.GetString("enum_MapExportFormat_Raster_Qmv", resourceCulture);
            }
        }
        
        public static string enum_MapExportFormat_Raster_Qmz {
            get {
                return ResourceManager.GetString("enum_MapExportFormat_Raster_Qmz", resourceCulture);
            }
        }
        
        public static string enum_MapOrientation_HeadingUp {
            get {
                return ResourceManager.GetString("enum_MapOrientation_HeadingUp", resourceCulture);
            }
        }
        
        public static string enum_MapOrientation_NextStationUp {
            get {
                return ResourceManager.GetString("enum_MapOrientation_NextStationUp", resourceCulture);
            }
        }
        
        public static string enum_MapOrientation_NorthUp {
            get {
                return ResourceManager.GetString("enum_MapOrientation_NorthUp", resourceCulture);
            }
        }
        
        public static string enum_ModuleActivationStatus_Activated {
            get {
                return ResourceManager.GetString("enum_ModuleActivationStatus_Activated", resourceCulture);
            }
        }
        
        public static string enum_ModuleActivationStatus_Available {
            get {
                return ResourceManager.GetString("enum_ModuleActivationStatus_Available", resourceCulture);
            }
        }
        
        public static string enum_ModuleActivationStatus_NotActivated {
            get {
                return ResourceManager.GetString("enum_ModuleActivationStatus_NotActivated", resourceCulture);
            }
        }
        
        public static string enum_ModuleActivationStatus_NotAvailable {
            get {
                return ResourceManager.GetString("enum_ModuleActivationStatus_NotAvailable", resourceCulture);
            }
        }
        
        public static string enum_ModuleActivationStatus_Useless {
            get {
                return ResourceManager.GetString("enum_ModuleActivationStatus_Useless", resourceCulture);
            }
        }
        
        public static string enum_ModuleActivationStatus_Waiting {
            get {
                return ResourceManager.GetString("enum_ModuleActivationStatus_Waiting", resourceCulture);
            }
        }
        
        public static string enum_MoreOptionFlags_AlternativeRoutes {
            get {
                return ResourceManager.GetString("enum_MoreOptionFlags_AlternativeRoutes", resourceCulture);
            }
        }
    }
}
