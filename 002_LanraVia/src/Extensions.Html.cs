namespace LanraVia
{
    public static partial class Extensions
    {
        /// <summary>
        /// The text as an html page for the info fields; with newlines its line breaks become
        /// &lt;br/&gt;. Text that already is html stays as it is.
        /// </summary>
        public static string ToHtml(this string s, bool newlines)
        {
            if (s == null || s.TrimStart().StartsWith("<html", System.StringComparison.OrdinalIgnoreCase))
                return s;
            if (newlines)
                s = s.Replace("\r\n", "<br/>").Replace("\n", "<br/>");
            return "<html><body>" + s + "</body></html>";
        }
    }
}
