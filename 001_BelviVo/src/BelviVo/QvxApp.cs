/*
 * Hosts the desktop application's startup and shutdown and exposes the app-wide managers, settings
 * and folder paths as static members. The constructor picks the initial edition, and OnInitialized
 * then runs InitApp, which builds the data folders, loads both ini files and creates the managers
 * in dependency order before the main window is shown. Command-line files and notification
 * payloads both go through OpenFiles. Fatal paths (init failure, license check, unhandled
 * exceptions) end in ShutDownApp, which quits on the UI thread. UnInitQv then stops services and
 * writes settings back unless StartCloseTimer has blocked the ini write.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Dems;
using LanraVia.Diagnose;
using LanraVia.Files;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Navi;
using LanraVia.NetDrop;
using BelviVo.Database;
using BelviVo.Gps;
using BelviVo.Import;
using BelviVo.Live;
using BelviVo.Oem;
using BelviVo.Renderthemes;
using BelviVo.Settings;
using BelviVo.UI;
using BelviVo.UI.Maps;
using BelviVo.UI.Xplorer;
using BelviVo.Update;
using ZensaLix.Usb;
using SylaNor.Maps.Source;
using QvxItinero;
using Imaging;
using Eto.Forms;
using Eto.Drawing;

namespace BelviVo
{
    public class QvxApp : Application
    {

        /// <summary>
        /// Command-line arguments kept from the constructor until OnInitialized can open them as
        /// files.
        /// </summary>
        string[] _args;
        /// <summary>
        /// Message of the last unhandled exception reported, so the same message is logged and
        /// shown only once.
        /// </summary>
        string _error;

        public static IAppConfiguration OemConfig { get; set; }

        public static BelviVo.Settings.Settings Settings { get; set; }
        public static SettingsUser SettingsUser { get; set; }

        public static MapsManager MapsManager { get; private set; }
        public static XplorerManager XplorerManager { get; private set; }
        public static CommandManager CommandManager { get; private set; }
        public static UndoManager UndoManager { get; private set; }
        public static LicenseManager AccountManager { get; private set; }
        public static MyLocationManager MyLocationManager { get; private set; }
        public static LiveManager LiveManager { get; private set; }

        public static ConnectionManager ConnectionManager { get; private set; }

        public static MainWindow MainWindow => Application.Instance.MainForm as MainWindow;

        public static MarkStyleFactory<Bitmap> StyleFactory { get; private set; }
        public static IFileOperations FileOperations { get; private set; }
        public static IDbOperations DatabaseFactory { get; private set; }
        public static Workflows Workflows { get; } = new Workflows();
        public static DeviceManager DeviceManager { get; private set; }
        public static IDiagnose Diagnose { get; private set; }
        public static DropManager NetDropManager { get; private set; }


        private static IProductEdition _actualVersion;
        internal static IProductEdition ActualVersion
        {
            get { return _actualVersion; }
            set
            {
                // Equality is decided by ModuleCatalog.AreEqual rather than reference comparison,
                // so assigning an equivalent edition does not trigger the UI refresh.
                bool changed = !ModuleCatalog.AreEqual(value, _actualVersion);
                _actualVersion = value;
                if (changed)
                {
                    InvokeOnUiThread();
                }
            }
        }

        /// <summary>
        /// Marshals the edition-dependent refresh onto the UI thread: the writeable-database flag
        /// follows the WriteableDbs license feature, menus are re-gated for the edition, and the
        /// title is updated only once a MainWindow exists.
        /// </summary>
        internal static void InvokeOnUiThread()
        {
            Application.Instance.Invoke(() =>
                  {
                      PlatformDependant.WriteableDbs = ActualVersion.HasFeature(LicenseFeature.WriteableDbs);
                      MenuGuard.ApplyEdition(ActualVersion);
                      MainWindow?.UpdateTitle();
                  });
        }

        /// <summary>
        /// Created lazily on first read with the current FileOperations, so it must not be read
        /// before InitApp has assigned FileOperations.
        /// </summary>
        public static MagVarWmm MagVarCalculator
        {
            get
            {
                if (_mag == null)
                {
                    _mag = new MagVarWmm(FileOperations);
                }
                return _mag;
            }
        }
        static LanraVia.Geo.MagVarWmm _mag;

        /// <summary>
        /// Combines the edition's text with the executing assembly's version.
        /// </summary>
        public static string NameVersion => ActualVersion.ToString() + " " + HelperX.GetAssemblyVersion(System.Reflection.Assembly.GetExecutingAssembly());

        public static string HomeDir { get; set; }
        public static string DownloadsDir { get; set; }
        public static string DbRoot { get; set; }
        public static string MapsRoot { get; set; }
        public static string MapCacheRoot { get; set; }
        public static string PackageRoot { get; set; }
        public static string RoutingRoot { get; set; }
        public static string RenderthemeRoot { get; set; }
        public static string ExportRoot { get; set; }
        public static string ImportRoot { get; set; }

        public static string TempDir { get; set; }
        public static string SymbolsDir { get; set; }

        //the files
        internal static string QvxIni { get; set; }
        static string QvxUserIni { get; set; }

        internal static string AboutInfo => StringResources.Get(21938) + HomeDir;

        internal static bool ShutDownInProgress { get; set; }
        internal static bool ShutDownNoQuestions { get; set; }

        /// <summary>
        /// Set only by StartCloseTimer; it stops UnInitQv from writing settings after an aborted
        /// start.
        /// </summary>
        private static bool _dontWriteIni;
        /// <summary>
        /// Held in a field so the one-shot timer stays referenced until it fires.
        /// </summary>
        private static System.Threading.Timer _closeTimer;

        //app init
        public QvxApp(Eto.Platform p, string[] args) : base(p)
        {
            Style = StringResources.Get(21868);
            _args = args;

            LanraVia.PlatformDependant.Host = LanraVia.PlatformDependant.HostApp.QvxGui;
            OemConfig = new AppConfiguration();
            // Assigning through the property means a change from the unset field can queue the UI
            // refresh before any main window exists.
            ActualVersion = OemConfig.None;
            Name = ActualVersion.Name;
        }

        /// <summary>
        /// Returns false when startup must not continue; in those cases shutdown is already
        /// arranged through StartCloseTimer or the license check.
        /// </summary>
        static async Task<bool> InitApp()
        {
            SplashScreen.Status(StringResources.Get(216880));
            BelviVo.Native.FileSystem.CreateNamedMutex();

            var root = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
            PlatformDependant.OS_Platform = PlatformDependant.OS.Win;
            PlatformDependant.AppNameShort = StringResources.Get(216900);
            var datasetRoot = Path.Combine(root, OemConfig.RootFolder);

            // Without the dataset root nothing else can be stored, so the user is shown a message
            // and the app closes; the ini files are not written on that path.
            if (!Helper.TryCreateDirectory(datasetRoot, ""))
            {
                StartCloseTimer(StringResources.Get(216918) + datasetRoot);
                return false;
            }

            if (!Helper.TryResolvePathList(datasetRoot, out string resolvedRoot))
            {
                return false;
            }

            // An empty resolved path falls back to the unresolved folder.
            HomeDir = string.IsNullOrEmpty(resolvedRoot) ? datasetRoot : resolvedRoot;
            PlatformDependant.AppDataRootFolder = HomeDir;

            QvxIni = Path.Combine(HomeDir, StringResources.Get(216974));
            QvxUserIni = Path.Combine(HomeDir, StringResources.Get(216992));

            Diagnose = new Diagnose();
            FileOperations = new QvxWin.Files.WindowsFileOperations();
            AccountManager = new LicenseManager(HomeDir);
            ModuleSyncService.Load(HomeDir);

            if (File.Exists(QvxIni))
            {
                // The existing ini is copied aside before it is parsed, so a copy remains if
                // loading or a later save damages the file.
                FileOperations.CopyFile(QvxIni, QvxIni + StringResources.Get(217018), false, true);
                Settings = BelviVo.Settings.Settings.Load(File.ReadAllText(QvxIni));
            }
            else
            {
                Settings = new BelviVo.Settings.Settings();
            }
            // Runs for both loaded and freshly created settings.
            Settings.InitAfterLoad();

            if (File.Exists(QvxUserIni))
            {
                FileOperations.CopyFile(QvxUserIni, QvxUserIni + StringResources.Get(217018), false, true);
                SettingsUser = BelviVo.Settings.SettingsUser.Load(File.ReadAllText(QvxUserIni));
            }
            else
            {
                // Without a user ini the shared default instance is used rather than a new one.
                SettingsUser = BelviVo.Settings.SettingsUser.Default;
            }

            SimpleAuth.Resolver.Register(Type.GetTypeFromHandle(TypeResolver.GetTypeHandle(16777750)), Type.GetTypeFromHandle(TypeResolver.GetTypeHandle(33555162)));

            // Unit systems are set up from the loaded settings before any manager that may display
            // coordinates or measures is created.
            Coordinatesystems.Init(Settings.Units.CoordinateUnits);
            Units.Init(Settings.Units.GeneralUnits);
            Units.Init(Settings.Units.AreaUnits);

            MapsManager = new MapsManager();
            XplorerManager = new XplorerManager();
            NetDropManager = new DropManager(new NetDropWorkerQvx(Settings.General.NetDropSettings), Diagnose);

            SplashScreen.Status(StringResources.Get(28984));
            // The license check can request a silent shutdown by setting ShutDownNoQuestions;
            // initialisation stops here instead of creating folders and managers.
            LicenseChecker.Check();
            if (ShutDownNoQuestions)
            {
                return false;
            }

            SplashScreen.Status(StringResources.Get(11664));
            Helper.TryCreateDirectory(HomeDir, "");

            // Each data folder is a named subfolder of HomeDir; creation results are ignored here,
            // unlike the dataset root check above.
            MapsRoot = Path.Combine(HomeDir, StringResources.Get(217030));
            Helper.TryCreateDirectory(MapsRoot, "");

            MapCacheRoot = Path.Combine(HomeDir, StringResources.Get(36818));
            Helper.TryCreateDirectory(MapCacheRoot, "");

            DbRoot = Path.Combine(HomeDir, StringResources.Get(212768));
            Helper.TryCreateDirectory(DbRoot, "");
            ConnectionManager.RootConnection.Source = DbRoot;

            // Needs DbRoot and MapCacheRoot, so it is created only after both folders exist.
            DatabaseFactory = new DatabaseManager(HomeDir, DbRoot, MapCacheRoot, FileOperations, Diagnose);

            ExportRoot = Path.Combine(HomeDir, StringResources.Get(42934));
            Helper.TryCreateDirectory(ExportRoot, "");

            ImportRoot = Path.Combine(HomeDir, StringResources.Get(217042));
            Helper.TryCreateDirectory(ImportRoot, "");

            PackageRoot = Path.Combine(HomeDir, StringResources.Get(217058));
            Helper.TryCreateDirectory(PackageRoot, "");

            RoutingRoot = Path.Combine(HomeDir, StringResources.Get(20252));
            Helper.TryCreateDirectory(RoutingRoot, "");

            RenderthemeRoot = Path.Combine(HomeDir, StringResources.Get(217078));
            Helper.TryCreateDirectory(RenderthemeRoot, "");

            SymbolsDir = Path.Combine(HomeDir, StringResources.Get(217106));
            Helper.TryCreateDirectory(SymbolsDir, "");

            TempDir = Path.Combine(HomeDir, StringResources.Get(217124));//last to limit path length problems
            Helper.TryCreateDirectory(TempDir, "");

            // Unlike the other folders, the downloads location comes from the operating system
            // rather than HomeDir.
            DownloadsDir = BelviVo.Native.FileSystem.GetKnownFolderLocation();

            RouterDbFactory.Init(RoutingRoot, PackageRoot, 9, FileOperations);
            // Factory delegates are installed on PlatformDependant so that shared library code can
            // create navigators and geocoders through this host.
            PlatformDependant.CreateQmrNavi = HelperItinero.CreateItineroNavi;
            PlatformDependant.CreateTelogisNavi = GeoBaseNavi.Create;
            PlatformDependant.CreateHereNavi = WindowsMapsNavi.CreateFromRoute;
            PlatformDependant.CreateHereGeocoder = MapSearchPortal.GetInstance;

            SplashScreen.Status(StringResources.Get(216880));
            // Needs SymbolsDir and FileOperations, both set above.
            StyleFactory = new MarkStyleFactory<Bitmap>(EtoHelper.CreateBitmap, EtoHelper.ResizeBitmap, EtoHelper.Combine, EtoHelper.Blend, RenderThemeFactory.GetDefaultRenderTheme, FileOperations, SymbolsDir);
            RenderThemeFactory.Configure(Settings.Maps.DefaultRenderThemeName, RenderthemeRoot);

            DefaultStyles.InitDefaultStyles(Settings.Maps.UserStyles);
            CommandManager = new CommandManager();
            // The callback reads CommandManager when it runs, which is why CommandManager is
            // created on the line before.
            DefaultTables.Init(Settings.XPlorer.DefaultTablesUid, DatabaseFactory, async delegate (Selection s) { await CommandManager.UpdateAfterNew(s, false); });
            UndoManager = new UndoManager(5);
            DeviceManager = new DeviceManager();
            MyLocationManager = new MyLocationManager();
            LiveManager = new LiveManager();

            ConnectionManager = new ConnectionManager();
            HelperWeb.InitNetStuff(new HelperWeb.NetworkOk(BelviVo.Native.Network.IsInternetAvailable));
            return true;
        }

        /// <summary>
        /// Logs an info event listing every file with its source, then hands the files to the
        /// active map only if their content matches waypoints, routes or tracks and a main window
        /// exists. Any exception is swallowed and logged as an error event carrying the message
        /// built so far, which is still empty if building it failed.
        /// </summary>
        async Task OpenFiles(string[] files, string source)
        {
            string message = "";
            try
            {
                message = StringResources.Get(217162) + Environment.NewLine + source + Environment.NewLine + string.Join(StringResources.Get(1378), files);
                Diagnose?.AddEvent(StringResources.Get(217222), EventType.Info, message, false);

                if (Filetypes.MatchContent(files, new List<EnumsConsts.eDatatypes>() { EnumsConsts.eDatatypes.Waypoint, EnumsConsts.eDatatypes.Route, EnumsConsts.eDatatypes.Track }))
                {
                    if (MainWindow != null)
                    {
                        // Makes sure a map is active before Active is dereferenced.
                        await MapsManager.EnsureActiveAsync();
                        await MapsManager.Active.DropFiles(files, null);
                    }
                }
            }
            catch (Exception)
            {
                Diagnose?.AddEvent(StringResources.Get(217222), EventType.Error, message, false);
            }
        }

        protected override void OnNotificationActivated(NotificationEventArgs e)
        {
            // The notification carries file paths one per line; empty lines are dropped and the
            // notification ID is passed on as the source.
            string[] files = e.UserData.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            // Not awaited; OpenFiles catches its own exceptions.
            OpenFiles(files, e.ID);
        }

        protected async override void OnInitialized(System.EventArgs e)
        {
            // The splash appears before InitApp so that the status texts set during startup are
            // visible.
            base.OnInitialized(e);
            SplashScreen.ShowSplash(MainForm);

            if (!await InitApp())
            {
                // The main window is never created when initialisation fails; closing is left to
                // the mechanism that caused the failure.
                return;
            }

            MainForm = new MainWindow();
            MainForm.Show();
            SplashScreen.CloseSplash();

            // Files named on the command line are opened only after the main window is shown,
            // because OpenFiles does nothing without one.
            if (_args.Length > 0)
            {
                await OpenFiles(_args, StringResources.Get(217150));
            }

            // Update checks and the account service run only for a supported version; otherwise
            // only the account handlers are registered.
            if (AccountManager.IsVersionSupported())
            {
                UpdateQv.StartUpdateTimer();
                AccountManager.Start();
            }
            else
            {
                AccountPanel.RegisterAccountHandlers();
            }

            UsageStatisticsReporter.SendUsageReport(UsageStatisticsReporter.UsageEventKind.AppStart, "", 0, "");
        }

        protected override void OnUnhandledException(Eto.UnhandledExceptionEventArgs e)
        {
            // Before InitApp has created Diagnose nothing is logged, no message is shown and no
            // shutdown is requested from here.
            if (Diagnose == null) return;

            var ex = e.ExceptionObject as Exception;
            if (ex == null) return;

            // A repeated message is neither logged nor shown again, but the shutdown below still
            // runs.
            if (ex.Message != _error)
            {
                _error = ex.Message;
                var text = HelperX.CreateExeptionMessage(ex, true, null);
                Diagnose.AddEvent(StringResources.Get(21894), EventType.Error, text, false);

                string hint;
                string message;
                if (Settings != null && Settings.General.SendBugReports)
                {
                    UserMessages.SendBugReport(text, ex.GetType().ToString(), true);
                    hint = AppResources.SendBugReportHint1;
                    // With bug reports enabled the report is sent and the shown text is shortened
                    // to 400 characters; otherwise the full text is shown after the hint.
                    message = string.Format(AppResources.TextAppMustQuit, LanraVia.Extensions.Ellipse(text, 400, false, false) + StringResources.Get(15008) + hint);
                }
                else
                {
                    hint = AppResources.SendBugReportHint2;
                    message = hint + StringResources.Get(15008) + string.Format(AppResources.TextAppMustQuit, text);
                }

                MessageBox.Show(message, MessageBoxType.Error);
            }

            // Every reported exception ends the application without further questions.
            ShutDownApp(true);
        }

        internal static void CloseMainWindowOnExit(bool exit)
        {
            MainWindow.Close();
        }

        /// <summary>
        /// Stops services, saves and closes the map and explorer managers, then writes the ini
        /// files unless an aborted start forbade it. All steps share one try block, so an exception
        /// in any of them skips the remaining steps, including the settings save, and is only
        /// logged.
        /// </summary>
        internal static void UnInitQv()
        {
            try
            {
                UsageStatisticsReporter.SendUsageReport(UsageStatisticsReporter.UsageEventKind.AppStop, "", 0, "");
                LiveManager.StopPollTimer();
                DeviceManager.Close();
                MyLocationManager.Shutdown();
                VmiNative.Shutdown();
                EcwMapReader.Shutdown();
                MapsManager.SaveSettings();
                MapsManager.Close();
                XplorerManager.SaveSettings();
                XplorerManager.Close();

                if (!_dontWriteIni)
                {
                    SaveAllSettings(true);
                }
            }
            catch (Exception ex)
            {
                Diagnose.AddEvent(StringResources.Get(21978), EventType.Error, HelperX.CreateExeptionMessage(ex, true, null), false);
            }
        }

        /// <summary>
        /// Copies state held by other components (local DEMs, user styles, list columns, default
        /// tables) into Settings before serialising, then writes the shared and the user ini files;
        /// force is passed to both Save calls.
        /// </summary>
        internal static void SaveAllSettings(bool force = false)
        {
            Settings.Maps.LocalDems = DemTools.LocalDems;
            Settings.Maps.UserStyles = DefaultStyles.UserStyles;
            Settings.XPlorer.ListDatatypeColumns = ListColumns.UserColumns;
            Settings.XPlorer.DefaultTablesUid = DefaultTables.DefaultTablesUid;
            System.IO.File.WriteAllText(QvxIni, Settings.Save(force));
            System.IO.File.WriteAllText(QvxUserIni, SettingsUser.Save(force));
        }

        /// <summary>
        /// Marks the shutdown as silent and blocks the ini write, then starts a timer with due time
        /// 0 and no period, so ShowCloseMessage runs once on a thread-pool thread.
        /// </summary>
        internal static void StartCloseTimer(string message)
        {
            _dontWriteIni = true;
            ShutDownNoQuestions = true;
            message = string.Format(AppResources.TextAppMustQuit, message);
            _closeTimer = new System.Threading.Timer(ShowCloseMessage, message, 0, Timeout.Infinite);
        }

        /// <summary>
        /// Runs on the timer thread, so the message box and the quit are marshalled to the UI
        /// thread; the box is modal, so quitting waits until the user closes it.
        /// </summary>
        static void ShowCloseMessage(object state)
        {
            Application.Instance.Invoke(() =>
            {
                MessageBox.Show(state as string, MessageBoxType.Error);
                ShutDownApp(true);
            });
        }

        /// <summary>
        /// The flag is set before Quit is queued so that the close handling can read whether to ask
        /// questions.
        /// </summary>
        internal static void ShutDownApp(bool noQuestions)
        {
            ShutDownNoQuestions = noQuestions;
            Application.Instance.Invoke(new Action(Application.Instance.Quit));
        }
    }
}
