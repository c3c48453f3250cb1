namespace LanraVia.Maps.Misc
{
    /// <summary>
    /// Proj4 parameters used when a calibration names none.
    /// </summary>
    public static class DefaultParams
    {
        public const string WebMercator = "+proj=merc +a=6378137 +b=6378137 +lat_ts=0.0 +lon_0=0.0 +x_0=0.0 +y_0=0 +k=1.0 +units=m +nadgrids=@null +no_defs";
        public const string MapExplorer = "+proj=longlat +ellps=WGS84 +datum=WGS84 +no_defs";
    }
}
