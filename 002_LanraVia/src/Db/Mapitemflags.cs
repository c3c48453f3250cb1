namespace LanraVia.Db
{
    /// <summary>
    /// Bits of MapItem.Flags, as the program's maps carry them: Cache_false 4096 on the traffic
    /// overlays (the bit of eOnlineMapFlags.NoCaching), Crypted_1 1 on a keyed QMZ export,
    /// Url_is_folder_tiles 131072 on an imported tile folder, Cache_true 32768 on the DEM tile
    /// cache, and Cache_true | Predefined | Poi_online (98816) on the built-in online POI maps.
    /// Predefined is the bit the empty base map carries too (InternalLayer.BaseMapLayer), so
    /// Poi_online is the other one. The others take bits no map sets.
    /// </summary>
    public static class Mapitemflags
    {
        public const int Crypted_1 = 0x1;
        public const int NeedOnlineActivation = 0x10;
        public const int Server_auto = 0x20;
        public const int Server_false = 0x40;
        public const int Cache_true = 0x8000;
        public const int Url_is_folder_tiles = 0x20000;
        public const int Predefined = 0x10000;
        public const int Poi_online = 0x200;
        public const int internal_overlay = 0x800;
        public const int Cache_false = (int)EnumsConsts.eOnlineMapFlags.NoCaching;
    }
}
