/*
 * Builds and maintains a panel tree that lists, for each map control held by the maps manager, the
 * marks currently loaded in it. The marks are grouped either by datatype or by data source,
 * following the PMTreemodeDatatype map setting. RefreshTree rebuilds the whole store on the UI
 * thread through Refresh_Action and AddSubCategories, reusing cached nodes keyed by mark name and
 * map control id. Change notifications either refresh the affected nodes in place or trigger a
 * full rebuild, and selection changes in the tree drive map highlighting through UpdateHighlight.
 * A single static Instance backs CurrentProject, the project caption and the IsMarkShownInManager
 * filter, so those fall back to defaults until an instance exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using Imaging;
using LanraVia.Db;
using LanraVia.DragDrop;
using LanraVia.Geo;
using LanraVia.Localization;
using static LanraVia.Maps.MapHelpers;
using BelviVo.Settings;
using BelviVo.UI.Controls;
using BelviVo.UI.Xplorer;
using SylaNor.Maps;
using SylaNor.Maps.World;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace BelviVo.UI.Maps
{
  public class ProjectManagerControl : TableLayout, ISelectionUpdater, IPresenterExtra, IControl, IDragDrop
  {
    /// <summary>
    /// Name given to each map's internal category node; AddOrUpdateTreeItem also compares cache
    /// keys against it when setting a new node's initial expansion.
    /// </summary>
    internal static string _internal = "";

    /// <summary>
    /// Shared instance read by the static members; InstanceCreate fills it lazily, but it can also
    /// be assigned directly.
    /// </summary>
    public static ProjectManagerControl Instance { get; set; }

    /// <summary>
    /// Creates the instance bound to QvxApp.MapsManager on first access and returns the same one
    /// afterwards; no locking is done around the null check.
    /// </summary>
    public static ProjectManagerControl InstanceCreate
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        if (Instance == null)
        {
          Instance = new ProjectManagerControl(QvxApp.MapsManager);
        }

        return Instance;
      }
    }

    /// <summary>
    /// Showing or hiding the right-hand panel and setting the toolbar check button go together
    /// here, so the two stay in step.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SetProjectManagerVisible(bool state)
    {
      QvxApp.MainWindow.ShowPanel(MainWindowLayoutPosition.Right, typeof(ProjectManagerControl).Name, state);
      QvxApp.MainWindow.ProjectManagerCheckButton.SetChecked(state);
    }

    public int UniqueId { get; private set; }

    /// <summary>
    /// Order matters: the node cache and previous selection must exist, and the column and button
    /// bar must be built, before the first RefreshTree fills the store and the control registers
    /// for command manager updates.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ProjectManagerControl(MapsManager mapsManager)
    {
      UniqueId = LanraVia.Db.DbExtensions.NewNextID;
      _treenodeCache = new Dictionary<string, PmTreeGridItem>();
      _prevSelection = new LanraVia.Db.Selection();

      _mapsManager = mapsManager;

      _tree = new ListPresenter(SelectionCreator.Project, this, null, true, true, false)
      {
        ShowHeader = false
      };
      _tree.Columns.Add(new PresenterExtensions.PresenterGridColumn
      {
        DataCell = new CheckboxImageTextCell()
      });
      // Unselected rows that belong to a map control other than the active one are drawn gray;
      // selected rows keep the default color. The cast expects every row to be a PmTreeGridItem.
      _tree.CellFormatting += (_, e) =>
      {
        if (!_tree.SelectedItems.Contains(e.Item))
        {
          if (QvxApp.MapsManager.Active.UniqueId != (e.Item as PmTreeGridItem)!.MapcontrolId)
          {
            e.ForegroundColor = Colors.Gray;
          }
        }
      };
      // With text wrapping on, the single column is made to fill the width.
      if (QvxApp.Settings.XPlorer.ListTreeTextWrap)
      {
        _tree.FillColumn = 0;
      }

      Rows.Add(new TableRow(GetButtonBar()));
      Rows.Add(new TableRow(_tree) { ScaleHeight = true });

      RefreshTree();
      QvxApp.CommandManager.AddMoreUpdater(this);
    }

    private BelviVo.UI.Xplorer.ListPresenter _tree;
    private MapsManager _mapsManager;
    private Dictionary<string, PmTreeGridItem> _treenodeCache;
    private Label _projectLabel;
    private ProjectEx _project;

    public void OnLocationAreaChanged(LanraVia.Geo.LocationArea pLocationSel)
    {
    }

    /// <summary>
    /// Any delete rebuilds the whole tree, whatever marks the selection holds.
    /// </summary>
    public async Task UpdateAfterDelete(LanraVia.Db.Selection selection)
    {
      RefreshTree();
    }

    /// <summary>
    /// Chooses between a full rebuild and an in-place node refresh. Reload always rebuilds. Project
    /// selections matter only when one of them is the current project, which is then replaced by
    /// the first item, updating the caption. In data-source mode, changes to marks that are not
    /// basic database marks rebuild; everything else refreshes the existing nodes.
    /// </summary>
    public async Task UpdateAfterChange(LanraVia.Db.Selection selection, Control sender, WhatsChanging whatschanging)
    {
      if (whatschanging == WhatsChanging.Reload)
      {
        RefreshTree();
        return;
      }

      if (selection.IsProjects)
      {
        if (selection.Find(m => DbExtensions.IsSame(m, CurrentProject)) != null)
          CurrentProject = selection.MarkExFirstItem as ProjectEx;
        return;
      }

      if (!selection.IsBasicDatabaseMark && !((MapSettings)QvxApp.Settings.Maps).PMTreemodeDatatype)
      {
        RefreshTree();
        return;
      }

      await _tree.RefreshNodes(selection);

      // After the refresh, the POI category children of each POI-source mark are pointed at the
      // updated mark object, since AddSubCategories built them from the earlier one.
      foreach (var markex in selection.Where(m => DbExtensions.IsPoiSource(m)))
      {
        var item = _tree.FindNode(markex, false)?.Result;
        if (item == null)
          continue;

        foreach (var child in item.Children)
          ((ListPresenterItem)child).MarkEx = markex;
      }
    }

    /// <summary>
    /// Handled as a change with no sender, so the same rebuild-or-refresh rules apply.
    /// </summary>
    public async Task UpdateAfterNew(LanraVia.Db.Selection selection, bool bSkipSelection)
    {
      await UpdateAfterChange(selection, null, 0);
    }

    /// <summary>
    /// Returns the cached node for this mark in this map control, creating it on first use. The key
    /// is the mark name and map id, e.g. "Tracks/7", with "/" and the datatype appended for
    /// categories. Reusing nodes keeps their identity and expansion across rebuilds. Children are
    /// cleared unless the node already sits under the given parent, so a node met again in the same
    /// pass keeps what it gained earlier.
    /// </summary>
    private PmTreeGridItem AddOrUpdateTreeItem(IMarkEx markex, MapControlWithToolbar mapcontrol, PmTreeGridItem parentnode = null)
    {
      string key = string.Concat(markex.Mark.Name, "/", mapcontrol.UniqueId.ToString());
      if (markex is CatEx)
        key = string.Concat(key, "/", (markex.Mark as Categorie).Datatype.ToString());

      if (!_treenodeCache.ContainsKey(key))
      {
        var newnode = new PmTreeGridItem(markex);
        newnode.Expanded = key != _internal;
        newnode.MapcontrolId = mapcontrol.UniqueId;
        _treenodeCache.Add(key, newnode);
      }

      var node = _treenodeCache[key];
      if (parentnode == null || !parentnode.Children.Contains(node))
        node.Children.Clear();

      return node;
    }

    /// <summary>
    /// Repeated calls with the same state do nothing; leaving suspension triggers one rebuild to
    /// catch up on changes skipped meanwhile.
    /// </summary>
    public void SetSuspended(bool suspend)
    {
      if (suspend == _suspended)
        return;

      _suspended = suspend;

      if (!_suspended)
        RefreshTree();
    }

    /// <summary>
    /// Only asks the presenter to reload; unlike RefreshTree it builds no nodes and ignores
    /// suspension.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void ReloadTree()
    {
      _tree.ReloadData();
    }

    /// <summary>
    /// Deletes all entries in the tree and repopulates it from data.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void RefreshTree()
    {
      // While suspended the rebuild is skipped entirely; SetSuspended(false) runs it later.
      if (_suspended)
        return;

      // The rebuild runs through Application.Invoke so it happens on the UI thread whatever thread
      // the caller is on.
      Eto.Forms.Application.Instance.Invoke(Refresh_Action);
    }

    /// <summary>
    /// For each map control this makes a master folder node titled after the map, an internal
    /// category node, then the datatype groups, and sorts the master node's children by SortName
    /// ignoring case. Item counts before and after decide whether the project is marked dirty.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Refresh_Action()
    {
      var store = new TreeGridItemCollection();
      // Item count before the rebuild, compared at the end.
      int prevcount = PresenterExtensions.GetAllItems(_tree).Count();

      foreach (var mapcontrol in _mapsManager)
      {
        // The folder wrapper is new on each pass, but its key of title and map id returns the same
        // cached master node.
        var folder = new FolderEx(new FolderItem { Name = mapcontrol.Title }, QvxApp.DatabaseFactory);
        var masternode = AddOrUpdateTreeItem(folder, mapcontrol);
        store.Add(masternode);

        // Category with a hidden checkbox that collects the internal marks StandardMaps allows in
        // the manager.
        var internalnode = new Categorie();
        internalnode.Datatype = 0;
        internalnode.Name = _internal;
        internalnode.Flags = int.MinValue;
        var internalpmcatnode = AddOrUpdateTreeItem(new CatEx(internalnode, null), mapcontrol);
        internalpmcatnode.CheckBoxVisible = false;
        masternode.Children.Add(internalpmcatnode);

        // Groups are added in this fixed order, though the sort below decides the final order
        // among siblings.
        AddSubCategories(eDatatypes.Note, mapcontrol, masternode, internalpmcatnode);
        AddSubCategories(eDatatypes.Route, mapcontrol, masternode, internalpmcatnode);
        AddSubCategories(eDatatypes.Track, mapcontrol, masternode, internalpmcatnode);
        AddSubCategories(eDatatypes.Waypoint, mapcontrol, masternode, internalpmcatnode);
        AddSubCategories(eDatatypes.Photo, mapcontrol, masternode, internalpmcatnode);
        AddSubCategories(eDatatypes.Map, mapcontrol, masternode, internalpmcatnode);
        AddSubCategories(eDatatypes.SharedLocation, mapcontrol, masternode, internalpmcatnode);
        AddSubCategories(eDatatypes.Tour, mapcontrol, masternode, internalpmcatnode);

        masternode.Children.Sort((x, y) => string.Compare((x as PmTreeGridItem).SortName, (y as PmTreeGridItem).SortName, StringComparison.CurrentCultureIgnoreCase));
        masternode.Expanded = true;
      }

      // When the tree has focus, the command manager's selection state is reapplied for project
      // selections before the store is replaced.
      if (HasFocus)
        QvxApp.CommandManager.ApplySelectionState(null, this, SelectionCreator.Project);

      // Exceptions from binding the new store are swallowed, so the method still reaches the count
      // check.
      try
      {
        _tree.DataStore = store;
      }
      catch (Exception) { }

      // Dirty is set only when the item count changed, e.g. 12 items before and 13 after adds "*"
      // to the caption; an equal count with different marks leaves it as it was. Only
      // SaveCurrentProject clears it.
      if (PresenterExtensions.GetAllItems(_tree).Count() == prevcount)
        return;

      Dirty = true;
    }

    private bool _suspended;

    /// <summary>
    /// Toggle read by PmItemMatches: when checked, only marks selected in this tree pass
    /// IsMarkShownInManager.
    /// </summary>
    private CheckButtonEx _editSelectedInPmOnly;
    /// <summary>
    /// Last highlighted selection, kept so the next update can unhighlight it first.
    /// </summary>
    private Selection _prevSelection;

    /// <summary>
    /// Fetches one datatype's loaded marks from the map control, filters them per group and
    /// attaches them under the master node. Waypoint keeps non-shared waypoints with a nonzero Id,
    /// Photo keeps Photo marks, Map keeps marks with Id 0, and SharedLocation keeps shared-location
    /// waypoints. Exceptions are swallowed per call, so one failing datatype leaves the other
    /// groups in place.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void AddSubCategories(eDatatypes customgroup, MapControlWithToolbar mapcontrol, PmTreeGridItem maintreenode, PmTreeGridItem internalnode)
    {
      try
      {
        var markexes = mapcontrol.GetLoadedMarks(customgroup);

        if (customgroup == eDatatypes.Waypoint)
        {
          markexes = markexes.Where(m => m.Mark is Waypoint waypoint && !waypoint.IsSharedLocation && waypoint.Id != 0).ToList();
        }
        else if (customgroup == eDatatypes.Photo)
        {
          markexes = markexes.Where(m => m.Mark is Photo).ToList();
        }
        else if (customgroup == eDatatypes.Map)
        {
          markexes = markexes.Where(m => m.Mark.Id == 0).ToList();
        }
        else if (customgroup == eDatatypes.SharedLocation)
        {
          markexes = markexes.Where(m => m.Mark is Waypoint waypoint && waypoint.IsSharedLocation).ToList();
        }

        // Adds one category child per POI category of a POI-source map mark, skipping IsQVWP
        // categories; marks with no POI categories get no children.
        Action<PmTreeGridItem, IMarkEx> addsubnodes = (parentnode, markex) =>
        {
          if (!DbExtensions.IsPoiSource(markex))
            return;

          var poicategories = (markex as MapEx).PoiSource.PoiCategories;
          if (poicategories == null)
            return;

          foreach (var category in poicategories)
          {
            if (category.IsQVWP)
              continue;

            parentnode.Children.Add(new PmCatTreeGridItem(markex, category) { MapcontrolId = mapcontrol.UniqueId });
          }
        };

        // Internal marks go under the internal node only when InternalIncludePm allows, and are
        // dropped otherwise; other marks go under the given parent together with their POI
        // categories.
        Action<PmTreeGridItem, IMarkEx> addmarknode = (parentnode, markex) =>
        {
          var marknode = new PmTreeGridItem(markex) { MapcontrolId = mapcontrol.UniqueId };
          if (StandardMaps.IsInternal(markex.Mark))
          {
            if (StandardMaps.InternalIncludePm(markex.Mark))
              internalnode.Children.Add(marknode);
            return;
          }

          parentnode.Children.Add(marknode);
          addsubnodes(marknode, markex);
        };

        // A datatype with no loaded marks adds nothing, not even an empty group.
        if (markexes.Count <= 0)
          return;

        // Datatype mode: one category named by DbHelper.DatatypesToString with marks ordered by
        // Layer. It is attached only if some mark landed in it, so a datatype holding only
        // internal marks shows no group.
        if (((MapSettings)QvxApp.Settings.Maps).PMTreemodeDatatype)
        {
          var datatypeCategory = new Categorie { Datatype = customgroup };
          datatypeCategory.Name = DbHelper.DatatypesToString(customgroup);
          var datatypenode = AddOrUpdateTreeItem(new CatEx(datatypeCategory, null), mapcontrol, null);

          foreach (var markex in markexes.OrderBy(m => m.Mark.Layer).ToList())
            addmarknode(datatypenode, markex);

          if (datatypenode.Children.Count > 0)
            maintreenode.Children.Add(datatypenode);
          return;
        }

        // Data-source mode: marks are walked in UID string order and a new source node starts
        // whenever the source name differs from the previous mark's. For sources ordered A, A, B,
        // A, the third A gets the cached A node back with its two children kept, because it is
        // already under the master node.
        var lasttext = string.Empty;
        PmTreeGridItem dsnode = null;
        foreach (var markex in markexes.OrderBy(m => UID.Create(m).ToString()))
        {
          var marknode = new PmTreeGridItem(markex) { MapcontrolId = mapcontrol.UniqueId };
          if (StandardMaps.IsInternal(markex.Mark))
          {
            if (StandardMaps.InternalIncludePm(markex.Mark))
              internalnode.Children.Add(marknode);
            continue;
          }

          // Marks with a viewmodel are grouped by database name and their own datatype; others by
          // their Source followed by the localized AppBarNewText, as DbMarks.
          var ds = markex.Viewmodel != null
            ? DbHelper.GetDatabaseName(markex, false)
            : string.Concat(markex.Mark.Source, "", AppResources.AppBarNewText, "");
          var datatype = markex.Viewmodel != null ? markex.Datatype : eDatatypes.DbMarks;

          if (ds != lasttext)
          {
            var node = new Categorie { Datatype = datatype };
            node.Name = ds;
            dsnode = AddOrUpdateTreeItem(new CatEx(node, null), mapcontrol, maintreenode);
            lasttext = ds;

            if (!maintreenode.Children.Contains(dsnode))
              maintreenode.Children.Add(dsnode);
          }

          dsnode.Children.Add(marknode);
          addsubnodes(marknode, markex);
        }
      }
      catch (Exception) { }
    }

    /// <summary>
    /// The menu is rebuilt on every click, so enabled states and check marks reflect the current
    /// project and settings. The bar also holds the draw-only-selected toggle, the highlight toggle
    /// and the project caption label.
    /// </summary>
    private Eto.Forms.Control GetButtonBar()
    {
      var pmbutton = ToolbarExExtensions.CreateToolbarButton("pm_16x16.png", "", "", "faq_userpois_review_projectmanager");
      pmbutton.Click += (_, _) =>
      {
        var menu = new ContextMenuEx();
        // "Show in database" is enabled only with a current project; the project commands are
        // gated on LicenseFeature.Projects.
        menu.Items.Add(new PopupMenuCommandEx(async (s, e) => await QvxApp.XplorerManager.ProcessMarkAsync(CurrentProject)) { Text = AppResources.TextShowInDb, AllowedInitially = LicenseFeature.Projects, Enabled = CurrentProject != null }, 0);
        // Save runs without being awaited; its task is discarded.
        menu.Items.Add(new PopupMenuCommandEx((s, e) => _ = SaveCurrentProject()) { Text = AppResources.AppBarSaveText, AllowedInitially = LicenseFeature.Projects }, 0);
        menu.Items.Add(new PopupMenuCommandEx((s, e) => NewProject()) { Text = LanraVia.Localization.AppResources.TextNewProject, AllowedInitially = LicenseFeature.Projects }, 0);
        menu.Items.Add(new SeparatorMenuItem());

        // The two check items act as a radio pair over PMTreemodeDatatype; clicking the active one
        // returns early, so the tree is rebuilt only when the mode actually flips.
        var groupByDatatype = new CheckMenuItem { Text = AppResources.PmTextGroupByDatatype, Checked = ((MapSettings)QvxApp.Settings.Maps).PMTreemodeDatatype };
        groupByDatatype.Click += (_, _) =>
        {
          if (((MapSettings)QvxApp.Settings.Maps).PMTreemodeDatatype)
            return;

          ((MapSettings)QvxApp.Settings.Maps).PMTreemodeDatatype = true;
          RefreshTree();
        };
        menu.Items.Add(groupByDatatype);

        var notgroupByDatasource = new CheckMenuItem { Text = AppResources.PmTextGroupByDatasource, Checked = !((MapSettings)QvxApp.Settings.Maps).PMTreemodeDatatype };
        notgroupByDatasource.Click += (_, _) =>
        {
          if (!((MapSettings)QvxApp.Settings.Maps).PMTreemodeDatatype)
            return;

          ((MapSettings)QvxApp.Settings.Maps).PMTreemodeDatatype = false;
          RefreshTree();
        };
        menu.Items.Add(notgroupByDatasource);

        var miExpandAll = new ButtonMenuItem { Text = LanraVia.Localization.AppResources.TextCollapseAll };
        miExpandAll.Click += (_, _) => _tree.CollapseChildren();

        menu.Items.Add(new SeparatorMenuItem());
        menu.Items.Add(miExpandAll);
        menu.Items.Add(new SeparatorMenuItem());

        var closeMenuItem = new ButtonMenuItem { Text = AppResources.CloseButton };
        closeMenuItem.Click += (_, _) => SetProjectManagerVisible(false);
        menu.Items.Add(closeMenuItem);

        menu.ShowMenu(pmbutton);
      };

      // No callback is attached; PmItemMatches reads the state when asked.
      _editSelectedInPmOnly = new CheckButtonEx(null, LanraVia.Localization.AppResources.PmDrawOnlySelected, Eto.Forms.Keys.None, "pm_16x16.png", null, LicenseFeature.None);
      // Stores the setting and reruns highlighting for the current tree selection at once, so
      // unchecking also unhighlights what was highlighted.
      var highlight = new CheckButtonEx(new Action<bool>((bool bChecked) =>
      {
        ((BelviVo.Settings.MapSettings)QvxApp.Settings.Maps).PMHighlightSelectedInMap = bChecked;
        UpdateHighlight(_tree.Selection);
      }), AppResources.PmTextHighlightSelectedInMap, Eto.Forms.Keys.None, "pm_16x16.png", null, LicenseFeature.None);
      highlight.SetChecked(((MapSettings)QvxApp.Settings.Maps).PMHighlightSelectedInMap);

      _projectLabel = new Label { Text = "", VerticalAlignment = VerticalAlignment.Top };

      return new GroupedButtonToolbar(0.85f, pmbutton, highlight.Button, _editSelectedInPmOnly.Button, _projectLabel);
    }

    /// <summary>
    /// With no instance every mark counts as shown. Otherwise it passes if the sender or the match
    /// mark passes PmItemMatches, e.g. toggle on, sender unselected, match selected gives true.
    /// pSender must be an IMarkEx or the cast throws.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsMarkShownInManager(object pSender, IMarkEx pMatchMarkex = null)
    {
      if (Instance == null)
        return true;

      if (Instance.PmItemMatches((IMarkEx)pSender))
        return true;

      return Instance.PmItemMatches(pMatchMarkex);
    }

    /// <summary>
    /// A null mark never matches; with the toggle off any other mark matches, with it on only marks
    /// IsSame to an item of the tree selection.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool PmItemMatches(IMarkEx markex)
    {
      if (markex == null)
        return false;

      if (!_editSelectedInPmOnly.IsChecked)
        return true;

      return this._tree.Selection.Any(s => DbExtensions.IsSame(s, markex));
    }

    /// <summary>
    /// Unhighlights the previous selection if it had tracks, routes or waypoints, then highlights
    /// the new one on the active map, re-sorts layers by draw order and renders. When highlighting
    /// is off it returns after clearing, leaving the previous selection empty.
    /// </summary>
    private async void UpdateHighlight(Selection selection)
    {
      if (selection == null)
        return;

      if (_prevSelection.HasTracksOrRoutesOrWps)
        await QvxApp.MapsManager.Active.UpdateAfterChange(_prevSelection, null, WhatsChanging.Unhighlight);

      _prevSelection.Clear();

      if (!((MapSettings)QvxApp.Settings.Maps).PMHighlightSelectedInMap)
        return;

      if (selection.HasTracksOrRoutesOrWps)
      {
        await QvxApp.MapsManager.Active.UpdateAfterChange(selection, null, WhatsChanging.Highlight);
        var mapcontrol = QvxApp.MapsManager.GetActiveMapControl();
        mapcontrol.Layer.SortByDrawOrder();
        mapcontrol.Render(eRenderLoopFlags.Render);
      }

      _prevSelection = selection.Clone;
    }

    /// <summary>
    /// Static view of the instance's project; setting it while no instance exists is ignored,
    /// otherwise the caption is updated.
    /// </summary>
    public static ProjectEx CurrentProject
    {
      get
      {
        return Instance?._project;
      }
      set
      {
        if (Instance == null)
          return;

        Instance._project = value;
        Instance.SetProjectCaption();
      }
    }

    /// <summary>
    /// Every assignment refreshes the caption, even when the value is unchanged.
    /// </summary>
    private bool Dirty { get { return _dirty; } set { _dirty = value; Instance?.SetProjectCaption(); } }
    private bool _dirty = false;

    /// <summary>
    /// Runs on the UI thread and shows the project name with "*" when dirty, e.g. "Trip*", or
    /// nothing when there is no project.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetProjectCaption()
    {
      Eto.Forms.Application.Instance.Invoke(new System.Action(() =>
      {
        Instance._projectLabel.Text = CurrentProject != null ? CurrentProject.Mark.Name + (Dirty ? "*" : "") : "";
      }));
    }

    /// <summary>
    /// After confirmation, resets every map and clears the current project; Dirty is left as it is.
    /// </summary>
    private void NewProject()
    {
      if (!Helper.ConfirmAction(AppResources.AskNewProject, null, MessageBoxDefaultButton.OK))
        return;

      QvxApp.MapsManager.ResetMaps();
      CurrentProject = null;
    }

    /// <summary>
    /// Builds a project from the open maps. If it is the same as the current project, it is saved
    /// in place, Dirty cleared and a Saved change broadcast. Otherwise defaults are assigned and
    /// the details dialog opens, whose callback makes its result the current project.
    /// </summary>
    private async Task SaveCurrentProject()
    {
      var project = _mapsManager.BuildProjectFromMaps();
      if (DbExtensions.IsSame(project, CurrentProject))
      {
        CurrentProject.Save(true);
        Dirty = false;
        await QvxApp.CommandManager.UpdateAfterChange(new Selection(CurrentProject), this, WhatsChanging.Saved);
        return;
      }

      DefaultTables.AssignDefaultViewmodelAndCat(project);
      QvxApp.XplorerManager.InfoDialogs.ShowDetailsFor(project, s => CurrentProject = s.MarkExFirstItem as ProjectEx, null, null, null, null).UpdateFromSelection(true, false);
    }

    private string _title;
    public string Title
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => _title;
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        _title = value;
      }
    }

    /// <summary>
    /// Plain stored panel values; Order starts at 1.
    /// </summary>
    private int _order = 1;
    public int Order
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => _order;
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        _order = value;
      }
    }

    private readonly UID _content;
    public UID Content => _content;

    public void Close()
    {
    }

    public void ActiveChanged(bool isactive)
    {
    }

    public Task Init(UID uid)
    {
      return Task.CompletedTask;
    }

    public void SetFocus()
    {
    }

    /// <summary>
    /// The tree rejects drops: insertion is off and both allow checks return DropAction.None, so
    /// the drop handlers below do nothing.
    /// </summary>
    bool IDragDrop.AllowInsert => false;

    DropAction IDragDrop.DropAllowSelection(Selection selection, IMarkEx mark, DropAction dropAction)
    {
      return DropAction.None;
    }

    async Task IDragDrop.DropSelection(Selection selection, IMarkEx mark, DropAction dropAction, int dropIndex)
    {
    }

    DropAction IDragDrop.DropAllowFiles(string[] files, IMarkEx mark)
    {
      return DropAction.None;
    }

    async Task IDragDrop.DropFiles(string[] files, IMarkEx mark)
    {
    }

    public Task UpdateAfterUnitsChange()
    {
      return Task.CompletedTask;
    }

    /// <summary>
    /// Tree selection changes start highlighting without awaiting it.
    /// </summary>
    async Task<bool> IPresenterExtra.ProcessSelectionChanged(LanraVia.Db.Selection newselection)
    {
      UpdateHighlight(newselection);
      return false;
    }

    bool IPresenterExtra.ProcessDoubleClick()
    {
      return false;
    }

    void IPresenterExtra.GotFocus()
    {
    }

    /// <summary>
    /// Internal-layer selections get a short menu only for a single drawing: Info when details
    /// flags exist, then Remove from map. Otherwise the active map's drawing entries come first,
    /// skipped when there is no active map or the command returns no IMapControlQvx1, followed by
    /// the standard commands.
    /// </summary>
    void IPresenterExtra.ContextmenuOpening(MenuItemCollection items, ListPresenterItem item)
    {
      if (QvxApp.CommandManager.Selection.IsInternalLayer)
      {
        if (!QvxApp.CommandManager.Selection.IsSingleDrawing)
          return;

        if (QvxApp.CommandManager.Selection.HasAnyDetailsFlag())
        {
          items.Add(QvxApp.CommandManager.InfoCommand.CreateMenuItem());
          items.Add(new SeparatorMenuItem());
        }

        items.Add(QvxApp.CommandManager.RemoveFromMapCommand.CreateMenuItem());
        return;
      }

      var mapControl = QvxApp.MapsManager.ActiveInstance;
      var drawInMap = (mapControl?._mapControlQvm3.PerformCommand(LanraVia.Maps.MapHelpers.Commands.GetIMapControlLanravia1, new object[0]) as IMapControlQvx1)?.DrawInMap;
      drawInMap?.BuildContextMenu(items, QvxApp.CommandManager.Selection.MarkFirstItem, true, true);

      items.AddRange(new List<MenuItem>
      {
        QvxApp.CommandManager.InfoCommand.CreateMenuItem(),
        QvxApp.CommandManager.SaveNewCommand.CreateMenuItem(),
        QvxApp.CommandManager.ShowInXplorerCommand.CreateMenuItem(),
        new SeparatorMenuItem(),
        QvxApp.CommandManager.ShowInMapCommand.CreateMenuItem(),
        QvxApp.CommandManager.RemoveFromMapCommand.CreateMenuItem(),
        new SeparatorMenuItem(),
        QvxApp.MyLocationManager.GotoSelectionCommand.CreateMenuItem(),
        new SeparatorMenuItem(),
        QvxApp.CommandManager.CopyCommand.CreateMenuItem(),
        new SeparatorMenuItem(),
        QvxApp.CommandManager.DeleteCommand.CreateMenuItem(),
        QvxApp.CommandManager.RenameCommand.CreateMenuItem(),
        new SeparatorMenuItem(),
        QvxApp.CommandManager.PrintListCommand.CreateMenuItem(),
        QvxApp.CommandManager.ExportCommand.CreateMenuItem(),
        QvxApp.CommandManager.SendCommand.CreateMenuItem()
      });
    }
  }
}
