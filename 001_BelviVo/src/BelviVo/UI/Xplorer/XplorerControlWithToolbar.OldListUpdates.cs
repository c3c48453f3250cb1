/*
 * Refreshes the tree control and then re-selects an item in the list control, falling back to the
 * selection's parent when the list call returns false. The relative and absolute paths await the
 * tree refresh before any list selection starts, so the two controls are never updated
 * concurrently.
 */
namespace BelviVo.UI.Xplorer
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Threading;

    using Imaging;
    using System.Threading.Tasks;
    using LanraVia.Db;
    using System.Windows.Interop;
    using System.Windows.Media.TextFormatting;

    public partial class XplorerControlWithToolbar : Eto.Forms.TableLayout, IControl, ISelectionUpdater
    {
        public enum XplorerPanelsMode
        {
            Normal,
            DetailsOnly,
            ListDetailsSideBySide
        }

        /// <summary>
        /// Refreshes the selection itself when it is the parent of the new data, otherwise its
        /// parent; either way the list then tries the selection first.
        /// </summary>
        private async Task xupdateListRelative(bool selectionisparentofnewdata, Selection selection)
        {
            if (selectionisparentofnewdata)
            {
                await this.TreeControl.RefreshSelectionAsync(selection, true);
            }
            else
            {
                await this.TreeControl.RefreshSelectionAsync(selection.Parent, true);
            }
            if (!await this.ListControl.SelectWithOptionsAsync(selection, null, false))
            {
                // Reached only when the first attempt returned false; the third argument is true
                // here but false above.
                await this.ListControl.SelectWithOptionsAsync(selection.Parent, null, true);
            }
        }
        /// <summary>
        /// Always refreshes the parent in the tree, whatever the relationship to the new data.
        /// </summary>
        private async Task xupdateListAbsolute(Selection selection)
        {
            var parent = selection.Parent;
            await this.TreeControl.RefreshSelectionAsync(parent, true);
            if (!await this.ListControl.SelectWithOptionsAsync(selection, null, true))
            {
                await this.ListControl.SelectWithOptionsAsync(parent, null, true);
            }
        }

        /// <summary>
        /// Re-selects the current Selection with no tree refresh and no parent fallback.
        /// </summary>
        private async Task xupdatelistrecurse()
        {
            await this.ListControl.SelectWithOptionsAsync(this.Selection, null, true);
        }
    }
}
