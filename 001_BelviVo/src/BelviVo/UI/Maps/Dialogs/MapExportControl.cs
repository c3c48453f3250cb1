using System;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Localization;
using LanraVia.Maps;
using SylaNor.Maps;
using SylaNor.Maps.Export;

namespace BelviVo.UI.Maps.Dialogs
{
    /// <summary>
    /// The panel of a map print or export: the destination's own parameters (printer, file), the
    /// pages and scale the export will make, and the button that runs it. Start prepares the pages
    /// of the map it was given; CancelExport stops a running export.
    /// </summary>
    public class MapExportControl : TableLayout
    {
        private readonly IMapControlQvm3 _mapControl;
        private readonly MapExportParameter _parameter;
        private readonly ReportProgressControl _progress;
        private readonly Label _pagesInfo;
        private readonly Button _exportButton;
        private readonly Panel _destinationPanel;
        private MapExportWorker _worker;
        private IDestination _destination;

        public MapExportControl(IMapControlQvm3 mapcontrol, MapExportParameter parameter)
        {
            _mapControl = mapcontrol;
            _parameter = parameter;

            _progress = new ReportProgressControl(false, true, false);
            _pagesInfo = new Label { Wrap = WrapMode.Word };
            _destinationPanel = new Panel();
            _exportButton = new Imaging.SyncButton { Text = _parameter.ToPrinter ? AppResources.TextPrint : AppResources.MapExport, Enabled = false };
            _exportButton.Click += async (s, e) => await ExportAsync();

            Padding = new Padding(6);
            Spacing = new Size(6, 6);
            Rows.Add(new TableRow(_destinationPanel));
            Rows.Add(new TableRow(_pagesInfo));
            Rows.Add(new TableRow(_exportButton));
            Rows.Add(new TableRow(_progress));
            Rows.Add(new TableRow { ScaleHeight = true });
        }

        private IMapControlQvx1 MapControl => _mapControl?.PerformCommand(MapHelpers.Commands.GetIMapControlLanravia1) as IMapControlQvx1;

        /// <summary>
        /// Builds the destination of the parameter's format, shows its parameters, and prepares the
        /// pages of the map; with no map nothing is prepared.
        /// </summary>
        public async Task Start()
        {
            _exportButton.Enabled = false;
            _destination = MapExportWorker.CreateDestination(_parameter);
            _destinationPanel.Content = _destination?.ParameterControl;
            var map = MapControl;
            if (_destination == null || map == null)
            {
                _pagesInfo.Text = "";
                return;
            }

            _worker = new MapExportWorker(map, _progress.ReportProgress);
            _destination.ParameterChangedAction = async () => await PrepareAsync();
            await PrepareAsync();
        }

        private async Task PrepareAsync()
        {
            try
            {
                await _worker.PrepareAndExportAsync(_destination, _parameter);
                _pagesInfo.Text = _parameter.Prepare?.ToString();
                _exportButton.Enabled = _parameter.Prepare != null && _parameter.Prepare.TotalPages > 0;
            }
            catch (Exception ex)
            {
                _pagesInfo.Text = "";
                _progress.ReportProgress(ex.Message, eReportStatus.Error, 0);
            }
        }

        private async Task ExportAsync()
        {
            var map = MapControl;
            if (_worker == null || map == null)
                return;
            if (!_destination.TryGetOutputPath(map, out string reason))
            {
                _progress.ReportProgress(reason, eReportStatus.Error, 0);
                return;
            }
            if (!_worker.Validate(_destination, _parameter))
                return;

            _exportButton.Enabled = false;
            _parameter.Status = ExportStatus.BeginExporting;
            await _worker.ExportAsync(_destination);
            _exportButton.Enabled = true;
        }

        /// <summary>
        /// Stops a running export; the export ends with the status Cancelled.
        /// </summary>
        public void CancelExport()
        {
            if (_parameter.Status == ExportStatus.Preparing || _parameter.Status == ExportStatus.BeginExporting)
                _parameter.Status = ExportStatus.Cancelled;
        }
    }
}
