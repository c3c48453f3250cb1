namespace LanraVia.Gps
{
    /// <summary>
    /// NMEA position data.
    /// </summary>
    public static class NMEA
    {
        /// <summary>
        /// State of a received position line.
        /// </summary>
        public enum eStatus
        {
            no_fix,
            qvpos_ok
        }
    }
}
