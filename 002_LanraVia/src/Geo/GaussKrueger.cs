namespace LanraVia.Geo
{
    /// <summary>
    /// German Gauss-Krueger grid, 3-degree zone 3 on DHDN (EPSG:31467).
    /// </summary>
    public class GaussKrueger : Coordinatesystems.MeterProj4
    {
        public GaussKrueger() : base("+proj=tmerc +lat_0=0 +lon_0=9 +k=1 +x_0=3500000 +y_0=0 +ellps=bessel +towgs84=598.1,73.7,418.2,0.202,0.045,-2.455,6.7 +units=m +no_defs", "GK:", "DHDN GK3 [m E/N]", "Gauss-Krueger")
        {
        }
    }
}
