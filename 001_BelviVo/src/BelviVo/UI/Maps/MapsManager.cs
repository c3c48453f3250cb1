/*
 * Keeps the list of map controls with toolbars, creating, numbering and closing them, and after
 * each change it refreshes the project manager tree and asks every map to re-render with a
 * window-count flag. It turns between open maps and a project. BuildProjectFromMaps records
 * per-window marks, view state and cursor as ProjectItems. LoadProject applies such items back and
 * creates windows when the project lists more than are open. SaveSettings and LoadLastSessionAsync
 * store and restore that project through QvxApp.Settings.Maps, which also holds the recently shown
 * list used by AddToRecentList and BuildRecentMenu. ProjectManagerControl.Instance and
 * CurrentProject are shared with the project manager, and the _terminating flag makes per-map
 * closing quiet once Close() has started.
 */
using Eto.Drawing;
using Eto.Forms;
using Imaging;
using Newtonsoft.Json;
using QvLoc.Resources;
using LanraVia;
using LanraVia.Db;
using static LanraVia.Db.EnumsConsts;
using LanraVia.Localization;
using LanraVia.Maps;
using BelviVo;
using BelviVo.Settings;
using BelviVo.UI;
using BelviVo.UI.Controls;
using BelviVo.UI.Icons;
using BelviVo.UI.Map;
using BelviVo.UI.Xplorer;
using BelviVo.UI.Xplorer.Dialogs;
using SylaNor.Maps;
using SylaNor.Maps.OTK;
using SylaNor.Maps.World;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Commands = LanraVia.Maps.MapHelpers.Commands;

namespace BelviVo.UI.Maps
{
    /// <summary>
    /// Class managing map controls including saving/loading the project
    /// </summary>
    public class MapsManager : AllControls<MapControlWithToolbar>
    {
        /// <summary>
        /// Open additional rasterized map one scale larger than currently active ont
        /// </summary>
        public StatusButtonEx OpenOtherMapLargerScaleCommand;
        /// <summary>
        /// Open additional rasterized map at largest possible scale
        /// </summary>
        public StatusButtonEx OpenOtherMapLargestScaleCommand;
        /// <summary>
        /// Open additional rasterized map one scale smaller than currently active ont
        /// </summary>
        public StatusButtonEx OpenOtherMapSmallerScaleCommand;
        /// <summary>
        /// Open additional rasterized map at smallest possible scale
        /// </summary>
        public StatusButtonEx OpenOtherMapSmallestScaleCommand;
        /// <summary>
        /// Open additional map
        /// </summary>
        public StatusButtonEx OpenOtherMapCommand;
        /// <summary>
        /// Show recent list
        /// </summary>
        public StatusButtonEx ShowRecentCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="MapsManager" /> class.
        /// </summary>
        public MapsManager():base()
        {
            // The GL diagnosis runs before the commands are built, so every public StatusButtonEx
            // field is set by the time the constructor returns.
            GLDiagnose.RunDiagnose(QvxApp.Diagnose);
            CreateCommands();
        }

        /// <summary>
        /// Create a new map control
        /// </summary>
        /// <returns>Instance</returns>
        public override async Task<MapControlWithToolbar> CreateNew(UID? content = null)
        {
            // Without GL support no control is created and callers get null instead of an
            // exception; LoadProject relies on this by stopping when Count stays 0.
            if (!GLDiagnose.ValidateGlSupport())
            {
                return null;
            }
            try
            {
                MapControlWithToolbar newmap = await base.CreateNew(content);
                // The title uses the control's 1-based position in this collection: the control at
                // index 2 gets the suffix "3" after the map text and resource string 588.
                int index = IndexOf(newmap);
                newmap.Title = AppResources.TextDbMap + StringResources.aJl2(588) + (index + 1).ToString();
                // The tree is refreshed and the render request is sent before the control is
                // placed, so every map, the new one included, re-renders with the
                // MapWindowCountChanged flag.
                CloseProjectManager();
                NotifyMapWindowCountChanged();
                // The control goes into the container at the same index it has in this collection,
                // which keeps both orders aligned for FindIndexByUid and the project window
                // indices.
                ControlContainer.AddControl(newmap, index);
                return newmap;
            }
            catch (Exception exception)
            {
                // Any failure during creation or placement is shown as an error message, and the
                // caller receives null as in the no-GL case.
                Helper.ShowMessage(HelperX.CreateExeptionMessage(exception, false, null), MessageBoxType.Error);
                return null;
            }
        }

        /// <summary>
        /// Create a new map control hosted in its own window
        /// </summary>
        private async Task OpenMapInNewWindowAsync()
        {
            // base.CreateNew registers the control in this collection but never adds it to
            // ControlContainer; it is hosted in its own resizable FormEx of 700 by 550 instead.
            MapControlWithToolbar newmap = await base.CreateNew(null);
            int index = IndexOf(newmap);
            newmap.Title = AppResources.TextDbMap + StringResources.aJl2(588) + (index + 1).ToString();
            CloseProjectManager();
            NotifyMapWindowCountChanged();
            FormEx form = new FormEx(StringResources.aJl2(222382), newmap, true, true);
            form.Size = new Size(700, 550);
            form.Maximizable = true;
            form.Minimizable = true;
            // Closing the window removes the control through Close(IControl), so the tree refresh
            // and re-render happen here as they do for docked maps.
            form.Closed += (_, __) => Close(newmap);
            form.Show();
        }

        /// <summary>
        /// Close
        /// </summary>
        public override void Close()
        {
            // The instance is cleared and _terminating is set before base.Close, so any
            // Close(IControl) that runs during shutdown returns early and does not touch a project
            // manager that is going away.
            ProjectManagerControl.Instance = null;
            _terminating = true;
            base.Close();
        }

        /// <summary>
        /// Set while all maps close at shutdown.
        /// </summary>
        private bool _terminating;

        /// <summary>
        /// Close
        /// </summary>
        public override void Close(IControl mapcontrol)
        {
            // The control is always removed first, and only outside shutdown are the tree and the
            // remaining maps updated; once set, _terminating is never reset.
            base.Close(mapcontrol);
            if (_terminating) return;
            CloseProjectManager();
            NotifyMapWindowCountChanged();
        }

        /// <summary>
        /// Routes through RequestRenderAll with MapWindowCountChanged in place of its default
        /// LayerDirty flag.
        /// </summary>
        private void NotifyMapWindowCountChanged()
        {
            RequestRenderAll(eRenderLoopFlags.MapWindowCountChanged);
        }

        /// <summary>
        /// Find our own position of that map control...
        /// </summary>
        /// <param name="mapcontroluid"></param>
        /// <returns></returns>
        public int FindIndexByUid(int mapcontroluid)
        {
            // Takes the first control whose UniqueId matches; when none matches, null is passed to
            // IndexOf, so the result is whatever the base collection reports for a missing item.
            MapControlWithToolbar? found
                = this.FirstOrDefault(m => m.UniqueId == mapcontroluid);
            return base.IndexOf(found);
        }

        /// <summary>
        /// Refresh the project manager tree
        /// </summary>
        public void CloseProjectManager()
        {
            // Calls RefreshTree on the current project manager and does nothing when none is open.
            ProjectManagerControl? pm = ProjectManagerControl.Instance;
            pm?.RefreshTree();
        }

        /// <summary>
        /// Reload the project manager tree
        /// </summary>
        public void ResetProjectManager()
        {
            // Unlike CloseProjectManager this calls ReloadTree, and it also does nothing when no
            // project manager exists.
            ProjectManagerControl? pm = ProjectManagerControl.Instance;
            pm?.ReloadTree();
        }

        /// <summary>
        /// Right-menu for map window
        /// </summary>
        /// <param name="mapcontrol"></param>
        /// <param name="control"></param>
        public void BuildMapContextMenu(MapControlWithToolbar mapcontrol,Control control)
        {
            try
            {
                ContextMenuEx items = new ContextMenuEx();
                // The container's menu passes true to open a map in a separate window and false to
                // add one to the container; the async lambda is fire-and-forget because Action
                // returns nothing.
                Action<bool> doopen = async (external) =>
                {
                    if (external)
                        await OpenMapInNewWindowAsync();
                    else
                        await CreateNew();
                };
                // Closes the map on which the menu was opened, not the active map.
                Action doclose = () =>
                {
                    Close(mapcontrol);
                };
                ControlContainer.BuildContextMenu(items, doopen, doclose, mapcontrol);
                // The base map of this window is made the context-menu selection, so the Info and
                // Remove-all items inserted below act on it.
                IMapLayer basemap = (mapcontrol._mapControlQvm3.PerformCommand(Commands.GetIMapControlLanravia1) as IMapControlQvx1).Layer.Basemap;
                CommandManager cmdmgr = QvxApp.CommandManager;
                cmdmgr.ApplySelectionState(new Selection(basemap.MarkEx), null, SelectionCreator.ContextMenu);

                // With 4 items from the container, Remove-all goes to index 3 ahead of the last
                // item, and Info then enters at index 0, moving everything down by one.
                int p = items.Items.Count;
                items.Items.Insert(p - 1, cmdmgr.RemoveAllFromMapCommand.CreateMenuItem());
                items.Items.Insert(0, cmdmgr.InfoCommand.CreateMenuItem());
                items.ShowMenu(control);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Center or zoom all maps containing the mark to that mark
        /// </summary>
        /// <param name="mark"></param>
        public void ZoomToMark(IMarkEx mark)
        {
            // Each map that contains the mark is moved: a point mark becomes the center and the
            // zoom stays, any other mark sets the view to its bounding box; maps without it are
            // left as they are.
            foreach (MapControlWithToolbar mapcontrol in this)
            {
                if (mapcontrol._mapControlQvm3.ContainsMark(mark))
                {
                    if (mark.Mark is IMarkPoint)
                    {
                        mapcontrol._mapControlQvm3.Center = (mark.Mark as IMarkPoint).Coordinate;
                    }
                    else
                    {
                        mapcontrol._mapControlQvm3.CurrentVisibleMapDetail = mark.BoundingBox;
                    }
                }
            }
        }

        /// <summary>
        /// Find the layer showing the mark and the map hosting it
        /// </summary>
        /// <param name="mark"></param>
        /// <param name="mapcontrolhostingthatmark"></param>
        public IMapLayer? FindMapContainingMark(IMarkEx? mark,out IMapControlQvm3? mapcontrolhostingthatmark)
        {
            // Each map in order is asked with the FindLayer command, and the first non-null layer
            // wins; the out parameter is null when the mark is null or no map holds it.
            if(mark != null)
            {
                foreach (MapControlWithToolbar mapcontrol in this)
                {
                    IMapLayer? resultinglayer = mapcontrol._mapControlQvm3.PerformCommand(Commands.FindLayer, mark) as IMapLayer;
                    if(resultinglayer !=  null)
                    {
                        mapcontrolhostingthatmark = mapcontrol._mapControlQvm3;
                        return resultinglayer;
                    }
                }
            }
            mapcontrolhostingthatmark = null;
            return null;
        }

        private void CreateCommands()
        {
            // The handler goes through the application-wide QvxApp.MapsManager instead of this
            // instance; the command is limited at start by LicenseFeature.OnlyQvNotEr.
            ShowRecentCommand = new StatusButtonEx((_, __) => QvxApp.MapsManager.BuildRecentMenu())
            {
                Text = AppResources.RecentItems + StringResources.aJl2(32),
                Image = IconFactory.GetToolbarBitmap(StringResources.aJl2(32824), 0, 2)
                    ,ToolbarGroup = StringResources.aJl2(32854),
                AllowedInitially = LicenseFeature.OnlyQvNotEr
            };

            // F3 opens a further map of any scale through Zentevia.OpenMapAsync with WhatMap.All,
            // and this command has a toolbar group, tooltip and icon.
            OpenOtherMapCommand = new StatusButtonEx(async (_, __) => await BelviVo.UI.Map.Zentevia.OpenMapAsync(
                    BelviVo.UI.Map.Zentevia.WhatMap.All))
            {
                Text = QvLoc.Resources.Resources7.r3426 + StringResources.aJl2(32)
                ,ToolbarGroup = StringResources.aJl2(32854)
                ,ToolTip = QvLoc.Resources.Resources7.r3426 + StringResources.aJl2(32866)
                , Shortcut = Keys.F3 
                ,Image = (IconFactory.GetToolbarBitmap(StringResources.aJl2(32880), 0, 2))
            };
            OpenOtherMapLargerScaleCommand
                = new StatusButtonEx(async (_, __) => await BelviVo.UI.Map.Zentevia.OpenMapAsync(
                    BelviVo.UI.Map.Zentevia.WhatMap.LargerScale))
                {
                    Text = QvLoc.Resources.Resources7.r0932,
                    Shortcut = Keys.I | CommandManager.ControlKey
                };
            OpenOtherMapLargestScaleCommand = new StatusButtonEx(
                async (_, __) => await BelviVo.UI.Map.Zentevia.OpenMapAsync(
                    BelviVo.UI.Map.Zentevia.WhatMap.LargestScale))
            {
                Text = QvLoc.Resources.Resources7.r0973,
                Shortcut = Keys.I | CommandManager.ControlKey | Keys.Shift
            };
            OpenOtherMapSmallerScaleCommand =
                new StatusButtonEx(async (_, __) => await BelviVo.UI.Map.Zentevia.OpenMapAsync(BelviVo.UI.Map.Zentevia.WhatMap.SmallerScale))
                {
                    Text = QvLoc.Resources.Resources7.r0931,
                    Shortcut = Keys.O | CommandManager.ControlKey
                };
            OpenOtherMapSmallestScaleCommand
                = new StatusButtonEx(async (_, __) => await BelviVo.UI.Map.Zentevia.OpenMapAsync(BelviVo.UI.Map.Zentevia.WhatMap.SmallestScale))
                {
                    Text = QvLoc.Resources.Resources7.r0972,
                    Shortcut = Keys.O | CommandManager.ControlKey | Keys.Shift
                };
        }

        /// <summary>
        /// Close all maps and start again with a new one
        /// </summary>
        public void ResetMaps()
        {
            // base.Close is used instead of this class's override, so the tree refresh and render
            // request run once at the end and not once per closed map.
            while (Count > 0)
            {
                base.Close(this[0]);
            }
            // With LastSession cleared, LoadLastSessionAsync falls back to the default session on
            // the next start if RememberSession is on, unless SaveSettings stores a new one first.
            QvxApp.Settings.Maps.LastSession = null;
            // The creation task is discarded without awaiting, so the two steps below may run
            // before the new map is added.
            _ = CreateNew();
            CloseProjectManager();
            NotifyMapWindowCountChanged();
        }

        /// <summary>
        /// Add/remove project to all maps
        /// </summary>
        public async Task LoadProjectAsync(ProjectEx project)
        {
            // Runs on a thread-pool thread; LoadProject marshals control creation back to the UI
            // thread and waits for it.
            await Task.Run(() => LoadProject(project));
        }

        private void LoadProject(ProjectEx project)
        {
            try
            {
                // The tree is suspended during the load, and the finally block resumes it even
                // after an early return or an exception.
                ProjectManagerControl? pm = ProjectManagerControl.Instance;
                if (pm != null)
                {
                    pm.SetSuspended(true);
                }

                // Window indices come from the project and are used directly with this[mapwindow],
                // matching the enumeration order BuildProjectFromMaps used when numbering them.
                foreach (int mapwindow in project.GetMapwindows())
                {
                    // Creation is invoked on the UI thread and this thread blocks until it
                    // finishes: with one open map and windows 0 and 1, window 1 creates one new
                    // control.
                    if (mapwindow >= Count)
                    {
                        Application.Instance.Invoke<Task<MapControlWithToolbar>>(() => CreateNew()).GetAwaiter().GetResult();
                    }
                    // If no control exists after the creation attempt, for example because GL
                    // support is missing, loading stops and CurrentProject is left unchanged.
                    if (Count == 0)
                    {
                        return;
                    }
                    MapControlWithToolbar? mapcontrol
                        = this[mapwindow];

                    //Project->mapcontrol
                    ProjectItem? p = project.GetMainMap(mapwindow);

                    if (p != null)
                    {
                        // The world mode and the globe toggle are kept in step: the button is
                        // checked only for Worldmodes.Globe.
                        mapcontrol._mapControlQvm3.Worldmode = p.Worldmode;
                        mapcontrol.Globe3DCheckButton.SetChecked(p.Worldmode == Worldmodes.Globe);

                        // The stored base map is resolved to its original mark, made visible on
                        // layer 0 and selected into this window.
                        IMarkEx? mark = project.GetOriginalItem(p) as IMarkEx;
                        if (mark != null)
                        {
                            mark.Hidden = false;
                            mark.Mark.Layer = 0;
                            mapcontrol._mapControlQvm3.AddSelection(new Selection(mark));
                            // When the saved center lies inside the map's bounds (tolerance 0),
                            // the saved altitude and center are restored; otherwise the whole map
                            // extent is shown. These values come from the first Map item written
                            // by Add4.
                            if (mark.BoundingBox.IsPointIn(p.Coordinate, 0d))
                            {
                                mapcontrol._mapControlQvm3.AltWorld = (float)p.Alt;
                                mapcontrol._mapControlQvm3.Center = p.Coordinate;
                            }
                            else
                            {
                                mapcontrol._mapControlQvm3.CurrentVisibleMapDetail = mark.BoundingBox;
                            }
                        }
                    }

                    // The cursor item is the one AlsoAdd writes for each window.
                    ProjectItem? cursor = project.GetCursor(mapwindow);
                    if (cursor != null)
                    {
                        mapcontrol._mapControlQvm3.CursorLocation = cursor.Cursor;
                    }
                    // All other marks saved for this window are added to its selection.
                    mapcontrol._mapControlQvm3.AddSelection(project.GetMarks(mapwindow));
                    // The check runs on every pass of the loop, so a non-empty LoadError is
                    // reported while processing each window.
                    if (!string.IsNullOrEmpty(project.LoadError))
                    {
                        Helper.ShowMessage(project.LoadError + StringResources.aJl2(588), MessageBoxType.Warning);
                    }
                }
                // Reached only when every window was processed; BuildProjectFromMaps then updates
                // this instance instead of creating a new project.
                ProjectManagerControl.CurrentProject = project;
            }
            catch (Exception )
            {
            }
            finally
            {
                ProjectManagerControl? pm = ProjectManagerControl.Instance;
                if (pm != null)
                {
                    pm.SetSuspended(false);
                }
            }
        }

        /// <summary>
        /// Build the project from the maps currently open
        /// </summary>
        /// <returns></returns>
        public ProjectEx BuildProjectFromMaps()
        {
            // Windows are numbered by enumeration order. Each window adds Map, Track, Route,
            // PntOfint and Roadblocks items, in that order, and then one cursor item, so the Map
            // pass runs first and its first kept item carries the view state.
            List<ProjectItem>? pis = new List<ProjectItem>();
            int mapcontrolwindow = 0;
            foreach (MapControlWithToolbar mapcontrol in this)
            {
                Add4(eDatatypes.Map, mapcontrol, pis, mapcontrolwindow);
                Add4(eDatatypes.Track, mapcontrol, pis, mapcontrolwindow);
                Add4(eDatatypes.Route, mapcontrol, pis, mapcontrolwindow);
                Add4(eDatatypes.PntOfint, mapcontrol, pis, mapcontrolwindow);
                Add4(eDatatypes.Roadblocks, mapcontrol, pis, mapcontrolwindow);
                AlsoAdd(mapcontrol, pis, mapcontrolwindow);
                mapcontrolwindow++;
            }
            // An open project keeps its identity and name and only has its items replaced;
            // otherwise a new Project named by DbHelper.NewRecord is wrapped without being stored.
            if (ProjectManagerControl.CurrentProject != null)
            {
                ProjectManagerControl.CurrentProject.ProjectItems = pis;
                return ProjectManagerControl.CurrentProject;
            }
            Project p = new Project() { Name = DbHelper.NewRecord(eDatatypes.MapProject) };

            return new ProjectEx(p, null, pis, QvxApp.DatabaseFactory);

        }

        private void AlsoAdd(MapControlWithToolbar mapcontrol, List<ProjectItem> list, int mapcontrolwindow)
        {
            // The item holds only the window index and cursor location and has no RelativeUid,
            // which sets it apart from the mark items.
            ProjectItem pi = new()
            {
                MapwindowIndex = mapcontrolwindow,
                Cursor = mapcontrol._mapControlQvm3.CursorLocation
                ,
            };
            list.Add(pi);
        }

        /// <summary>
        /// posincurrent counts only items actually added for this datatype and window, so Pos is
        /// the 0-based order among kept marks. If marks A and C are kept and B is skipped, they get
        /// Pos 0 and 1. An exception ends this datatype's pass but keeps items already added.
        /// </summary>
        private void Add4(LanraVia.Db.EnumsConsts.eDatatypes datatype,
            MapControlWithToolbar mapcontrol,
            List<ProjectItem> list, int mapcontrolwindow)
        {
            try
            {

                int posincurrent = 0;
                foreach (IMarkEx mark in mapcontrol.GetLoadedMarks(datatype))
                {
                    // Marks with zero flags and zero Id, marks without a viewmodel and temporary
                    // ones are not saved.
                    if (mark.Mark.Flags == 0 && mark.Mark.Id == 0) continue;
                    if (mark.Viewmodel == null) continue;
                    if (mark.Viewmodel.IsTemp == true) continue;

                    // The relative UID path is the key used for duplicate checks and for matching
                    // the active route.
                    LanraVia.Db.UID uid = LanraVia.Db.UID.Create(mark);
                    ProjectItem pi = new()
                    {
                        RelativeUid = uid.ToStringRelativePath(QvxApp.DatabaseFactory),
                        Name = mark.Mark.Name,
                        MapwindowIndex = mapcontrolwindow,
                        Visible = !mark.Hidden,
                        Pos = posincurrent,
                    };
                    // The first kept Map item of a window stores center, altitude and world mode
                    // for LoadProject to restore.
                    if(datatype == eDatatypes.Map && posincurrent == 0)
                    {
                        pi.Coordinate = mapcontrol._mapControlQvm3.Center;
                        pi.Alt = mapcontrol._mapControlQvm3.AltWorld;
                        pi.Worldmode = mapcontrol._mapControlQvm3.Worldmode;
                    }
                    else if (datatype == eDatatypes.PntOfint && StandardMaps.IsCursorMarkInMap(mark.Mark))
                    {
                        // Cursor points are stored separately by AlsoAdd.
                        continue; //skip cursor marks 
                    }
                    else if (datatype == eDatatypes.Route && pi.RelativeUid == QvxApp.Settings.Navi.ActiveRouteUid)
                    {
                        // The route matching QvxApp.Settings.Navi.ActiveRouteUid is left out of
                        // the project.
                        continue; //skip active route
                    }
                    else if (StandardMaps.IsInternal(mark.Mark))
                    {
                        continue; //skip internal marks
                    }

                    // Duplicates are checked per window, so the same mark may appear once in each
                    // window, and a skipped duplicate does not advance posincurrent.
                    if (list.Find(p => p.RelativeUid == pi.RelativeUid && p.MapwindowIndex == pi.MapwindowIndex) == null)
                    {
                        list.Add(pi);
                        posincurrent++;
                    }
                }
            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// Add mark to the list of recently shown items
        /// </summary>
        /// <param name="markex"></param>
        public void AddToRecentList(IMarkEx markex)
        {
            // Marks with Id 0 are not recorded, and the list in settings is created on first use.
            if (markex.Mark.Id == 0)
                return;
            if (QvxApp.Settings.Maps.RecentShown == null)
                QvxApp.Settings.Maps.RecentShown = new List<Tuple<string, string, int>>();
            // Each entry holds the UID string, the display name and the datatype as an int, which
            // BuildRecentMenu uses for resolving, text and icon.
            Tuple<string, string, int> cpy = Tuple.Create(UID.Create(markex).ToString(),
                markex.Mark.Name, (int)markex.Datatype);
            // Matching is by name, not UID: adding A to [A, B] gives [B, A], so the newest entry
            // is always last and names stay unique.
            Tuple<string, string, int>? existing = QvxApp.Settings.Maps.RecentShown.
                FirstOrDefault(f => f.Item2 == markex.Mark.Name);
            if (existing != null) QvxApp.Settings.Maps.RecentShown.Remove(existing);
            QvxApp.Settings.Maps.RecentShown.Add(cpy);
            return;
        }

        /// <summary>
        /// Show recently shown in context menu
        /// </summary>
        public void BuildRecentMenu()
        {
            // No menu appears when the list is missing or empty.
            if (QvxApp.Settings.Maps.RecentShown == null)
                return;
            if (QvxApp.Settings.Maps.RecentShown.Count == 0)
                return;

            ButtonMenuItem? clearlistcommand = new ButtonMenuItem() { Text = AppResources.TextClearHistory };
            // The history is cleared only after the user confirms.
            clearlistcommand.Click += async (_, __) =>
            {
                if (Helper.ConfirmAction(clearlistcommand.Text, null, MessageBoxDefaultButton.OK) == false) return;
                {
                    QvxApp.Settings.Maps.RecentShown.Clear();
                }
            };

            List<MenuItem> items = new List<MenuItem>();

            foreach (Tuple<string, string, int> tag in QvxApp.Settings.Maps.RecentShown)
            {
                ButtonMenuItem item = new ButtonMenuItem() { Text = tag.Item2 };
                item.Tag = tag;
                item.Image = GridImages.GetDatatypeImage((LanraVia.Db.EnumsConsts.eDatatypes)tag.Item3);
                // Each click resolves the stored UID again; if the mark can no longer be created,
                // its entry is removed from settings and nothing is shown.
                item.Click += async (_, __) =>
                {
                    Tuple<string, string, int>? t = item.Tag as Tuple<string, string, int>;
                    UID uid = UID.Create(t.Item1,QvxApp.DatabaseFactory);
                    IMarkEx? mark = QvxApp.DatabaseFactory.CreateFromUid(uid, out string? error) as IMarkEx;
                    if (mark == null)
                    {
                        QvxApp.Settings.Maps.RecentShown.Remove(t);
                        return;
                    }
                    // Non-map marks are shown through the active map's own show-in-map parameters,
                    // while maps go through ShowInMap.ShowInMapAsync.
                    if (mark.Datatype != eDatatypes.Map)
                    {
                        Active.ShowSelectionInMap(new Selection(mark), Active.GetShowInMapParameters());
                    }
                    else
                    {
                        await ShowInMap.ShowInMapAsync(new Selection(mark));
                    }
                };
                items.Add(item);
            }
            // Reversing puts the newest entry first, so Take(20) keeps the 20 most recent: with 25
            // entries the 5 oldest stay in settings but do not appear.
            items.Reverse();

            //add everything to a list, so the list can be sorted and the top 20 selected
            List<MenuItem> tempList = new List<MenuItem>();
            tempList.AddRange(items.Take(20));
            tempList.Add(new SeparatorMenuItem());
            tempList.Add(clearlistcommand);

            // The menu is shown without an anchor control, unlike the map context menu.
            ContextMenuEx theContextMenu = new ContextMenuEx();
            theContextMenu.Items.AddRange(tempList);
            theContextMenu.ShowMenuWithoutAnchor();
        }

        /// <summary>
        /// Apply the toolbar settings to all map windows
        /// </summary>
        public void UpdateAllMaps()
        {
            // Each map window reapplies its toolbar settings in turn.
            foreach (MapControlWithToolbar mapControlWithToolbar in this)
            {
                mapControlWithToolbar.ApplyToolbarSettings();
            }
        }

        /// <summary>
        /// Update all map controls
        /// </summary>
        public void RequestRenderAll(eRenderLoopFlags renderLoopFlags = eRenderLoopFlags.LayerDirty)
        {
            // Each map's inner control is fetched through the GetIMapControlLanravia1 command and
            // asked to render with the given flags, LayerDirty unless stated.
            foreach (MapControlWithToolbar map in this)
            {
                (map._mapControlQvm3.PerformCommand(Commands.GetIMapControlLanravia1) as IMapControlQvx1).Render(renderLoopFlags);
            }
        }

        /// <summary>
        /// (internal map utility controls not included)
        /// </summary>
        /// <returns></returns>
        public IMapControlQvx1 GetActiveMapControl()
        {

            // Returns null when no map is active or when the command result is not an
            // IMapControlQvx1.
            MapControlWithToolbar? win = ActiveInstance;
            return (win != null ? win._mapControlQvm3.PerformCommand(Commands.GetIMapControlLanravia1) : null) as
                IMapControlQvx1;
        }

        /// <summary>
        /// Save project to Setting class
        /// </summary>
        public override void SaveSettings()
        {
            // A session is stored only when maps are open and RememberSession is on; otherwise the
            // stored session is cleared.
            if (!this.IsEmpty && QvxApp.Settings.Maps.RememberSession)
            {
                ProjectEx project = BuildProjectFromMaps();
                if (string.IsNullOrEmpty(project.Mark.Name)) //usually this is new project, but if it was open project, keep it!
                {
                    project.Mark.Name = StringResources.aJl2(33022);
                }
                // The session keeps the project record, its items and the project's relative UID,
                // which LoadLastSessionAsync uses to find the database project again.
                QvxApp.Settings.Maps.LastSession = new MapSettings.Session()
                {
                    Project = (Project)project.Mark,
                    ProjectItems = project.ProjectItems,
                    Uid = UID.Create(project).ToStringRelativePath(QvxApp.DatabaseFactory)
                };
            }
            else
            {
                QvxApp.Settings.Maps.LastSession = null;
            }
        }

        /// <summary>
        /// Load the last session
        /// </summary>
        /// <returns></returns>
        public async Task LoadLastSessionAsync()
        {
            // With RememberSession on and nothing stored, the default session is loaded; a stored
            // session loads whatever that flag says.
            if (QvxApp.Settings.Maps.RememberSession && QvxApp.Settings.Maps.LastSession == null)
            {
                QvxApp.Settings.Maps.LastSession = MapSettings.Session.DefaultSession;
            }
            if (QvxApp.Settings.Maps.LastSession != null)
            {
                await LoadProjectAsync(new ProjectEx(QvxApp.Settings.Maps.LastSession.Project
                    , null, QvxApp.Settings.Maps.LastSession.ProjectItems, QvxApp.DatabaseFactory));
                // After loading, CurrentProject is replaced by the database record found from the
                // saved UID, so the in-memory project that LoadProject set is not kept.
                UID uid = UID.Create(QvxApp.Settings.Maps.LastSession.Uid, QvxApp.DatabaseFactory);
                string? error;
                ProjectManagerControl.CurrentProject =
                    (ProjectEx)QvxApp.DatabaseFactory.CreateFromUid(uid, out error);
            }
        }
    }
}
