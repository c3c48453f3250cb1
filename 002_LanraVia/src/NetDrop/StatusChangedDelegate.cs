namespace LanraVia.NetDrop
{
    /// <summary>
    /// Raised with the new status text of the NetDrop worker.
    /// </summary>
    public delegate void StatusChangedDelegate(string status);
}
