/*
 * Builds a map-export panel as a two-row table: a burger toolbar titled with the map-export text,
 * and a MapExportControl that fills the remaining height. Instance creates one shared panel on
 * first use and returns it after that. The constructor gives the panel a new id. If the export
 * settings target a printer, it sets their format to Raster_Qmz. It then passes those settings,
 * with the active map instance's control, to the export control. SetActive either starts the
 * export and shows the map in the centre, or cancels the export and restores the previous centre
 * layout.
 */
namespace BelviVo.Planning
{
    using  System;
    using  System.Runtime.CompilerServices;
    using  System.Threading.Tasks;
    using  Eto.Forms;
    using  LanraVia;
    using  LanraVia.Db;
    using  LanraVia.Localization;
    using  BelviVo;
    using  BelviVo.Settings;
    using  BelviVo.UI;
    using  BelviVo.UI.Maps.Dialogs;
    using  SylaNor.Maps.Export;
    
    public class PrintMapControlExport : TableLayout, IControl, ITourPlanner
    {
        /// <summary>
        /// Backing store for the shared panel, set only by the Instance getter on first access.
        /// </summary>
        private static PrintMapControlExport _instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
        
        private MapExportControl _mapExportControl;
        
        private int _uniqueId;
        
        private string _title;
        
        private int _order;
        
        private readonly UID _content;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PrintMapControlExport()
        {
            // The id comes from DbExtensions.NewNextID and is exposed through UniqueId.
            _uniqueId = DbExtensions.NewNextID;
            // This check runs before the export control is created, so the control receives
            // settings that already carry the raster format. Because it changes the shared
            // settings object, other readers of MapExportParameterExport also see Raster_Qmz.
            if (QvxApp.Settings.MapExportParameterExport.ToPrinter)
            {
                QvxApp.Settings.MapExportParameterExport.Format = MapExportFormat.Raster_Qmz;
            }
            // When no map instance is active, the null-conditional passes null as the map control.
            _mapExportControl = new MapExportControl(QvxApp.MapsManager.ActiveInstance?._mapControlQvm3, QvxApp.Settings.MapExportParameterExport);
            this.Rows.Add(new TableRow(TourPlanning.CreateBurgerToolbar(AppResources.MapExport)));
            TableRow row = new TableRow(_mapExportControl);
            // ScaleHeight lets the export row take all the vertical space left below the toolbar.
            row.ScaleHeight = true;
            this.Rows.Add(row);
        }
        
        public static PrintMapControlExport Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The first call builds the panel and later calls return that same object, so its
                // id, title, order and export control carry over between uses.
                if (_instance == null)
                {
                    _instance = new PrintMapControlExport();
                }
                return _instance;
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task SetActive(bool active)
        {
            if (active)
            {
                // Start is awaited before the layout switch, so the map appears in the centre only
                // after the export control has started.
                await _mapExportControl.Start();
                QvxApp.MainWindow.ShowCenterLayout(MainWindowLayoutCenterMapOrDb.Map);
            }
            else
            {
                // Cancelling happens before the centre layout is restored.
                _mapExportControl.CancelExport();
                QvxApp.MainWindow.RestoreCenterLayout();
            }
        }
        
        public int UniqueId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._uniqueId;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this._uniqueId = value;
            }
        }
        
        public string Title
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._title;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._title = value;
            }
        }
        
        public int Order
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._order;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._order = value;
            }
        }
        
        public UID Content
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._content;
            }
        }
        
        public IMarkEx MarkEx
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                throw new NotImplementedException();
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ActiveChanged(bool active)
        {
            throw new NotImplementedException();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task Init(UID id)
        {
            throw new NotImplementedException();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task AddPoint(IMarkPoint markPoint, Action<Selection> selectHoverHandler, ReportProgressDelegate reportProgress)
        {
            throw new NotImplementedException();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Close()
        {
            throw new NotImplementedException();
        }
        
        /// <summary>
        /// Has no body, so calling it leaves focus where it is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetFocus()
        {
        }
    }
}
