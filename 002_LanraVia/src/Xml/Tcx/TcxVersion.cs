namespace LanraVia.Xml.Tcx
{
    /// <summary>
    /// The TCX schema version a TcxDocument holds.
    /// </summary>
    public enum TcxVersion
    {
        Unknown,
        Tcxv2,
    }
}
