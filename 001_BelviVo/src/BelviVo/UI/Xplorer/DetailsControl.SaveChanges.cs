/*
 * Saves pending edits on the current selection in the details panel, then notifies the command
 * manager about the new or changed record. SaveSelectionChangesP saves only when the selection is
 * dirty, and DeleteAsk lets the user save, discard or cancel unsaved edits first. SaveChangesP
 * writes the edits, refreshes the panel, notifies, runs the post-save callback and finally resets
 * the panel and status bar.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Eto;
using Eto.Forms;
using QvWpd;
using LanraVia;
using LanraVia.Db;
using LanraVia.Localization;


namespace BelviVo.UI.Xplorer
{
    public partial class DetailsControl : Panel
    {
        public async Task SaveSelectionChangesP()
        {
            if (_selection == null) return;
            if (_selection.Dirty)
            {
                await SaveChangesP();
            };
        }

        public async Task SaveChangesP()
        {
            try
            {
                System.Diagnostics.Debug.WriteLine("save = " + _selection.GetFullID() + " #" + _selection.GetHashCode());
                // The out value records what changed and is passed on to UpdateAfterChange.
                SaveChanges2(out var whatschanging);

                if (ParentDetailsControl != null)
                {
                    // Only a panel with a parent details control refreshes here, before the
                    // notification.
                    UpdateFromSelection(false, true);
                }

                QvxApp.MainWindow.ShowStatus(AppResources.AppBarSaveText, eReportStatus.Task);
                // New records go through UpdateAfterNew, while existing ones pass what changed.
                if (_selection.IsNewMark)
                {
                    await QvxApp.CommandManager.UpdateAfterNew(_selection, false);
                }
                else
                {
                    await QvxApp.CommandManager.UpdateAfterChange(_selection, this, whatschanging);
                }
                System.Diagnostics.Debug.WriteLine("done save = " + _selection.GetFullID() + " #" + _selection.GetHashCode());

                _actionAfterSave?.Invoke(_selection);
                System.Diagnostics.Debug.WriteLine("done action  = " + _selection.GetFullID() + " #" + _selection.GetHashCode());
            }
            catch (Exception ex)
            {
                // Errors are shown, not rethrown, so awaiting callers never see a failure.
                Helper.ShowException(ex, false, null);
            }
            finally
            {
                // The panel state follows whether the selection is still dirty after success or
                // failure.
                UpdateFromSelection(_selection.Dirty); // restore from selected's state
                QvxApp.MainWindow.ShowStatus("", eReportStatus.Idle);
            };
        }

        public async Task<bool> DeleteAsk()
        {
            if (_selection == null) return false;
            if (_selection.Dirty)
            {
                switch (Helper.ShowChoice(AppResources.AskSaveChanged + ": " + _selection.ToString(), "Selection has changed. ", MessageBoxDefaultButton.Cancel))
                {
                    case DialogResult.Yes:
                        System.Diagnostics.Debug.WriteLine("Save changes please");
                        await SaveChangesP();
                        break;

                    // Discarding clears the dirty flag before reloading the stored values.
                    case DialogResult.No:
                        _selection.Dirty = false;
                        _selection.Reload();
                        InvokeRefreshDetails();
                        break;

                    case DialogResult.Cancel:
                        // True tells the caller the user cancelled and it should stop.
                        return true;

                };
            }

            // False means nothing was pending or the edits were saved or discarded, so the caller
            // may go on.
            return false;
        }
    }
}
