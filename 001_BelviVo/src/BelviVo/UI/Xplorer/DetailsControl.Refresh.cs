/*
 * Keeps the details panel in step with the current selection: it moves edits from the name and
 * rating controls into marks and saves them, and it rebuilds the tab pages, context menu and name
 * field when the selection changes. UpdateFromSelection is the central edit path: existing marks
 * save later through a half-second UITimer whose tick calls Save, while new marks and tour plans
 * save at once. Selection changes come in through SetSelection and the unit or refresh hooks,
 * which all marshal RefreshDetailsView onto the UI thread through Application.Invoke. The many
 * small static helpers take object arguments and cast them to the concrete Eto, database or map
 * types, so a wrong argument type throws InvalidCastException. _selection is shared state that
 * most methods read.
 */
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
    /// Edits are saved only when changed and save are both true, and changed is cleared for a read-only selection.
    /// Existing marks save later through the timer; new marks and tour plans save at once.
    /// </summary>
    internal void UpdateFromSelection(bool changed, bool save = true)
    {
        // With no selection there is nothing to save or mark dirty.
        if (_selection == null)
            return;
        if (!IsSelectionWritable(_selection))
            changed = false;
        if (changed && save)
        {
            // Existing marks are not saved here: the timer does it, and the early return also
            // skips MarkDirty on this path.
            if (!_selection.IsNewMark)
            {
                InitializeTimer();
                return;
            }
            // At this point the selection is a new mark, so a tour plan or an open preview is
            // saved and redrawn on the map.
            if (_selection.IsTourPlanning || _preview != null)
            {
                SaveChanges2(out _);
                ShowPreviewOnMap();
            }
            else if (IsSelectionNewMark(_selection))
            {
                // Reached for any other new mark; the WhatsChanging result from the save tells the
                // command manager what to refresh.
                SaveChanges2(out WhatsChanging changing);
                UpdateCommandsAfterChange(GetCommandManager(), _selection, this, changing);
            }
        }
        MarkDirty(changed);
    }

    /// <summary>
    /// Repeated calls while the timer exists only set _save again. The timer is created once and
    /// reused, with a 0.5 second interval.
    /// </summary>
    private void InitializeTimer()
    {
        _save = true;
        if (_timer != null)
            return;
        _timer = new UITimer(OnSaveTimerTick);
        SetTimerInterval(_timer, 0.5);
        StartTimer(_timer);
    }

    /// <summary>
    /// Only trackpoint and route waypoint selections move the explorer list, and nothing happens
    /// without an explorer.
    /// </summary>
    internal void SelectXplorerItem(int index)
    {
        if (_xplorer == null)
            return;
        if (!IsSelectionTrackpointOrRouteWp(_selection))
            return;
        SetListControlIndex(_xplorer.ListControl, index);
    }

    /// <summary>
    /// Calls LazyUnLoad on every page of the lazy tab control.
    /// </summary>
    internal void LazyLoadAllTabs()
    {
        foreach (TabPage page in _lazyTabControl.Pages)
            UnloadLazyTabPage((LazyTabPage) page);
    }

    public void SetSelection(Selection selection)
    {
        // With no current selection, incoming selections are ignored.
        if (_selection == null)
            return;
        // When the current selection intersects the new selection's parent, the panel switches to
        // that parent. Otherwise it switches only when the two selections intersect, and an
        // unrelated selection leaves the panel unchanged and unrefreshed.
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

    /// <summary>
    /// Both tab events end here. It stops without an explorer or a selected page, stops at the
    /// first page whose CheckSelectionAfterMouseDown returns true, and skips new marks of the basic
    /// database. Otherwise it applies the Focus selection state through the command manager.
    /// </summary>
    private void RefreshTabs()
    {
        if (_xplorer == null)
            return;
        if (GetSelectedPage(_lazyTabControl) == null)
            return;
        foreach (TabPage page in _lazyTabControl.Pages)
        {
            if (CheckAfterMouseDownSelection((LazyTabPage) page))
                return;
        }
        if (IsSelectionBasicDatabaseMarkNew(_selection))
            return;
        ApplySelectionCreator(GetCommandManager(), _selection, this, LanraVia.Db.SelectionCreator.Focus);
    }

    static DetailsControl()
    {
        // The dictionary is static, so the last tab index for each datatype is shared by every
        // DetailsControl.
        _lastTabIndex = new Dictionary<LanraVia.Db.EnumsConsts.eDatatypes, int>();
    }

    private void OnContextMenuOpening(object sender, EventArgs e)
    {
        // A fresh menu is built on each opening, holding only the commands that are enabled now.
        ContextMenuEx contextMenu = new ContextMenuEx();
        if (_showInXplorerCommand.Enabled)
            contextMenu.Items.Add(_showInXplorerCommand.CreateMenuItem());
        if (_changeTableCommand.Enabled)
            contextMenu.Items.Add(_changeTableCommand.CreateMenuItem());
        if (IsSelectionTourPlanning(_selection))
        {
            // The new-record command is rebuilt on each opening, with menu text from
            // DbHelper.NewRecord for the selection's datatype, and is kept in _newCommand.
            Command newCommand = new Command(OnNewTourPlanAsync);
            SetCommandMenuText(newCommand, LanraVia.Db.DbHelper.NewRecord(_selection.Datatype));
            _newCommand = newCommand;
            contextMenu.Items.Add(new SeparatorMenuItem());
            contextMenu.Items.Add(_newCommand.CreateMenuItem());
            contextMenu.Items.Add(new SeparatorMenuItem());
            contextMenu.Items.Add(_closeCommand.CreateMenuItem());
        }
        // An empty menu is not shown at all.
        if (contextMenu.Items.Count > 0)
        {
            contextMenu.Show(_optionsButton);
        }
    }

    private void OnRatingChanged(int value)
    {
        // The value is ignored; the rating is read from the control when the edit is saved.
        UpdateFromSelection(true, true);
    }

    private void HandleNameEdited(TextControl control)
    {
        // Passing false for save only marks the panel dirty while typing and never saves.
        UpdateFromSelection(true, false);
    }

    private void RefreshDetailsView()
    {
        if (_selection.Datatype == LanraVia.Db.EnumsConsts.eDatatypes.Map)
        {
            // The vector map style page is shown only for a single map whose first item is a
            // vector map; IsMapTabAvailable gives false for a null map.
            _lazyTabControl.SetPageVisibility(GetTypeFromRuntimeHandle(ResolveTypeHandleByToken(33555829)), IsSelectionSingleMap(_selection) && IsMapTabAvailable(GetSelectionMarkFirstItem(_selection) as LanraVia.Db.MapItem));
            // The calibration page is shown and loaded only for a single map whose calibration
            // exists with DontNeedThis false and that is not Qv7CantUse. A null calibration counts
            // as not needed, so it hides the page.
            LoadLazyTabPageOfType(_lazyTabControl, Type.GetTypeFromHandle(ResolveTypeHandleByToken(33555812)), _selection.IsSingleMap && !IsCalibrationNotNeeded((GetSelectionMarkFirstItem(_selection) as LanraVia.Db.MapItem).Calibration) && !(GetSelectionMarkFirstItem(_selection) as LanraVia.Db.MapItem).Qv7CantUse);
        }
        else if (_selection.Datatype == LanraVia.Db.EnumsConsts.eDatatypes.Waypoint)
        {
            // For waypoints the shared location page follows IsSharedLocation.
            _lazyTabControl.SetPageVisibility(GetTypeFromRuntimeHandle(ResolveTypeHandleByToken(33555806)), _selection.IsSharedLocation);
        }
        // The name is editable outside the standard database and folders, and only when the
        // selection is writable or is a new mark of the basic database.
        SetControlEnabled(_txtName, !_selection.IsStandardDb && !IsSelectionFolders(_selection) && (_selection.IsWritable || IsSelectionBasicDatabaseMarkNew(_selection)));
        _txtName.Visible = _selection.Datatype != LanraVia.Db.EnumsConsts.eDatatypes.Group;
        // Distinct names are passed, so three marks all named the same give a single value.
        List<string> names = _selection.Select(m => m.Mark.Name).Distinct().ToList();
        _txtName.SetTextFromValues(names);
        List<int> ratings = _selection.Select(m => m.Mark.Rating).Distinct().ToList();
        _ratingControl.SelectCommonValue(ratings);
        // Every page is refreshed whether or not it is visible.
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

    internal static bool IsSelectionWritable(object selection) => ((Selection) selection).IsWritable;
    internal static bool IsSelectionNewMark(object selection) => ((Selection) selection).IsNewMark;
    internal static bool IsSelectionTourPlanning(object selection) => ((Selection) selection).IsTourPlanning;
    internal static bool IsSelectionEmpty(object selection) => ((Selection) selection).IsEmpty;
    internal static bool IsSelectionFolders(object selection) => ((Selection) selection).IsFolders;
    internal static bool IsSelectionSingleMap(object selection) => ((Selection) selection).IsSingleMap;
    internal static bool IsSelectionBasicDatabaseMarkNew(object selection) => ((Selection) selection).IsBasicDatabaseMarkNew;
    internal static bool IsSelectionTrackpointOrRouteWp(object selection) => ((Selection) selection).Datatype is LanraVia.Db.EnumsConsts.eDatatypes.Trackpoint or LanraVia.Db.EnumsConsts.eDatatypes.RouteWP;
    /// <summary>
    /// Tests the first selection against the second selection's Parent, not against the second
    /// selection itself.
    /// </summary>
    internal static bool IsSelectionParentOf(object selection, object child) => ((Selection) selection).Intersects(((Selection) child).Parent);
    internal static bool IsSelectionIntersecting(object selection, object other) => ((Selection) selection).Intersects((Selection) other);
    internal static object GetSelectionMarkFirstItem(object selection) => ((Selection) selection).MarkFirstItem;
    internal static object GetCommandManager() => QvxApp.CommandManager;
    internal static object GetMapsManager() => QvxApp.MapsManager;
    internal static object GetApplicationInstance() => Application.Instance;
    internal static object GetRegistryObject(int id) => Imaging.StringResources.GetString(id);
    internal static object GetCloseButtonText() => LanraVia.Localization.AppResources.CloseButton;
    internal static object GetShowInDbText() => LanraVia.Localization.AppResources.TextShowInDb;
    internal static string ConcatFourStrings(object a, object b, object c, object d) => string.Concat(a, b, c, d);
    internal static string GetDatabaseNameForMark(object markex, bool addnewifnew) => LanraVia.Db.DbHelper.GetDatabaseName((LanraVia.Db.IMarkEx) markex, addnewifnew);
    internal static void UpdateCommandsAfterChange(object commands, object selection, object control, WhatsChanging changing) => _ = ((CommandManager) commands).UpdateAfterChange((Selection) selection, (Control) control, changing);
    internal static void ApplySelectionCreator(object commands, object selection, object control, LanraVia.Db.SelectionCreator creator) => ((CommandManager) commands).ApplySelectionState((Selection) selection, (Control) control, creator);
    internal static void SetTimerInterval(object timer, double seconds) => ((UITimer) timer).Interval = seconds;
    internal static void StartTimer(object timer) => ((UITimer) timer).Start();
    internal static void SetListControlIndex(object list, int index) => ((ListControl) list).SelectSingleRow(index);
    internal static void UnloadLazyTabPage(object page) => ((LazyTabPage) page).LazyUnLoad();
    internal static object GetSelectedPage(object tabControl) => ((TabControl) tabControl).SelectedPage;
    internal static bool CheckAfterMouseDownSelection(object page) => ((LazyTabPage) page).CheckSelectionAfterMouseDown();
    internal static void InvokeTabSelected(object page) => ((LazyTabPage) page).TabSelected();
    internal static void SetCommandMenuText(object command, object text) => ((Command) command).MenuText = (string) text;
    internal static void SetCommandImage(object command, object image) => ((Command) command).Image = (Eto.Drawing.Image) image;
    internal static void SetStatusButtonAllowedInitially(object button, Imaging.LicenseFeature feature) => ((StatusButtonEx) button).AllowedInitially = feature;
    internal static void SetControlEnabled(object control, bool enabled) => ((Control) control).Enabled = enabled;
    internal static Type GetTypeFromRuntimeHandle(RuntimeTypeHandle handle) => Type.GetTypeFromHandle(handle);
    /// <summary>
    /// Null-safe: a null map or a raster map gives false.
    /// </summary>
    internal static bool IsMapTabAvailable(object map) => ((LanraVia.Db.MapItem) map)?.IsVectormap == true;
    /// <summary>
    /// A null calibration gives true, because null is not equal to false.
    /// </summary>
    internal static bool IsCalibrationNotNeeded(object calibration) => ((LanraVia.Maps.Projection.CalibrationInfo) calibration)?.DontNeedThis != false;
    internal static void LoadLazyTabPageOfType(object tabControl, Type type, bool visible)
    {
        ((LazyTabControl) tabControl).SetPageVisibility(type, visible);
        // Hidden pages are never loaded, and a missing page of that type is skipped.
        if (visible)
            ((LazyTabControl) tabControl).FindPageOfType(type)?.LazyLoad();
    }

    /// <summary>The tab pages the hidden type tokens of this class stand for.</summary>
    internal static RuntimeTypeHandle ResolveTypeHandleByToken(int token) => token switch
    {
        33555829 => typeof(VectorMapStyleControl).TypeHandle,
        33555812 => typeof(CalibrationPage).TypeHandle,
        _ => typeof(SharedLocationControl).TypeHandle,
    };

    /// <summary>
    /// The returned result is discarded.
    /// </summary>
    internal static void RemoveMapSelection(object map, object selection) => _ = ((LanraVia.Maps.IMapControlQvm3) map).RemoveSelection((Selection) selection);
    internal static void SetLabelText(object label, object text) => ((LabelTextbox) label).Text = (string) text;
    internal static object GetLabelText(object label) => ((LabelTextbox) label).Text;
    internal static bool HasLabelValue(object label) => ((LabelTextbox) label).HasValue;
    internal static bool HasRatingValue(object rating) => ((RatingControl) rating).HasValue;
    internal static void SetMarkName(object mark, object name) => ((LanraVia.Db.IMark) mark).Name = (string) name;
    internal static void SetMarkRating(object mark, int rating) => ((LanraVia.Db.IMark) mark).Rating = rating;
    internal static object DoMarkRename(object rename, object name, object markex) => ((LanraVia.Db.RenameX) rename).DoRename((string) name, (LanraVia.Db.IMarkEx) markex);
    internal static void SubscribeLabelEscPressed(object label, LabelTextbox.EnterPressedDelegate handler) => ((LabelTextbox) label).OnEscPressed += handler;

    /// <summary>Runs action once unsaved edits are dealt with; nothing runs when the user cancels.</summary>
    private async System.Threading.Tasks.Task CheckDirtySave(Func<System.Threading.Tasks.Task> action)
    {
        // The action starts only after the dirty check has finished and returned true.
        if (await CheckDirtySavedCancel())
            await action();
    }

    /// <summary>Builds the pages for the kind of the selection just set.</summary>
    private void InitTabs(LazyTabControl tabs)
    {
        // The selection is held locally because _selection is cleared before SelectTabAsync
        // receives it.
        var selection = _selection;
        _selection = null;
        tabs.Pages.Clear();
        // The task is discarded, so the handler is removed without waiting for the tab selection
        // to finish.
        _ = SelectTabAsync(selection, null);
        // ShowDetails attaches the tab handler itself once the pages stand.
        tabs.SelectedIndexChanged -= OnTabSelectionChanged;
    }

    public System.Threading.Tasks.Task UpdateAfterUnitsChange()
    {
        // Without a selection there is nothing to redraw, and the task is still returned already
        // completed.
        if (_selection != null)
            InvokeRefreshDetails();
        return System.Threading.Tasks.Task.CompletedTask;
    }

    private System.Threading.Tasks.Task RefreshDetailsAsync()
    {
        InvokeRefreshDetails();
        return System.Threading.Tasks.Task.CompletedTask;
    }

    /// <summary>
    /// The planner comes from the first mark as a mark with points, or else as a waypoint; it is
    /// null for any other mark or no selection.
    /// </summary>
    private ITourPlanner TourPlanner => (_selection?.MarkExFirstItem as IMarkWithPointsEx)?.TourPlanner ?? (_selection?.MarkExFirstItem as WaypointEx)?.TourPlanner;

    /// <summary>
    /// Each tick calls Save, the deferred save for existing marks.
    /// </summary>
    private void OnSaveTimerTick(object sender, EventArgs e) => Save();

    /// <summary>
    /// Enter saves at once, unlike typing, which only marks the panel dirty.
    /// </summary>
    private void OnNameEnterPressed(TextControl sender) => UpdateFromSelection(true, true);

    private async void OnSaveRequestedAsync(object sender, EventArgs e) => await SaveChangesP();

    /// <summary>Shows the selection in the explorer.</summary>
    private void OnShowInXplorer(object sender, EventArgs e)
    {
        // The Properties state is applied before Execute, so the command manager holds this
        // selection when the explorer command runs.
        ApplySelectionCreator(GetCommandManager(), _selection, this, LanraVia.Db.SelectionCreator.Properties);
        QvxApp.CommandManager.ShowInXplorerCommand.Execute();
    }

    /// <summary>Lets the user pick the table a new mark goes into.</summary>
    private async void OnChangeTableAsync(object sender, EventArgs e) => await SelectTable.ShowSelectAsync(_selection);

    /// <summary>Closes the tour plan.</summary>
    private async void OnCloseTourPlanAsync(object sender, EventArgs e) => await (TourPlanner?.SetActive(false) ?? System.Threading.Tasks.Task.CompletedTask);

    /// <summary>Starts a new tour plan.</summary>
    private async void OnNewTourPlanAsync(object sender, EventArgs e) => await (TourPlanner?.SetActive(true) ?? System.Threading.Tasks.Task.CompletedTask);

    /// <summary>Handlers that need no panel: the name field's Esc and the row buttons of the explorer list.</summary>
    private sealed class DelegateCache
    {
        /// <summary>
        /// A single shared instance serves all panels, since the handlers use only the active
        /// explorer.
        /// </summary>
        public static readonly DelegateCache Instance = new DelegateCache();

        /// <summary>
        /// Esc moves focus to the active explorer list; with no active explorer nothing happens.
        /// </summary>
        public void FocusActiveList(TextControl sender) => QvxApp.XplorerManager.Active?.ListControl.Focus();

        /// <summary>
        /// Moves the list selection one row down; the next handler moves it one row up.
        /// </summary>
        public void SelectNextListRow(object sender, EventArgs e) => QvxApp.XplorerManager.Active?.ListControl.MoveSelectedRow(1);

        public void SelectPreviousListRow(object sender, EventArgs e) => QvxApp.XplorerManager.Active?.ListControl.MoveSelectedRow(-1);
    }
}
