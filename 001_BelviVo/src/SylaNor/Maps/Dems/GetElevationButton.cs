/*
 * Lets the user fetch terrain elevations for a selection of marks, tracks or routes and pick which
 * elevation source is used. Clicking the main button only raises OnGetElevationsClicked, and a
 * handler can then call GetElevationsAsync with its selection. That call disables both buttons,
 * runs the lookup on a background task and reports status through the shared progress control. The
 * options button builds a popup menu from DemTools' local DEM list, an online choice and a scan
 * command that also reports into that progress control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using Imaging;
using LanraVia;
using LanraVia.Db;
using LanraVia.Dems;
using LanraVia.Geo;
using LanraVia.Localization;
using BelviVo.UI;
using BelviVo.UI.Icons;

namespace SylaNor.Maps.Dems
{
    public class GetElevationButton : StackLayout
    {
        public event EventHandler OnGetElevationsClicked;
        public GetElevationButton()
        {
            _progress = new ReportProgressControl(false, false, false);
            _button = new SyncButton { Text = AppResources.GetElevetion };
            _button.Click += ButtonClicked;
            _options = new SyncButton { Image = IconFactory.GetToolbarBitmap("showpopup16.png", 0, 2) };
            _options.Size = EtoHelper.ButtomImageSize;
            _options.Click += OptionsClicked;

            var help = new WikiHelpButton("Setting-the-elevation-of-routes-or-maps");

            Padding = 0;
            Spacing = 6;
            Orientation = Orientation.Horizontal;

            Items.Add(new StackLayoutItem(_button, VerticalAlignment.Center, false));
            Items.Add(new StackLayoutItem(_options, VerticalAlignment.Center, false));
            Items.Add(new StackLayoutItem(help, VerticalAlignment.Center, false));
            // The progress control is the only item that expands, so it takes whatever width the
            // three buttons leave.
            Items.Add(new StackLayoutItem(_progress, VerticalAlignment.Center, true));
        }
        /// <summary>
        /// Returns false when the selection is neither points, tracks nor routes; for tracks or
        /// routes only the last record's result is kept, so results true, true, false give false.
        /// </summary>
        public async Task<bool> GetElevationsAsync(Selection selection)
        {
            _button.Enabled = false;
            _options.Enabled = false;

            bool result = false;
            
            // Exceptions are caught inside the task, so the buttons below are re-enabled even when
            // the lookup fails.
            await Task.Run(async () =>
            {
                try
                {
                    _progress.ReportProgress("");

                    if (selection.IsIMarkPoints)
                    {
                        // Get marks to call
                        var coords = selection.Select(m => (m.Mark as IMarkPoint).Coordinate).ToArray();

                        // Only do simple query
                        result = await DemTools.GetElevations(coords);
                        // Altitudes are read back from the array passed to GetElevations and
                        // copied onto marks by index, so coords[i] must come from selection[i].
                        for(int i=0; i<coords.Length; i++)
                            (selection[i].Mark as IMarkPoint).Alt = coords[i].Altitude;
                    }
                    else if (selection.IsTracks || selection.IsRoutes)
                    {
                        var records = (selection as List<IMarkEx>);
                        foreach (var r in records)
                        {
                            var segments = r.Track;
                            result = await DemTools.GetElevations(segments);
                        }
                    }

                    // Done carries DemTools.LastError() as its message text.
                    _progress.ReportProgress(DemTools.LastError(), eReportStatus.Done);
                }
                catch (Exception ex)
                {
                    _progress.ReportProgress(ex.Message, eReportStatus.Failed);
                }
            });

            _button.Enabled = true;
            _options.Enabled = true;

            return result;
        }
        private void ButtonClicked(object sender, EventArgs e)
        {
            // The event's sender is the inner button, not the sender passed to this handler.
            OnGetElevationsClicked?.Invoke(_button, EventArgs.Empty);
        }
        private void OptionsClicked(object sender, EventArgs e)
        {
            var items = new List<MenuItem>();

            // Local DEMs are listed only when the list exists; each entry is checked if that DEM
            // is active.
            if(DemTools.LocalDems != null)
            {
                foreach (var dem in DemTools.LocalDems)
                    items.Add(
                        new PopupMenuCheckCommand(async (_, __) => DemTools.SetActive(dem))
                        { Checked = dem.Active, Text = dem.Name });
                items.Add(new SeparatorMenuItem());
            }
            // Choosing the online entry passes null to SetActive, and it shows checked while no
            // DEM is active.
            items.Add(new PopupMenuCheckCommand(async (_, __) => DemTools.SetActive(null)) { Checked = (DemTools.ActiveDem == null), Text = AppResources.UseOnlineDem });
            {
                var scan = new PopupMenuCommandEx(async (_, __) => 
                    await DemManager.InitializeAsync(_progress.ReportProgress))
                {
                    Text = AppResources.ScanDems
                };
                items.Add(new SeparatorMenuItem());
                items.Add(scan);
            }

            // The menu is rebuilt on every click, so its check marks follow the current active
            // DEM.
            var _contextMenu = new ContextMenuEx();
            _contextMenu.Items.AddRange(items);
            _contextMenu.ShowMenuWithoutAnchor();
        }


        protected ReportProgressControl _progress;
        private Button _button;
        private Button _options;

    }
}
