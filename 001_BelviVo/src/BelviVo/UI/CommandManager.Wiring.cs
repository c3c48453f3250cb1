using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Eto.Forms;
using Imaging;
using LanraVia.Db;

namespace BelviVo.UI
{
    /// <summary>
    /// The steps that join the commands' handlers to the methods that do their work, and the
    /// updates the selection listeners get.
    /// </summary>
    public partial class CommandManager : ISelectionUpdater
    {
        public Task UpdateAfterNew(Selection selection, bool selectionisparentofnewdata = false)
        {
            return NewSelectionImpl(selection, selectionisparentofnewdata);
        }

        public Task UpdateAfterDelete(Selection selection)
        {
            return DeleteSelectionImpl(selection);
        }

        /// <summary>
        /// The delete dialog hands these kinds over here (entries, images, tours). Each is deleted
        /// to the trash bin with an undo point, and the views are updated, since the dialog
        /// returns without its own refresh.
        /// </summary>
        public Task DeleteMyBecherAsync(Selection selection)
        {
            return DeleteToTrashbinAsync(selection);
        }

        public void DeleteImages(Selection selection)
        {
            _ = DeleteToTrashbinAsync(selection);
        }

        public Task DeleteRouteAndTrackAsync(Selection selection)
        {
            return DeleteToTrashbinAsync(selection);
        }

        private async Task DeleteToTrashbinAsync(Selection selection)
        {
            QvxApp.UndoManager.RecordSelectionChange(selection, WhatsChanging.Delete);
            await Task.Run(() => selection.Delete(DeleteMode.ToTrashBin, QvxApp.FileOperations));
            await UpdateAfterDelete(selection);
        }

        /// <summary>
        /// Deletes one point of a route, track or drawing (the map's delete tool): the parent's
        /// geometry is recorded for undo, the point taken out of it, the parent saved and the views
        /// updated. A point without its parent mark is left alone.
        /// </summary>
        public async Task DeletePointAsync(Selection point)
        {
            var markex = point.MarkExFirstItem as IMarkPointEx;
            var parent = markex?.Parent;
            if (parent == null)
                return;
            var selection = new Selection(parent);
            QvxApp.UndoManager.RecordSelectionChange(selection, WhatsChanging.Geometry);
            var mark = (IMarkPoint)markex.Mark;
            if (parent is RouteEx route)
                route.RWPs.Remove((RouteWaypoint)mark);
            else if (parent is DrawingEx drawing)
                drawing.RemovePoints(new List<IMarkPoint> { mark });
            else
                foreach (var segment in parent.Track)
                    segment.Remove(mark);
            await parent.Save(true);
            await UpdateAfterChange(selection, null, WhatsChanging.Geometry);
        }

        private void OnPasteClick(object sender, EventArgs e)
        {
            OnPaste(sender);
        }

        // Rename
        private void OnRename(object sender, EventArgs e)
        {
            PerformRenameInXplorer();
        }

        // Duplicate
        private void OnDuplicate(object sender, EventArgs e)
        {
            Duplicate_Click(sender, e);
        }

        private void HandleDuplicate(object sender, EventArgs e)
        {
            DuplicateSelection(sender, e);
        }

        // Select all: in the list or tree that has the focus.
        private void OnSelectAll(object sender, EventArgs e)
        {
            (_acticveControl as Grid)?.SelectAll();
        }

        // Quick refresh of the maps
        private void OnQuickRefreshMap(object sender, EventArgs e)
        {
            QuickRefreshMaps(sender, e);
        }

        // Full refresh of the maps
        private void OnFullRefreshMap(object sender, EventArgs e)
        {
            FullRefreshMaps(sender, e);
        }

        private void OnShowInMap(object sender, EventArgs e)
        {
            showInMap();
        }

        // Remove from map
        private void OnRemoveFromMap(object sender, EventArgs e)
        {
            RemoveFromMap_Click(sender, e);
        }

        // Remove all from map
        private void OnRemoveAllFromMap(object sender, EventArgs e)
        {
            RemoveAllFromMap_Click(sender, e);
        }

        // Show in the explorer
        private void OnShowInXplorer(object sender, EventArgs e)
        {
            ShowInXplorer();
        }

        // Properties
        private void OnProperties(object sender, EventArgs e)
        {
            Properties_Click(sender, e);
        }

        // Save a new mark: its details dialog saves it.
        private void OnSaveNew(object sender, EventArgs e)
        {
            ShowProperties(sender, e);
        }

        // Import photos
        private void OnImportPhoto(object sender, EventArgs e)
        {
            CommandPhotos(sender, e);
        }

        // Export
        private void OnExport(object sender, EventArgs e)
        {
            ExportSelection(sender, e);
        }

        // Send
        private void OnSend(object sender, EventArgs e)
        {
            SendSelection();
        }

        // The name chosen in the list of the selection's names selects that mark in the explorer.
        private async Task HandleSubSelectNameSelectionChangedAsync(object sender, EventArgs e)
        {
            if ((sender as DropDown)?.SelectedValue is IMarkEx markex)
                await QvxApp.XplorerManager.SelectMarkAsync(markex);
        }

        private void ShowSelectionOnMap(Selection selection)
        {
            QvxApp.MapsManager.Active.ShowSelectionInMap(selection, BelviVo.Settings.MapSettings.ShowInMapParameters.JustAddToMapCurrent);
        }

        /// <summary>
        /// Where a paste onto a cloud, FTP or file destination, or a download, ends.
        /// </summary>
        private sealed class DownloadCoordinator
        {
            public Selection destselection;

            public void ProcessSelectionAsync()
            {
                CommandManager.ProcessSelectionAsync(destselection);
            }

            public void ImportDownloadedFilesAsync(List<string> downloadedfiles)
            {
                CommandManager.ImportDownloadedFilesAsync(destselection, downloadedfiles);
            }
        }

        private sealed class ChangeCommandContext
        {
            public Selection selection;
            public WhatsChanging whatschanging;

            public void ApplyChange(ISelectionUpdater updater)
            {
                updater.UpdateAfterChange(selection, null, whatschanging);
            }
        }

        private sealed class RouteJob
        {
            public CommandManager Owner;
            public RouteEx routex;

            public Task UpdateRouteAsync()
            {
                return Owner.UpdateAfterChange(new Selection(routex), null, WhatsChanging.Geometry);
            }
        }

        private sealed class MarkChangeUpdater
        {
            public CommandManager Owner;
            public IMarkEx markex;

            public Task UpdateMarkAsync()
            {
                return Owner.UpdateAfterChange(new Selection(markex), null, WhatsChanging.Geometry);
            }
        }
    }
}
