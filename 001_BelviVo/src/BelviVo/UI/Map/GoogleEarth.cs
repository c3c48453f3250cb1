/*
 * Connects the map control to an installed Google Earth Pro through three toolbar buttons, each
 * with a Ctrl+Shift shortcut. Two of the buttons write marks to a temporary KML file and start
 * googleearth.exe with that file. One writes a single mark at the map cursor. The other writes
 * every loaded mark, polygon and polylineble. The third button reads a coordinate from the
 * clipboard text and moves both the map cursor and the map center to it. Any export failure,
 * including a missing executable, is caught, and the user is offered the help page.
 */
using System;
using System.IO;
using System.Collections.Generic;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps;
using LanraVia.Xml;
using LanraVia.Localization;
using QvLoc.Resources;
using Eto.Forms;
using Eto.Drawing;

namespace BelviVo.UI.Map
{
    public class GoogleEarth
    {
        /// <summary>
        /// All three handlers use this. The export handlers read the cursor and loaded marks from
        /// it, and the import handler writes the cursor and center.
        /// </summary>
        private IMapControlQvm3 _mapControl;

        public StatusButtonEx ExportCursor { get; private set; }
        public StatusButtonEx ExportMarks { get; private set; }
        public StatusButtonEx ImportView { get; private set; }

        public GoogleEarth(IMapControlQvm3 mapControl)
        {
            _mapControl = mapControl;

            ExportCursor = new(ExportCursorClick)
            {
                ToolTip = Resources7.r0400 + " Google Earth"
            };
            ExportCursor.Image = Icons.IconFactory.GetIcon("view_Mark.png");
            ExportCursor.ToolbarGroup = "View";
            ExportCursor.Shortcut = Keys.Control | Keys.Shift | Keys.G;

            ExportMarks = new(ExportMarksClick)
            {
                ToolTip = Resources7.r1549,
                Image = Icons.IconFactory.GetIcon("export_Marks.png")
            };
            ExportMarks.ToolbarGroup = "View";
            ExportMarks.Shortcut = Keys.Control | Keys.Shift | Keys.J;

            ImportView = new(ImportViewClick)
            {
                ToolTip = Resources7.r0542,
                Image = Icons.IconFactory.GetIcon("import_Mark.png")
            };
            ImportView.ToolbarGroup = "View";
            ImportView.Shortcut = Keys.Control | Keys.Shift | Keys.H;
        }

        private void ExportCursorClick(object sender, EventArgs e)
        {
            // The cursor position becomes a waypoint named "Cursor", which is wrapped as a new
            // mark so the same export path as loaded marks can take it.
            Waypoint waypoint = _mapControl.CursorLocation.ToWp("Cursor");
            Export(new Selection(DbHelper.NewMarkEx(waypoint, null, null, null)));
        }

        private void ExportMarksClick(object sender, EventArgs e)
        {
            // Marks come first, then polygons and polylines are appended to the same list, which
            // sets their order in the exported selection.
            var selection = _mapControl.GetLoadedMarks(EnumsConsts.eDatatypes.Mark);
            selection.AddRange(_mapControl.GetLoadedMarks(EnumsConsts.eDatatypes.Polygon));
            selection.AddRange(_mapControl.GetLoadedMarks(EnumsConsts.eDatatypes.Polyline));
            Export(new Selection(selection));
        }

        private void ImportViewClick(object sender, EventArgs e)
        {
            Coordinate coord = null;

            // The map moves only when the clipboard text parses as a coordinate; otherwise an
            // information message is shown and nothing changes.
            if (Coordinatesystems.TryParse(Clipboard.Instance.Text, ref coord))
            {
                _mapControl.CursorLocation = coord;
                _mapControl.Center = coord;
                return;
            }
            else
            {
                MessageBox.Show(AppResources.GECopyFirst, MessageBoxType.Information);
            }
        }

        private void Export(Selection selection)
        {
            // ".kml" is appended after the temp name, so each export gets its own path, for
            // example "tmpAB12.tmp.kml".
            string fileName = Path.GetTempFileName() + ".kml";
            try
            {
                new KmlManager().Export(
                    fileName,
                    selection,
                    QvxApp.NameVersion);

                string pathToGoogleEarth = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles),
                    @"Google\Google Earth Pro\client",
                    "googleearth.exe");

                // Throwing here sends a missing executable into the same catch as a failed KML
                // write, so the message shows the path that was searched.
                if (!File.Exists(pathToGoogleEarth))
                {
                    throw new Exception(
                        "Google Earth not found:" +
                        Environment.NewLine +
                        pathToGoogleEarth);
                }

                Helper.RunProcessWithArguments(pathToGoogleEarth, fileName);
            }
            catch (Exception ex)
            {
                // The prompt joins a fixed failure line, the exception message and the help page
                // title as a question, with Yes as the default button.
                if (Helper.AskYesNo(
                            "Export to Google Earth failed." +
                            Environment.NewLine +
                            Environment.NewLine +
                            ex.Message +
                            Environment.NewLine +
                            Environment.NewLine +
                            AppResources.HelpPageTitle +
                            "?",
                            null,
                            MessageBoxDefaultButton.Yes))
                {
                    Helper.OpenHelpPage("Google_Earth.htm");
                }
            }
        }
    }
}
