/*
 * Holds a fixed set of shared line, area and label styles as internal static fields. They are
 * built once in the static constructor and are only read elsewhere in the assembly. The class is
 * abstract, so it is only used through its static members.
 */
using LanraVia;
using LanraVia.Db;
using LanraVia.Qmv;
using SylaNor.Maps.Scene;

namespace SylaNor.Maps.Source {
    public abstract class SampleStyles {
        internal static SingleStyle _styleGreen;

        internal static SingleStyle _styleBlue;

        /// <summary>
        /// Runs once, before the first access to any style. The fields declared below have no
        /// initializers, so their position in the file does not matter.
        /// </summary>
        static SampleStyles() {
            _styleGreen = new SingleStyle {
                Color = HelperX.Rgb2Color(0, 255, 0),
                Size = 5,
                Flagstyle = 0
            };
            _styleBlue = new SingleStyle {
                Color = HelperX.Rgb2Color(0, 0, 255),
                Size = 5,
                Flagstyle = 0
            };
            _styleBlack = new SingleStyle {
                Color = HelperX.Rgb2Color(0, 0, 0),
                Size = 1,
                Flagstyle = 0
            };

            // Only the red line and magenta styles set Draworder, to 100. The other styles keep
            // the default value.
            _styleRedLine = new SingleStyle {
                Color = HelperX.Rgb2Color(255, 0, 0),
                Size = 5,
                Flagstyle = 0,
                Draworder = 100
            };
            _styleMagenta = new SingleStyle {
                Color = HelperX.Rgb2Color(178, 0, 255),
                Size = 1,
                Flagstyle = 0,
                Draworder = 100
            };
            // The land and water area styles share Flagstyle 1 and differ only in color.
            _styleLandArea = new SingleStyle {
                Color = HelperX.Rgb2Color(230, 210, 220),
                Size = 5,
                Flagstyle = 1
            };
            _styleWaterArea = new SingleStyle {
                Color = HelperX.Rgb2Color(200, 200, 240),
                Size = 5,
                Flagstyle = 1
            };

            // The label styles are the only ones that set Color2 and Size2, with a white second
            // color next to a black main color.
            _styleLineLabel = new SingleStyle {
                Color = HelperX.Rgb2Color(0, 0, 0),
                Color2 = HelperX.Rgb2Color(255, 255, 255),
                Size = 10,
                Size2 = 2,
                Flagstyle = 4
            };
            _stylePoiLabel = new SingleStyle {
                Color = HelperX.Rgb2Color(0, 0, 0),
                Color2 = HelperX.Rgb2Color(255, 255, 255),
                Size = 30,
                Size2 = 5,
                Flagstyle = 2
            };
            // Seven wide, which is wider than the other line styles at 5 or 1.
            _styleWhiteOutline = new SingleStyle {
                Color = HelperX.Rgb2Color(255, 255, 255),
                Size = 7,
                Flagstyle = 0
            };
        }

        internal static SingleStyle _styleBlack;

        internal static SingleStyle _styleMagenta;

        internal static SingleStyle _styleRedLine;

        internal static SingleStyle _styleLandArea;

        internal static SingleStyle _styleWaterArea;

        internal static SingleStyle _styleLineLabel;

        internal static SingleStyle _stylePoiLabel;

        internal static SingleStyle _styleWhiteOutline;
    }
}
