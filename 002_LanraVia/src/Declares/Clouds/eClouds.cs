namespace LanraVia.Declares.Clouds
{
    /// <summary>
    /// The cloud that live data goes to.
    /// </summary>
    public enum eClouds
    {
        None
    }
}
