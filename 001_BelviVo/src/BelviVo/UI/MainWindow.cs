/*
 * Builds the application's main window and keeps its layout in step with the stored settings. The
 * constructor restores the saved window bounds and splitter layout, creates the layout commands,
 * the menu bar, two wrapping toolbars and a status bar. When the window is first shown, it
 * restores the center view and the side panels. The center switches among three modes held in
 * _centerMapOrDb: Db (the Xplorer panel on the left), Map (the maps panel on the right) or DbMap
 * (both). Every layout change goes through ShowPanel, and closing writes the bounds, splitter
 * state and center mode back to QvxApp.Settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Imaging;
using LanraVia;
using LanraVia.Diagnose;
using LanraVia.Localization;
using BelviVo.Import;
using BelviVo.Planning;
using BelviVo.QmvrCompiler;
using BelviVo.Search;
using BelviVo.Settings;
using BelviVo.UI.Controls;
using BelviVo.UI.Icons;
using BelviVo.UI.Maps;
using BelviVo.UI.Xplorer;
using BelviVo.Update;

namespace BelviVo.UI
{
    /// <summary>
    /// Top-level form. Its layout commands and check buttons are internal fields, so other classes
    /// in the assembly can execute or check them directly.
    /// </summary>
    public class MainWindow : Form
    {
        /// <summary>
        /// Holds the splitter panels addressed by MainWindowLayoutPosition. It is created in
        /// CreateGui from the saved layout and saved back into _layout on closing.
        /// </summary>
        private FourSplitterLayout _mainLayout;
        /// <summary>
        /// Progress and message area of the status bar; ShowStatus routes most messages here.
        /// </summary>
        private ReportProgressControl _status1;
        private Label _statusSelection;
        /// <summary>
        /// Shows the text of Offline-status messages; it starts with AppInfo.Info until the first
        /// such message arrives.
        /// </summary>
        private Label _statusOffline;
        /// <summary>
        /// Settings object read once in CreateGui and replayed in PostLoadActions.
        /// SaveLayoutSettings updates it in place and stores it back.
        /// </summary>
        private MainWindowLayout _layout;
        private Control _mainToolbar;
        private Control _mainStatusbar;
        private MenuBar _mainMenu;
        private bool _isReady;
        private static string wikiscreenshot = StringResources.aJl2(30116);
        /// <summary>
        /// The four Mac system edit commands are looked up only on macOS, so they stay null on
        /// other platforms. Their Enabled state is mirrored from the app's own commands in
        /// UpdateMacEditCommands.
        /// </summary>
        private Command _macCutCommand;
        private Command _macCopyCommand;
        private Command _macPasteCommand;
        private Command _macSelectAllCommand;
        /// <summary>
        /// tb1 carries the planning, edit, navigation and settings buttons and takes the spare
        /// width. tb2 carries the layout and search/project-manager toggles.
        /// </summary>
        private WrappingGroupedButtonToolbar tb1;
        private WrappingGroupedButtonToolbar tb2;
        internal CheckButtonEx ProjectManagerCheckButton;
        internal CheckButtonEx SearchCheckButton;
        internal StatusButtonEx LayoutDbMapCommand;
        internal StatusButtonEx LayoutMapCommand;
        internal StatusButtonEx LayoutDbCommand;
        internal StatusButtonEx LayoutNextCommand;
        internal StatusButtonEx SettingsCommand;
        internal StatusButtonEx AccountSettingsCommand;
        internal StatusButtonEx DownloadPackageCommand;
        /// <summary>
        /// Current center mode. It is set by the three layout click handlers, stepped by
        /// LayoutClickNext and persisted by SaveLayoutSettings.
        /// </summary>
        private MainWindowLayoutCenterMapOrDb _centerMapOrDb;
        /// <summary>
        /// Center mode in effect before the last ShowCenterLayout call. Only one level is kept, so
        /// a second ShowCenterLayout overwrites it before any restore.
        /// </summary>
        private MainWindowLayoutCenterMapOrDb _centerLayoutSaved;
        /// <summary>
        /// Panel visibilities captured on entering fullscreen, with the previous Normal-window flag
        /// appended last. It is null whenever the window is not fullscreen.
        /// </summary>
        private List<bool> beforefullscreenvisibles;
        private bool _fullscreen;


        public void UpdateTitle()
        {
            Title = QvxApp.NameVersion;
        }


        /// <summary>
        /// The GUI is fully built here, but the center layout and side panels are applied only
        /// after the window is first shown.
        /// </summary>
        public MainWindow()
        {
            MinimumSize = new Size(400, 400);
            UpdateTitle();
            Icon = IconFactory.GetIcon(QvxApp.OemConfig.Icon);
            CreateGui();
            // Deferred to Shown so the panels are filled into a realized window; the async handler
            // is not awaited here.
            Shown += (o, e) => { PostLoadActions(); };
            Closing += MainForm_Closing;
        }

        /// <summary>
        /// Closing handler. It may veto the close for a backup prompt; otherwise it marks shutdown,
        /// saves the layout and uninitializes the app, in that order.
        /// </summary>
        private void MainForm_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // If the backup check reports that the user must be asked, closing is cancelled
                // and nothing is saved or shut down. The window then stays open until a later
                // close attempt passes this check.
                BackupTools.ShouldPromptBackup(out var verify);
                if (verify)
                {
                    e.Cancel = true;
                    return;
                }
                // The shutdown flag is raised before the layout is saved and the app is
                // uninitialized, so anything reacting during UnInitQv already sees shutdown in
                // progress.
                QvxApp.ShutDownInProgress = true;
                SaveLayoutSettings();
                QvxApp.UnInitQv();
            }
            catch (Exception ex)
            {
                // A failure during close is only logged as an exception event; e.Cancel stays
                // false, so the window still closes.
                QvxApp.Diagnose.AddEvent(StringResources.aJl2(29222), EventType.Exception, HelperX.CreateExeptionMessage(ex, true, null), false);
            }

        }

        /// <summary>
        /// Routes a status message by kind. Silent is dropped and returns true, and Offline updates
        /// the right-hand label on the UI thread and returns false. Every other kind goes to the
        /// progress control, whose result is returned. Example: ShowStatus("x",
        /// eReportStatus.Offline) sets _statusOffline.Text to "x" and returns false without
        /// touching _status1.
        /// </summary>
        public bool ShowStatus(string message, eReportStatus eReportStatus = eReportStatus.Info, int percentage = 0)
        {
            if (eReportStatus == eReportStatus.Silent)
                return true;

            if (eReportStatus == eReportStatus.Offline)
            {
                // Marshalled through Application.Instance.Invoke because this method may be called
                // from a non-UI thread.
                Application.Instance.Invoke<string>(() => _statusOffline.Text = message);
                return false;
            }

            return _status1.ReportProgress(message, eReportStatus, percentage);
        }

        /// <summary>
        /// Prefixes the given text with the localized selection label and a separator string before
        /// showing it.
        /// </summary>
        public void ShowSelectionStatus(string text)
        {
            _statusSelection.Text = AppResources.TextSelection + StringResources.aJl2(12226) + text;
        }

        /// <summary>
        /// Runs once after the first Shown event. It applies the saved center mode, re-opens each
        /// saved side panel, reloads the last map session when an account manager exists, then
        /// marks the window ready and refreshes devices. Exceptions here are caught and not
        /// reported.
        /// </summary>
        private async void PostLoadActions()
        {
            try
            {
                SplashScreen.Status(StringResources.aJl2(220950));
                // The saved mode is copied into the field before ApplyCenterLayout, whose layout
                // command then sets the field again to the same value.
                _centerMapOrDb = _layout.CenterMapOrDb;
                ApplyCenterLayout(_centerMapOrDb);
                // Each saved container entry is replayed as a visible panel, so its control is
                // created and its check button is set, exactly as if the user had opened it.
                foreach (var content in _layout.ContainerContent)
                {
                    ShowPanel(content.Position, content.Type, true);
                }

                if (QvxApp.AccountManager != null)
                {
                    // The account manager reset runs before the last map session loads. Without an
                    // account manager, the previous session is not restored.
                    QvxApp.AccountManager.Reset2();
                    await QvxApp.MapsManager.LoadLastSessionAsync();
                }

                // The ready flag is set before the device refresh is awaited, so the window counts
                // as ready even while devices are still being enumerated.
                _isReady = true;
                await QvxApp.DeviceManager.Refresh();
            }
            catch (Exception)
            {
            }
        }



        /// <summary>
        /// Captures the current bounds, lets the splitter layout write its state into _layout by
        /// reference, adds the center mode and assigns the result to the settings. Location and
        /// size are saved even when the window is maximized or fullscreen.
        /// </summary>
        private void SaveLayoutSettings()
        {
            var winLay = new WindowLayout { Visible = true };
            winLay.Left = Location.X;
            winLay.Top = Location.Y;
            winLay.Width = Width;
            winLay.Height = Height;
            _layout.MainWindow = winLay;
            // Passed by ref so the splitter layout can fill in or replace the layout object before
            // it is stored.
            _mainLayout.SaveLayout(ref _layout);
            _layout.CenterMapOrDb = _centerMapOrDb;
            QvxApp.Settings.MainWindowLayout = _layout;
        }

        /// <summary>
        /// Order matters: _layout must be loaded before FourSplitterLayout is built from it. The
        /// commands must exist before the menu and toolbar, which reference them and their buttons,
        /// and the status bar must exist before the content table is assembled.
        /// </summary>
        private void CreateGui()
        {
            SplashScreen.Status(StringResources.aJl2(29258));
            _layout = QvxApp.Settings.MainWindowLayout;
            Location = new Point(_layout.MainWindow.Left, _layout.MainWindow.Top);
            Size = new Size(_layout.MainWindow.Width, _layout.MainWindow.Height);
            // Repositions the window if the saved bounds fall off the current screens, for example
            // after a monitor was removed.
            EtoHelper.MoveOntoScreen(this, _layout.MainWindow.Left, _layout.MainWindow.Top, _layout.MainWindow.Width, _layout.MainWindow.Height);

            _mainLayout = new FourSplitterLayout(_layout);
            CreateMainCommands();
            BuildMainMenu();
            CreateToolbar();
            CreateStatusBar();
            QvxApp.InvokeOnUiThread();

            // Three rows: toolbar, the splitter layout taking all remaining height, then the
            // status bar.
            var layout = new TableLayout();
            layout.Rows.Add(new TableRow(_mainToolbar));
            layout.Rows.Add(new TableRow(_mainLayout) { ScaleHeight = true });
            layout.Rows.Add(new TableRow(_mainStatusbar));
            Content = layout;
        }

        /// <summary>
        /// Builds the menu bar from shared commands. The file and help entries go into the platform
        /// application and help menus, and seven top-level menus are added only when their license
        /// feature is enabled. Items inside each added menu are filtered by MenuGuard, and the OEM
        /// configuration may then extend the item list.
        /// </summary>
        public void BuildMainMenu()
        {
            var quit = new StatusButtonEx(FileClickQuit) { Text = AppResources.MenuQuit, Shortcut = Application.Instance.CommonModifier | Keys.Q };
            var about = new StatusButtonEx(FileClickAbout) { Text = AppResources.MenuAbout + AppResources.More };
            var normal1280800 = new StatusButtonEx(FileClickNormalWindowSize) { Text = StringResources.aJl2(29280) };
            var small1024768 = new StatusButtonEx(FileClickSmallWindowSize) { Text = StringResources.aJl2(29312) };
            var big = new StatusButtonEx(FileClickBigWindowSize) { Text = StringResources.aJl2(29344) };
            var testas = new StatusButtonEx(AboutClickCreateTestas) { Text = StringResources.aJl2(29388), Shortcut = Keys.Control | Keys.Shift | Keys.S };
            var update = new StatusButtonEx(FileClickCheckUpdates) { Text = QvLoc.Resources.Resources7.r0079 + StringResources.aJl2(32) };
            var backup = new StatusButtonEx(FileClickBackup) { Text = StringResources.aJl2(21486) + AppResources.More, Allowed = LicenseFeature.WriteableDbs };
            var newDb = new StatusButtonEx(FileClickNewDb) { Text = StringResources.aJl2(29434), Shortcut = CommandManager.ControlKey | Keys.Shift | Keys.D };
            var routing = new StatusButtonEx(FileClickRouting) { Text = StringResources.aJl2(29456), Shortcut = CommandManager.ControlKey | Keys.H, Allowed = LicenseFeature.Routing };
            var packageImport = new StatusButtonEx(ToolsClickPackageImport) { Text = AppResources.PackageImport + StringResources.aJl2(32) };
            var migrate = new StatusButtonEx(ToolsClickMigrate) { Text = AppResources.MigrateFrom + StringResources.aJl2(32) };
            var importMaps = new StatusButtonEx(ToolsClickImportMaps) { Text = StringResources.aJl2(29480), Allowed = LicenseFeature.WriteableDbs };
            var mapsPlanning = new StatusButtonEx(ToolsClickMapsPlanning) { Text = StringResources.aJl2(29516), Allowed = LicenseFeature.WriteableDbs };
            var compiler = new StatusButtonEx(ToolsClickCompiler) { Text = AppResources.QmrNew + StringResources.aJl2(32), Allowed = LicenseFeature.QmvrCompiler };
            var newQmv = new StatusButtonEx(ToolsClickNewQmv) { Text = AppResources.QmvNew + StringResources.aJl2(32), Allowed = LicenseFeature.QmvrCompiler };

            // Looks up the Mac system edit commands before the real menu is built; it does nothing
            // on other platforms.
            InitMacCommands();

            // System items are turned off, so only the quit, about and explicitly added entries
            // appear in the application menu.
            _mainMenu = new MenuBar { IncludeSystemItems = MenuBarSystemItems.None, QuitItem = quit, AboutItem = about };
            _mainMenu.ApplicationItems.Add(AccountSettingsCommand);
            _mainMenu.ApplicationItems.Add(new SeparatorMenuItem());
            _mainMenu.ApplicationItems.Add(update);
            _mainMenu.ApplicationItems.Add(new SeparatorMenuItem());
            _mainMenu.ApplicationItems.Add(SettingsCommand);
            _mainMenu.ApplicationItems.Add(backup);
            _mainMenu.ApplicationItems.Add(new SeparatorMenuItem());
            _mainMenu.HelpItems.Add(Support.WikiCommand);
            _mainMenu.HelpItems.Add(Support.SupoortCommand);

            var commands = QvxApp.CommandManager;

            var menuEdit = new MainMenuItemEx { Text = StringResources.aJl2(29572) + AppResources.MenuEdit };
            menuEdit.Items.Add(commands.InfoCommand);
            menuEdit.Items.Add(commands.ShowInXplorerCommand);
            menuEdit.Items.Add(new SeparatorMenuItem());
            menuEdit.Items.Add(commands.ShowInMapCommand);
            menuEdit.Items.Add(commands.RemoveFromMapCommand);
            menuEdit.Items.Add(new SeparatorMenuItem());
            menuEdit.Items.Add(commands.CutCommand);
            menuEdit.Items.Add(commands.CopyCommand);
            menuEdit.Items.Add(commands.PasteCommand);
            menuEdit.Items.Add(commands.DuplicateCommand);
            menuEdit.Items.Add(new SeparatorMenuItem());
            menuEdit.Items.Add(commands.ExportCommand);
            menuEdit.Items.Add(commands.SendCommand);
            menuEdit.Items.Add(new SeparatorMenuItem());
            menuEdit.Items.Add(commands.DeleteCommand);
            menuEdit.Items.Add(commands.RenameCommand);
            menuEdit.Items.Add(new SeparatorMenuItem());
            menuEdit.Items.Add(QvxApp.UndoManager.UndoCommand);
            menuEdit.Items.Add(commands.TrashbinCommand);

            var menuView = new MainMenuItemEx { Text = StringResources.aJl2(29572) + AppResources.MenuView };
            menuView.Items.Add(LayoutDbCommand);
            menuView.Items.Add(LayoutMapCommand);
            menuView.Items.Add(LayoutDbMapCommand);
            menuView.Items.Add(LayoutNextCommand);
            menuView.Items.Add(new SeparatorMenuItem());
            menuView.Items.Add(new SeparatorMenuItem());
            menuView.Items.Add(ProjectManagerCheckButton);
            menuView.Items.Add(SearchCheckButton);

            var maps = QvxApp.MapsManager;
            var menuDbMaps = new MainMenuItemEx { Text = StringResources.aJl2(29572) + AppResources.TextDbMaps };
            menuDbMaps.Items.Add(maps.OpenOtherMapCommand);
            menuDbMaps.Items.Add(maps.ShowRecentCommand);
            menuDbMaps.Items.Add(new SeparatorMenuItem());
            menuDbMaps.Items.Add(maps.OpenOtherMapLargerScaleCommand);
            menuDbMaps.Items.Add(maps.OpenOtherMapSmallerScaleCommand);
            menuDbMaps.Items.Add(new SeparatorMenuItem());
            menuDbMaps.Items.Add(maps.OpenOtherMapLargestScaleCommand);
            menuDbMaps.Items.Add(maps.OpenOtherMapSmallestScaleCommand);

            var location = QvxApp.MyLocationManager;
            // Unlike the menus whose Allowed value comes from their items, the GPS, Live and Tools
            // menus carry an initial license gate through AllowedInitially.
            var menuGps = new MainMenuItemEx { Text = StringResources.aJl2(29578), AllowedInitially = LicenseFeature.OnlyQvNotEr };
            menuGps.Items.Add(location.GpsOnlineCommand);
            menuGps.Items.Add(location.CenterLocatonCommand);
            menuGps.Items.Add(new SeparatorMenuItem());
            menuGps.Items.Add(location.MOBCommand);
            menuGps.Items.Add(new SeparatorMenuItem());
            menuGps.Items.Add(location.StartNaviCommand);

            var menuPlanning = new MainMenuItemEx { Text = StringResources.aJl2(29572) + AppResources.TextPlanning };
            menuPlanning.Items.Add(TourPlanning.PlanNewRouteCommand);
            menuPlanning.Items.Add(TourPlanning.PlanNewRoundTripCommand);
            menuPlanning.Items.Add(TourPlanning.PlanNewTrackCommand);
            menuPlanning.Items.Add(TourPlanning.PlanNewWpsCommand);
            menuPlanning.Items.Add(new SeparatorMenuItem());
            menuPlanning.Items.Add(TourPlanning.PrintMapCommand);
            menuPlanning.Items.Add(commands.PrintListCommand);
            menuPlanning.Items.Add(new SeparatorMenuItem());
            menuPlanning.Items.Add(TourPlanning.DownloadToursCommand);
            menuPlanning.Items.Add(DownloadPackageCommand);

            var menuLive = new MainMenuItemEx { Text = StringResources.aJl2(29592), AllowedInitially = LicenseFeature.OnlyQvNotEr };
            menuLive.Items.Add(QvxApp.LiveManager.ShareDialogCommand);
            menuLive.Items.Add(QvxApp.LiveManager.SharedDialogCommand);

            var menuTools = new MainMenuItemEx { Text = StringResources.aJl2(29572) + AppResources.TextTools, AllowedInitially = LicenseFeature.OnlyQvNotEr };
            menuTools.Items.Add(packageImport);
            menuTools.Items.Add(migrate);
            menuTools.Items.Add(new SeparatorMenuItem());
            menuTools.Items.Add(mapsPlanning);
            menuTools.Items.Add(importMaps);
            menuTools.Items.Add(commands.ImportPhotoCommand);
            menuTools.Items.Add(new SeparatorMenuItem());
            menuTools.Items.Add(commands.BackupGpsCommand);
            menuTools.Items.Add(new SeparatorMenuItem());
            menuTools.Items.Add(TourPlanning.ExportMapCommand);
            menuTools.Items.Add(compiler);
            menuTools.Items.Add(newQmv);

            // A menu whose Allowed feature is not enabled in the running version is left out
            // entirely, and its items are never filtered or shown.
            foreach (var menu in new List<MainMenuItemEx> { menuEdit, menuView, menuDbMaps, menuGps, menuPlanning, menuLive, menuTools })
            {
                if (QvxApp.ActualVersion.IsFeatureEnabled(menu.Allowed))
                {
                    MenuGuard.FilterMenuItems(menu.Items);
                    _mainMenu.Items.Add(menu);
                }
            }

            // OEM customization runs after the licensed menus are added, so it sees and can change
            // the final top-level list.
            QvxApp.OemConfig.BuildMenu(_mainMenu.Items);
            _mainMenu.ApplicationMenu.Text = StringResources.aJl2(29572) + AppResources.MenuFile;
            _mainMenu.HelpMenu.Text = StringResources.aJl2(29572) + AppResources.HelpPageTitle;
            Menu = _mainMenu;
        }

        /// <summary>
        /// Creates a temporary MenuBar only to read the platform's system commands, picking the
        /// cut, copy, paste and select-all commands by ID. A missing ID leaves the matching field
        /// null.
        /// </summary>
        private void InitMacCommands()
        {
            if (!Platform.IsMac) return;

            var menu = new MenuBar();

            _macCutCommand = menu.SystemCommands.FirstOrDefault(c => c.ID == StringResources.aJl2(220860));
            _macCopyCommand = menu.SystemCommands.FirstOrDefault(c => c.ID == StringResources.aJl2(220878));
            _macPasteCommand = menu.SystemCommands.FirstOrDefault(c => c.ID == StringResources.aJl2(220898));
            _macSelectAllCommand = menu.SystemCommands.FirstOrDefault(c => c.ID == StringResources.aJl2(220920));
        }

        /// <summary>
        /// Copies the enabled state of the app's edit commands onto the Mac system edit commands.
        /// It must run only after InitMacCommands has set the fields.
        /// </summary>
        public void UpdateMacEditCommands()
        {
            if (Platform.IsMac)
            {
                _macCutCommand.Enabled = QvxApp.CommandManager.CutCommand.Enabled;
                _macCopyCommand.Enabled = QvxApp.CommandManager.CopyCommand.Enabled;
                _macPasteCommand.Enabled = QvxApp.CommandManager.PasteCommand.Enabled;
                _macSelectAllCommand.Enabled = QvxApp.CommandManager.CutCommand.Enabled;
            }
        }

        /// <summary>
        /// Creates the settings, account, download and layout commands plus the project manager and
        /// search toggles. The ToolbarGroup keys set here are the same keys ApplyToolbarSettings
        /// filters by. If construction throws, the exception is swallowed and later fields stay
        /// null.
        /// </summary>
        private void CreateMainCommands()
        {
            try
            {
                string dbText = StringResources.aJl2(28544);
                string mapText = AppResources.MapPageTitle;

                // Placed in the same toolbar group that ApplyToolbarSettings ties to the
                // MainPlanning setting.
                DownloadPackageCommand = new StatusButtonEx(DownloadPackageClickDownload)
                {
                    Text = AppResources.PackageDownload + StringResources.aJl2(32),
                    Image = IconFactory.GetToolbarBitmap(StringResources.aJl2(29876), 0, 2),
                    ToolbarGroup = StringResources.aJl2(25732),
                    Allowed = LicenseFeature.DownloadMaps
                };
                SettingsCommand = new StatusButtonEx(SettingsClickSettings)
                {
                    Text = AppResources.MainSettingsPageTitle + StringResources.aJl2(32),
                    Image = IconFactory.GetToolbarBitmap(StringResources.aJl2(962), 0, 2),
                    ToolbarGroup = StringResources.aJl2(29774),
                    AllowedInitially = LicenseFeature.OnlyQvNotEr
                };
                AccountSettingsCommand = new StatusButtonEx(AccountSettingsClick)
                {
                    Text = AppResources.TextAccount + StringResources.aJl2(32),
                    Image = IconFactory.GetToolbarBitmap(StringResources.aJl2(29904), 0, 2)
                };
                // The label is built by formatting the Db and map texts into one string. This
                // command and the two that follow share one toolbar group, which is switched by
                // the MainWindows setting.
                LayoutDbMapCommand = new StatusButtonEx(LayoutClickDbMapQmow)
                {
                    Text = string.Format(StringResources.aJl2(29928), dbText, mapText),
                    Shortcut = CommandManager.ControlKey | Keys.Shift | Keys.A,
                    Image = IconFactory.GetToolbarBitmap(StringResources.aJl2(29950), 0, 2),
                    ToolbarGroup = StringResources.aJl2(29804)
                };
                LayoutMapCommand = new StatusButtonEx(LayoutClickMap)
                {
                    Text = mapText,
                    Shortcut = CommandManager.ControlKey | Keys.Shift | Keys.M,
                    Image = IconFactory.GetToolbarBitmap(StringResources.aJl2(29986), 0, 2),
                    ToolbarGroup = StringResources.aJl2(29804)
                };
                // Cycles through the three center modes. It has no image or toolbar group, so it
                // appears only in the View menu.
                LayoutNextCommand = new StatusButtonEx(LayoutClickNext) { Text = StringResources.aJl2(30008), Shortcut = (Keys)29 };
                LayoutDbCommand = new StatusButtonEx(LayoutClickDb)
                {
                    Text = dbText,
                    Shortcut = CommandManager.ControlKey | Keys.Shift | Keys.X,
                    Image = IconFactory.GetToolbarBitmap(StringResources.aJl2(30034), 0, 2),
                    ToolbarGroup = StringResources.aJl2(29804)
                };

                // The check buttons take a callback that receives the new checked state, along
                // with their label, shortcut, icon key, toolbar group and license feature. Both
                // share the group filtered by the MainSearchPM setting.
                ProjectManagerCheckButton = new CheckButtonEx(PmCommandClick, StringResources.aJl2(30064), CommandManager.ControlKey | Keys.Shift | Keys.P, StringResources.aJl2(30098), StringResources.aJl2(29840), LicenseFeature.PM);
                SearchCheckButton = new CheckButtonEx(SearchCommandClick, AppResources.TextSearch, CommandManager.ControlKey | Keys.F, StringResources.aJl2(24554), StringResources.aJl2(29840), LicenseFeature.Search);
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Lays out two wrapping toolbars side by side, built from the .Button of each command.
        /// Only the first cell scales, so tb1 takes the extra width and tb2 stays at its natural
        /// size.
        /// </summary>
        private void CreateToolbar()
        {
            var commands = QvxApp.CommandManager;
            var location = QvxApp.MyLocationManager;

            tb1 = new WrappingGroupedButtonToolbar(0.75f, TourPlanning.PlanNewRouteCommand.Button, TourPlanning.PlanNewRoundTripCommand.Button, TourPlanning.PlanNewTrackCommand.Button, TourPlanning.PlanNewWpsCommand.Button, TourPlanning.PrintMapCommand.Button, commands.PrintListCommand.Button, TourPlanning.DownloadToursCommand.Button, DownloadPackageCommand.Button, commands.CutCommand.Button, commands.CopyCommand.Button, commands.PasteCommand.Button, commands.DeleteCommand.Button, QvxApp.UndoManager.UndoCommand.Button, commands.TrashbinCommand.Button, commands.ShowInMapCommand.Button, commands.RemoveFromMapCommand.Button, commands.ShowInXplorerCommand.Button, commands.InfoCommand.Button, commands.SaveNewCommand.Button, commands.ExportCommand.Button, commands.SendCommand.Button, location.GpsOnlineCommand.Button, location.CenterLocatonCommand.Button, location.MOBCommand.Button, location.StartNaviCommand.Button, SettingsCommand.Button);
            tb2 = new WrappingGroupedButtonToolbar(0.75f, LayoutDbCommand.Button, LayoutMapCommand.Button, LayoutDbMapCommand.Button, ProjectManagerCheckButton.Button, SearchCheckButton.Button);

            var layout = new TableLayout { Padding = 0, Spacing = Size.Empty };
            layout.Rows.Add(new TableRow(new TableCell(tb1, true), new TableCell(tb2, false)));
            _mainToolbar = layout;
        }

        /// <summary>
        /// Shows or hides whole button groups according to the toolbar settings. Several groups can
        /// share one setting: MainPlanning covers two groups and MainEdit covers five.
        /// </summary>
        public void ApplyToolbarSettings()
        {
            var sett = QvxApp.Settings.Toolbars;
            tb1.FilterButtons(StringResources.aJl2(25732), sett.MainPlanning);
            tb1.FilterButtons(StringResources.aJl2(25912), sett.MainPlanning);
            tb1.FilterButtons(StringResources.aJl2(29606), sett.MainEdit);
            tb1.FilterButtons(StringResources.aJl2(29646), sett.MainEdit);
            tb1.FilterButtons(StringResources.aJl2(29686), sett.MainEdit);
            tb1.FilterButtons(StringResources.aJl2(29726), sett.MainEdit);
            tb1.FilterButtons(StringResources.aJl2(29748), sett.MainEdit);
            tb1.FilterButtons(StringResources.aJl2(25332), sett.MainNavigate);
            tb1.FilterButtons(StringResources.aJl2(29774), sett.MainSettings);
            tb2.FilterButtons(StringResources.aJl2(29804), sett.MainWindows);
            tb2.FilterButtons(StringResources.aJl2(29840), sett.MainSearchPM);
        }

        /// <summary>
        /// The status bar stacks the selection label, the progress control and the offline label
        /// horizontally with padding 2 and spacing 20.
        /// </summary>
        private void CreateStatusBar()
        {
            _statusSelection = new Label { Text = "" };
            _statusOffline = new Label { Text = AppInfo.Info };
            _status1 = new ReportProgressControl(false, false, true);
            _mainStatusbar = StandardLayouts.CreateHorizontalStack(_statusSelection, _status1, _statusOffline, new Padding(2), 20);
        }

        /// <summary>
        /// Returns to the mode that was current before the last ShowCenterLayout call.
        /// </summary>
        internal void RestoreCenterLayout()
        {
            ApplyCenterLayout(_centerLayoutSaved);
        }

        /// <summary>
        /// Saves the current mode before switching, so RestoreCenterLayout can switch back later.
        /// </summary>
        internal void ShowCenterLayout(MainWindowLayoutCenterMapOrDb centerMapOrDb)
        {
            _centerLayoutSaved = _centerMapOrDb;
            ApplyCenterLayout(centerMapOrDb);
        }

        /// <summary>
        /// Executes the command for the requested mode. Map and Db match explicitly; any other
        /// value, including DbMap, falls through to the combined layout.
        /// </summary>
        private void ApplyCenterLayout(MainWindowLayoutCenterMapOrDb centerMapOrDb)
        {
            if (centerMapOrDb == MainWindowLayoutCenterMapOrDb.Map)
            {
                LayoutMapCommand.Execute();
                return;
            }
            if (centerMapOrDb == MainWindowLayoutCenterMapOrDb.Db)
            {
                LayoutDbCommand.Execute();
                return;
            }
            LayoutDbMapCommand.Execute();
        }


        void FileClickQuit(object s, EventArgs a)
        {
            QvxApp.ShutDownApp(false);
        }

        void FileClickAbout(object s, EventArgs a)
        {
            new AboutDialog().ShowModalAsync();
        }

        /// <summary>
        /// Changes only the window size, not its position. The two handlers after this one do the
        /// same with other fixed sizes.
        /// </summary>
        void FileClickNormalWindowSize(object s, EventArgs a)
        {
            Size = new Size(1280, 800);
        }

        void FileClickSmallWindowSize(object s, EventArgs a)
        {
            Size = new Size(1024, 768);
        }
        void FileClickBigWindowSize(object s, EventArgs a)
        {
            Size = new Size(675, 1080);
        }

        void AboutClickCreateTestas(object s, EventArgs a)
        {
        }

        /// <summary>
        /// Only schedules the update check; the result is handled elsewhere.
        /// </summary>
        void FileClickCheckUpdates(object s, EventArgs a)
        {
            UpdateQv.ScheduleUpdateCheck();
        }

        void FileClickBackup(object s, EventArgs a)
        {
            BackupTools.ShowProgressDialog(false);
        }

        void FileClickNewDb(object s, EventArgs a)
        {
            Helper.Todo(StringResources.aJl2(29434));
        }

        void FileClickRouting(object s, EventArgs a)
        {
            Helper.Todo(StringResources.aJl2(29456));
        }

        private async void ToolsClickPackageImport(object s, EventArgs a)
        {
            await Packages.Dialogs.InstallPackageFilesAsync();
        }

        private async void ToolsClickMigrate(object s, EventArgs a)
        {
            await ImportDialogs.ImportFromFolder();
        }

        private async void ToolsClickImportMaps(object s, EventArgs a)
        {
            await ImportDialogs.DoMigration();
        }

        private async void ToolsClickMapsPlanning(object s, EventArgs a)
        {
            await ImportDialogs.ImportGpsDataDialog();
        }

        private async void ToolsClickCompiler(object s, EventArgs a)
        {
            await CompilerUi.BuildDialogAsync();
        }

        private async void ToolsClickNewQmv(object s, EventArgs a)
        {
            await CompilerUi.InitializeAsync();
        }

        /// <summary>
        /// Shows the Xplorer panel on the left and hides the maps panel on the right. Hiding a
        /// manager only hides its panel and keeps its controls, because ShowPanel never removes
        /// manager controls.
        /// </summary>
        void LayoutClickDb(object s, EventArgs a)
        {
            ShowPanel(MainWindowLayoutPosition.CenterLeft, typeof(XplorerManager).Name, true);
            ShowPanel(MainWindowLayoutPosition.CenterRight, typeof(MapsManager).Name, false);
            _centerMapOrDb = MainWindowLayoutCenterMapOrDb.Db;
        }
        /// <summary>
        /// The map-only layout also moves keyboard focus to the active map instance, if there is
        /// one.
        /// </summary>
        void LayoutClickMap(object s, EventArgs a)
        {
            ShowPanel(MainWindowLayoutPosition.CenterLeft, typeof(XplorerManager).Name, false);
            ShowPanel(MainWindowLayoutPosition.CenterRight, typeof(MapsManager).Name, true);
            _centerMapOrDb = MainWindowLayoutCenterMapOrDb.Map;
            MapControlWithToolbar mmi = QvxApp.MapsManager.ActiveInstance;
            if (mmi == null) { return; }
            mmi.SetFocus();
        }
        /// <summary>
        /// Steps through the modes in the order DbMap, Db, Map and back to DbMap. Example: in Db it
        /// runs LayoutMapCommand, whose handler sets the mode to Map, so the next press goes to
        /// DbMap.
        /// </summary>
        void LayoutClickNext(object s, EventArgs a)
        {
            if (_centerMapOrDb == MainWindowLayoutCenterMapOrDb.DbMap)
            {
                LayoutDbCommand.Execute();
                return;
            }
            if (_centerMapOrDb == MainWindowLayoutCenterMapOrDb.Db)
            {
                LayoutMapCommand.Execute();
                return;
            }
            if (_centerMapOrDb == MainWindowLayoutCenterMapOrDb.Map)
            {
                LayoutDbMapCommand.Execute();
            }
        }
        /// <summary>
        /// The map panel is shown before the Xplorer panel, so both managers are made active with
        /// the map first.
        /// </summary>
        void LayoutClickDbMapQmow(object s, EventArgs a)
        {
            ShowPanel(MainWindowLayoutPosition.CenterRight, typeof(MapsManager).Name, true);
            ShowPanel(MainWindowLayoutPosition.CenterLeft, typeof(XplorerManager).Name, true);
            _centerMapOrDb = MainWindowLayoutCenterMapOrDb.DbMap;
        }


        /// <summary>
        /// Set the layout
        /// </summary>
        /// <param name="position"></param>
        /// <param name="name">Type name</param>
        /// <param name="visible"></param>
        public void ShowPanel(MainWindowLayoutPosition position, string name, bool visible)
        {
            // The panel's visibility is set first. When shown, the panel is filled with the
            // control matching the type name; when hidden, controls of that type are removed
            // except for the two managers. Splitter positions are then restored after the change.
            try
            {
                // Any exception in this method is swallowed.
                var mpnl = _mainLayout.GetPanel(position);
                mpnl.Visible = visible;
                if (visible)
                {
                    if (name == typeof(MultiSearchControl).Name)
                    {
                        // Search and project manager controls are added with int.MaxValue, and
                        // their toolbar check buttons are checked to match. The planning controls
                        // below instead replace the panel's content with their single shared
                        // instance.
                        mpnl.AddControl(MultiSearchControl.InstanceCreate, int.MaxValue);
                        SearchCheckButton.SetChecked(true);
                    }
                    else if (name == typeof(ProjectManagerControl).Name)
                    {
                        mpnl.AddControl(ProjectManagerControl.InstanceCreate, int.MaxValue);
                        ProjectManagerCheckButton.SetChecked(true);
                    }
                    else if (name == typeof(RoutePlanningControl).Name) mpnl.Set(RoutePlanningControl.Instance);
                    else if (name == typeof(RouteRoundtripControl).Name) mpnl.Set(RouteRoundtripControl.Instance);
                    else if (name == typeof(TrackPlanningControl).Name) mpnl.Set(TrackPlanningControl.Instance);
                    else if (name == typeof(WpsPlanningControl).Name) mpnl.Set(WpsPlanningControl.Instance);
                    else if (name == typeof(DownloadToursControl).Name) mpnl.Set(DownloadToursControl.Instance);
                    else if (name == typeof(PrintMapControl).Name) mpnl.Set(PrintMapControl.Instance);
                    else if (name == typeof(PrintMapControlExport).Name) mpnl.Set(PrintMapControlExport.Instance);
                    else if (name == typeof(DrawingPlanningControl).Name) mpnl.Set(DrawingPlanningControl.Instance);
                    else if (name == typeof(MapsManager).Name) QvxApp.MapsManager.EnsureActive();
                    else if (name == typeof(XplorerManager).Name) QvxApp.XplorerManager.EnsureActive();
                }
                else if (name != typeof(MapsManager).Name && name != typeof(XplorerManager).Name)
                {
                    // Only non-manager controls are removed when hidden, so the maps and Xplorer
                    // panels keep their state across layout switches.
                    mpnl.RemoveControlsByTypeName(name);
                }
                // Runs after every show or hide, so a panel that reappears keeps its previous
                // splitter size.
                _mainLayout.RestoreSplitterPositions();
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Toggling this property hides or restores the window chrome. Setting it to its current
        /// value does nothing, so repeated assignments cannot overwrite the saved visibility list.
        /// </summary>
        public bool Fullscreen
        {
            get { return _fullscreen; }
            set
            {
                if (value == _fullscreen)
                    return;

                _fullscreen = value;

                if (_fullscreen)
                {
                    // Panel visibility is captured before anything is hidden, so leaving
                    // fullscreen restores the exact prior arrangement.
                    beforefullscreenvisibles = _mainLayout.GetPanelVisibility();
                    ShowPanel(MainWindowLayoutPosition.CenterRight, typeof(MapsManager).Name, true);
                    // Five entries: every panel is hidden except the one in the last position,
                    // which is set visible.
                    _mainLayout.SetPanelVisibility(new List<bool> { false, false, false, false, true });

                    _mainToolbar.Visible = false;
                    _mainStatusbar.Visible = false;
                    Menu = null;

                    // Records whether the window was in Normal state, so leaving fullscreen does
                    // not un-maximize a window that was already maximized.
                    beforefullscreenvisibles.Add(WindowState == WindowState.Normal);
                    WindowState = WindowState.Maximized;
                    WindowStyle = WindowStyle.None;
                }
                else
                {
                    _mainToolbar.Visible = true;
                    _mainStatusbar.Visible = true;

                    Menu = _mainMenu;
                    _mainLayout.SetPanelVisibility(beforefullscreenvisibles);

                    // Reads the flag appended on entry. It sits at index 5 when the captured list
                    // held five panel entries, the same count passed to SetPanelVisibility on
                    // entry.
                    if (beforefullscreenvisibles[5])
                    {
                        WindowState = WindowState.Normal;
                    }

                    WindowStyle = WindowStyle.Default;
                    beforefullscreenvisibles = null;
                }

                // In both directions, focus goes back to the active map.
                QvxApp.MapsManager.Active.SetFocus();
            }
        }

        /// <summary>
        /// Receives the toggle's new checked state and shows or hides the search panel accordingly.
        /// </summary>
        private void SearchCommandClick(bool b)
        {
            MultiSearchControl.SetSearchPanelVisible(b);
        }

        private void PmCommandClick(bool b)
        {
            ProjectManagerControl.SetProjectManagerVisible(b);
        }

        private async void DownloadPackageClickDownload(object sender, EventArgs a)
        {
            await Packages.DownloadControl.ShowDownloadDialogAsync();
        }


        /// <summary>
        /// If the map is not visible, the maps manager is activated and the layout switches to
        /// DbMap. This keeps the current Xplorer panel and brings the map into view.
        /// </summary>
        internal void RefreshMapVisibility()
        {
            if (!_mainLayout.IsMapVisible)
            {
                QvxApp.MapsManager.EnsureActive();
                QvxApp.CommandManager.ExecuteCommand(LayoutDbMapCommand);
            }
        }

        internal void SettingsClickSettings(object s, EventArgs a)
        {
            MainSettings.ShowSettingsAsync(MainSettings.InitTab.Default);
        }

        internal void AccountSettingsClick(object s, EventArgs a)
        {
            AccountPanel.ShowAccountDialogAsync();
        }

        /// <summary>
        /// If the Xplorer panel is hidden, the layout switches to DbMap so it becomes visible
        /// alongside the map.
        /// </summary>
        internal void SyncXplorerCommand()
        {
            if (!_mainLayout.IsXplorerVisible)
                QvxApp.CommandManager.ExecuteCommand(LayoutDbMapCommand);
        }
    }

}
