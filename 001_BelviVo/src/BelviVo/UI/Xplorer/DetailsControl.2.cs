using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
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
            _lazyTabControl.SetPageVisibility(typeof(MapCacheControl), IsSelectionSingleMap(_selection) && IsMapTabAvailable(GetSelectionMarkFirstItem(_selection) as LanraVia.Db.MapItem));
            LoadLazyTabPageOfType(_lazyTabControl, typeof(CalibrationPage), _selection.IsSingleMap && !IsCalibrationNotNeeded((GetSelectionMarkFirstItem(_selection) as LanraVia.Db.MapItem).Calibration) && !(GetSelectionMarkFirstItem(_selection) as LanraVia.Db.MapItem).Qv7CantUse);
        }
        else if (_selection.Datatype == LanraVia.Db.EnumsConsts.eDatatypes.Waypoint)
        {
            _lazyTabControl.SetPageVisibility(typeof(SharedLocationControl), _selection.IsSharedLocation);
        }
        SetControlEnabled(_txtName, !_selection.IsStandardDb && !IsSelectionFolders(_selection) && (_selection.IsWritable || IsSelectionBasicDatabaseMarkNew(_selection)));
        ((Control) _txtName).Visible = _selection.Datatype != LanraVia.Db.EnumsConsts.eDatatypes.Group;
        // Distinct values let one shared name or rating be told apart from mixed ones.
        List<string> list1 = _selection.Select<LanraVia.Db.IMarkEx, string>((Func<LanraVia.Db.IMarkEx, string>) (_ => _.Mark.Name)).Distinct<string>().ToList<string>();
        _txtName.SetTextFromValues(list1);
        List<int> list2 = _selection.Select<LanraVia.Db.IMarkEx, int>((Func<LanraVia.Db.IMarkEx, int>) (_ => _.Mark.Rating)).Distinct<int>().ToList<int>();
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

    /// <summary>
    /// Sets the edit state: a and b as UpdateFromSelection takes them.
    /// </summary>
    internal Task zGE(bool a, bool b = true)
    {
        UpdateFromSelection(a, b);
        return Task.CompletedTask;
    }

    /// <summary>What the edits of the pages change, with the name and rating written to the marks.</summary>
    private void GetWhatsChanging(out WhatsChanging whatsChanging)
    {
        SaveChanges2(out whatsChanging);
    }

    private void eGp(out WhatsChanging whatsChanging)
    {
        SaveChanges2(out whatsChanging);
    }

    private void LazyUnLoad(bool a, bool b)
    {
        LazyLoadAllTabs();
    }

    private void SetDirty(bool dirty)
    {
        MarkDirty(dirty);
    }

    private Task RefreshDetailsAsync()
    {
        InvokeRefreshDetails();
        return Task.CompletedTask;
    }

    /// <summary>Saves the edits, as the Save button does.</summary>
    private async Task VGH()
    {
        await SaveChangesP();
    }

    /// <summary>The pages show the marks again, as they were read.</summary>
    private void DGb()
    {
        InvokeRefreshDetails();
    }

    /// <summary>The edits are saved, or dropped, before another selection is shown.</summary>
    private async Task CheckDirtySave(Func<Task> showaction)
    {
        if (await CheckDirtySavedCancel())
            await showaction();
    }

    /// <summary>The pages of the selection's kind.</summary>
    private void InitTabs(LazyTabControl tabcontrol)
    {
        tabcontrol.SelectedIndexChanged -= OnTabSelectionChanged;
        tabcontrol.Pages.Clear();
        var datatype = _selection.Datatype;
        if (datatype != LanraVia.Db.EnumsConsts.eDatatypes.GpsDevice)
            tabcontrol.Pages.Add(new InfoControl(this));
        if (datatype == LanraVia.Db.EnumsConsts.eDatatypes.GpsDevice)
            tabcontrol.Pages.Add(new GpsOnlineControl(this));
        if (datatype == LanraVia.Db.EnumsConsts.eDatatypes.Waypoint || datatype == LanraVia.Db.EnumsConsts.eDatatypes.Route || datatype == LanraVia.Db.EnumsConsts.eDatatypes.Track)
        {
            tabcontrol.Pages.Add(new LinksControl(this));
            tabcontrol.Pages.Add(new StyleControl(this));
        }
        if (datatype == LanraVia.Db.EnumsConsts.eDatatypes.Track)
        {
            tabcontrol.Pages.Add(new XYControl(this));
            tabcontrol.Pages.Add(new TrackDetailsControl(this));
            tabcontrol.Pages.Add(new TrackpointsControl(this));
        }
        else if (datatype == LanraVia.Db.EnumsConsts.eDatatypes.Route)
        {
            tabcontrol.Pages.Add(new XYControl(this));
            tabcontrol.Pages.Add(new RouteControl(this));
            tabcontrol.Pages.Add(new RoadbookControl(this));
        }
        else if (datatype == LanraVia.Db.EnumsConsts.eDatatypes.Map)
        {
            tabcontrol.Pages.Add(new MapInfoPage(this));
            tabcontrol.Pages.Add(new CalibrationPage(this));
            tabcontrol.Pages.Add(new VectorMapStyleControl(this));
            tabcontrol.Pages.Add(new MapCacheControl(this));
            tabcontrol.Pages.Add(new MapLegend(this));
        }
        else if (datatype == LanraVia.Db.EnumsConsts.eDatatypes.Waypoint)
            tabcontrol.Pages.Add(new SharedLocationControl(this));
        else if (datatype == LanraVia.Db.EnumsConsts.eDatatypes.Drawing)
            tabcontrol.Pages.Add(new DrawingDetailsControl(this));
        else if (datatype == LanraVia.Db.EnumsConsts.eDatatypes.Photo)
        {
            tabcontrol.Pages.Add(new PhotoMetaControl(this));
            tabcontrol.Pages.Add(new PhotoDetailsControl(this));
        }
        RefreshDetailsView();
        UpdateToolbarState();
    }

    /// <summary>A details control of a selection, outside the explorer.</summary>
    public DetailsControl(Selection selection) : this(null, null, null)
    {
        _selection = selection;
    }

    /// <summary>The pages show the values in the new units.</summary>
    public Task UpdateAfterUnitsChange()
    {
        if (_selection != null)
            InvokeRefreshDetails();
        return Task.CompletedTask;
    }

    private static void InvokeTabSelected(LazyTabPage tab)
    {
        tab.TabSelected();
    }

    private static object GetApplicationInstance()
    {
        return Application.Instance;
    }

    private static object GetSelectedPage(object tabcontrol)
    {
        return ((TabControl) tabcontrol).SelectedPage;
    }

    private static bool CheckAfterMouseDownSelection(LazyTabPage page)
    {
        return page.CheckSelectionAfterMouseDown();
    }

    private static void UnloadLazyTabPage(LazyTabPage page)
    {
        page.LazyUnLoad();
    }

    private static void LoadLazyTabPageOfType(LazyTabControl tabcontrol, Type type, bool visible)
    {
        tabcontrol.SetPageVisibility(type, visible);
    }

    private static object GetCommandManager()
    {
        return QvxApp.CommandManager;
    }

    private static void ApplySelectionCreator(object commandmanager, Selection selection, Control control, LanraVia.Db.SelectionCreator creator)
    {
        ((CommandManager) commandmanager).ApplySelectionState(selection, control, creator);
    }

    private static async void UpdateCommandsAfterChange(object commandmanager, Selection selection, Control control, WhatsChanging changing)
    {
        await ((CommandManager) commandmanager).UpdateAfterChange(selection, control, changing);
    }

    private static bool IsSelectionWritable(Selection selection) => selection.IsWritable;
    private static bool IsSelectionNewMark(Selection selection) => selection.IsNewMark;
    private static bool IsSelectionBasicDatabaseMarkNew(Selection selection) => selection.IsBasicDatabaseMarkNew;
    private static bool IsSelectionTourPlanning(Selection selection) => selection.IsTourPlanning;
    private static bool IsSelectionSingleMap(Selection selection) => selection.IsSingleMap;
    private static bool IsSelectionFolders(Selection selection) => selection.IsFolders;
    private static bool IsSelectionEmpty(Selection selection) => selection == null || selection.IsEmpty;
    private static object GetSelectionMarkFirstItem(Selection selection) => selection.MarkFirstItem;

    /// <summary>Track points and route points are rows of the list of their track or route.</summary>
    private static bool IsSelectionTrackpointOrRouteWp(Selection selection)
        => selection.Datatype == LanraVia.Db.EnumsConsts.eDatatypes.Trackpoint || selection.Datatype == LanraVia.Db.EnumsConsts.eDatatypes.RouteWaypoint;

    private static void SetListControlIndex(ListControl list, int index)
    {
        list.SelectRow4(index);
    }

    /// <summary>True when the new selection lies inside the shown one.</summary>
    private static bool IsSelectionParentOf(Selection selection, Selection other)
        => !IsSelectionEmpty(other) && selection.Any(m => m.IsSame(other.Parent.MarkExFirstItem));

    private static bool IsSelectionIntersecting(Selection selection, Selection other)
        => selection.Intersects(other);

    /// <summary>The cache page is offered for maps that load tiles from a server.</summary>
    private static bool IsMapTabAvailable(LanraVia.Db.MapItem map) => map != null && !string.IsNullOrEmpty(map.Source) && map.Source.Contains("://");

    /// <summary>Web Mercator tiles are placed by their source; they need no calibration.</summary>
    private static bool IsCalibrationNotNeeded(LanraVia.Maps.Projection.CalibrationInfo calibration) => calibration != null && calibration.CalMode == LanraVia.Maps.Projection.CalMode.WebMercator;

    private static void SetControlEnabled(object control, bool enabled)
    {
        ((Control) control).Enabled = enabled;
    }

    private static void SetCommandMenuText(object command, object text)
    {
        ((Command) command).MenuText = (string) text;
    }

    private static void SetCommandImage(object command, object image)
    {
        ((Command) command).Image = (Eto.Drawing.Image) image;
    }

    private static void SetStatusButtonAllowedInitially(object button, Imaging.LicenseFeature feature)
    {
        ((StatusButtonEx) button).AllowedInitially = feature;
    }

    private static void SetTimerInterval(object timer, double seconds)
    {
        ((UITimer) timer).Interval = seconds;
    }

    private static void StartTimer(object timer)
    {
        ((UITimer) timer).Start();
    }

    private static object GetRegistryObject(int id)
    {
        return Imaging.StringResources.aJl2(id);
    }

    private static object GetCloseButtonText()
    {
        return LanraVia.Localization.AppResources.CloseButton;
    }

    private static object GetShowInDbText()
    {
        return LanraVia.Localization.AppResources.TextShowInDb;
    }

    private static object ConcatFourStrings(object a, object b, object c, object d)
    {
        return (string) a + (string) b + (string) c + (string) d;
    }

    private static object GetDatabaseNameForMark(IMarkEx markex, bool addnewifnew)
    {
        return LanraVia.Db.DbHelper.GetDatabaseName(markex, addnewifnew);
    }

    private static object GetMapsManager()
    {
        return QvxApp.MapsManager;
    }

    private static async void RemoveMapSelection(object mapcontrol, Selection selection)
    {
        await ((SylaNor.Maps.WorldMapControl) mapcontrol).RemoveSelection(selection);
    }

    private static void SetLabelText(object label, string text)
    {
        ((LabelTextbox) label).SetTextWithoutEvents(text);
    }

    private static string GetLabelText(object label)
    {
        return ((LabelTextbox) label).Text;
    }

    private static bool HasLabelValue(object label)
    {
        return ((LabelTextbox) label).HasValue;
    }

    private static bool HasRatingValue(object rating)
    {
        return ((RatingControl) rating).HasValue;
    }

    private static void SetMarkName(IMark mark, string name)
    {
        mark.Name = name;
    }

    private static void SetMarkRating(IMark mark, int rating)
    {
        mark.Rating = rating;
    }

    private static string DoMarkRename(LanraVia.Db.RenameX rename, string name, IMarkEx markex)
    {
        return rename.DoRename(name, markex);
    }

    /// <summary>The timer saves the edits once, then stops.</summary>
    private void OnTimerTickAsync(object sender, EventArgs e)
    {
        _timer.Stop();
        _timer = null;
        Save();
    }

    private async void OnSaveRequestedAsync(object sender, EventArgs e)
    {
        _save = true;
        Save();
        await Task.CompletedTask;
    }

    /// <summary>Shows the marks in the explorer (the command's menu text names the database).</summary>
    private async void OnDeleteRequestedAsync(object sender, EventArgs e)
    {
        await QvxApp.XplorerManager.SelectMarkAsync(_selection.MarkExFirstItem);
    }

    /// <summary>Moves a new mark into another table of its database.</summary>
    private async void OnRefreshRequestedAsync(object sender, EventArgs e)
    {
        await SelectTable.ShowSelectAsync(_selection);
        UpdateToolbarState();
    }

    private void OnSelectionChangedAsync(object sender, EventArgs e)
    {
        (ParentWindow as Window)?.Close();
    }

    private async void OnNameEditedAsync(TextControl control)
    {
        UpdateFromSelection(true, true);
        await Task.CompletedTask;
    }

    /// <summary>A new record beside the planned one, through the explorer's Add command.</summary>
    private void OnNewCommandExecuted(object sender, EventArgs e)
    {
        QvxApp.XplorerManager.Active?.AddCommand.Execute();
    }

    private static void SubscribeLabelEscPressed(LabelTextbox label, LabelTextbox.EnterPressedDelegate handler)
    {
        label.OnEscPressed += handler;
    }

    /// <summary>The handlers of the name box and the previous and next buttons.</summary>
    private sealed class DelegateCache
    {
        public static readonly DelegateCache Instance = new DelegateCache();

        /// <summary>Escape in the name box puts the mark's name back.</summary>
        internal void ApplyTextAsync(TextControl control)
        {
            Instance_?.InvokeRefreshDetails();
        }

        /// <summary>The next row of the explorer list.</summary>
        internal void OnListChangedAsync(object sender, EventArgs e)
        {
            XplorerControlWithToolbar.Instance?.ListControl.SelectRow2(1);
        }

        /// <summary>The previous row of the explorer list.</summary>
        internal void OnListResetAsync(object sender, EventArgs e)
        {
            XplorerControlWithToolbar.Instance?.ListControl.SelectRow2(-1);
        }

        static DetailsControl Instance_ => DetailsControl.Instance;
    }
}
