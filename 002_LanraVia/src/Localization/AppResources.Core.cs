namespace LanraVia.Localization {
    // Texts of the core (database, geo) that no other piece holds; the resource is read by name.
    public partial class AppResources {
        
        public static string DefaultDbName {
            get {
                return AppResources.ResourceManager.GetString("DefaultDbName", resourceCulture);
            }
        }
        
        public static string DefaultDbName_Shared {
            get {
                return AppResources.ResourceManager.GetString("DefaultDbName_Shared", resourceCulture);
            }
        }
        
        public static string DefaultDbName_Pois {
            get {
                return AppResources.ResourceManager.GetString("DefaultDbName_Pois", resourceCulture);
            }
        }
        
        public static string EsriMap {
            get {
                return AppResources.ResourceManager.GetString("EsriMap", resourceCulture);
            }
        }
        
        public static string MapDisplayConstruc {
            get {
                return AppResources.ResourceManager.GetString("MapDisplayConstruc", resourceCulture);
            }
        }
        
        public static string TrafficMap {
            get {
                return AppResources.ResourceManager.GetString("TrafficMap", resourceCulture);
            }
        }
        
        public static string TerrafApis {
            get {
                return AppResources.ResourceManager.GetString("TerrafApis", resourceCulture);
            }
        }
        
        public static string NoScaleRightsProtectedXandY {
            get {
                return AppResources.ResourceManager.GetString("NoScaleRightsProtectedXandY", resourceCulture);
            }
        }
        
        public static string DparksHuackberg {
            get {
                return AppResources.ResourceManager.GetString("DparksHuackberg", resourceCulture);
            }
        }
        
        public static string DateShort {
            get {
                return AppResources.ResourceManager.GetString("DateShort", resourceCulture);
            }
        }
    }
}
