namespace LanraVia.Geo
{
    /// <summary>
    /// Austrian grid MGI / Austria GK M31 (EPSG:31258).
    /// </summary>
    public class AustriaM31 : Coordinatesystems.MeterProj4
    {
        public AustriaM31() : base("+proj=tmerc +lat_0=0 +lon_0=13.3333333333333 +k=1 +x_0=450000 +y_0=-5000000 +ellps=bessel +towgs84=577.326,90.129,463.919,5.137,1.474,5.297,2.4232 +units=m +no_defs", "M31:", "MGI M31 [m E/N]", "Austria M31")
        {
        }
    }
}
