/*
 * Receives the marks held by a GPS device and presents them in the explorer, either as category
 * children backed by a temporary database or as a flat list of mark rows. AddChildren and
 * GetCursor both await LoadMarks first, which fills the shared _cats or _cursor state. While
 * CanHaveTreeChildren is true, the marks are saved to a temp database and its categories become
 * tree children, category rows and two grid columns. Otherwise the marks are wrapped directly as
 * grid rows.
 */
namespace BelviVo.UI.Xplorer
{
    using Imaging;
    using BelviVo.UI.Icons;
    using System.Threading.Tasks;
    using System.Collections.Generic;
    using Eto.Forms;
    using LanraVia;
    using LanraVia.Db;
    using System.Linq;
    using LanraVia.Gps;
    using System;
    using System.Threading;
    using System.Collections.ObjectModel;
    using Eto.Drawing;

    public class GpsMarksGridItem : ListPresenterTreeItem
    {
        private GpsDevice _device;
        private List<Categorie> _cats;
        private EnumsConsts.eDatatypes _dt;

        public GpsMarksGridItem(GpsDevice device) : base(new ConnectionEx(device))
        {
            _device = device;
            CanHaveTreeChildren = true;
            // CanHaveTreeChildren is set before RebuildChildren so the children are built in
            // category mode.
            RebuildChildren();
        }
        protected override Image Icon => (Image)IconFactory.GetXplorerBitmap(StringResources.aJl2(25322));

        protected override async Task AddChildren()
        {
            if (Busy)
                return;
            await LoadMarks();
            // Children are cleared only after the load finishes, and they stay empty when no
            // categories were produced.
            Children.Clear();
            if (_cats == null)
                return;
            foreach (Categorie categorie in _cats)
            {
                Children.Add(new Table(new CatEx(categorie, ((IGpsDataProvider)_device.ExternalDataProvider).DataAsTempViewmodel)));
            }
        }

        public override async Task<IEnumerable<object>> GetCursor(ReportProgressDelegate progress, CancellationToken token)
        {
            if (Busy)
                return null;
            await LoadMarks();
            if (CanHaveTreeChildren)
            {
                if (_cats == null)
                    return null;
                // In category mode the cursor is rebuilt from _cats on every call. In flat mode
                // the cursor built by LoadMarks is returned as is.
                _cursor = new ObservableCollection<object>(_cats.Select(CreateCatListItem));
            }
            return _cursor;
        }

        private async Task LoadMarks()
        {
            if (!QvxApp.AccountManager.ApplySearchTarget(LicenseFeature.GpsSendReceive))
                return;
            IGpsDataProvider gps = (IGpsDataProvider)_device.ExternalDataProvider;
            // A device is received only once: an existing temp viewmodel, a running load or an
            // already built cursor ends the method early.
            if (gps.DataAsTempViewmodel != null || Busy || _cursor != null)
                return;
            try
            {
                Busy = true;
                _cats?.Clear();
                List<IMarkEx> marks = await ((IExternalDataProvider)_device.ExternalDataProvider).Receive();
                if (marks != null && marks.Count > 0)
                {
                    if (CanHaveTreeChildren)
                    {
                        // The temp database is stored on the provider, so later calls and the
                        // Table children reuse it instead of receiving again.
                        gps.DataAsTempViewmodel = ((IDbOperations)QvxApp.DatabaseFactory).CreateSaveTempDb((string)_device.Source, marks);
                        // This assigns a static, so every MarkEx shares this device's viewmodel.
                        MarkEx.Viewmodel = gps.DataAsTempViewmodel;
                        _cats = gps.DataAsTempViewmodel.GetCategories(false).ToList();
                    }
                    else
                    {
                        _cursor = new ObservableCollection<object>(marks.Select(mark => new ListPresenterGridItem(mark.Mark)));
                    }
                }
            }
            catch (Exception ex)
            {
                Helper.ShowException(ex, false, null);
            }
            // The catch swallows the exception, so Busy is reset after both success and failure.
            Busy = false;
        }

        public override List<GridColumn> GetColumns()
        {
            _columns = new List<GridColumn>();
            if (CanHaveTreeChildren)
            {
                _columns.Add(PresenterExtensions.ImageTextIconNameColumn);
                _columns.Add(PresenterExtensions.CreateSortableTextColumn(StringResources.aJl2(37994), StringResources.aJl2(38022), StringResources.aJl2(38044)));
                return _columns;
            }
            if (_dt != 0)
            {
                _columns = ListColumns.GetGridColumns(_dt);
            }
            return _columns;
        }

        private Database.CatListItem CreateCatListItem(Categorie category)
        {
            return new Database.CatListItem(category, ((IGpsDataProvider)_device.ExternalDataProvider).DataAsTempViewmodel);
        }
    }
}
