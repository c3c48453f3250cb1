using System;
using LanraVia.Qmv;

// ReSharper disable once CheckNamespace
namespace LanraVia.Db.Style
{
    /// <summary>
    /// Mark style sizes (100 is the normal size) in pixels.
    /// </summary>
    public static class StyleExtensions
    {
        /// <summary>Pixels of a symbol of size 100 (see StyleSizeToSymbolPixel).</summary>
        public const float SYMBOL100 = 16f;

        /// <summary>Width of a line: size 100 draws one pixel wide, as the render themes do.</summary>
        public static float StyleSizeToLinePixel(this int size) => size / 100f;

        /// <summary>The size of a line of the given pixel width: one pixel is size 100.</summary>
        public static int LinePixelToStyleSize(this float pixel) => (int)Math.Round(pixel * 100f);

        /// <summary>Size of a symbol: size 100 draws 16 pixels, the size of the style icons.</summary>
        public static float StyleSizeToSymbolPixel(this int size) => size * 16 / 100f;

        /// <summary>
        /// The first (1) or second (2) color of a style, and whether it is used: an unused color
        /// keeps its value with a transparent alpha.
        /// </summary>
        public static System.Tuple<bool, int> GetColorAndUse(this IMarkStyle style, int index)
        {
            var color = index == 1 ? style.Color1 : style.Color2;
            return new System.Tuple<bool, int>((color & unchecked((int)0xff000000)) != 0, color | unchecked((int)0xff000000));
        }

        public static void SetColorAndUSe(this IMarkStyle style, int index, System.Tuple<bool, int> value)
        {
            var color = value.Item1 ? value.Item2 | unchecked((int)0xff000000) : value.Item2 & 0x00ffffff;
            if (index == 1)
                style.Color1 = color;
            else
                style.Color2 = color;
        }

        /// <summary>Traffic jam on a route: a red line.</summary>
        public static SingleStyle StauStyle => new SingleStyle { Color = HelperX.Rgb2Color(255, 0, 0), Size = 6 };

        /// <summary>Road works on a route: an orange line.</summary>
        public static SingleStyle BaustelleStyle => new SingleStyle { Color = HelperX.Rgb2Color(255, 140, 0), Size = 6 };

        /// <summary>Closed road on a route: a black line.</summary>
        public static SingleStyle RoadClosedStyle => new SingleStyle { Color = HelperX.ColorBlack, Size = 6 };

        /// <summary>Other traffic warning on a route: a yellow line.</summary>
        public static SingleStyle WarnungStyle => new SingleStyle { Color = HelperX.Rgb2Color(255, 215, 0), Size = 6 };

        /// <summary>The line a mark is drawn with: its first color and its width (dashed when its style says so).</summary>
        public static SingleStyle ToInnerLineStyle(this IMarkStyle style, float scale)
        {
            var line = new SingleStyle { Color = style.Color1, Size = style.Size1.StyleSizeToLinePixel() * scale };
            if (HelperX.IsFlagSet(style.Flagstyle, (int)EnumsConsts.eFlagsStyle.Dashed))
                line.Dashes = new[] { 10, 10 };
            return line;
        }

        public static SingleStyle ToInnerLineStyle(this IMark mark, float scale) => ToInnerLineStyle((IMarkStyle)mark, scale);

        /// <summary>The outline under a mark's line: its second color, wider than the line by its second size.</summary>
        public static SingleStyle ToOutlineLineStyle(this IMark mark, float scale)
        {
            var style = (IMarkStyle)mark;
            return new SingleStyle { Color = style.Color2, Size = (style.Size1 + style.Size2).StyleSizeToLinePixel() * scale };
        }

        /// <summary>The name label along a mark's line.</summary>
        public static SingleStyle ToLineLabelStyle(this IMark mark, float scale) => mark.ToLabelStyleExtra(0, scale);

        /// <summary>
        /// The style of the icon of a mark: the given image (a picture of its style) at its symbol
        /// size times scale, in the given draw order.
        /// </summary>
        public static SingleStyle ToIconStyle(this IMark mark, int draworder, object image, float scale)
        {
            var style = mark as IMarkStyle;
            return new SingleStyle { Flagstyle = 3, Draworder = draworder, ImageData = image, Color = style?.Color1 ?? 0, Size = (style?.Size1 ?? 100).StyleSizeToSymbolPixel() * scale };
        }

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

        /// <summary>
        /// The style of the name label of a mark: drawn in its first color with an outline in its
        /// second, at its size times scale, in the given draw order.
        /// </summary>
        public static Qmv.SingleStyle ToLabelStyleExtra(this IMark mark, int draworder, float scale)
        {
            var style = mark as IMarkStyle;
            return new Qmv.SingleStyle
            {
                Flagstyle = 2,
                Draworder = draworder,
                Color = style?.Color1 ?? 0,
                Color2 = style?.Color2 ?? 0,
                Size = (style?.Size1 ?? 100) * scale
            };
        }
    }
}
