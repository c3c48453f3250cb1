namespace LanraVia.Xml.Gpx
{
    /// <summary>
    /// Markup found in the texts of GPX files.
    /// </summary>
    public static class GpxStyles
    {
        public const string tag_html = "<html";
    }
}
