namespace LanraVia.Geo
{
    /// <summary>
    /// Austrian grid MGI / Austria GK M34 (EPSG:31259).
    /// </summary>
    public class AustriaM34 : Coordinatesystems.MeterProj4
    {
        public AustriaM34() : base("+proj=tmerc +lat_0=0 +lon_0=16.3333333333333 +k=1 +x_0=750000 +y_0=-5000000 +ellps=bessel +towgs84=577.326,90.129,463.919,5.137,1.474,5.297,2.4232 +units=m +no_defs", "M34:", "MGI M34 [m E/N]", "Austria M34")
        {
        }
    }
}
