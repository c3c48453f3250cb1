/*
 * Moves the explorer's selection after a change. RefreshSelectedNode empties the selected tree
 * node, refreshes it, and then selects it again through UpdateAfterNew. UpdateAfterNew chooses
 * between the tree and the list based on the item's data type. UpdateSelectionAsync passes an
 * outside selection to a ControlSelectionContext, whose load runs through
 * Application.Instance.Invoke.
 */
using System;
using System.Threading.Tasks;
using LanraVia.Db;
using Eto;
using Eto.Forms;
using Eto.Drawing;
using System.IO;
using System.Runtime.ExceptionServices;
using BelviVo.UI.Xplorer;


namespace BelviVo.UI.Xplorer
{
    /// <summary>
    /// XplorerControlWithToolbar class, holding both tree and list of a Xplorer Mark tree
    /// </summary>
    public partial class XplorerControlWithToolbar : TableLayout, IControl, Imaging.ISelectionUpdater
    {

        private async void RefreshSelectedNode()
        {
            var tnode = TreeControl._tree.SelectedItem as ListPresenterTreeItem;
            if (tnode != null)
            {
                // The children are cleared first, so RefreshItem redraws the node starting from an
                // empty child list.
                tnode.Children.Clear();
                EtoHelper.RefreshItem(TreeControl._tree, tnode, true);
                await UpdateAfterNew(new Selection(tnode.MarkEx), true);
            }
        }

        public async Task UpdateAfterNew(IMarkEx markex, bool isNew = false, bool isMovingTable = false)
        {
            try
            {
                var uid = UID.Create(markex);
                // For these four element types, the parent UID is selected in the tree with the
                // item passed along, and on success the list takes focus. Any other type is
                // selected directly, and the tree takes focus.
                if (markex.Datatype == EnumsConsts.eDatatypes.eMarkElement
                    || markex.Datatype == EnumsConsts.eDatatypes.eViewMark
                    || markex.Datatype == EnumsConsts.eDatatypes.eTrackElement
                    || markex.Datatype == EnumsConsts.eDatatypes.eRouteElement)
                {
                    if (await TreeControl.SelectItemAsync(uid.Parent, markex, false))
                    {
                        ListControl._list.Focus();
                    }
                }
                else if (await TreeControl.SelectItemAsync(uid, null, false))
                {
                    TreeControl._tree.Focus();
                }
            }
            catch (Exception)
            {

            }
        }

        public async Task UpdateSelectionAsync(Selection selection, Control control)
        {
            var context = new ControlSelectionContext();
            context.Owner = this;
            context.selection = selection;
            context.control = control;
            // New marks are not loaded here.
            if (context.selection.IsNewMark)
                return;
            // A selection that came from the tree control itself is not loaded back into it.
            if (TreeControl._tree.Equals(context.control))
                return;
            // Invoke runs LoadControlAsync on the UI thread and returns its Task, which is then
            // awaited.
            await Application.Instance.Invoke<Task>(context.LoadControlAsync);
        }

    }
}
