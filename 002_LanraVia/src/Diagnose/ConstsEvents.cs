namespace LanraVia.Diagnose
{
    /// <summary>
    /// Source names of the log events of LanraVia's modules.
    /// </summary>
    public static class ConstsEvents
    {
        public const string NetdropModuleName = "NetDrop";
    }
}
