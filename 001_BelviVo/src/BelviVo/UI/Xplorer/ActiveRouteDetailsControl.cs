/*
 * Shows details for an active route by reusing the base details view, then hiding the database
 * visualization, route model and SQL pages, hiding the options button and name field, and
 * relabeling the save button. Before a change of selection, a dirty selection is confirmed with
 * the user; on confirmation it is marked clean, reloaded and its map preview cleared.
 */
using System;
using System.Threading.Tasks;
using LanraVia.Db;
using BelviVo.UI.Icons;
using LanraVia.Localization;
using Eto.Drawing;
using Eto.Forms;

namespace BelviVo.UI.Xplorer
{
    public class ActiveRouteDetailsControl : DetailsControl
    {
        //*************************************************************************
        public ActiveRouteDetailsControl(Action<Selection> actionForInfoButton, string helpRef)
            : base((XplorerControlWithToolbar)null, actionForInfoButton, helpRef)
        {
        }

        //*************************************************************************
        public override Task ShowDetails(Selection selection, Type userControl = null)
        {
            // The base view is set up first so the pages and buttons changed below are already in
            // place; its task is returned as is, not awaited.
            var task = base.ShowDetails(selection, userControl);

            _lazyTabControl.SetPageVisibility(typeof(VisualizeDbControl), false);
            _lazyTabControl.SetPageVisibility(typeof(RouteModelControl), false);
            _lazyTabControl.SetPageVisibility(typeof(SQLControl), false);

            _saveButton.Button.Image = (Image)IconFactory.GetToolbarBitmap("savelogtofile", 0, 2);
            // Requires a selection with a first marked item; for an item named R1 the label reads
            // the save text, " / ", then R1.
            _saveButton.Button.Text = AppResources.NaviSave + " / " + selection.MarkFirstItem.Name;
            _optionsButton.Visible = false;
            _txtName.Visible = false;

            return task;
        }

        //*************************************************************************
        public async override Task<bool> CheckDirtySavedCancel()
        {
            // A clean selection, or none yet (the first ShowDetails), returns true without prompting.
            if(_selection?.Dirty == true)
            {
                if (Helper.ConfirmAction(AppResources.NaviCancelRecalc, null, MessageBoxDefaultButton.OK))
                {
                    _selection.Dirty = false;
                }
                else
                {
                    // Declining keeps the pending recalculation and returns false with the
                    // selection still dirty; this is the only path that returns false.
                    return false;
                }

                // Reached only after confirming, so the selection is reloaded and the map preview
                // is cleared before true is returned.
                _selection.Reload();
                ClearPreviewFromMap();
            }

            return true;
        }
    }
}
