/*
 * Implements explorer actions on the current selection. Renaming prompts for a new name for the
 * first selected mark, saves it and refreshes views, while other actions forward the selection to
 * the explorer or external-data dialogs.
 */
using Imaging;
using LanraVia.Db;
using LanraVia.Localization;
using System;

namespace BelviVo.UI
{
    /// <summary>contains commands and central logic for UI</summary>
    public partial class CommandManager : ISelectionUpdater
    {
        /// <summary>
        /// Any exception from the awaited handling is caught and dropped here, so none leaves this
        /// async void event handler.
        /// </summary>
        private async void SubSelectName_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                await HandleSubSelectNameSelectionChangedAsync(sender, e);
            }
            catch (Exception)
            {
            }
        }

        private async void PerformRenameInXplorer()
        {
            // Needs a first selected item; otherwise the Datatype read below throws.
            var mark = this.Selection.MarkExFirstItem;
            // The prompt is titled with the rename text plus the mark's datatype and starts from
            // the current name.
            string markName = await BelviVo.UI.Xplorer.Dialogs.Ask.PromptNameAsync(AppResources.RenameText + ' ' + DbHelper.DatatypesToString(mark.Datatype), mark.Mark.Name);

            // A null or empty result leaves the mark unchanged, with no save and no refresh.
            if (!string.IsNullOrEmpty(markName))
            {
                mark.Mark.Name = markName;
                mark.Save(false);
                await UpdateAfterChange(this.Selection, null, WhatsChanging.VALUE_FOR_ALL_DATATYPES);
            }
        }

        private async void ShowInXplorer()
        {
            await QvxApp.XplorerManager.ProcessMarkAsync(this.Selection.MarkExFirstItem);
        }

        private async void SendSelection()
        {
            Xplorer.Dialogs.ExternalData.SendSelection(this.Selection);
        }

        public async void PerformErrorDetection()
        {
        }
    }
}
