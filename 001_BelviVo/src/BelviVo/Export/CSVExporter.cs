/*
 * Builds a semicolon-separated text listing of the routes, waypoints and tracks in a selection,
 * then writes it to a file or prints it. CreateContent builds two flag pickers and a read-only
 * preview. Every picker change reruns GeneratePreview, which rebuilds the text, caches it in
 * _output, and stores the chosen flags back into the shared MarksExportParameter and the app
 * settings. Export only sends out that cached text, so CreateContent has to run before Export.
 * Otherwise _output and the pickers were never filled.
 */
namespace BelviVo.Export
{
    using Eto.Drawing;
    using Eto.Forms;
    using LanraVia;
    using LanraVia.Db;
    using LanraVia.Export;
    using BelviVo.Settings;
    using System;
    using System.IO;
    using System.Text;
    using System.Threading.Tasks;

    using Localization = LanraVia.Localization.AppResources;
    using BelviVo.UI;
    using BelviVo.UI.Xplorer.Dialogs;

    /// <summary>
    /// Export destination whose result is always the text last built by GeneratePreview. Export
    /// never rebuilds it.
    /// </summary>
    public class CSVExporter : IDbExportDestination
    {
        /// <summary>
        /// Holds the target file name and both flag sets. GeneratePreview overwrites the flags each
        /// time it runs.
        /// </summary>
        private MarksExportParameter _parameter;
        private ReportProgressDelegate _progress;
        private Selection _selection;
        /// <summary>
        /// The last generated text. It is set to an empty string when generation throws, so an
        /// Export after a failure writes or prints nothing.
        /// </summary>
        private string _output;
        private TextArea _txtPreview;

        private int _pages;

        /// <summary>
        /// Picks the lines written above each route or track. It is hidden for waypoint selections.
        /// </summary>
        private FlagsPicker<MarkExportFlags> _headerPicker;
        /// <summary>
        /// Picks the columns written for each point.
        /// </summary>
        private FlagsPicker<MarkExportFlags> _pointsPicker;

        /// <summary>
        /// The stored selection is the one GeneratePreview walks. The selection passed to Export is
        /// used only as the print job name.
        /// </summary>
        public CSVExporter(MarksExportParameter parameter, ReportProgressDelegate progress, Selection selection)
        {
            _parameter = parameter;
            _selection = selection;
        }

        public FileDialogPurpose FileDialogPurpose
        {
            get
            {
                return FileDialogPurpose.ExportCsv;
            }
        }

        /// <summary>
        /// A non-null moreparameter means printing, and only a PrintSettings instance actually
        /// prints; any other non-null object does nothing. A null moreparameter writes _output to
        /// _parameter.File, replacing any existing file.
        /// </summary>
        public async Task Export(Selection selection, Object moreparameter)
        {
            string fn = _parameter.File;

            if (moreparameter != null)   // printing
            {
                PrintSettings printsettings = moreparameter as PrintSettings;
                if (printsettings != null)   // own settings
                {
                    var font = new Font("Courier New", 10.0f, FontStyle.None);

                    // Print lines come from the cached export text, so the printout matches the
                    // preview.
                    string[] lines = _output.Split('\n');

                    // Line pitch is the font's line height scaled up. For example, a LineHeight of
                    // 12 gives 12 × 1.33333 × 1.1 ≈ 17.6.
                    double fontheight = font.LineHeight * 1.33333 * 1.1;

                    // The printable-area height is scaled by 96/25.4 (about 3.78), so a height of
                    // 250 becomes about 945.
                    double printwidth = (printsettings.MorePrintSettings).PrintableAreaHeight * 96 / 25.4;

                    // Integer truncation of height over pitch. For example, 945 / 17.6 gives 53
                    // lines per page.
                    int linesperpage = (int)(printwidth / fontheight);

                    // need to print some margin on the left
                    double left = fontheight * 3;

                    var doc = new PrintDocument();
                    doc.PrintSettings = printsettings;
                    doc.Name = selection.ToString();
                    // For example, 120 lines at 53 per page gives 120 / 53 + 1 = 3 pages.
                    doc.PageCount = lines.Length / linesperpage + 1;

                    // wire up handler to generate page content
                    doc.PrintPage += (s, e) =>
                    {
                        for (int i = 0; ; i++)
                        {
                            int lineidx = e.CurrentPage * linesperpage + i;

                            if (lineidx >= lines.Length || i >= linesperpage) break;

                            // Rows are stacked from the top of the page at one pitch per row.
                            e.Graphics.DrawText(font, Colors.Black, new PointF((float)left, (float)(i * fontheight)), lines[lineidx]);
                        }
                    };

                    // print
                    doc.Print();
                }
            }
            else
            {
                File.WriteAllText(fn, _output, Encoding.Default);
            }
        }

        /// <summary>
        /// Seeds both pickers from the saved flags, builds the preview area and generates the text
        /// once. This gives Export valid output even if the user changes nothing.
        /// </summary>
        public Control CreateContent()
        {
            // The header picker offers only Name, Profile and Summary.
            _headerPicker = new FlagsPicker<MarkExportFlags>(Localization.TextHeader, 0, 0);

            _headerPicker.Values = new System.Collections.Generic.List<MarkExportFlags>()
            {
                MarkExportFlags.Name,
                MarkExportFlags.Profile,
                MarkExportFlags.Summary,
            };

            _headerPicker.Value = _parameter.MarkFlags;

            // The handler is attached only after the initial value is set. GeneratePreview reads
            // _pointsPicker and _txtPreview, which do not exist yet at this point.
            _headerPicker.OnNewValue += ValueChanged;

            _pointsPicker = new FlagsPicker<MarkExportFlags>(Localization.TextColumns, 0, 0);

            _pointsPicker.Values = new System.Collections.Generic.List<MarkExportFlags>()
            {
                MarkExportFlags.RowNumber,
                MarkExportFlags.Name,
                MarkExportFlags.Type,
                MarkExportFlags.Distance,
                MarkExportFlags.DistanceDelta,
                MarkExportFlags.Time,
                MarkExportFlags.Info,
                MarkExportFlags.Coordinate,
                MarkExportFlags.CultureDependentFormat,
            };

            _pointsPicker.Value = _parameter.MarkpointFlags;

            _pointsPicker.OnNewValue += ValueChanged;

            _txtPreview = new TextArea();
            _txtPreview.ReadOnly = true;
            _txtPreview.Height = 250;

            // This first run fills both the preview and _output.
            GeneratePreview();

            var headeroptions = new ExpanderEx(GetResourceString(43708), false, true);
            headeroptions.Header = Localization.TextColumns + " " + Localization.AppBarOptionsText;
            headeroptions.Content = StandardLayouts.CreateVerticalStack(new object[] { _headerPicker, _pointsPicker });

            // The preview is the stretching item, so it takes the remaining height of the panel.
            return StandardLayouts.CreateVerticalStack(new object[] { headeroptions,
                new StackLayoutItem(_txtPreview, HorizontalAlignment.Stretch, true), VerticalAlignment.Stretch });
        }

        /// <summary>
        /// Ignores the changed flag and rebuilds everything from the current values of both
        /// pickers.
        /// </summary>
        private void ValueChanged(MarkExportFlags a)
        {
            GeneratePreview();
        }

        private static string GetResourceString(int id)
        {
            return Imaging.StringResources.aJl2(id);
        }

        /// <summary>
        /// One pass over the selection, with a separate branch for routes, waypoints and tracks. On
        /// success it sets the preview, _output and the saved settings from the same text. On any
        /// exception it clears _output and shows the exception message in the preview instead.
        /// </summary>
        private void GeneratePreview()
        {
            try
            {
                StringBuilder sb = new StringBuilder();

                string separator = ";";

                // Running total that the row closures use to compute each point's distance delta.
                // It is reset before each route and each track. For example, totals of 0, 120 and
                // 350 give deltas of 0, 120 and 230.
                double lasttd = 0;

                // Makes sure only one column header line is written, before the first waypoint
                // anywhere in the selection, however the waypoints are mixed with routes or
                // tracks.
                bool waypointheader = false;

                _headerPicker.Visible = !_selection.IsWaypoints;

                var flags = _headerPicker.Value;

                // The flags are written back on every run but reach the app settings only when the
                // whole build succeeds.
                _parameter.MarkFlags = flags;

                MarkExportFlags PointFlags = _pointsPicker.Value;

                _parameter.MarkpointFlags = PointFlags;

                // When this flag is set, numbers use plain fixed formats and the current culture's
                // decimal separator. Distances and times are rounded with F0, so 1234.56 becomes
                // 1235, and coordinates use F6. When it is clear, the Units helpers produce the
                // display strings.
                bool UseFormattedValues = PointFlags.HasFlag(MarkExportFlags.CultureDependentFormat);

                foreach (var mp in _selection)
                {
                    if (mp is RouteEx)
                    {
                        var re = (RouteEx)mp;

                        if (flags.HasFlag(MarkExportFlags.Name))
                        {
                            sb.AppendLine(re.Mark.Name);
                        }
                        if (flags.HasFlag(MarkExportFlags.Profile))
                        {
                            sb.AppendLine(re.Profile.ToString());
                        }
                        if (flags.HasFlag(MarkExportFlags.Summary))
                        {
                            sb.AppendLine(re.Mark.Summary);
                        }
                        if (flags.HasFlag(MarkExportFlags.Info))
                        {
                            sb.AppendLine(re.Mark.Info);
                        }

                        // The header checks the flags in the same order as the row closure below,
                        // so the labels line up with the values.
                        string header = "";

                        if (PointFlags.HasFlag(MarkExportFlags.RowNumber))
                            HelperX.AddToString(ref header, separator, "#");
                        if (PointFlags.HasFlag(MarkExportFlags.Name))
                            HelperX.AddToString(ref header, separator, GetResourceString(16426));
                        if (PointFlags.HasFlag(MarkExportFlags.Type))
                            HelperX.AddToString(ref header, separator, GetResourceString(30172));

                        if (PointFlags.HasFlag(MarkExportFlags.Distance))
                            HelperX.AddToString(ref header, separator, UseFormattedValues ? GetResourceString(43764) : GetResourceString(43750));

                        if (PointFlags.HasFlag(MarkExportFlags.DistanceDelta))
                            HelperX.AddToString(ref header, separator, UseFormattedValues ? GetResourceString(43794) : GetResourceString(43782));

                        if (PointFlags.HasFlag(MarkExportFlags.Time))
                            HelperX.AddToString(ref header, separator, (UseFormattedValues ? GetResourceString(43810) : Localization.ParameterTime));

                        // In formatted mode the coordinate is split into two columns, latitude and
                        // longitude. The header gets two labels joined by the separator to match.
                        if (PointFlags.HasFlag(MarkExportFlags.Coordinate))
                            HelperX.AddToString(ref header, separator, UseFormattedValues ? GetResourceString(41468) + separator + GetResourceString(43820) : Localization.TextCoordinate);

                        if (PointFlags.HasFlag(MarkExportFlags.Info))
                            HelperX.AddToString(ref header, separator, Localization.Comment);

                        sb.AppendLine(header);

                        // The closure captures lasttd, so it has to be called in point order for
                        // the deltas to be correct.
                        Func<RouteWaypoint, string> format = delegate (RouteWaypoint rwp)
                        {
                            string res = "";

                            // The delta is taken before lasttd moves on, so the first point of a
                            // route gets its own total as the delta.
                            double d = rwp.TotalMeters - lasttd;
                            lasttd = rwp.TotalMeters;

                            if (PointFlags.HasFlag(MarkExportFlags.RowNumber))
                                HelperX.AddToString(ref res, separator, rwp.Pos.ToString());

                            if (PointFlags.HasFlag(MarkExportFlags.Name))
                                HelperX.AddToString(ref res, separator, rwp.Name);

                            if (PointFlags.HasFlag(MarkExportFlags.Type))
                                HelperX.AddToString(ref res, separator, rwp.Symbol);

                            if (PointFlags.HasFlag(MarkExportFlags.Distance))
                                HelperX.AddToString(ref res, separator, UseFormattedValues ? (rwp.TotalMeters.ToString("F0")) : LanraVia.Geo.Units.ToStringDist(rwp.TotalMeters, false, false, false, false));

                            if (PointFlags.HasFlag(MarkExportFlags.DistanceDelta))
                                HelperX.AddToString(ref res, separator, (UseFormattedValues ? d.ToString("F0") : LanraVia.Geo.Units.ToStringDist(d, false, false, false, false)));

                            if (PointFlags.HasFlag(MarkExportFlags.Time))
                                HelperX.AddToString(ref res, separator, (UseFormattedValues ? rwp.TotalSeconds.ToString("F0") : LanraVia.Geo.Units.ToStringDuration(rwp.TotalSeconds, true)));

                            if (PointFlags.HasFlag(MarkExportFlags.Coordinate))
                                HelperX.AddToString(ref res, separator, UseFormattedValues ? (rwp.Lat.ToString("F6") + separator + rwp.Lon.ToString("F6")) : LanraVia.Geo.Units.ToStringCoo(rwp.Coordinate));

                            if (PointFlags.HasFlag(MarkExportFlags.Info))
                                HelperX.AddToString(ref res, separator, rwp.Info);

                            return res;
                        };

                        lasttd = 0;

                        foreach (RouteWaypoint rwp in re.RWPs)
                        {
                            sb.AppendLine(format(rwp));
                        }

                        // A blank line separates one route from the next.
                        sb.AppendLine("");
                    }
                    else if (mp is WaypointEx)
                    {
                        // Waypoints get no name, profile or summary lines, and only the Name,
                        // Type, Coordinate and Info columns.
                        var re = (WaypointEx)mp;

                        if (!waypointheader)
                        {
                            string header = "";

                            if (PointFlags.HasFlag(MarkExportFlags.Name))
                                HelperX.AddToString(ref header, separator, GetResourceString(16426));
                            if (PointFlags.HasFlag(MarkExportFlags.Type))
                                HelperX.AddToString(ref header, separator, GetResourceString(30172));

                            if (PointFlags.HasFlag(MarkExportFlags.Coordinate))
                                HelperX.AddToString(ref header, separator, UseFormattedValues ? GetResourceString(41468) + separator + GetResourceString(43820) : Localization.TextCoordinate);

                            if (PointFlags.HasFlag(MarkExportFlags.Info))
                                HelperX.AddToString(ref header, separator, Localization.Comment);

                            sb.AppendLine(header);

                            waypointheader = true;
                        }

                        Func<Waypoint, string> format = delegate (Waypoint wp)
                        {
                            string res = "";

                            if (PointFlags.HasFlag(MarkExportFlags.Name))
                                HelperX.AddToString(ref res, separator, wp.Name);

                            // A symbol that passes the Base64 test is replaced by a fixed resource
                            // text instead of being written out.
                            if (PointFlags.HasFlag(MarkExportFlags.Type))
                                HelperX.AddToString(ref res, separator, Extensions.IsBase64(wp.Symbol) ? GetResourceString(220984) : wp.Symbol);

                            if (PointFlags.HasFlag(MarkExportFlags.Coordinate))
                                HelperX.AddToString(ref res, separator, UseFormattedValues ? (wp.Lat.ToString("F6") + separator + wp.Lon.ToString("F6")) : LanraVia.Geo.Units.ToStringCoo(wp.Coordinate));

                            if (PointFlags.HasFlag(MarkExportFlags.Info))
                                HelperX.AddToString(ref res, separator, wp.Info);

                            return res;
                        };

                        // A Mark that is not a Waypoint becomes null here. The resulting exception
                        // ends up in the catch block and its message is shown as the preview.
                        string s = format(re.Mark as Waypoint);

                        sb.AppendLine(s);
                    }
                    else if(mp is TrackEx)
                    {
                        // Tracks get optional name, summary and info lines but no column header
                        // line and no profile line.
                        var tr = (TrackEx)mp;

                        if (flags.HasFlag(MarkExportFlags.Name))
                        {
                            sb.AppendLine(tr.Mark.Name);
                        }
                        if(flags.HasFlag(MarkExportFlags.Summary))
                        {
                            sb.AppendLine(tr.Mark.Summary);
                        }
                        if(flags.HasFlag(MarkExportFlags.Info))
                        {
                            sb.AppendLine(tr.Mark.Info);
                        }

                        Func<Trackpoint, string> format = delegate (Trackpoint trp)
                        {
                            string res = "";

                            double d = trp.TotalMeters - lasttd;
                            lasttd = trp.TotalMeters;

                            if (PointFlags.HasFlag(MarkExportFlags.RowNumber))
                                HelperX.AddToString(ref res, separator, trp.Pos.ToString());

                            if (PointFlags.HasFlag(MarkExportFlags.Distance))
                                HelperX.AddToString(ref res, separator, (UseFormattedValues ? trp.TotalMeters.ToString("F0") : LanraVia.Geo.Units.ToStringDist(trp.TotalMeters, false, false, false, false)));

                            if (PointFlags.HasFlag(MarkExportFlags.DistanceDelta))
                                HelperX.AddToString(ref res, separator, (UseFormattedValues ? d.ToString("F0") : LanraVia.Geo.Units.ToStringDist(d, false, false, false, false)));

                            if (PointFlags.HasFlag(MarkExportFlags.Time))
                                HelperX.AddToString(ref res, separator, (UseFormattedValues ? trp.TotalSeconds.ToString("F0") : LanraVia.Geo.Units.ToStringDuration(trp.TotalSeconds, true)));

                            if (PointFlags.HasFlag(MarkExportFlags.Coordinate))
                                HelperX.AddToString(ref res, separator, UseFormattedValues ? (trp.Lat.ToString("F6") + separator + trp.Lon.ToString("F6")) : LanraVia.Geo.Units.ToStringCoo(trp.Coordinate));

                            if (PointFlags.HasFlag(MarkExportFlags.Info))
                                HelperX.AddToString(ref res, separator, trp.Info);

                            return res;
                        };

                        // lasttd is reset once per track, not once per segment, so distance deltas
                        // carry across segment boundaries.
                        lasttd = 0;

                        // Each segment is preceded by a line holding a single space.
                        foreach (var s in tr.Track)
                        {
                            sb.AppendLine(" ");
                            foreach (var p in s)
                            {
                                sb.AppendLine(format(p as Trackpoint));
                            }
                        }

                        sb.AppendLine("");
                    }
                }

                _txtPreview.Text = sb.ToString();

                // The settings are saved only when the whole text was built without an exception.
                QvxApp.Settings.MarksExportParameter = _parameter;

                _output = sb.ToString();
            }
            catch (Exception e)
            {
                // Clearing the output stops a later Export from writing text that no longer
                // matches the chosen flags.
                _output = string.Empty;
                _txtPreview.Text = e.Message;
            }
        }
    }
}
