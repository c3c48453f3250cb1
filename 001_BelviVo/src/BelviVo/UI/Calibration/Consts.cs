using LanraVia.Db;

namespace BelviVo.UI.Calibration
{
    /// <summary>
    /// The table of the projections database the picker lists, the columns it shows, and the
    /// conditions that pick the kind of row (projections, geodetic systems, own entries, ellipsoids).
    /// </summary>
    internal static class Consts
    {
        internal const string Projections = nameof(ProjParams);

        internal const string Projections_Number = "EPSG";
        internal const string Projections_Number_Tag = nameof(ProjParams.Number);
        internal const string Projections_Name = "Name";
        internal const string Projections_Name_Tag = nameof(ProjParams.Name);
        internal const string Projections_filter = "Filter";
        internal const string Projections_Ellipsoid = "Ellipsoid";
        internal const string Global_geodesy = "Geodesy";

        internal const string projection = "Info = 'projection'";
        internal const string geodesy = "Info = 'geodesy'";
        internal const string custom = "Info = 'custom'";
        internal const string Ellipsoid = "Info = 'ellipsoid'";
    }
}
