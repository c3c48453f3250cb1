using System;

namespace LanraVia.Portal.Petrol
{
    /// <summary>
    /// Which prices a petrol station label shows.
    /// </summary>
    [Flags]
    public enum PricesFlags
    {
        E5 = 1,
        E10 = 2,
        Diesel = 4
    }
}
