namespace LanraVia.Geo
{
    /// <summary>
    /// Swiss grid CH1903 / LV03 (EPSG:21781).
    /// </summary>
    public class CH1903 : Coordinatesystems.MeterProj4
    {
        public CH1903() : base("+proj=somerc +lat_0=46.9524055555556 +lon_0=7.43958333333333 +k_0=1 +x_0=600000 +y_0=200000 +ellps=bessel +towgs84=674.374,15.056,405.346,0,0,0,0 +units=m +no_defs", "CH:", "CH1903 LV03 [m E/N]", "CH1903")
        {
        }
    }
}
