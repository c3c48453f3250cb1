/*
 * Hosts a map-export panel in the tour-planning area: a burger toolbar above a MapExportControl
 * bound to the active map and the shared export settings. If the settings' ToPrinter flag is
 * false, construction switches the export format to Printer, so the panel opens in printer mode.
 * SetActive drives the export lifecycle. Activation starts the export control and shows the map in
 * the center layout, and deactivation cancels the export and calls RestoreCenterLayout. Instance
 * gives one lazily created shared panel.
 */
using Eto.Drawing;
using Eto.Forms;
using QvLoc.Resources;
using LanraVia;
using LanraVia.Db;
using LanraVia.Maps;
using LanraVia.Search;
using BelviVo.Search;
using BelviVo.Settings;
using BelviVo.UI;
using BelviVo.UI.Maps.Dialogs;
using SylaNor.Maps.Export;
using System;
using System.Threading.Tasks;

#nullable enable

namespace BelviVo.Planning
{

    public class PrintMapControl : TableLayout, IControl, ITourPlanner
    {
        private static PrintMapControl _instance = null!;
        private MapExportControl? _mapExportControl;
        private int _uniqueId;
        private string? _title;
        private int _order;
        private readonly UID _content;
        static public PrintMapControl Instance => _instance ??= new PrintMapControl();

        public PrintMapControl()
        {
            _uniqueId = DbExtensions.NewNextID;
            // The format changes only when ToPrinter is false, and it is written into the shared
            // QvxApp.Settings object, so other readers of MapExportParameter also see Printer
            // afterwards.
            if (!QvxApp.Settings.MapExportParameter.ToPrinter)
            {
                QvxApp.Settings.MapExportParameter.Format = MapExportFormat.Printer;
            }
            // When no map instance is active, the ?. operator passes null as the map control, and
            // the same settings object is handed over.
            _mapExportControl = new MapExportControl(QvxApp.MapsManager.ActiveInstance?._mapControlQvm3, QvxApp.Settings.MapExportParameter);
            Rows.Add(new TableRow { Cells = { TourPlanning.CreateBurgerToolbar(Resources7.r0177) } });
            Rows.Add(new TableRow { ScaleHeight = true, Cells = { _mapExportControl } });
        }

        public int UniqueId
        {
            get => _uniqueId;
            private set
            {
                _uniqueId = value;
            }
        }

        public string? Title
        {
            get => _title;
            set
            {
                _title = value;
            }
        }

        public int Order
        {
            get => _order;
            set
            {
                _order = value;
            }
        }

        public UID Content => _content;

        public IMarkEx MarkEx => throw new NotImplementedException();

        /// <summary>
        /// Depends on the constructor having assigned _mapExportControl. On activation, the export
        /// start is awaited before the center layout switches to the map.
        /// </summary>
        public async Task SetActive(bool active)
        {
            if (active)
            {
                await _mapExportControl!.Start();
                QvxApp.MainWindow.ShowCenterLayout(BelviVo.UI.MainWindowLayoutCenterMapOrDb.Map);
            }
            else
            {
                // Deactivation cancels the export first and then returns the main window's center
                // to its restored layout.
                _mapExportControl!.CancelExport();
                QvxApp.MainWindow.RestoreCenterLayout();
            }
        }

        public void ActiveChanged(bool active)
        {
            throw new NotImplementedException();
        }

        public Task Init(UID mapMarkUid)
        {
            throw new NotImplementedException();
        }

        public Task AddPoint(IMarkPoint point, Action<Selection> reOpenPoiDialog, ReportProgressDelegate reportProgress)
        {
            throw new NotImplementedException();
        }

        public void Close()
        {
            throw new NotImplementedException();
        }

        public void SetFocus()
        {
        }

    }
}
