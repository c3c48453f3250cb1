/*
 * Holds the application's shared services and folder paths as static properties, builds them in
 * InitAsync during startup and releases them in UnInitQv. OnInitialized drives startup in this
 * order: splash screen, InitAsync, main window, files passed on the command line, then the account
 * check. Startup failures go through QuitWithMessage, which stops settings from being written and
 * quits after a one-second delay with an error box. Settings come from two ini files in the home
 * folder and are written back by WriteUserIni. Unhandled exceptions are logged, shown, and end the
 * app.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Eto.Drawing;
using Eto.Forms;
using LanraVia.Db.Style;
using BelviVo.Settings;
using BelviVo.UI;
using BelviVo.UI.Maps;
using BelviVo.UI.Xplorer;

// ReSharper disable once CheckNamespace

namespace BelviVo
{
    public partial class QvxApp : Application
    {
        public static Settings.Settings Settings { get; set; }

        public static SettingsUser SettingsUser { get; set; }

        public static MapsManager MapsManager { get; private set; }

        public static XplorerManager XplorerManager { get; private set; }

        public static CommandManager CommandManager { get; private set; }

        public static UndoManager UndoManager { get; private set; }

        /// <summary>
        /// Created on first read and reused afterwards; it is built from FileOperations, so it must
        /// not be read before InitAsync has assigned FileOperations, or it would receive null.
        /// </summary>
        public static LanraVia.Geo.MagVarWmm MagVarCalculator
        {
            get
            {
                if (_mag != null)
                    return _mag;

                _mag = new LanraVia.Geo.MagVarWmm(FileOperations);
                return _mag;
            }
        }

        public static CALRIRO.Qme AccountManager { get; private set; }

        /// <summary>
        /// Null until OnInitialized assigns MainForm, and also null if MainForm is some other form
        /// type; Init and OpenFiles check for this before touching the window.
        /// </summary>
        public static BelviVo.UI.MainWindow MainWindow
        {
            get { return Application.Instance.MainForm as BelviVo.UI.MainWindow; }
        }

        public static string NameVersion
        {
            // Joins the licensed version text, a separator string and the executing assembly's
            // version into one display string.
            get { return ActualVersion.ToString() + CALRIRO.swa.Ko63(32494) + LanraVia.HelperX.GetAssemblyVersion(System.Reflection.Assembly.GetExecutingAssembly()); }
        }

        public static Gps.MyLocationManager MyLocationManager { get; private set; }

        public static Live.LiveManager LiveManager { get; private set; }

        public static Database.ConnectionManager ConnectionManager { get; private set; }

        public static MarkStyleFactory<Bitmap> StyleFactory { get; private set; }

        public static LanraVia.Files.IFileOperations FileOperations { get; private set; }

        public static LanraVia.Db.IDbOperations DatabaseFactory { get; private set; }

        public static ZensaLix.Usb.DeviceManager DeviceManager { get; private set; }

        public static LanraVia.Diagnose.IDiagnose Diagnose { get; private set; }

        public static LanraVia.NetDrop.DropManager NetDropManager { get; private set; }

        internal static CALRIRO.KFk ActualVersion
        {
            get
            {
                return _actualVersion;
            }
            // Init runs only when CALRIRO.XFu.IXg reports that the new value does not match the
            // stored one, so assigning an equal version again does not refresh anything.
            set
            {
                var changed = !CALRIRO.XFu.IXg(value, _actualVersion);
                _actualVersion = value;
                if (changed)
                    Init();
            }
        }

        /// <summary>
        /// The writeable-database flag is updated on every call, even before the window exists; the
        /// window refresh runs only once MainWindow exists, and it is marshalled to the UI thread
        /// through Invoke, so a version change made off the UI thread stays valid.
        /// </summary>
        internal static void Init()
        {
            LanraVia.PlatformDependant.WriteableDbs = ActualVersion.LPo1(CALRIRO.jF6.WriteableDbs);
            if (MainWindow == null)
                return;
            Application.Instance.Invoke(() =>
            {
                MainWindow.zdb();
                CALRIRO.DFg.HXL(ActualVersion);
            });
        }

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

        internal static string QvxIni { get; set; }

        private static string QvxUserIni { get; set; }

        internal static string AboutInfo
        {
            get { return $"{CALRIRO.swa.Ko63(45186)}{Environment.NewLine}{HomeDir}"; }
        }

        /// <summary>
        /// Each step depends on earlier ones: the home folder, then the ini paths, then Diagnose
        /// and FileOperations, then the settings, and last the managers and folders that read those
        /// settings. A false result makes OnInitialized stop before any window is created.
        /// </summary>
        private static async Task<bool> InitAsync()
        {
            SplashScreen.Status(CALRIRO.swa.Ko63(236692));
            LanraVia.PlatformDependant.Host = LanraVia.PlatformDependant.HostApp.Windows;
            BelviVo.Native.FileSystem.GUM();

            var documentsDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
            LanraVia.PlatformDependant.OS_Platform = LanraVia.PlatformDependant.OS.OsWin;
            LanraVia.PlatformDependant.AppNameShort = CALRIRO.swa.Ko63(236712);
            var homeDir = System.IO.Path.Combine(documentsDir, CALRIRO.swa.Ko63(236730));

            // If the home folder check fails, a delayed quit is scheduled and startup stops at
            // once.
            if (!Helper.zhv(homeDir, ""))
            {
                QuitWithMessage(CALRIRO.swa.Ko63(236750) + homeDir);
                return false;
            }

            // WhB can also end startup, without a message here; when it succeeds and returns a
            // non-empty path, that path replaces the default home folder.
            if (!Helper.WhB(homeDir, out string mt))
                return false;

            HomeDir = string.IsNullOrEmpty(mt) ? homeDir : mt;

            LanraVia.PlatformDependant.AppDataRootFolder = HomeDir;
            QvxIni = System.IO.Path.Combine(HomeDir, CALRIRO.swa.Ko63(236806));
            QvxUserIni = System.IO.Path.Combine(HomeDir, CALRIRO.swa.Ko63(236824));

            // These three must exist before the ini copies below and before the database and
            // routing factories, which receive FileOperations and Diagnose.
            Diagnose = new Diagnose();
            FileOperations = new CALRIRO.NJX(HomeDir);
            AccountManager = new CALRIRO.Qme(HomeDir);

            // An existing ini file is first copied to a path with an added suffix and then parsed;
            // a missing file gives default settings. InitAfterLoad runs in both cases.
            if (System.IO.File.Exists(QvxIni))
            {
                FileOperations.CopyFile(QvxIni, QvxIni + CALRIRO.swa.Ko63(236850), false, true);
                Settings = BelviVo.Settings.Settings.Load(System.IO.File.ReadAllText(QvxIni));
            }
            else
            {
                Settings = new BelviVo.Settings.Settings();
            }
            Settings.InitAfterLoad();

            if (System.IO.File.Exists(QvxUserIni))
            {
                FileOperations.CopyFile(QvxUserIni, QvxUserIni + CALRIRO.swa.Ko63(236850), false, true);
                SettingsUser = SettingsUser.Load(System.IO.File.ReadAllText(QvxUserIni));
            }
            else
            {
                SettingsUser = SettingsUser.Default;
            }

            // Registers a type pairing with SimpleAuth's resolver, using types looked up from
            // runtime handles.
            SimpleAuth.Resolver.Register(Type.GetTypeFromHandle(CALRIRO.Aw4.YelSKo(16777738)), Type.GetTypeFromHandle(CALRIRO.Aw4.YelSKo(33555099)));

            // The unit systems read the loaded settings, so this has to follow the settings load
            // above.
            LanraVia.Geo.Coordinatesystems.Init(Settings.Units.CoordinateUnits);
            LanraVia.Geo.Units.Init(Settings.Units.GeneralUnits);
            LanraVia.Geo.Units.Init(Settings.Units.AreaUnits);

            MapsManager = new MapsManager();
            XplorerManager = new XplorerManager();
            NetDropManager = new LanraVia.NetDrop.DropManager(new BelviVo.Import.NetDropWorkerQvx(Settings.General.NetDropSettings), Diagnose);

            SplashScreen.Status(CALRIRO.swa.Ko63(35262));

            // Every folder is combined under HomeDir and passed to Helper.zhv. The results are not
            // checked here, so startup carries on whatever zhv reports for these folders.
            Helper.zhv(HomeDir, "");
            MapsRoot = System.IO.Path.Combine(HomeDir, CALRIRO.swa.Ko63(236862));
            Helper.zhv(MapsRoot, "");
            MapCacheRoot = System.IO.Path.Combine(HomeDir, CALRIRO.swa.Ko63(65326));
            Helper.zhv(MapCacheRoot, "");
            DbRoot = System.IO.Path.Combine(HomeDir, CALRIRO.swa.Ko63(234522));
            Helper.zhv(DbRoot, "");
            // Built as soon as DbRoot and MapCacheRoot have been set, since both paths are passed
            // in.
            DatabaseFactory = new CALRIRO.fJy(HomeDir, DbRoot, MapCacheRoot, FileOperations, Diagnose);
            ExportRoot = System.IO.Path.Combine(HomeDir, CALRIRO.swa.Ko63(71304));
            Helper.zhv(ExportRoot, "");
            ImportRoot = System.IO.Path.Combine(HomeDir, CALRIRO.swa.Ko63(236874));
            Helper.zhv(ImportRoot, "");
            PackageRoot = System.IO.Path.Combine(HomeDir, CALRIRO.swa.Ko63(236890));
            Helper.zhv(PackageRoot, "");
            RoutingRoot = System.IO.Path.Combine(HomeDir, CALRIRO.swa.Ko63(43500));
            Helper.zhv(RoutingRoot, "");
            RenderthemeRoot = System.IO.Path.Combine(HomeDir, CALRIRO.swa.Ko63(236910));
            Helper.zhv(RenderthemeRoot, "");
            SymbolsDir = System.IO.Path.Combine(HomeDir, CALRIRO.swa.Ko63(236938));
            Helper.zhv(SymbolsDir, "");
            TempDir = System.IO.Path.Combine(HomeDir, CALRIRO.swa.Ko63(236956));
            Helper.zhv(TempDir, "");
            // The downloads folder comes from the native file-system helper rather than from
            // HomeDir.
            DownloadsDir = BelviVo.Native.FileSystem.WU2();

            LanraVia.PlatformDependant.WikiBase = CALRIRO.swa.Ko63(236968);
            // Needs RoutingRoot and PackageRoot, which were set in the folder block above.
            LanraVia.Navi.RouterDbFactory.Init(RoutingRoot, PackageRoot, 9, FileOperations);

            // Only factory delegates are stored here; nothing is created until the shared code
            // calls them.
            LanraVia.PlatformDependant.CreateQmrNavi = QvxItinero.HelperItinero.CreateItineroNavi;
            LanraVia.PlatformDependant.CreateTelogisNavi = CALRIRO.GeoBaseNavi.AaY;
            LanraVia.PlatformDependant.CreateHereNavi = CALRIRO.WindowsMapsNavi.E00;
            LanraVia.PlatformDependant.CreateHereGeocoder = CALRIRO.WindowsMapServicePortal.eaF;

            SplashScreen.Status(CALRIRO.swa.Ko63(236692));

            // Needs SymbolsDir and FileOperations, so it has to come after the folder block.
            StyleFactory = new MarkStyleFactory<Bitmap>(EtoHelper.o7F, EtoHelper.W71, EtoHelper.S7T,
                                                         EtoHelper.F7u, Renderthemes.RenderThemeFactory.YAl,
                                                         FileOperations,
                                                         SymbolsDir);
            Renderthemes.RenderThemeFactory.oAC();
            DefaultStyles.InitDefaultStyles(Settings.Maps.UserStyles);

            CommandManager = new CommandManager();
            // The callback passed to the default tables calls CommandManager, which is why
            // CommandManager is created on the line just before.
            LanraVia.Db.DefaultTables.Init(Settings.XPlorer.DefaultTablesUid, DatabaseFactory, async s => await CommandManager.UpdateAfterNew(s, false));
            UndoManager = new UndoManager(5);
            DeviceManager = new ZensaLix.Usb.DeviceManager();
            MyLocationManager = new Gps.MyLocationManager();
            LiveManager = new Live.LiveManager();
            ConnectionManager = new Database.ConnectionManager();
            LanraVia.HelperWeb.InitNetStuff(BelviVo.Native.Network.vUD);
            return true;
        }

        internal static void CloseMainWindow(bool force)
        {
            MainWindow.Close();
        }

        /// <summary>
        /// Set by QuitApp so that shutdown code can skip confirmation questions.
        /// </summary>
        internal static bool ShutDownInProgress { get; set; } = false;

        internal static bool ShutDownNoQuestions { get; set; } = false;

        /// <summary>
        /// Stops live tracking, devices, location and map sources, saves and closes both managers,
        /// and finally writes the ini files unless QuitWithMessage has blocked that. Any exception
        /// ends the remaining steps and is logged instead of rethrown, so a failure in an early
        /// step also skips the ini write.
        /// </summary>
        internal static void UnInitQv()
        {
            try
            {
                CALRIRO.imL.eY0(CALRIRO.imL.mLW.qXq, "", 0, "");
                LiveManager.F2g();
                DeviceManager.Close();
                MyLocationManager.aAS();
                SylaNor.Maps.Source.Vmi.WqA();
                SylaNor.Maps.Source.EcwMapReader.zB4();
                MapsManager.SaveSettings();
                MapsManager.Close();
                XplorerManager.SaveSettings();
                XplorerManager.Close();
                if (!_dontWriteIni)
                    WriteUserIni(true);
            }
            catch (Exception ex)
            {
                Diagnose.AddEvent(CALRIRO.swa.Ko63(45234), LanraVia.Diagnose.EventType.Error,
                                  LanraVia.HelperX.CreateExeptionMessage(ex, true, null), false);
            }
        }

        /// <summary>
        /// Copies the current in-memory DEMs, styles, list columns and default-table id into
        /// Settings before both files are serialized, so the saved files reflect the live state;
        /// each file is overwritten in full.
        /// </summary>
        internal static void WriteUserIni(bool minimum = false)
        {
            Settings.Maps.LocalDems = LanraVia.Dems.DemTools.LocalDems;
            Settings.Maps.UserStyles = DefaultStyles.UserStyles;
            Settings.XPlorer.ListDatatypeColumns = ListColumns.UserColumns;
            Settings.XPlorer.DefaultTablesUid = LanraVia.Db.DefaultTables.DefaultTablesUid;
            System.IO.File.WriteAllText(QvxIni, Settings.Save(minimum));
            System.IO.File.WriteAllText(QvxUserIni, SettingsUser.Save(minimum));
        }

        /// <summary>
        /// Sets _dontWriteIni so that UnInitQv leaves the ini files alone, formats the message into
        /// the must-quit template, and starts a timer that fires once after 1000 ms (a period of -1
        /// means it never repeats). Keeping the timer in a field keeps it reachable until it fires.
        /// </summary>
        internal static void QuitWithMessage(object message)
        {
            _dontWriteIni = true;
            message = string.Format(LanraVia.Localization.AppResources.TextAppMustQuit, message);
            _closeTimer = new System.Threading.Timer(CloseTimerElapsed, message, 1000, -1);
        }

        /// <summary>
        /// The timer callback runs on a thread-pool thread, so the message box and the quit are
        /// both invoked on the UI thread.
        /// </summary>
        private static void CloseTimerElapsed(object state)
        {
            Application.Instance.Invoke(() =>
                                        {
                                            Eto.Forms.MessageBox.Show(state as string, MessageBoxType.Error);
                                            QvxApp.QuitApp(true);
                                        });
        }

        /// <summary>
        /// The flag is set before Quit is queued, so the shutdown code sees it.
        /// </summary>
        internal static void QuitApp(bool noQuestions)
        {
            ShutDownNoQuestions = noQuestions;
            Application.Instance.Invoke(() => Application.Instance.Quit());
        }

        /// <summary>
        /// Runs as async void when the framework signals that the application is ready. If
        /// InitAsync fails, no main window is created and the quit that may have been scheduled
        /// proceeds.
        /// </summary>
        protected override async void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            SplashScreen.ThW(MainForm);
            if (!await InitAsync())
                return;

            MainForm = new BelviVo.UI.MainWindow();
            MainForm.Show();
            SplashScreen.BhZ();

            // Files given on the command line are opened only after the window exists, because
            // OpenFiles does nothing without MainWindow.
            if (_args.Length != 0)
                await OpenFiles(_args, CALRIRO.swa.Ko63(236680));

            if (AccountManager.zle())
            {
                BelviVo.Update.UpdateQv.m23();
                AccountManager.glg();
            }
            else
            {
                CALRIRO.cmJ.gYt();
            }
            CALRIRO.imL.eY0(CALRIRO.imL.mLW.qXx, "", 0, "");
        }

        /// <summary>
        /// Returns quietly if Diagnose does not exist yet or the exception object is not an
        /// Exception. When an exception has the same message as the previous one, the app quits
        /// without another dialog; this prevents a loop of repeated error boxes.
        /// </summary>
        protected override void OnUnhandledException(Eto.UnhandledExceptionEventArgs e)
        {
            if (Diagnose == null)
                return;

            var ex = e.ExceptionObject as Exception;
            if (ex == null)
                return;

            if (ex.Message == _error)
            {
                QuitApp(true);
                return;
            }

            _error = ex.Message;
            var message = LanraVia.HelperX.CreateExeptionMessage(ex, true, null);
            Diagnose.AddEvent(CALRIRO.swa.Ko63(45142), LanraVia.Diagnose.EventType.Error, message, false);

            string text;
            // When bug reports are enabled, the report is sent and the dialog shows the message
            // cut to 400 characters plus a hint; otherwise the hint comes first, followed by the
            // full message.
            if (Settings.General.SendBugReports)
            {
                CALRIRO.omw.yYa(message, ex.GetType().ToString(), true);
                var hint = LanraVia.Localization.AppResources.SendBugReportHint1;
                text = string.Format(LanraVia.Localization.AppResources.TextAppMustQuit,
                                     LanraVia.Extensions.Ellipse(message, 400, false, false) + CALRIRO.swa.Ko63(30506) + hint);
            }
            else
            {
                var hint = LanraVia.Localization.AppResources.SendBugReportHint2;
                text = hint + CALRIRO.swa.Ko63(30506) + string.Format(LanraVia.Localization.AppResources.TextAppMustQuit, message);
            }

            MessageBox.Show(text, MessageBoxType.Error);
            QuitApp(true);
        }

        protected override void OnNotificationActivated(NotificationEventArgs a)
        {
            // UserData carries file paths separated by newlines, and empty entries are dropped.
            // For example, "a.gpx\r\n\r\nb.gpx" on Windows gives two files. The notification ID is
            // used as the source label.
            var argsFromNotification = ((string) a.UserData).Split(new[] {Environment.NewLine}, StringSplitOptions.RemoveEmptyEntries);
            OpenFiles(argsFromNotification, a.ID);
        }

        /// <summary>
        /// Logs the request, then goes on only if the files' content matches a track, route or
        /// waypoint type and the main window exists. It awaits MapsManager.I7a before dropping the
        /// files on the active map. Any exception is logged with the same info text; if building
        /// that text itself fails, an empty string is logged.
        /// </summary>
        private async Task OpenFiles(string[] files, string source)
        {
            var info = "";
            try
            {
                info = CALRIRO.swa.Ko63(236562) + Environment.NewLine + source + Environment.NewLine + string.Join(CALRIRO.swa.Ko63(1244), files);
                var diagnose = Diagnose;
                if (diagnose != null)
                    diagnose.AddEvent(CALRIRO.swa.Ko63(236622), LanraVia.Diagnose.EventType.Info, info, false);

                var dropTypes = new List<LanraVia.Db.EnumsConsts.eDatatypes>
                {
                    LanraVia.Db.EnumsConsts.eDatatypes.Track,
                    LanraVia.Db.EnumsConsts.eDatatypes.Route,
                    LanraVia.Db.EnumsConsts.eDatatypes.Waypoint
                };
                if (!LanraVia.Files.Filetypes.MatchContent(files, dropTypes))
                    return;
                if (MainWindow == null)
                    return;

                await MapsManager.I7a();
                await MapsManager.Active.DropFiles(files, null);
            }
            catch (Exception)
            {
                var diagnose = Diagnose;
                if (diagnose != null)
                    diagnose.AddEvent(CALRIRO.swa.Ko63(236622), LanraVia.Diagnose.EventType.Error, info, false);
            }
        }
    }
}
