namespace LanraVia.Navi
{
    /// <summary>
    /// Raised when the list of known routing files has changed.
    /// </summary>
    public delegate void RouterDbsChangedDelegate();
}
