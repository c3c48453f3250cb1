/*
 * Shows a GPS device as a tree node whose rows come from the device's external data provider.
 * GetCursor fetches the marks once, applies the current sort column and name filter, and caches
 * the wrapped rows until RequestSortingFiltering clears them. AddChildren reuses that cached
 * cursor to turn file marks into child database nodes.
 */
using Eto.Forms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Db;

namespace BelviVo.UI.Xplorer
{
    public class GpsDbsGridItem : ListPresenterTreeItem
    {
        private GpsDevice _device;

        public GpsDbsGridItem(GpsDevice device) : base(new ConnectionEx(device))
        {
            _device = device;
            CanHaveTreeChildren = true;
            RebuildChildren();
        }

        /// <summary>
        /// The leading "0" puts this key ahead of any key that starts with a later character under
        /// ordinal comparison.
        /// </summary>
        public override string SortKey =>
            $"0{_device.GetType().Name}";

        protected override Eto.Drawing.Image Icon =>
            Icons.IconFactory.GetXplorerBitmap("GpsSmall");

        protected override async Task AddChildren()
        {
            var markCursor = await GetCursor(null);
            Children.Clear();
            // If fetching failed, the cursor is null and the empty fallback leaves Children empty.
            // Only FileItem marks become children.
            foreach (ListPresenterGridItem m in markCursor ?? Enumerable.Empty<object>())
                if (m.Mark is FileItem)
                    Children.Add(new Database((FileItem) m.Mark));
        }

        public override void RequestSortingFiltering()
        {
            // Clearing the cache makes the next GetCursor receive the data again and reapply
            // sorting and filtering.
            _cursor = null;
        }

        public override async Task<IEnumerable<object>> GetCursor(ReportProgressDelegate rpd,
            CancellationToken ct = new())
        {
            if (_cursor == null)
            {
                try
                {
                    // Prepare rows
                    Busy = true;
                    var l = (await _device.ExternalDataProvider.Receive()).Select(m => (IMark) m.Mark);
                    if (_sortColumn != null)
                        l = _sortColumn.SortItems(l).ToList();
                    if (!string.IsNullOrEmpty(QueryFilter))
                        l = l.Where(m => m.Name.ContainsCaseInvariant(QueryFilter)).ToList();

                    _cursor = new ObservableCollection<object>(l.Select(m => new ListPresenterGridItem(m)));
                }
                catch (Exception ex)
                {
                    // After a failure _cursor stays null, so null is returned and a later call
                    // tries again.
                    Helper.ShowException(ex, false, null);
                }
                finally
                {
                    // Busy is reset whether receiving succeeded or threw.
                    Busy = false;
                }
            }

            return _cursor;
        }


        public override List<GridColumn> GetColumns()
        {
            // Each call builds a new column list and replaces _columns.
            _columns = new List<GridColumn>();
            _columns.Add(PresenterExtensions.ImageTextIconNameColumn);
            _columns.Add(PresenterExtensions.FilePropertiesSizeBytesColumn);
            _columns.Add(PresenterExtensions.ModifiedColumn);
            return _columns;
        }
    }
}
