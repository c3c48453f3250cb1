namespace LanraVia.Declares.Clouds
{
    /// <summary>
    /// The cloud an export goes to (cloud providers' Init, which no provider offers yet).
    /// </summary>
    public enum eExport
    {
    }
}
