using LanraVia.Geo;

namespace BelviVo.UI.Xplorer
{
    /// <summary>
    /// The units the program shows its values in, as the unit settings give them.
    /// </summary>
    public static class AppGlobal
    {
        public static string SpeedUnits => Units.UnitStringSpeed();

        public static string AltUnits => Units.UnitStringAlt();

        /// <summary>An altitude in the altitude unit to meters.</summary>
        public static double toMetersFromAlt(this double alt) => alt / Units.MtokAlt(1.0);
    }
}
