/*
 * Handles commands on the current selection: an undoable "markremovedupes" operation, export,
 * duplication by pasting a copy into the selection's parent, and the photo import dialog.
 */
using System;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using Imaging;
using LanraVia.DragDrop;
using LanraVia.Db;

namespace BelviVo.UI
{
    public partial class CommandManager : ISelectionUpdater
    {
        private async Task RoutesClearSimilar(Selection selection)
        {
            // Takes the mark from the parameter's first item but hands the operation the shared
            // Selection property.
            await QvxApp.UndoManager.DoUndoableGpxOp(selection.MarkExFirstItem.Mark, "markremovedupes", Selection, true);
        }


        private async void ExportSelection(object sender, EventArgs e)
        {
            await Export.Export.ExportSelectionAsync(Selection, CachedCommands.Default.InitializeAsync);
        }


        private async void DuplicateSelection(object sender, EventArgs e)
        {
            try
            {
                // Paste targets the selection's parent.
                var pasteTo = Selection.Parent;
                // Passes -1 as the index argument and reports progress through the main window's
                // status display.
                var action = await CopyPasteSelections.Paste(Selection, pasteTo, DropAction.Copy, -1, QvxApp.MainWindow.ShowStatus);
                // Refreshes using the action the paste returned.
                await UpdateAfterPaste(pasteTo, action, null);
            }
            catch (Exception ex)
            {
                // Catching here matters because exceptions from an async void handler have no
                // awaiting caller.
                Helper.ShowException(ex, false, null);
            }
        }

        private async void CommandPhotos(object sender, EventArgs e)
        {
            // Shows the dialog without awaiting anything.
            MeltaLia.ImportPhotos.ShowDialog(Selection);
        }

    }


}
