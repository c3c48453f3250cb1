/*
 * Shows a modal dialog on the UI thread that lets the user choose how to resolve a duplicate
 * record conflict. ShowSolutionDialog builds the controls through Layout and returns the shared
 * Solution object when the user confirms, or null otherwise. Each control is bound to a setting of
 * the Solution by a key string. The new-name box is enabled only while the rename action is
 * selected.
 */
using Eto.Forms;
using BelviVo.Settings.Controls;
using System;
using System.Collections.Generic;
using BelviVo.UI;
using static LanraVia.Db.DuplicateConflicts;
using LanraVia.Db;
using Imaging;

namespace BelviVo.Database
{
    public class DuplicateConflictsDialog
    {

        /// <summary>
        /// One static Solution is reused by every call, so an earlier dialog's choices carry over,
        /// except NewName, which Layout resets each time.
        /// </summary>
        static Solution _solution = new Solution();
        public static Solution ShowSolutionDialog(object s, object v)
        {
            var selection = (Selection)v;
            // Set only by the confirm callback; Invoke runs the block synchronously, so ShowModal
            // has returned before this flag is read.
            bool ok = false;
            Application.Instance.Invoke(() =>
            {
                var selectedmark = selection.MarkFirstItem;
                var content = Layout(_solution, selectedmark);
                var dialog = new DialogEx(QvLoc.Resources.Resources7.r0457, QvLoc.Resources.Resources7.r0474, content, StringResources.aJl2(224694), () => ok = true, true, true, false);
                dialog.HideKeepOpen();
                dialog.ShowModal();
            });
            if (ok==true) return _solution; else return null;
        }
        static Control Layout(Solution solution, IMark replacingmark)
        {
            // The default new name is the first marked item's name plus a suffix.
            solution.NewName = replacingmark.Name + StringResources.aJl2(44058);
            var newnametextbox = new NumericSettingControl<string>(QvLoc.Resources.Resources7.r1335, solution, StringResources.aJl2(44066), 0, 0, 250, false);
            newnametextbox.Enabled = solution.Action == eAction.RenameNewRecord;
            // Passed to the action group so that changing the choice reapplies the enable rule
            // used when the box was created.
            Action<object, object> onActionChanged =
            (s, v) =>
            {
                newnametextbox.Enabled = solution.Action == eAction.RenameNewRecord;
            };
            return StandardLayouts.CreateVerticalStack(
                        new Label() { Text = QvLoc.Resources.Resources7.r0468 },
                        new Label() { Text = replacingmark.Name },
                        new EnumSettingGroupboxControl<eAction>("", solution, StringResources.aJl2(44084), new List<eAction>() { eAction.KeepExistingDiscardNewRecord, eAction.IgnoreExistingSaveAnyway, eAction.OverwriteExistingWithNewRecord, eAction.RenameNewRecord }, new List<string>() { QvLoc.Resources.Resources7.r0459, QvLoc.Resources.Resources7.r0460, QvLoc.Resources.Resources7.r0306, QvLoc.Resources.Resources7.r0471, }, null, Orientation.Vertical, onActionChanged),
                        newnametextbox,
                        new BoolSettingControl(QvLoc.Resources.Resources7.r1619, solution, StringResources.aJl2(44100), 0)
                        );
        }
    }

}
