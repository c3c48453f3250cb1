/*
 * Hosts an OpenGL map view inside an Eto table layout, with a wrapping toolbar row above it, and
 * ties that map to the app-wide maps manager, settings and explorer windows. The constructor wraps
 * the GL control in `_world` and then in `_mapControlQvm3`, which almost every other method works
 * through. Toolbar clicks, cursor syncing, the selection-update callbacks and drag-and-drop all
 * end up as calls on `_mapControlQvm3`. Many handlers first make this map
 * `QvxApp.MapsManager.Active`, so shared code acting on the active map acts on this one. Dropped
 * files and downloads go through an import step and then into `ShowSelectionInMap`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms.Integration;
using Eto.Drawing;
using Eto.Forms;
using Imaging;
using LanraVia.Db;
using LanraVia.DragDrop;
using LanraVia.Files;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Maps;
using BelviVo.Import;
using BelviVo.Settings;
using BelviVo.UI.Controls;
using BelviVo.UI.Icons;
using BelviVo.UI.Map;
using BelviVo.UI.Xplorer;
using BelviVo.UI.Xplorer.Dialogs;
using SylaNor.Maps;
using SylaNor.Maps.World;
using SylaNor.Maps.World.Draw;

namespace BelviVo.UI.Maps
{
    public class MapControlWithToolbar : TableLayout, IControl, ISelectionUpdater, IDragDrop
    {
        /// <summary>
        /// The map-level wrapper around `_world`. Marks, cursor, centre, zoom and view detail are
        /// read and set through this field, including from other instances (see
        /// `SyncCursorToAllMaps` and `DropSelection`).
        /// </summary>
        internal IMapControlQvm3 _mapControlQvm3;
        /// <summary>
        /// The globe renderer built on the GL control. It is used directly for focus, activation
        /// rendering and the mouse geo position used on drops.
        /// </summary>
        private IMapControlQvx1 _world;
        /// <summary>
        /// Taken from `DbExtensions.NewNextID` at construction and passed to the `WorldGlobeOGL`
        /// renderer.
        /// </summary>
        private int _uniqueId;
        public int UniqueId { get { return _uniqueId; } private set { _uniqueId = value; } }
        /// <summary>
        /// Replaced by the toolbar button built in `CreateToolbar`. Its text is the map title and
        /// its colour shows whether the map is active.
        /// </summary>
        private Button _mapButton;
        private int _order;
        public StatusButtonEx SaveCursorCommand;
        public StatusButtonEx ShowCursorCommand;
        public CheckButtonEx Globe3DCheckButton;
        public WrappingGroupedButtonToolbar Toolbar;

        /// <summary>
        /// Datatypes accepted when files are dropped. `DropAllowFiles` checks file content against
        /// this list, and `DropFiles` passes it to the import dialog.
        /// </summary>
        private List<EnumsConsts.eDatatypes> _dtsAllowOpen = new List<EnumsConsts.eDatatypes> { EnumsConsts.eDatatypes.Track, EnumsConsts.eDatatypes.Map, EnumsConsts.eDatatypes.Waypoint };

        public void SetFocus()
        {
            _world.SetFocus();
        }

        public MapControlWithToolbar()
        {
            // `_world` and `_mapControlQvm3` must be assigned before `CreateToolbar` runs, because
            // the toolbar reads `Worldmode` and the draw manager from `_mapControlQvm3`.
            _uniqueId = DbExtensions.NewNextID;
            _mapButton = new Button();

            // The multisample count comes from map settings and is handed straight to the GL
            // control.
            int msaaSamples = ((BelviVo.Settings.Settings)QvxApp.Settings).Maps.MultipassSamples;
            GLMapControl glControl = new GLMapControl("", this, msaaSamples);
            // Focusing the GL surface makes this map the active one in the maps manager.
            glControl.GotFocus += OnMapGotFocus;

            // The GL control is a Windows Forms control, so it is hosted in a `WindowsFormsHost`
            // and converted to an Eto control before it goes into the layout.
            WindowsFormsHost host = new WindowsFormsHost();
            host.Child = glControl;
            Control documents = host.ToEto();

            _world = new WorldGlobeOGL(glControl, UniqueId);
            _mapControlQvm3 = new WorldMapControl(_world);

            // The toolbar row is added first and the map row second. `ScaleHeight` on the map row
            // gives it the remaining height.
            CreateToolbar();
            base.Rows.Add(new TableRow(Toolbar));
            this.Rows.Add(new TableRow(documents) { ScaleHeight = true });
        }

        public void ActiveChanged(bool value)
        {
            // Sets the renderer's active flag and renders once, so the change shows at once. The
            // map button text turns gray when inactive and black when active.
            _world.Active = value;
            _world.Render(eRenderLoopFlags.Render);
            if (!value)
            {
                _mapButton.TextColor = Colors.Gray;
            }
            else
            {
                _mapButton.TextColor = Colors.Black;
            }
            ((MapsManager)QvxApp.MapsManager).ResetProjectManager();
        }

        public async Task Init(UID content)
        {
            // With no content UID the map starts from the standard empty world. Otherwise the mark
            // is created from the database by UID.
            IMarkEx mark = StandardMaps.EmptyWorld;
            if (content != null)
            {
                string error;
                mark = ((IDbOperations)QvxApp.DatabaseFactory).CreateFromUid(content, out error);
            }
            await _mapControlQvm3.AddMark(mark);
        }

        /// <summary>
        /// Identifies the map by its first loaded mark of the File datatype.
        /// </summary>
        public UID Content => UID.Create(_mapControlQvm3.GetLoadedMarks(EnumsConsts.eDatatypes.File).FirstOrDefault());

        public string Title { get { return (string)_mapButton.Text; } set { _mapButton.Text = value; } }

        public int Order { get { return _order; } set { _order = value; } }

        public void Close()
        {
            _mapControlQvm3.Close();
        }

        public List<IMarkEx> GetLoadedMarks(EnumsConsts.eDatatypes datatype)
        {
            return _mapControlQvm3.GetLoadedMarks(datatype);
        }

        public async Task UpdateAfterDelete(Selection selection)
        {
            // Point marks are refreshed in place with `WhatsChanging.New`. Every other deleted
            // mark is collected and removed from the map in one `RemoveSelection` call.
            Selection toRemove = new Selection();
            foreach (IMarkEx mark in selection)
            {
                if (mark is IMarkPointEx)
                    _mapControlQvm3.UpdateMark(mark, WhatsChanging.New);
                else
                    toRemove.Add(mark);
            }
            await _mapControlQvm3.RemoveSelection(toRemove);
        }

        public async Task UpdateAfterChange(Selection selection, Control c, WhatsChanging whatschanging)
        {
            // A changed point is replaced by its parent mark, so the map updates the mark that
            // contains the point rather than the point alone. Other marks pass through unchanged.
            Selection marks = new Selection();
            foreach (IMarkEx mark in selection)
            {
                if (mark is IMarkPointEx)
                    marks.Add(DbHelper.GetParent(mark));
                else
                    marks.Add(mark);
            }
            _mapControlQvm3.UpdateMarks(marks, whatschanging);
        }

        public async Task UpdateAfterNew(Selection selection, bool v)
        {
        }

        public async Task UpdateAfterUnitsChange()
        {
            (_mapControlQvm3.PerformCommand(MapHelpers.Commands.GetIMapControlLanravia1) as IMapControlQvx1).Render(eRenderLoopFlags.UnitsChanged);
        }

        /// <summary>
        /// Stellt alle Toolbar-Buttons bereit
        /// </summary>
        private void CreateToolbar()
        {
            // The map button is created here and replaces the one made in the constructor. Its
            // click opens the map context menu built by the maps manager.
            _mapButton = ToolbarExExtensions.CreateToolbarButton(StringResources.aJl2(32354), StringResources.aJl2(32372), StringResources.aJl2(24922), StringResources.aJl2(32414));
            _mapButton.Click += OnMapButtonClick;

            SaveCursorCommand = new StatusButtonEx(new EventHandler<EventArgs>(OnSaveCursorClick));
            SaveCursorCommand.Text = string.Concat(AppResources.AppBarSaveText, StringResources.aJl2(32428));
            SaveCursorCommand.Image = IconFactory.GetToolbarBitmap(StringResources.aJl2(32446), 0, 2);
            SaveCursorCommand.ToolbarGroup = StringResources.aJl2(32166);
            // The save-cursor button is gated by the `EditInMap` license feature. Several buttons
            // below are gated by `OnlyQvNotEr`.
            SaveCursorCommand.AllowedInitially = LicenseFeature.EditInMap;

            ShowCursorCommand = new StatusButtonEx(new EventHandler<EventArgs>(OnShowCursorClick));
            ShowCursorCommand.Text = string.Concat(AppResources.CursorCenter, StringResources.aJl2(32472));

            StatusButtonEx cursorCenterButton = new StatusButtonEx(new EventHandler<EventArgs>(OnCursorCenterClick));
            cursorCenterButton.ToolTip = StringResources.aJl2(32486) + AppResources.TextWindowSelection;
            cursorCenterButton.Image = IconFactory.GetToolbarBitmap(StringResources.aJl2(32500), 0, 2);
            cursorCenterButton.ToolbarGroup = StringResources.aJl2(872);

            StatusButtonEx mapOrgButton = new StatusButtonEx(new EventHandler<EventArgs>(OnZoomOriginalClick));
            mapOrgButton.ToolTip = string.Concat((string)(AppResources.ZoomOriginal), StringResources.aJl2(838));
            mapOrgButton.Image = IconFactory.GetToolbarBitmap(StringResources.aJl2(852), 0, 2);
            mapOrgButton.ToolbarGroup = StringResources.aJl2(872);

            StatusButtonEx gxMinusButton = new StatusButtonEx(new EventHandler<EventArgs>(OnZoomOutClick));
            gxMinusButton.ToolTip = AppResources.ZoomIn + StringResources.aJl2(32532);
            gxMinusButton.Image = IconFactory.GetToolbarBitmap(StringResources.aJl2(32546), 0, 2);
            gxMinusButton.ToolbarGroup = StringResources.aJl2(872);

            StatusButtonEx gxPlusButton = new StatusButtonEx(new EventHandler<EventArgs>(OnZoomInClick))
            {
                ToolTip = AppResources.ZoomIn + StringResources.aJl2(32562)
            };
            gxPlusButton.Image = IconFactory.GetToolbarBitmap(StringResources.aJl2(32576), 0, 2);
            gxPlusButton.ToolbarGroup = StringResources.aJl2(872);

            StatusButtonEx mapButton00 = new StatusButtonEx(new EventHandler<EventArgs>(OnZoomMapClick));
            mapButton00.ToolTip = AppResources.ZoomMap + StringResources.aJl2(884);
            mapButton00.Image = IconFactory.GetToolbarBitmap(StringResources.aJl2(898), 0, 2);
            mapButton00.ToolbarGroup = StringResources.aJl2(872);

            StatusButtonEx mapButton01 = new StatusButtonEx(new EventHandler<EventArgs>(OnZoomMarksClick));
            mapButton01.ToolTip = AppResources.ZoomMarks + StringResources.aJl2(32594);
            mapButton01.Image = IconFactory.GetToolbarBitmap(StringResources.aJl2(32608), 0, 2);
            mapButton01.ToolbarGroup = StringResources.aJl2(872);

            StatusButtonEx gxHibutton = new StatusButtonEx(new EventHandler<EventArgs>(OnMoreLayerClick));
            gxHibutton.ToolTip = StringResources.aJl2(32632);
            gxHibutton.Image = IconFactory.GetToolbarBitmap(StringResources.aJl2(32676), 0, 2);
            gxHibutton.ToolbarGroup = StringResources.aJl2(32710);
            gxHibutton.AllowedInitially = LicenseFeature.OnlyQvNotEr;

            StatusButtonEx gxZoomButton = new StatusButtonEx(new EventHandler<EventArgs>(OnDefaultLayerClick));
            gxZoomButton.ToolTip = StringResources.aJl2(32722);
            gxZoomButton.Image = IconFactory.GetToolbarBitmap(StringResources.aJl2(32770), 0, 2);
            gxZoomButton.ToolbarGroup = StringResources.aJl2(32710);
            gxZoomButton.AllowedInitially = LicenseFeature.OnlyQvNotEr;

            Globe3DCheckButton = new CheckButtonEx(new Action<bool>(OnGlobe3DChanged), AppResources.SettingGlobe, Keys.None, StringResources.aJl2(32798), StringResources.aJl2(32812), LicenseFeature.None);
            // The globe check button starts checked when the map is already in globe world mode.
            Globe3DCheckButton.SetChecked(_mapControlQvm3.Worldmode == Worldmodes.Globe);

            // The draw manager is reached through the map interface returned by `PerformCommand`.
            // `CreateToolCommands` is called here, before the list below reads its `Draw…Command`
            // buttons.
            var drawManager = (DrawManager)(_mapControlQvm3.PerformCommand(MapHelpers.Commands.GetIMapControlLanravia1) as IMapControlQvx1).DrawInMap;
            drawManager.CreateToolCommands(this);

            var googleEarth = new GoogleEarth(_mapControlQvm3);

            StatusButtonEx historyButton = new StatusButtonEx(new EventHandler<EventArgs>(OnRecentItemsClick))
            {
                Text = string.Concat((string)AppResources.RecentItems, (string)StringResources.aJl2(32))
            };
            historyButton.Image = IconFactory.GetToolbarBitmap(StringResources.aJl2(32824), 0, 2);
            historyButton.ToolbarGroup = StringResources.aJl2(32854);
            historyButton.AllowedInitially = LicenseFeature.OnlyQvNotEr;

            StatusButtonEx showInMapButton = new StatusButtonEx(new EventHandler<EventArgs>(OnShowInMapClick));
            showInMapButton.Text = string.Concat(QvLoc.Resources.Resources7.r3426, (string)StringResources.aJl2(32));
            showInMapButton.ToolTip = string.Concat((string)(QvLoc.Resources.Resources7.r3426), (string)(StringResources.aJl2(32866)));
            showInMapButton.Shortcut = Keys.F10;
            showInMapButton.Image = IconFactory.GetToolbarBitmap(StringResources.aJl2(32880), 0, 2);
            showInMapButton.ToolbarGroup = StringResources.aJl2(32854);

            StatusButtonEx historyButton3d = new StatusButtonEx(new EventHandler<EventArgs>(OnCursorSetAllMapsClick))
            {
                Text = (string)AppResources.CursorSetAllMaps,
                Image = IconFactory.GetToolbarBitmap(StringResources.aJl2(32902), 0, 2),
                ToolbarGroup = StringResources.aJl2(32940),
                AllowedInitially = LicenseFeature.OnlyQvNotEr
            };

            StatusButtonEx exportCoordinatesButton = new StatusButtonEx(new EventHandler<EventArgs>(OnExportCoordinatesClick))
            {
                Text = QvLoc.Resources.Resources7.r0143
            };
            exportCoordinatesButton.Image = IconFactory.GetToolbarBitmap(StringResources.aJl2(32948), 0, 2);
            exportCoordinatesButton.ToolbarGroup = StringResources.aJl2(32940);
            exportCoordinatesButton.AllowedInitially = LicenseFeature.OnlyQvNotEr;

            // Buttons are passed to the toolbar in this order. Each `StatusButtonEx` contributes
            // its `.Button`, while `_mapButton` is already a plain control.
            List<Control> controls = new List<Control>() {
                _mapButton,
                gxZoomButton.Button,
                gxHibutton.Button,
                historyButton.Button,
                showInMapButton.Button,

                mapOrgButton.Button,
                gxMinusButton.Button,
                gxPlusButton.Button,
                mapButton00.Button,
                cursorCenterButton.Button,
                mapButton01.Button,
                SaveCursorCommand.Button,

                drawManager.DrawAppendCommand.Button,
                drawManager.DrawMoveCommand.Button,
                drawManager.DrawInsertCommand.Button,
                drawManager.DrawDeleteCommand.Button,
                drawManager.DrawCutCommand.Button,
                drawManager.DrawJoinCommand.Button,
                drawManager.DrawSelectionCommand.Button,
                drawManager.DrawMagnetCommand.Button,

                historyButton3d.Button,
                exportCoordinatesButton.Button,

                googleEarth.ExportCursor.Button,
                googleEarth.ExportMarks.Button,
                googleEarth.ImportView.Button,
            };

            //toolbar aufbauen
            Toolbar = new WrappingGroupedButtonToolbar(0.85f, controls.ToArray());
            // Buttons are filtered by group right after the toolbar is built. The same call can be
            // repeated later to apply changed toolbar settings.
            ApplyToolbarSettings();
        }

        public void ApplyToolbarSettings()
        {
            // Each toolbar group string is shown or hidden according to one setting. Two of the
            // groups are both driven by `MapDefault`.
            var settings = (ToolbarSettings)((BelviVo.Settings.Settings)QvxApp.Settings).Toolbars;
            Toolbar.FilterButtons(StringResources.aJl2(32940), settings.MapMultimapToolbar);
            Toolbar.FilterButtons(StringResources.aJl2(32710), settings.MapDefault);
            Toolbar.FilterButtons(StringResources.aJl2(32166), settings.MapEdit);
            Toolbar.FilterButtons(StringResources.aJl2(872), settings.MapZoom);
            Toolbar.FilterButtons(StringResources.aJl2(32854), settings.MapDefault);
            Toolbar.FilterButtons(StringResources.aJl2(32980), settings.MapGoogleEarthToolbar);
        }

        public MenuItem CreateMapMenuItem()
        {
            var c = new Command(new EventHandler<EventArgs>(OnCursorSetAllMapsMenuClick));
            c.MenuText = (string)AppResources.CursorSetAllMaps;
            c.ToolTip = (string)AppResources.CursorSetAllMaps;
            // The menu item that copies the cursor to all maps is enabled only when more than one
            // map is open.
            c.Enabled = QvxApp.MapsManager.Count > 1;
            return c.CreateMenuItem();
        }

        private void SyncCursorToAllMaps()
        {
            // This map is made active even when there is no cursor. The sync itself only runs when
            // a cursor location exists.
            QvxApp.MapsManager.Active = this;
            if (_mapControlQvm3.CursorLocation == null) return;
            // Runs over every map, including this one. Each map gets this map's cursor as its own
            // cursor and as its centre.
            foreach (MapControlWithToolbar mapin in QvxApp.MapsManager)
            {
                mapin._mapControlQvm3.CursorLocation = _mapControlQvm3.CursorLocation;
                mapin._mapControlQvm3.Center = _mapControlQvm3.CursorLocation;
            }
        }

        private void CopyMarksToOtherMaps()
        {
            ((AllControls<MapControlWithToolbar>)QvxApp.MapsManager).Active = this;

            // The three mark lists are read once from this map. For every map other than this one,
            // found by reference comparison, they are added as three separate selections.
            List<IMarkEx> waypoints = _mapControlQvm3.GetLoadedMarks(EnumsConsts.eDatatypes.Waypoint);
            List<IMarkEx> tracks = _mapControlQvm3.GetLoadedMarks(EnumsConsts.eDatatypes.Track);
            List<IMarkEx> maps = _mapControlQvm3.GetLoadedMarks(EnumsConsts.eDatatypes.Map);

            foreach (MapControlWithToolbar mapin in QvxApp.MapsManager)
            {
                if (!object.ReferenceEquals(mapin, this))
                {
                    mapin._mapControlQvm3.AddSelection(new Selection(waypoints)); //alle loaded marks in andere karten laden
                    mapin._mapControlQvm3.AddSelection(new Selection(tracks));
                    mapin._mapControlQvm3.AddSelection(new Selection(maps));
                }
            }
        }

        private void CenterOnCursor()
        {
            ((AllControls<MapControlWithToolbar>)QvxApp.MapsManager).Active = this;
            // Without a cursor location the view is left unchanged. Otherwise the map is centred
            // on the cursor.
            if (_mapControlQvm3.CursorLocation == null) return;

            _mapControlQvm3.Center = _mapControlQvm3.CursorLocation;
        }

        private void SaveCursor()
        {
            QvxApp.MapsManager.Active = this;
            // A waypoint is offered only when a cursor location exists.
            if (_mapControlQvm3.CursorLocation != null)
            {
                CreateWaypointAtCursor(_mapControlQvm3.CursorLocation);
            }
        }

        public void CreateWaypointAtCursor(Coordinate location)
        {
            Action<Selection> a = new Action<Selection>(OnWaypointCreated);

            // The coordinate is turned into a waypoint. An altitude of exactly `-1.0` is stored as
            // `0`, and the waypoint is then wrapped and given default viewmodel and category.
            Waypoint wp = (Waypoint)location.ToWp(StringResources.aJl2(33006));
            if (wp.Alt == -1.0) wp.Alt = 0d;
            // The details dialog gets `OnWaypointCreated` as its callback, which shows the
            // resulting selection in this map using `JustAddToMapCurrent`.
            var xMark = new WaypointEx((IMark)wp, null);
            DefaultTables.AssignDefaultViewmodelAndCat(xMark);
            ((XplorerManager)QvxApp.XplorerManager).InfoDialogs.ShowDetailsFor(xMark, a, AppResources.NewMarkHintCursor, null, null, null);
        }

        public async void ShowSelectionInMap(Selection selection, BelviVo.Settings.MapSettings.ShowInMapParameters parameter)
        {
            try
            {
                // A selection that is a single project is handed to the maps manager to load as a
                // project. None of the steps below run for it.
                if (selection.IsSingleProject)
                {
                    ((MapsManager)QvxApp.MapsManager).LoadProjectAsync(selection.MarkExFirstItem as ProjectEx);
                    return;
                }

                ((MainWindow)QvxApp.MainWindow).RefreshMapVisibility();

                // Emptiness is checked before any mark is added, so it describes the map as it was
                // before this call.
                bool isEmpty = (bool)_mapControlQvm3.PerformCommand(MapHelpers.Commands.IsEmpty);
                foreach (IMarkEx mark in selection)
                {
                    // Layer 0 is the main-map slot, as ReplaceMainmap assigns it below. In an
                    // empty map, or when the target is the current map as overlay, such marks are moved to
                    // layer 1.
                    if (mark.Mark.Layer == 0 &&
                        (isEmpty || parameter.WhichWin == BelviVo.Settings.MapSettings.ShowInMapParameters.WhichWinEnum.CurrentOverlay))
                    {
                        mark.Mark.Layer = 1;
                    }
                }

                // The visible detail is captured before marks are added, so it can be put back at
                // the end when `ReplaceMainmap` is set.
                LocationArea previousDetail = _mapControlQvm3.CurrentVisibleMapDetail;

                if (parameter.ReplaceMainmap)
                {
                    // The main map is picked by matching each mark's runtime type against a type
                    // resolved from a handle. When a match exists, it is placed on layer 0.
                    IMarkEx mainMap = selection.Find(m => m.Mark.GetType() == Type.GetTypeFromHandle(TypeResolver.bvQyaC(16777813)));
                    if (mainMap != null)
                        mainMap.Mark.Layer = 0;
                    ((MapsManager)QvxApp.MapsManager).AddToRecentList(mainMap);
                }

                // A single track, route or waypoint is also added to the recent list.
                if (selection.IsSingleTrack || selection.IsSingleRoute || selection.IsSingleWp)
                    QvxApp.MapsManager.AddToRecentList(selection.MarkExFirstItem);

                // Adding the selection is run through `Task.Run` and awaited, so the zoom steps
                // below see the marks already added.
                await Task.Run(async () => { await _mapControlQvm3.AddSelection(selection); });

                // Extent fits the selection's box. Firstpoint centres on the start point only when the box lies outside the
                // view; otherwise the view stays as it is and is not restored. With Extent and
                // ReplaceMainmap both set, the previous detail is applied last and wins.
                bool restoreDetail = true;
                // Worked case: `InitialZoom` is `Extent` and `ReplaceMainmap` is true. The view is
                // first fitted to the bounding box, then `restoreDetail` is still true, so the
                // captured previous detail is applied and wins.
                if (parameter.InitialZoom == BelviVo.Settings.MapSettings.ShowInMapParameters.InitialZoomEnum.Extent)
                {
                    _mapControlQvm3.CurrentVisibleMapDetail = selection.BoundingBox;
                }
                else if (parameter.InitialZoom == BelviVo.Settings.MapSettings.ShowInMapParameters.InitialZoomEnum.Firstpoint)
                {
                    if (!_mapControlQvm3.CurrentVisibleMapDetail.IsIntersecting(selection.BoundingBox))
                        _mapControlQvm3.Center = selection.Startpoint;
                    else
                        restoreDetail = false;
                }
                else if (parameter.MapDetalForNewMap != null)
                {
                    _mapControlQvm3.CurrentVisibleMapDetail = parameter.MapDetalForNewMap;
                    restoreDetail = false;
                }

                if (restoreDetail && parameter.ReplaceMainmap)
                    _mapControlQvm3.CurrentVisibleMapDetail = previousDetail;
            }
            catch (Exception)
            {
            }
        }

        public void ToggleDebugTile(bool value)
        {
            if (value)
            {
                // The same standard debug-tile mark is added when the flag is true and removed
                // when it is false.
                _mapControlQvm3.AddMark(StandardMaps.DebugTileInfo);
                return;
            }

            _mapControlQvm3.RemoveMark(StandardMaps.DebugTileInfo);
        }

        public void ResumeMap()
        {
            _mapControlQvm3.Resume();
        }

        #region IDragDrop Members

        bool IDragDrop.AllowInsert
        {
            // Always false for this map.
            get { return false; }
        }

        DropAction IDragDrop.DropAllowSelection(Selection sel, IMarkEx destmark, DropAction pasteaction)
        {
            // A selection dragged from a maps toolbar is refused while this map is the active one,
            // because the drag started from the active map. Onto any other map it is copied when
            // copy was requested, and moved otherwise.
            if (sel.Creator == SelectionCreator.MapsWindowToolbar)
            {
                if (QvxApp.MapsManager.Active.Equals(this)) return DropAction.Cancel;

                if (pasteaction == DropAction.Copy) return DropAction.Copy;

                return DropAction.Move;
            }

            // Database marks and categories are accepted as links. Cloud, FTP or file selections
            // are linked only when their content matches waypoints, and everything else is
            // cancelled.
            if (sel.IsBasicDatabaseMark) return DropAction.Link;

            if (sel.IsCategories) return DropAction.Link;

            if (sel.IsCloudOrFtpOrFile)
                if (Filetypes.MatchContent(sel.Filenames, new List<EnumsConsts.eDatatypes> { EnumsConsts.eDatatypes.Waypoint })) return DropAction.Link;

            return DropAction.Cancel;
        }

        DropAction IDragDrop.DropAllowFiles(string[] files, IMarkEx destmark)
        {
            // File drops are refused without the `PM` license feature. They are also refused
            // unless the file content matches one of the datatypes in `_dtsAllowOpen`.
            if (!((IProductEdition)QvxApp.ActualVersion).HasFeature(LicenseFeature.PM)) return DropAction.Cancel;

            if (!Filetypes.MatchContent(files, _dtsAllowOpen)) return DropAction.Cancel;

            return DropAction.Link;
        }

        async Task IDragDrop.DropSelection(Selection sourceselection, IMarkEx destMark, DropAction pasteaction, int index)
        {
            if (sourceselection.IsCloudOrFtpOrFile)
            {
                // Remote or file selections are downloaded to the downloads folder first. The
                // callback `DropDownloaded` then imports them through `DropFiles`, and nothing
                // else in this method runs for them.
                ExternalData.Download(sourceselection, QvxApp.DownloadsDir, new Action<List<string>>(DropDownloaded));
                return;
            }

            // A move from a maps toolbar removes the selection from the active map, which is the
            // map the drag came from, before it is shown here.
            if (sourceselection.Creator == SelectionCreator.MapsWindowToolbar && pasteaction == DropAction.Move)
            {
                await QvxApp.MapsManager.Active._mapControlQvm3.RemoveSelection(sourceselection);
            }

            // Marks without coordinates are given the active map's mouse geo position. When that
            // happened, every explorer is told the selection is new so it shows the assigned
            // coordinates.
            bool withfit = sourceselection.ApplyCoordinateIfEmpty(QvxApp.MapsManager.Active._world.GeoMouse);
            // `ShowSelectionInMap` is `async void`, so it is not awaited and keeps running after
            // this call returns.
            ShowSelectionInMap(sourceselection, GetShowInMapParameters());
            if (withfit)
                foreach (XplorerControlWithToolbar xpmanager in QvxApp.XplorerManager) { await xpmanager.UpdateAfterChange(sourceselection, this, WhatsChanging.New); }
        }

        public async Task DropFiles(string[] files, IMarkEx destMark)
        {
            // A null or empty file list does nothing. An import that returns no marks shows
            // nothing either.
            if (files == null || files.Length == 0) return;

            Selection se = await ImportDialogs.ImportFilesAsync(files, _dtsAllowOpen, null);

            if (se != null && se.Count > 0)
                ShowSelectionInMap(se, GetShowInMapParameters());
        }
        #endregion

        internal BelviVo.Settings.MapSettings.ShowInMapParameters GetShowInMapParameters()
        {
            // When the zoom-after-drop setting is on, drops use the parameters that fit the view
            // to the marks. Otherwise the marks are added without changing the view.
            if (((bool)((BelviVo.Settings.Settings)QvxApp.Settings).Maps.ZoomMarkAfterDrop))
                return BelviVo.Settings.MapSettings.ShowInMapParameters.JustAddToMapExtent;

            return BelviVo.Settings.MapSettings.ShowInMapParameters.JustAddToMapCurrent;
        }

        private void OnMapGotFocus(object a, EventArgs b)
        {
            ((AllControls<MapControlWithToolbar>)QvxApp.MapsManager).Active = this;
        }

        private void OnMapButtonClick(object a, EventArgs b)
        {
            ((MapsManager)QvxApp.MapsManager).BuildMapContextMenu(this, _mapButton);
        }

        private void OnSaveCursorClick(object a, EventArgs b)
        {
            SaveCursor();
        }

        private void OnShowCursorClick(object a, EventArgs b)
        {
            CenterOnCursor();
        }

        private void OnCursorCenterClick(object sender, EventArgs e)
        {
            // Each zoom button writes a fixed value to `Zoom`, and the map control interprets that
            // value.
            _mapControlQvm3.Zoom = 995f;
        }

        private void OnZoomOriginalClick(object sender, EventArgs e)
        {
            _mapControlQvm3.Zoom = 1f;
        }

        private void OnZoomOutClick(object sender, EventArgs e)
        {
            _mapControlQvm3.Zoom = 1001f;
        }

        private void OnZoomInClick(object sender, EventArgs e)
        {
            _mapControlQvm3.Zoom = 999f;
        }

        private void OnZoomMapClick(object sender, EventArgs e)
        {
            _mapControlQvm3.Zoom = 0f;
        }

        private void OnZoomMarksClick(object sender, EventArgs e)
        {
            _mapControlQvm3.Zoom = -1f;
        }

        private void OnMoreLayerClick(object sender, EventArgs e)
        {
            // Both layer buttons open a menu under the clicked control, built for this map's
            // control.
            MoreLayer.PopulateMapMenus(sender as Control, _mapControlQvm3);
        }

        private void OnDefaultLayerClick(object sender, EventArgs e)
        {
            MoreLayer.PopulateDefaultMenu(sender as Control, _mapControlQvm3);
        }

        private void OnGlobe3DChanged(bool b)
        {
            ((BelviVo.Settings.Settings)QvxApp.Settings).Maps.ShowInMap.Globe = b;

            _mapControlQvm3.Worldmode = ((BelviVo.Settings.Settings)QvxApp.Settings).Maps.ShowInMap.OpenNewMapWorldmode;
        }

        private void OnRecentItemsClick(object sender, EventArgs e)
        {
            // This map is made active before the recent menu is built, so a choice from that menu
            // applies to this map.
            QvxApp.MapsManager.Active = this;
            ((MapsManager)QvxApp.MapsManager).BuildRecentMenu();
        }

        /// <summary>
        /// Made active before Zentevia runs, so anything acting on MapsManager.Active sees this map.
        /// </summary>
        private async void OnShowInMapClick(object sender, EventArgs e)
        {
            QvxApp.MapsManager.Active = this;
            await Zentevia.OpenMapAsync(Zentevia.WhatMap.All);
        }

        private void OnCursorSetAllMapsClick(object sender, EventArgs e)
        {
            SyncCursorToAllMaps();
        }

        private void OnExportCoordinatesClick(object sender, EventArgs e)
        {
            // Despite its name, this handler copies the loaded waypoints, tracks and maps to every
            // other open map.
            CopyMarksToOtherMaps();
        }

        private void OnCursorSetAllMapsMenuClick(object sender, EventArgs e)
        {
            SyncCursorToAllMaps();
        }

        private void OnWaypointCreated(Selection sel)
        {
            ShowSelectionInMap(sel, BelviVo.Settings.MapSettings.ShowInMapParameters.JustAddToMapCurrent);
        }

        private async void DropDownloaded(List<string> l)
        {
            // The downloaded file paths go through the same import path as files dropped directly,
            // with no destination mark.
            await DropFiles(l.ToArray(), null);
        }
    }
}
