using x4jrga7SRdRrpH5Nnd;
namespace LanraVia.Localization {
    public partial class AppResources {
        
        public static string enum_MoreOptionFlags_OptionAvoidBorderCrossing {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(117616), resourceCulture);
            }
        }
        
        public static string enum_MoreOptionFlags_OptionAvoidCities {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(117712), resourceCulture);
            }
        }
        
        public static string enum_MoreOptionFlags_OptionAvoidFerries {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(117792), resourceCulture);
            }
        }
        
        public static string enum_MoreOptionFlags_OptionAvoidHighway {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(117874), resourceCulture);
            }
        }
        
        public static string enum_MoreOptionFlags_OptionAvoidLowEmmisionZones {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(117956), resourceCulture);
            }
        }
        
        public static string enum_MoreOptionFlags_OptionAvoidNarrowRoads {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(118056), resourceCulture);
            }
        }
        
        public static string enum_MoreOptionFlags_OptionAvoidSameRoadTwice {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(118146), resourceCulture);
            }
        }
        
        public static string enum_MoreOptionFlags_OptionAvoidToll {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(118240), resourceCulture);
            }
        }
        
        public static string enum_MoreOptionFlags_OptionAvoidTraffic {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(118316), resourceCulture);
            }
        }
        
        public static string enum_MoreOptionFlags_OptionAvoidTunnels {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(118398), resourceCulture);
            }
        }
        
        public static string enum_MoreOptionFlags_OptionAvoidUnpaved {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(118480), resourceCulture);
            }
        }
        
        public static string enum_MoreOptionFlags_OptionAvoidUTurns {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(118562), resourceCulture);
            }
        }
        
        public static string enum_MoreOptionFlags_OptionLoadRouterDbInMemory {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(118642), resourceCulture);
            }
        }
        
        public static string enum_NewMapOtion_ImportSingleMapFromFile {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(118740), resourceCulture);
            }
        }
        
        public static string enum_NewMapOtion_WebTileMapLocalFolder {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(118824), resourceCulture);
            }
        }
        
        public static string enum_NewMapOtion_WebTileMapOnline {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(118904), resourceCulture);
            }
        }
        
        public static string enum_OptionFlags_VehicleHiking {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(118974), resourceCulture);
            }
        }
        
        public static string enum_OptionFlags_VehicleMotorcycleCurvy {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(119038), resourceCulture);
            }
        }
        
        public static string enum_OptionFlags_VehicleMoutainbike {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(119120), resourceCulture);
            }
        }
        
        public static string enum_OptionFlags_VehicleRacebike {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(119194), resourceCulture);
            }
        }
        
        public static string enum_OptionFlags_VehicleScooter {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(119262), resourceCulture);
            }
        }
        
        public static string enum_OptionFlags_VehicleSmallTruck {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(119328), resourceCulture);
            }
        }
        
        public static string enum_OptionFlags_VehicleTruck {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(119400), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_Accommodation {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(119462), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_Activity {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(119520), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_All {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(119568), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_AllOthers {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(119606), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_Amenity {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(119656), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_ATM {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(119702), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_Attraction {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(119740), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_AutoServices {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(119792), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_Bank {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(119848), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_Camping {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(119888), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_CivilInfrastructure {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(119934), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_CommercialIndustrial {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(120004), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_E_Charging {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(120076), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_Eating_Drinking {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(120128), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_EmergencyServices {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(120190), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_Entertainment {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(120256), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_Fastfood {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(120314), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_FoodDrink {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(120362), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_Health {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(120412), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_Historic {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(120456), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_LandMark {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(120504), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_Laundry {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(120552), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_Leisure {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(120598), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_Lodging {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(120644), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_LodgingInfrastructure {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(120690), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_Military {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(120764), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_Money {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(120812), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_Natural {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(120854), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_Parking {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(120900), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_Petrol {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(120946), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_Places {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(120990), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_Police {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(121034), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_ProtectedAreas {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(121078), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_Public_Transport {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(121138), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_PublicTransport {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(121202), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_Religion {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(121264), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_Restaurant {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(121312), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_Road_Surface {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(121364), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_RoadMarker {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(121420), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_ScenicRoutes {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(121472), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_Services {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(121528), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_Shop {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(121576), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_Shopping {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(121616), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_SpecialistServices {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(121664), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_Supermarket {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(121732), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_Toilet {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(121786), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_Tourism {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(121830), resourceCulture);
            }
        }
        
        public static string enum_PoiGroup_TouristInformation {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(121876), resourceCulture);
            }
        }
        
        public static string enum_ShaderType_Atlas2500 {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(121944), resourceCulture);
            }
        }
        
        public static string enum_ShaderType_Atlas5000 {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(121998), resourceCulture);
            }
        }
        
        public static string enum_ShaderType_Atlas7000 {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(122052), resourceCulture);
            }
        }
        
        public static string enum_ShaderType_Atlas9000 {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(122106), resourceCulture);
            }
        }
        
        public static string enum_ShaderType_Hillshading {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(122160), resourceCulture);
            }
        }
        
        public static string enum_ShaderType_Slopeshader {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(122218), resourceCulture);
            }
        }
        
        public static string enum_ShopStatus_Imported {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(122276), resourceCulture);
            }
        }
        
        public static string enum_ShopStatus_Locked {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(122328), resourceCulture);
            }
        }
        
        public static string enum_ShopStatus_Ordered {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(122376), resourceCulture);
            }
        }
        
        public static string enum_ShopStatus_Payed {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(122426), resourceCulture);
            }
        }
        
        public static string enum_ShopStatus_Storno {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(122472), resourceCulture);
            }
        }
        
        public static string enum_ViewOption_About {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(122520), resourceCulture);
            }
        }
        
        public static string enum_ViewOption_Diagnose {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(122566), resourceCulture);
            }
        }
        
        public static string enum_ViewOption_License {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(122618), resourceCulture);
            }
        }
        
        public static string enum_ViewOption_ReleaseNotes {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(122668), resourceCulture);
            }
        }
        
        public static string ErrorLoadingRoutingDb {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(122728), resourceCulture);
            }
        }
        
        public static string ErrorNoRoutingfilesInstalled {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(122774), resourceCulture);
            }
        }
        
        public static string ErrrorRouterDbVersionUpdateApp {
            get {
                return ResourceManager.GetString(MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(122834), resourceCulture);
            }
        }
    }
}
