// ReSharper disable once CheckNamespace
namespace LanraVia.Db.Style
{
    /// <summary>
    /// Mark style sizes (100 is the normal size) in pixels.
    /// </summary>
    public static class StyleExtensions
    {
        /// <summary>Width of a line: size 100 draws one pixel wide, as the render themes do.</summary>
        public static float StyleSizeToLinePixel(this int size) => size / 100f;

        /// <summary>Size of a symbol: size 100 draws 16 pixels, the size of the style icons.</summary>
        public static float StyleSizeToSymbolPixel(this int size) => size * 16 / 100f;

        /// <summary>
        /// Gives a style the default of its kind: always when force, else only when it is not set
        /// up yet.
        /// </summary>
        public static void SetDefaultStyle(this IMarkStyle style, bool force)
        {
            if (force)
                DefaultStyles.ApplyDefaultStyle((IMark)style);
            else
                DefaultStyles.ApplyDefaultStyleIfMissing(style);
        }
    }
}
