using System;
using System.Collections.Generic;
using System.Linq;
using Eto;
using Eto.Forms;
using Eto.Drawing;
using LanraVia;

#nullable enable


using LanraVia.Db;
using BelviVo.UI.Controls;
using BelviVo.UI.Xplorer;

namespace BelviVo.UI.Xplorer;

public partial class DetailsControl : Panel
{
    /// <summary>
    /// Edits are saved only when a and b are both true, and a is cleared for a read-only selection.
    /// Existing marks save later through the timer; new marks and tour plans save at once.
    /// </summary>
    internal void UpdateFromSelection(bool a, bool b = true)
    {
        if (_selection == null)
            return;
        if (!IsSelectionWritable(_selection))
            a = false;
        if (a && b)
        {
            if (!_selection.IsNewMark)
            {
                InitializeTimer();
                // Returning here skips MarkDirty, so the timer's save path alone handles existing
                // marks.
                return;
            }
            if (_selection.IsTourPlanning || _preview != null)
            {
                SaveChanges2(out _);
                ShowPreviewOnMap();
            }
            else if (IsSelectionNewMark(_selection))
            {
                SaveChanges2(out WhatsChanging changing);
                UpdateCommandsAfterChange(GetCommandManager(), _selection, this, changing);
            }
        }
        MarkDirty(a);
    }

    private void InitializeTimer()
    {
        _save = true;
        // Only one timer ever exists. Later edits just set _save again, so rapid edits share one
        // pending save.
        if (_timer != null)
            return;
        _timer = new UITimer(OnTimerTickAsync);
        SetTimerInterval(_timer, 0.5);
        StartTimer(_timer);
    }

    internal void SelectXplorerItem(int index)
    {
        if (_xplorer == null)
            return;
        if (!IsSelectionTrackpointOrRouteWp(_selection))
            return;
        SetListControlIndex(_xplorer.ListControl, index);
    }

    internal void LazyLoadAllTabs()
    {
        foreach (TabPage page in _lazyTabControl.Pages)
            UnloadLazyTabPage((LazyTabPage) page);
    }

    public void SetSelection(Selection selection)
    {
        if (_selection == null)
            return;
        // If the current selection is the parent of the new one, the parent is kept. A new
        // selection that neither has that parent nor intersects is ignored.
        if (IsSelectionParentOf(_selection, selection))
        {
            _selection = selection.Parent;
        }
        else if (IsSelectionIntersecting(_selection, selection))
        {
            _selection = selection;
        }
        else
        {
            return;
        }
        InvokeRefreshDetails();
    }

    /// <summary>
    /// Application.Invoke runs the refresh on the UI thread and blocks until it finishes.
    /// </summary>
    public void InvokeRefreshDetails()
    {
        ((Eto.Forms.Application) GetApplicationInstance()).Invoke(new System.Action(RefreshDetailsView));
    }

    private void OnLoadTabsRequested(object sender, EventArgs e)
    {
        RefreshTabs();
    }

    private void OnTabSelectionRequested(object sender, EventArgs e)
    {
        RefreshTabs();
    }

    private void RefreshTabs()
    {
        if (_xplorer == null)
            return;
        if (GetSelectedPage(_lazyTabControl) == null)
            return;
        // A page reporting a mouse-down selection ends the refresh before any focus change.
        foreach (TabPage page in _lazyTabControl.Pages)
        {
            if (CheckAfterMouseDownSelection((LazyTabPage) page))
                return;
        }
        // New marks in the basic database are not focused.
        if (IsSelectionBasicDatabaseMarkNew(_selection))
            return;
        ApplySelectionCreator(GetCommandManager(), _selection, this, LanraVia.Db.SelectionCreator.Focus);
    }

    static DetailsControl()
    {
        // The dictionary is static, so all instances share one entry per datatype.
        _lastTabIndex = new Dictionary<LanraVia.Db.EnumsConsts.eDatatypes, int>();
    }

    private void OnContextMenuOpening(object sender, EventArgs e)
    {
        ContextMenuEx contextMenu = new ContextMenuEx();
        if (_showInXplorerCommand.Enabled)
            contextMenu.Items.Add(_showInXplorerCommand.CreateMenuItem());
        if (_changeTableCommand.Enabled)
            contextMenu.Items.Add(_changeTableCommand.CreateMenuItem());
        if (IsSelectionTourPlanning(_selection))
        {
            // This command is rebuilt on every opening so its text follows the current datatype.
            Command newCommand = new Command(OnNewCommandExecuted);
            SetCommandMenuText(newCommand, LanraVia.Db.DbHelper.NewRecord(_selection.Datatype));
            _newCommand = newCommand;
            contextMenu.Items.Add(new SeparatorMenuItem());
            contextMenu.Items.Add(_newCommand.CreateMenuItem());
            contextMenu.Items.Add(new SeparatorMenuItem());
            contextMenu.Items.Add(_closeCommand.CreateMenuItem());
        }
        // The menu opens only if at least one item was added.
        if (contextMenu.Items.Count > 0)
        {
            contextMenu.Show((Control) _optionsButton);
        }
    }

    private void ForceRefresh(int value)
    {
        UpdateFromSelection(true, true);
    }

    private void HandleNameEdited(TextControl control)
    {
        // Passing false for b only marks the panel dirty while typing and never saves.
        UpdateFromSelection(true, false);
    }

    private void RefreshDetailsView()
    {
        if (_selection.Datatype == LanraVia.Db.EnumsConsts.eDatatypes.Map)
        {
            _lazyTabControl.SetPageVisibility(GetTypeFromRuntimeHandle(ResolveTypeHandleByToken(33555829)), IsSelectionSingleMap(_selection) && IsMapTabAvailable(GetSelectionMarkFirstItem(_selection) as LanraVia.Db.MapItem));
            LoadLazyTabPageOfType(_lazyTabControl, Type.GetTypeFromHandle(ResolveTypeHandleByToken(33555812)), _selection.IsSingleMap && !IsCalibrationNotNeeded((GetSelectionMarkFirstItem(_selection) as LanraVia.Db.MapItem).Calibration) && !(GetSelectionMarkFirstItem(_selection) as LanraVia.Db.MapItem).Qv7CantUse);
        }
        else if (_selection.Datatype == LanraVia.Db.EnumsConsts.eDatatypes.Waypoint)
        {
            _lazyTabControl.SetPageVisibility(GetTypeFromRuntimeHandle(ResolveTypeHandleByToken(33555806)), _selection.IsSharedLocation);
        }
        SetControlEnabled(_txtName, !_selection.IsStandardDb && !IsSelectionFolders(_selection) && (_selection.IsWritable || IsSelectionBasicDatabaseMarkNew(_selection)));
        ((Control) _txtName).Visible = _selection.Datatype != LanraVia.Db.EnumsConsts.eDatatypes.Group;
        // Distinct values let one shared name or rating be told apart from mixed ones.
        List<string> list1 = _selection.Select<LanraVia.Db.IMarkEx, string>((Func<LanraVia.Db.IMarkEx, string>) (_ => _.Name)).Distinct<string>().ToList<string>();
        _txtName.SetTextFromValues(list1);
        List<int> list2 = _selection.Select<LanraVia.Db.IMarkEx, int>((Func<LanraVia.Db.IMarkEx, int>) (_ => _.Rating)).Distinct<int>().ToList<int>();
        _ratingControl.SelectCommonValue(list2);
        foreach (TabPage page in _lazyTabControl.Pages)
        {
            (page as IDetails).Refresh();
        }
    }

    internal static void FocusControl(object control)
    {
        ((Control) control).Focus();
    }

    internal static void LoadTabPage(object page)
    {
        ((LazyTabPage) page).LazyLoad();
    }

    internal static int GetSelectedTabIndex(object tabControl)
    {
        return ((TabControl) tabControl).SelectedIndex;
    }

    internal static LanraVia.Db.EnumsConsts.eDatatypes GetDatatype(object selection)
    {
        return ((Selection) selection).Datatype;
    }
}
