namespace LanraVia.Portal
{
    /// <summary>
    /// Settings of the maps the portals add; the host program sets them at start.
    /// </summary>
    public static class QvMapProperties
    {
        /// <summary>
        /// The render theme of the online POI maps; empty is the default theme.
        /// </summary>
        public static string RenderTheme { get; set; } = string.Empty;
    }
}
