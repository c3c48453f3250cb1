namespace LanraVia.Portal
{
    /// <summary>
    /// The geocaching portal: the address its map and cache queries go to.
    /// </summary>
    public static class GC
    {
        public const string gs_urlbase = "geocaching.com";
    }
}
