using System;
using LanraVia.Db;
using LanraVia.Geo;

namespace LanraVia.Dems
{
    /// <summary>
    /// Reads elevations in meters from a digital elevation model.
    /// </summary>
    public interface IDemReader : IDisposable
    {
        MapItem MapInfo { get; }
        LocationArea Boundingbox { get; }
        double ColumnWidth { get; }
        double RowHeight { get; }
        /// <summary>
        /// The value handed back for a point without an elevation.
        /// </summary>
        float NO_ELEVATION_VALUE { get; }
        float GetAlt(double lat, double lon);
        void GetAlt(float[] lat, float[] lon, ref float[] alt);
    }
}
