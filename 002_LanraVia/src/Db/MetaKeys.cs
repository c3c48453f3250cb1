namespace LanraVia.Db
{
    /// <summary>
    /// Keys of the Meta table and names of the categories that the built-in contents go to.
    /// </summary>
    public static class MetaKeys
    {
        public const string MapsContentVersion = "MapsContentVersion";
        public const string SpecialCategParkingVehicle = "SpecialCategParkingVehicle";
        public const string Mapxtreme = "Mapxtreme";
        public const string Cartodirect = "Cartodirect";
        public const string HereMap = "HereMap";
        public const string Mapillary = "Mapillary";
        public const string Openstreetmap = "Openstreetmap";
        public const string Tourenfahrer = "Tourenfahrer";
    }
}
