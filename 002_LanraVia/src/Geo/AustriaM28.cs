namespace LanraVia.Geo
{
    /// <summary>
    /// Austrian grid MGI / Austria GK M28 (EPSG:31257).
    /// </summary>
    public class AustriaM28 : Coordinatesystems.MeterProj4
    {
        public AustriaM28() : base("+proj=tmerc +lat_0=0 +lon_0=10.3333333333333 +k=1 +x_0=150000 +y_0=-5000000 +ellps=bessel +towgs84=577.326,90.129,463.919,5.137,1.474,5.297,2.4232 +units=m +no_defs", "M28:", "MGI M28 [m E/N]", "Austria M28")
        {
        }
    }
}
