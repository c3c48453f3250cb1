namespace LanraVia.Db
{
    /// <summary>
    /// Bits of IMark.Flags that a waypoint tests by name.
    /// </summary>
    public enum Flags_enum
    {
        SharedLocation = EnumsConsts.eFlag.Shared
    }
}
