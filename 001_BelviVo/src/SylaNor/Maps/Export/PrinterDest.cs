/*
 * Sends the map export to a printer. The settings control supplies the printer settings,
 * TryGetOutputPath checks them and stores them in the export parameter, and PrepareExport writes
 * the printable page area into the preparation before a first ExportMap pass. Export then runs a
 * second pass that collects each rendered tile with its column, row and page, and the PrintPage
 * handler draws each page's tiles scaled to the paper, followed by a legend and a page counter.
 * _settings is shared state and must be set before PrepareExport reads it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using static LanraVia.Geo.Units;
using LanraVia.Localization;
using LanraVia.Tiles;
using SylaNor.Maps.World;
using BelviVo.UI;
using Imaging;
using Eto.Drawing;
using Eto.Forms;

namespace SylaNor.Maps.Export
{
    internal class PrinterDest : IDestination
    {
        MapExportParameter _parameter;
        PrintDocument _doc;
        /// <summary>
        /// Set from the static PrinterSettingsControl.Settings when the parameter control is built,
        /// and replaced whenever that control reports a new value.
        /// </summary>
        PrintSettings _settings;

        public Action ParameterChangedAction { get; set; }

        public PrinterDest (MapExportParameter parameter)
        {
            _parameter = parameter;
        }

        async Task IDestination.PrepareExport (MapExportParameter parameter, IMapControlQvx1 mapcontrol)
        {
            // A zero height or width here would give an empty page area for both stored sizes
            // below.
            if (_settings.MorePrintSettings.PrintableAreaHeight == 0) throw new Exception ("The printable area is empty.");
            if (_settings.MorePrintSettings.PrintableAreaWidth == 0) throw new Exception ("The printable area is empty.");

            // Replaces the parameter passed to the constructor, so Export later works on this one.
            _parameter = parameter;

            {
                Preparation setting = _parameter.Prepare;
                // Converts the printable size into pixels by dividing by a fixed factor; the same
                // height-first, width-last argument order is used for the millimetre area below.
                LocationArea ld = new LocationArea (
                    _settings.MorePrintSettings.PrintableAreaHeight / 0.26458333333333334, 0, 0,
                    _settings.MorePrintSettings.PrintableAreaWidth / 0.26458333333333334);
                ld.Name = "MaxAreaPixelPage";
                ld.Unit = eUnits.pixel;
                setting.MaxAreaPixelPage = ld;
            }

            {
                Preparation setting = _parameter.Prepare;
                LocationArea lg = new LocationArea (
                    _settings.MorePrintSettings.PrintableAreaHeight, 0, 0,
                    _settings.MorePrintSettings.PrintableAreaWidth);
                lg.Name = "SizeOnePageMM";
                lg.Unit = eUnits.mm;
                setting.SizeOnePageMM = lg;
            }

            // Both page areas are already stored in Prepare when this pass runs.
            await mapcontrol.ExportMap (parameter, true);
        }

        /// <summary>
        /// Printing needs no file name, so this always succeeds with an empty name.
        /// </summary>
        bool IDestination.TryGetDefaultName (out string name)
        {
            name = string.Empty;
            return true;
        }

        bool IDestination.TryGetOutputPath (IMapControlQvx1 mapcontrol, out string error)
        {
            error = "";
            // Without settings this fails with an empty error; only a missing MorePrintSettings
            // reports the no-printer message.
            if (_settings == null)
            {
                return false;
            }
            if (_settings.MorePrintSettings == null)
            {
                error = AppResources.NoPrinterConnected;
                return false;
            }
            _parameter.DestParams = new List<object> { _settings.MorePrintSettings };
            return true;
        }

        Control IDestination.ParameterControl
        {
            get
            {
                PrinterSettingsControl control = new PrinterSettingsControl (false)
                {
                    Padding = new Padding (0, 6, 0, 0)
                };

                // Each call builds a new control and subscribes it, so every control built this
                // way can update _settings.
                _settings = PrinterSettingsControl.Settings;
                
                control.OnNewValue += new PrinterSettingsControl.ValueChangedDelegate (ControlNewValue);
                return control;
            }
        }

        async Task IDestination.Export (IMapControlQvx1 mapcontrol)
        {
            Preparation pp = _parameter.Prepare;
            _parameter.ReportProgress.Invoke (AppResources.Printing, eReportStatus.Progress, 1);

            #region fill cache

            List<Tuple<Bitmap, int, int, int>> cache = new List<Tuple<Bitmap, int, int, int>> ();
            // Collects every tile the export renders, converted to a BGRA bitmap, together with
            // its column, row and page index for the PrintPage handler.
            pp.ProcessTileAction = (image, x, y, page, webtile) =>
            {
                Bitmap bitmap = (Bitmap)BitmapConverter.CreateBgraBitmap (image.GetPixels ());
                cache.Add (new Tuple<Bitmap, int, int, int> (bitmap, x, y, page));
            };
            await Task.Run (async () =>
            {
                await mapcontrol.ExportMap (_parameter, false);
            });

            #endregion

            PrintDocument doc = new PrintDocument ();
            doc.PrintSettings = _settings;
            doc.Name = ((IMark)mapcontrol.Layer.Basemap.MarkEx.Mark).Name + AppResources.TextPrinting;
            // PrintPage indexes pp.Pages by the current page, so TotalPages must not exceed
            // pp.Pages.Count.
            doc.PageCount = _parameter.Prepare.TotalPages;

            doc.PrintPage += (sender,e) => 
            {
                Size size = Size.Round (e.PageSize);
                Preparation.Page page = pp.Pages [e.CurrentPage];
                float fx, fy;

                if (_parameter.PrintRealMapScale != 0)
                {
                    // With a real map scale each axis uses the page's own print factor, so the map
                    // may not fill the paper.
                    fx = (float)(size.Width / page.out_pixel_w * page.print_fx);
                    fy = (float)(size.Height / page.out_pixel_h * page.print_fy);
                }
                else
                {
                    // не настоящий масштаб
                    fx = (float)(size.Width / page.out_pixel_w);
                    fy = (float)(size.Height / page.out_pixel_h);
                    // Uses one factor for both axes to keep the aspect ratio; for an 800 by 1000
                    // page and a 400 by 400 output, fx 2 and fy 2.5 both become 2.
                    fx = fy = Math.Min (fx, fy);
                }

                foreach (var item in cache)
                {
                    Bitmap image = item.Item1;
                    if (item.Item4 != e.CurrentPage) continue;
                    int x = item.Item2;
                    int y = item.Item3;
                    // Places the tile relative to the page offset; for a 256-pixel tile at column
                    // 2 with offset 100 and fx 2, x2 is (512 - 100) * 2 + 1 = 825.
                    int x2 = (int)((x * image.Width - page.out_offset_x) * fx) + 1;
                    int y2 = (int)((float)(y * image.Height - page.out_offset_y) * fy) + 1;
                    // The added 1 makes neighbouring tiles overlap instead of leaving gaps from
                    // truncation.
                    int w = (int)(image.Width * fx) + 1;
                    int h = (int)(image.Height * fy) + 1;

                    e.Graphics.DrawImage (image, new RectangleF (x2, y2, w, h));
                }

                // Scales font size and margin with printer resolution; at 600 dpi del is 6.25,
                // giving fs 56 and os 100.
                double del = ((MorePrintSettings)_settings.MorePrintSettings).ResolutionY / 96.0;
                int fs = (int)(9.0 * del);
                int os = (int)(16.0 * del);

                // Only scales above 1 get the white fill; 0 and 1 leave the area past the map as
                // drawn.
                if (_parameter.PrintRealMapScale > 1)
                {
                    // заливаем белым поля за картой
                    RectangleF rectRight = 
                        new RectangleF ((float)page.out_pixel_w * fx, 0, size.Width, size.Height);
                    RectangleF rectBottom = 
                        new RectangleF (0, (float)page.out_pixel_h * fy, size.Width, size.Height);
                    e.Graphics.FillRectangle (Brushes.White, rectRight);
                    e.Graphics.FillRectangle (Brushes.White, rectBottom);
                }

                Font font = new Font (AppResources.FontPaneNames, fs);
                string legend = pp.BuildLegend ();
                Size sizeLegend = Size.Round (e.Graphics.MeasureString (font, legend));
                // Legend goes bottom-left and the page counter bottom-right, both inset by twice
                // the margin from the bottom.
                e.Graphics.DrawText (font, Colors.Black, new PointF (os, size.Height - sizeLegend.Height - 2 * os), legend);

                // печатаем номер листа
                string str = string.Format (AppResources.PrintingPageOf, 1 + e.CurrentPage, pp.Pages.Count);
                Size sizeStr = Size.Round (e.Graphics.MeasureString (font, str));
                e.Graphics.DrawText (font, Colors.Black, new PointF (size.Width - sizeStr.Width - 2 * os, size.Height - sizeStr.Height - 2 * os), str);

            };
            // A failed or cancelled export prints nothing.
            if (_parameter.Status == ExportStatus.Success) doc.Print ();

            // On failure the status name is the finished message; success reports the success and
            // sending texts together.
            if (_parameter.Status != ExportStatus.Success)
            {
                _parameter.ReportProgress.Invoke (_parameter.Status.ToString (), eReportStatus.Finished, 0);
                return;
            }
            _parameter.ReportProgress.Invoke (AppResources.TextSuccess + " " + AppResources.PrintingSending, eReportStatus.Finished, 0);
        }

        void ControlNewValue (PrintSettings ps)
        {
            // Stores the new settings before notifying listeners, so a handler that reads them
            // sees the update.
            _settings = ps;
            ParameterChangedAction?.Invoke ();
        }
    }
}
