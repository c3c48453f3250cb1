namespace LanraVia.Db
{
    /// <summary>
    /// Bits of MapItem.Flags. The stored maps give Cache_false: 4096 on the traffic overlays, the
    /// same bit as eOnlineMapFlags.NoCaching; the others take the bits that eOnlineMapFlags leaves free.
    /// </summary>
    public static class Mapitemflags
    {
        public const int Crypted_1 = 0x8;
        public const int NeedOnlineActivation = 0x10;
        public const int Server_auto = 0x20;
        public const int Server_false = 0x40;
        public const int Cache_true = 0x80;
        public const int Url_is_folder_tiles = 0x100;
        public const int Predefined = 0x200;
        public const int Poi_online = 0x400;
        public const int internal_overlay = 0x800;
        public const int Cache_false = (int)EnumsConsts.eOnlineMapFlags.NoCaching;
    }
}
