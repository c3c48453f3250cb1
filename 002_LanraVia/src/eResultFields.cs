using System;

namespace LanraVia
{
    /// <summary>
    /// Weather values to show, kept as one int setting whose two lowest bits are set besides
    /// these.
    /// </summary>
    [Flags]
    public enum eResultFields
    {
        wind = 4,
        temp = 8,
        precipitation = 16,
        clouds = 32
    }
}
