using System;

namespace LanraVia.Db
{
    /// <summary>
    /// Bits of the Flags of route points.
    /// </summary>
    public static class MarkpointFlags
    {
        /// <summary>
        /// Bits the program sets on points it makes itself; they take the bit after those of
        /// ePointFlags, with IsRelevant set: a direction is no station.
        /// </summary>
        [Flags]
        public enum eInternatFlags
        {
            IsBingNaviDirection = 0x8 | ePointFlags.IsRelevant
        }
    }
}
