/*
 * Handles menu and toolbar commands for the current Selection: deleting, editing, viewing
 * properties, refreshing maps, removing marks from the map, and cut, copy and duplicate. Each
 * handler reads the shared state _focussedControl, _acticveControl and Selection, then passes work
 * to a manager or helper method. The focus source decides which grid is edited and which
 * details-dialog variant opens. A duplicate-free list of extra ISelectionUpdater instances is also
 * kept here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using Imaging;
using LanraVia;
using LanraVia.Db;
using LanraVia.Live;
using BelviVo;
using BelviVo.UI;
using BelviVo.UI.Dialogs;
using BelviVo.UI.Maps;
using BelviVo.UI.Xplorer;
using SylaNor.Maps.World;
using QvxWin;
using Control = Eto.Forms.Control;
using MessageBox = Eto.Forms.MessageBox;
using MessageBoxType = Eto.Forms.MessageBoxType;

namespace BelviVo.UI
{
    public partial class CommandManager : ISelectionUpdater
    {
        /// <summary>
        /// True for the Xplorer, Calc and Overview sources, and false for any other source,
        /// including Live.
        /// </summary>
        private bool FocussedControlIsXplorer
        {
            get
            {
                if(_focussedControl == SelectionCreator.Xplorer)
                    return true;
                if(_focussedControl == SelectionCreator.Calc)
                    return true;
                return _focussedControl == SelectionCreator.Overview;
            }
        }

        #region Events

        /// <summary>
        /// Deletion is not run here; RunDeleteWorkflow is passed to the dialog as the action for
        /// confirmation.
        /// </summary>
        private void ConfirmDelete(object sender, EventArgs e)
        {
            Action onConfirm = RunDeleteWorkflow;
            ShowDeleteDialog(Selection, onConfirm);
        }

        /// <summary>
        /// Calc focus edits a GridView and Xplorer focus edits a TreeGridView; any other focus
        /// source does nothing. The as-cast yields null if the active control is not of that type.
        /// </summary>
        private void EditRecord_Click(object sender, EventArgs e)
        {
            if(_focussedControl == SelectionCreator.Calc)
            {
                BeginGridEdit(_acticveControl as GridView, -1, -1);
            }
            else if(_focussedControl == SelectionCreator.Xplorer)
            {
                BeginGridEdit(_acticveControl as TreeGridView, -1, -1);
            }
        }

        /// <summary>
        /// Any exception is shown as an error message box instead of reaching the caller.
        /// </summary>
        public void ShowPathOnDisk(string path)
        {
            try
            {
                ProcessFileSystemItem(path);
            }
            catch(Exception ex)
            {
                Helper.ShowMessage(GetExceptionMessage(ex), MessageBoxType.Error);
            }
        }

        /// <summary>
        /// Assigns a default viewmodel first when the selection has none, so the properties view
        /// has one to use.
        /// </summary>
        private void Properties_Click(object sender, EventArgs e)
        {
            if(GetDestViewmodel(Selection) == null)
            {
                AssignDefaultViewmodel(Selection);
            }

            ShowProperties(sender, e);
        }

        /// <summary>
        /// Three cases, checked in order: an internal layer marks its first item and shows plain
        /// details. A new mark under Live focus turns POIs into waypoints and passes
        /// ShowSelectionOnMap as a callback. Every other selection shows plain details.
        /// </summary>
        private void ShowProperties(object sender, EventArgs e)
        {
            if(Selection.IsInternalLayer)
            {
                GetMarkFirstItem(Selection);
                QvxApp.XplorerManager.InfoDialogs.ShowDetailsDialog(Selection, null, null, null, null, null, null);
                return;
            }

            if(_focussedControl == SelectionCreator.Live && Selection.IsNewMark)
            {
                Action<Selection> action = ShowSelectionOnMap;
                Selection selection = Selection.ToWaypointsIfPois();
                ((InfoDialogManager)GetInfoDialogs(GetXplorerManager())).ShowDetailsDialog(selection, action, null, null, null, null, null);
                return;
            }

            ((InfoDialogManager)GetInfoDialogs(GetXplorerManager())).ShowDetailsDialog(Selection, null, null, null, null, null, null);
        }

        /// <summary>
        /// Updates visible tiles and also redraws all tiles, unlike the QRefresh pass below.
        /// </summary>
        private void FullRefreshMaps(object sender, EventArgs e)
        {
            ((MapsManager)GetMapsManager()).RequestRenderAll(eRenderLoopFlags.UpdateVisibleTiles | eRenderLoopFlags.RedrawAllTiles);
        }

        private void QuickRefreshMaps(object sender, EventArgs e)
        {
            ((MapsManager)GetMapsManager()).RequestRenderAll(eRenderLoopFlags.QRefresh);
        }

        /// <summary>
        /// With no active map, marks is null and the removal below is skipped. Otherwise only
        /// Selfmade marks are collected and removed.
        /// </summary>
        private void RemoveAllFromMap_Click(object sender, EventArgs e)
        {
            MapControlWithToolbar activeInstance = ((AllControls<MapControlWithToolbar>)GetMapsManager()).ActiveInstance;
            List<IMarkEx> marks = activeInstance != null ? activeInstance._mapControlQvm3.GetLoadedMarks(EnumsConsts.eDatatypes.Selfmade) : null;
            Selection selection = new Selection(marks);

            MapControlWithToolbar tMapWithToolbar = ((AllControls<MapControlWithToolbar>)GetMapsManager()).ActiveInstance;
            if(tMapWithToolbar != null)
            {
                RemoveMapSelection(tMapWithToolbar._mapControlQvm3, selection);
            }
        }

        /// <summary>
        /// Waypoints for the selection are updated before the marks are taken off the active map.
        /// </summary>
        private void RemoveFromMap_Click(object sender, EventArgs e)
        {
            ((BelviVo.Live.LiveManager)GetLiveManager()).UpdateWaypointsForSelection(Selection);
            MapControlWithToolbar tMapWithToolbar = QvxApp.MapsManager.ActiveInstance;
            if(tMapWithToolbar != null)
            {
                RemoveMapSelection(tMapWithToolbar._mapControlQvm3, Selection);
            }
        }

        /// <summary>
        /// The Contains check keeps each updater at most once.
        /// </summary>
        public void AddMoreUpdater(ISelectionUpdater updater)
        {
            if(!_moreUpdater.Contains(updater))
            {
                _moreUpdater.Add(updater);
            }
        }

        /// <summary>
        /// Removing an updater that was never added does nothing.
        /// </summary>
        public void RemoveMoreUpdater(ISelectionUpdater updater)
        {
            if(_moreUpdater.Contains(updater))
            {
                _moreUpdater.Remove(updater);
            }
        }

        /// <summary>
        /// The click handlers below only forward to the shared cut, copy, duplicate and delete
        /// routines.
        /// </summary>
        private void Cut_Click(object sender, EventArgs e)
        {
            OnCutSelection(sender, e);
        }

        private void Copy_Click(object sender, EventArgs e)
        {
            OnCopySelection(sender, e);
        }

        private void Duplicate_Click(object sender, EventArgs e)
        {
            HandleDuplicate(sender, e);
        }

        private void DeleteSelection_Click(object sender, EventArgs e)
        {
            ConfirmDelete(sender, e);
        }

        #endregion
    }
}
