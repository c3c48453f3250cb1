namespace LanraVia
{
    /// <summary>
    /// Facts about the running app that the host program sets at start.
    /// </summary>
    public static class LanraViaVersion
    {
        /// <summary>
        /// The address users write to for support.
        /// </summary>
        public static string AppEmail { get; set; } = string.Empty;
    }
}
