/*
 * Holds the display settings of a mark: two colors, two sizes, a symbol, a flag value and a
 * MarkStyleEx with further options. Each constructor starts from sizes of 100, an empty symbol and
 * a fresh MarkStyleEx, and the copy constructor then takes every value from another IMarkStyle.
 */
using System;

namespace LanraVia.Db
{
    public class MarkStyle : IMarkStyle
    {
        public int Color1 { get; set; }
        public int Color2 { get; set; }

        public int Size1 { get; set; }
        public int Size2 { get; set; }

        public string Symbol { get; set; }
        public int Flagstyle { get; set; }
        public MarkStyleEx MarkStyleEx { get; set; }

        public MarkStyle()
        {
            Size1 = 100;
            Size2 = 100;
            Symbol = String.Empty;
            MarkStyleEx = new MarkStyleEx();
        }

        public MarkStyle(string symbol)
        {
            Size1 = 100;
            Size2 = 100;
            Symbol = String.Empty;
            MarkStyleEx = new MarkStyleEx();
            Symbol = symbol;
        }

        /// <summary>
        /// style must be non-null. Its MarkStyleEx is copied through the shallow Clone property, so
        /// the ExtraStyle objects inside stay shared with the source. A null MarkStyleEx leaves
        /// this one null too.
        /// </summary>
        public MarkStyle(IMarkStyle style)
        {
            Size1 = 100;
            Size2 = 100;
            Symbol = String.Empty;
            MarkStyleEx = new MarkStyleEx();
            Color1 = style.Color1;
            Color2 = style.Color2;
            Size1 = style.Size1;
            Size2 = style.Size2;
            Symbol = style.Symbol;
            Flagstyle = style.Flagstyle;
            MarkStyleEx = style.MarkStyleEx?.Clone;
        }

        /// <summary>
        /// Shallow copy: the clone shares this instance's MarkStyleEx object.
        /// </summary>
        public MarkStyle Clone()
        {
            return MemberwiseClone() as MarkStyle;
        }

        /// <summary>
        /// Returns a new instance on each read, so callers may change the result without affecting
        /// other users.
        /// </summary>
        public static MarkStyle Default => new MarkStyle()
        {
            Color1 = HelperX.ColorBlack,
            Color2 = HelperX.ColorWhite,
            Size1 = 100,
            Size2 = 100,
        };

        public static MarkStyle DefaultBreaks => new MarkStyle()
        {
            Color1 = HelperX.ColorGreen,
            Color2 = HelperX.ColorBlack,
            Size1 = 200,
            Size2 = 100,
        };

    }
}
