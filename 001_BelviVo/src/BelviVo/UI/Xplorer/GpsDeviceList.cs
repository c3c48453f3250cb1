/*
 * Lists the GPS data providers known to the device manager as items under one tree node. GetCursor
 * builds a collection the first time it is called, wrapping each provider in a GpsDevice inside a
 * grid item, and caches it. AddChildren reads that collection and sends devices that report the
 * Vma capability to the connection manager; every other device becomes a child of this node.
 * DetermineDeviceChanges closes the cursor, rebuilds the children, redraws this node in the owning
 * tree and then tells the command manager that items changed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Diagnose;
using QvxApp = BelviVo.QvxApp;
using LanraVia.Gps;
using BelviVo.Database;
using BelviVo.UI.Icons;
using ZensaLix.Usb;

namespace BelviVo.UI.Xplorer
{
    public class GpsDeviceList : ListPresenterTreeItem
    {
        private ListPresenter _ownerTree;

        public GpsDeviceList(GpsDeviceListItem item, ListPresenter ownertree) : base(new GpsDeviceListEx(item))
        {
            _ownerTree = ownertree;
        }

        private bool _hasqvma;
        private object gpslock = new object();
        public override string SortKey
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return "100"; }
        }

        protected override async Task RefreshThis()
        {
            QvxApp.Diagnose.AddEvent("GpsDeviceList", EventType.Info, "Refreshing GPS devices", false);
            await QvxApp.DeviceManager.Refresh();
        }

        /// <summary>
        /// The steps run in a fixed order: the children are rebuilt before the node is redrawn, and
        /// the redraw happens before the command manager is told about the new selection. The
        /// method is async void, so a caller cannot await it or catch its exceptions.
        /// </summary>
        private async void DetermineDeviceChanges(List<IGpsDataProvider> oldl, List<IGpsDataProvider> newl)
        {
            CloseCursor();
            await AddChildren();
            EtoHelper.RefreshItem(_ownerTree, this, true);
            await QvxApp.CommandManager.UpdateAfterChange(new Selection(MarkEx), null, WhatsChanging.Items);
        }

        protected override Image Icon
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return IconFactory.GetXplorerBitmap("device"); }
        }

        protected override async Task AddChildren()
        {
            try
            {
                var school = await GetCursor(null, CancellationToken.None);
                // Clearing the children and removing the connection manager's GPS items before
                // re-adding them stops repeated calls from adding the same devices twice.
                Children.Clear();

                QvxApp.ConnectionManager.RemoveGpsItems();
                _hasqvma = false;

                foreach (ListPresenterGridItem st in school)
                {
                    try
                    {
                        var student = (LanraVia.Db.GpsDevice)st.Mark;
                        if (student.ExternalDataProvider.Capabilities.HasFlag(Capabilities.Vma))
                        {
                            var userRecordsMarks = new GpsDbsGridItem(student);
                            QvxApp.ConnectionManager.AddTreeItem(userRecordsMarks);
                            _hasqvma = true;
                        }
                        else
                            this.Children.Add(new GpsMarksGridItem(student));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public override async Task<IEnumerable<object>> GetCursor(ReportProgressDelegate feedback, CancellationToken cancel)
        {
            // When Providers is null, the cursor stays null and null is returned. AddChildren has
            // already cleared its items by then, so its foreach throws and the outer catch leaves
            // the node empty.
            if (_cursor == null)
            {
                if (QvxApp.DeviceManager.Providers != null)
                {
                    lock (gpslock)
                        _cursor = new ObservableCollection<object>(
                            from m in QvxApp.DeviceManager.Providers select new ListPresenterGridItem(new LanraVia.Db.GpsDevice(m, QvxApp.MapCacheRoot)));
                }
            }
            return _cursor;
        }

        public override List<GridColumn> GetColumns()
        {
            // The column list is built again on every call and holds one column, the image, text
            // and icon-name column.
            _columns = new List<GridColumn>();
            _columns.Add(PresenterExtensions.ImageTextIconNameColumn);
            return _columns;
        }


        private void UpdateBusy(bool busy, string message)
        {
            Busy = busy;
        }

    }
}
