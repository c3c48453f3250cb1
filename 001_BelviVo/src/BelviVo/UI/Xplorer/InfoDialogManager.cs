/*
 * Keeps one list of open details controls and keeps them in step with selection changes made
 * elsewhere. ShowDetailsDialog reuses the form of a tracked control whose selection intersects the
 * requested one. Otherwise it builds a new control and adds it to the list, then wraps it in a
 * form whose Closing handler removes it again. The update methods walk the same list: a change
 * copies the new selection into overlapping controls, a delete closes one overlapping form, and a
 * units change refreshes every control.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Localization;
using BelviVo.Planning;
using BelviVo.UI.Controls;
using Imaging;
using Eto;
using Eto.Forms;
using Eto.Drawing;


namespace BelviVo.UI.Xplorer
{
    //Manages all open instances of the info page (details).
    //An info page already open for the same selection is reused.
    public class InfoDialogManager : ISelectionUpdater
    {
        /// <summary>
        /// A control is found by the lookups only while it is in this list; CreateDetails and
        /// ShowDetailsDialog add to it.
        /// </summary>
        private List<DetailsControl> _allDetailInfos;

        public InfoDialogManager()
        {
            _allDetailInfos = new List<DetailsControl>();
        }

        public DetailsControl FindDetails(IMarkEx markex)
        {
            // List.Find scans in insertion order, so the earliest added overlapping control wins;
            // null when none overlaps.
            return _allDetailInfos.Find(d => d._selection.Intersects(new Selection(markex)));
        }

        public void OpenDetails(IMarkEx markex)
        {
            DetailsControl ec = FindDetails(markex);
            // When a match exists, its changes are saved on the UI thread through
            // Application.Invoke and the out result is discarded; otherwise nothing happens.
            if (ec != null)
                Eto.Forms.Application.Instance.Invoke(() =>
                {
                    ec.SaveChanges2(out var _);
                });
        }

        public void CloseDetailsForm(IMarkEx markex)
        {
            DetailsControl ec = FindDetails(markex);
            if (ec == null)
                return;
            Control parent = ec.Parent;
            // Only a control hosted directly in a FormEx is closed; unparented controls or
            // controls with other parents are left open.
            if (!(parent is FormEx childContainer))
                return;
            childContainer.Close();
        }

        public DetailsControl CreateDetails(string name)
        {
            // The control is tracked at once but gets no form here, so no Closing handler removes
            // it later.
            var details = new DetailsControl((XplorerControlWithToolbar)null, null, null);
            _allDetailInfos.Add(details);
            return details;
        }

        public DetailsControl ShowDetailsFor(IMarkEx markex, Action<Selection> action = null, string okbuttontext = null,
            Type viewer = null, Action cancelledstilldirtyaction  = null, Action formclosedaction= null )
        {
            var selection = new Selection(markex);
            return ShowDetailsDialog(selection, action, okbuttontext, viewer, cancelledstilldirtyaction, formclosedaction);
        }

        public DetailsControl ShowDetailsDialog(Selection selection, Action<Selection> action = null, string okbuttontext = null,
           Type viewer=null, Action cancelledstilldirtyaction= null, Action formclosedaction= null, DetailsControl parentctrl=null)
        {
            DetailsControl details=null;
            FormEx childContainer=null;

            details = _allDetailInfos.Find(d => d._selection.Intersects(selection));
            // A match counts only if its parent is a FormEx; otherwise a second control is built
            // and both stay in the list.
            if (details != null)
                childContainer = details.Parent as FormEx;
            
            
            if (childContainer==null) { 
                // An active navigation selection gets the route variant, which takes no toolbar
                // argument.
                details = selection.IsActiveNavi ? new ActiveRouteDetailsControl( action, okbuttontext) : new DetailsControl(null, action, okbuttontext);

                details.ParentDetailsControl = parentctrl;
                
                details.ShowDetails(selection, viewer);

                details.Padding = 0;

                _allDetailInfos.Add(details);


                // The title is the navigation title, the save-as-new text for a new mark, or
                // "Properties - " followed by one datatype name for a single item or the plural
                // form otherwise.
                childContainer = new FormEx(selection.IsActiveNavi ? AppResources.NaviStartDest : (selection.IsNewMark ?
                    $"{DbHelper.SaveAsNewString(selection)}" : $"{AppResources.Properties} - "+(selection.IsSingle? DbHelper.DatatypeToString(selection.Datatype) : DbHelper.DatatypesToString(selection.Datatype))), details, true, true);


                childContainer.Size = new Size(500, 500);
                // Closing is cancelled when CheckDirtySavedCancel returns false (the user
                // cancelled); otherwise the control leaves the list, so later lookups no longer
                // find it. The check asks modally and its task is already complete at the await,
                // so Cancel is set while Closing still runs.
                childContainer.Closing += async (s, e) =>
                {
                    if (!await details.CheckDirtySavedCancel())
                    {
                        e.Cancel = true;
                    }
                    else
                    {
                        details.LazyLoadAllTabs();

                        _allDetailInfos.Remove(details);
                    }

                    // These callbacks run after every Closing, including a cancelled one; the
                    // first runs only while the selection is still dirty.
                    if (selection.Dirty && cancelledstilldirtyaction != null)
                        cancelledstilldirtyaction();
                    if (formclosedaction!=null)
                        formclosedaction();
                };
            }

            // When a form is reused, the action, viewer and callbacks passed in are ignored, and
            // the existing control is returned.
            childContainer.Show();
            childContainer.Focus();
            return details;
        }

        public async Task UpdateAfterChange(Selection selection, Control control, WhatsChanging whatsChanging)
        {
            foreach (var ec in _allDetailInfos)
            {
                // The control that made the change already shows it.
                if (ec == control)
                    continue;
                // Overlapping controls take a copy of the new selection but keep their own dirty flag.
                if (ec._selection.Intersects(selection)) 
                {
                    bool dirty = ec._selection.Dirty;
                    ec._selection = selection.Clone;
                    ec._selection.Dirty = dirty;
                    ec.InvokeRefreshDetails();
                }
                else
                    ec.SetSelection(selection);
            }
        }

        public async Task UpdateAfterDelete(Selection selection)
        {
            foreach (var ec in _allDetailInfos)
            {
                // Because of the break, only the first overlapping control is handled.
                if (ec._selection.Intersects(selection))
                {
                    var frm = ec.Parent as Form;
                    if (frm != null)
                        frm.Close();
                    else
                        TourPlanning.ClosePlannerAsync(selection.MarkExFirstItem);
                    break;
                }
            }
        }

        public async Task UpdateAfterNew(Selection selection, bool subtask)
        {
        }

        public async Task UpdateAfterUnitsChange()
        {
            // Every control is refreshed, whatever its selection.
            foreach (DetailsControl ec in _allDetailInfos)
                ec.InvokeRefreshDetails();
        }
    }
}
