using System;
using Eto.Forms;

namespace BelviVo.UI
{
    /// <summary>
    /// The printer that print settings go to: its name and the printable area of its paper in
    /// millimetres and its resolution, as the system's printer settings give them (Windows).
    /// </summary>
    public class MorePrintSettings
    {
        public string PrinterName { get; set; }

        public double PrintableAreaWidth { get; set; }

        public double PrintableAreaHeight { get; set; }

        /// <summary>Dots per inch of the printer across the page.</summary>
        public int ResolutionY { get; set; }

        public override string ToString() => PrinterName + " (" + PrintableAreaWidth.ToString("F0") + " x " + PrintableAreaHeight.ToString("F0") + " mm)";
    }

    public static class PrintSettingsExtensions
    {
        extension(PrintSettings settings)
        {
            /// <summary>
            /// The default printer with the printable area of its paper, turned for landscape;
            /// null where there is no printer.
            /// </summary>
            public BelviVo.UI.MorePrintSettings MorePrintSettings
            {
                get
                {
                    if (!OperatingSystem.IsWindows())
                        return null;
                    var printer = new System.Drawing.Printing.PrinterSettings();
                    if (!printer.IsValid)
                        return null;
                    var area = printer.DefaultPageSettings.PrintableArea;
                    bool landscape = settings.Orientation == PageOrientation.Landscape;
                    return new BelviVo.UI.MorePrintSettings
                    {
                        PrinterName = printer.PrinterName,
                        PrintableAreaWidth = (landscape ? area.Height : area.Width) * 0.254,
                        PrintableAreaHeight = (landscape ? area.Width : area.Height) * 0.254,
                        ResolutionY = printer.DefaultPageSettings.PrinterResolution.Y
                    };
                }
            }
        }
    }
}
