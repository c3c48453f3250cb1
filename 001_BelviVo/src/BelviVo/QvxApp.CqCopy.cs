/*
 * Runs the desktop application's start-up and shutdown. OnInitialized shows a splash screen and
 * awaits InitAsync, which resolves the home folder, loads settings from two ini files, creates the
 * working folders and builds the static managers that the rest of the program reads. Only then
 * does it create and show the main window and open any start-up files. Files from the command line
 * or from a notification go through BringUpContentAsync to the active map. UnInitQv closes and
 * saves the managers and then writes the ini files, unless QuitWithMessage has turned writing off.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.EnumsConsts;
using LanraVia.Db.Style;
using LanraVia.Diagnose;
using LanraVia.Files;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.NetDrop;
using BelviVo.Database;
using BelviVo.Gps;
using BelviVo.Live;
using BelviVo.UI;
using BelviVo.UI.Maps;
using BelviVo.UI.Xplorer;
using ZensaLix.Usb;

namespace BelviVo
{
    public partial class QvxApp : Application
    {
        /// <summary>
        /// Message of the last unhandled exception that was reported. A later exception with the
        /// same message quits at once, so a repeating fault does not open dialog after dialog.
        /// </summary>
        private static string _error;
        /// <summary>
        /// Set by QuitWithMessage so that UnInitQv returns before WriteSettings, leaving the ini
        /// files as they were.
        /// </summary>
        private static bool _dontWriteIni;
        /// <summary>
        /// Held in a static field so the one-shot timer stays reachable until it fires.
        /// </summary>
        private static System.Threading.Timer _closeTimer;
        /// <summary>
        /// Created on first read of MagVarCalculator.
        /// </summary>
        private static MagVarWmm _mag;

        /// <summary>
        /// Logs an info event, then passes the files to the active map only when their content
        /// matches track, route or waypoint data and a main window exists. Any exception is logged
        /// as an error with the same text and is not rethrown. message starts empty, so if building
        /// it throws, the error event carries empty text.
        /// </summary>
        private async Task BringUpContentAsync(string[] files, string source)
        {
            var message = "";
            try
            {
                message = cq.QCu.rDrO(215970) + Environment.NewLine + source + Environment.NewLine +
                          string.Join(cq.QCu.rDrO(1378), files);
                Diagnose?.AddEvent(cq.QCu.rDrO(216030), EventType.Info, message, false);

                // When MatchContent returns false for these three types, the files are dropped and
                // only the info event remains.
                if (!Filetypes.MatchContent(files,
                        new List<eDatatypes> {eDatatypes.Track, eDatatypes.Route, eDatatypes.Waypoint}))
                    return;
                // MainWindow is null until OnInitialized assigns MainForm, or when MainForm is not
                // a MainWindow.
                if (MainWindow == null)
                    return;

                // u2p is awaited to completion before Active receives the files.
                await MapsManager.u2p();
                await MapsManager.Active.DropFiles(files, null);
            }
            catch (Exception)
            {
                Diagnose?.AddEvent(cq.QCu.rDrO(216030), EventType.Error, message, false);
            }
        }

        protected override void OnNotificationActivated(Eto.Forms.NotificationEventArgs e)
        {
            // UserData holds file paths separated by newlines, and ID names the source.
            // RemoveEmptyEntries keeps a trailing newline from adding an empty path. A UserData
            // that is not a string makes the cast throw.
            var files = ((string) e.UserData).Split(new[] {Environment.NewLine}, StringSplitOptions.RemoveEmptyEntries);
            BringUpContentAsync(files, (string) e.ID);
        }

        /// <summary>
        /// If InitAsync returns false, no main window is created. On that path QuitWithMessage may
        /// already have scheduled the quit.
        /// </summary>
        protected override async void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            SplashScreen.aYS(MainForm);

            if (!await InitAsync())
                return;

            MainForm = new BelviVo.UI.MainWindow();
            MainForm.Show();
            SplashScreen.LYa();

            // Start-up files are opened only after MainForm is set, because BringUpContentAsync
            // returns early without a main window.
            if (_args.Length != 0)
                await BringUpContentAsync(_args, cq.QCu.rDrO(215958));

            if (AccountManager.VhW())
            {
                BelviVo.Update.UpdateQv.S5x();
                AccountManager.shJ();
            }
            else
            {
                cq.EN1.kto();
            }

            cq.dN0.WtK((cq.dN0.JET) 1000, "", 0, "");
        }

        /// <summary>
        /// Nothing is done before InitAsync has created Diagnose, or when the thrown object is not
        /// an Exception.
        /// </summary>
        protected override void OnUnhandledException(Eto.UnhandledExceptionEventArgs e)
        {
            if (Diagnose == null)
                return;

            var exception = e.ExceptionObject as Exception;
            if (exception == null)
                return;

            // Second exception with the same message: quit without logging or showing a dialog.
            if (exception.Message == _error)
            {
                Quit(true);
                return;
            }

            _error = exception.Message;
            var exceptionAsString = HelperX.CreateExeptionMessage(exception, true, null);

            Diagnose.AddEvent(cq.QCu.rDrO(22982), EventType.Error, exceptionAsString.ToString(), false);

            string msg;
            // With bug reports enabled, the report is passed on and the dialog shows the text
            // shortened by Ellipse with a limit of 400, followed by the hint. Otherwise the hint
            // comes first and the full text follows.
            if (Settings.General.SendBugReports)
            {
                cq.GN7.WtW(exceptionAsString, exception.GetType().ToString(), true);
                var hint = AppResources.SendBugReportHint1;
                msg = string.Format(AppResources.TextAppMustQuit,
                    LanraVia.Extensions.Ellipse(exceptionAsString, 400, false, false) + cq.QCu.rDrO(6274) + hint);
            }
            else
            {
                var hint = AppResources.SendBugReportHint2;
                msg = hint + cq.QCu.rDrO(6274) + string.Format(AppResources.TextAppMustQuit, exceptionAsString);
            }

            MessageBox.Show(msg, MessageBoxType.Error);
            // Quit(true) sets ShutDownNoQuestions before quitting.
            Quit(true);
        }

        public static cq.Gqm OemConfig { get; set; }
        public static BelviVo.Settings.Settings Settings { get; set; }
        public static BelviVo.Settings.SettingsUser SettingsUser { get; set; }
        public static MapsManager MapsManager { get; private set; }
        public static XplorerManager XplorerManager { get; private set; }
        public static CommandManager CommandManager { get; private set; }
        public static UndoManager UndoManager { get; private set; }
        public static cq.QNE AccountManager { get; private set; }
        public static MyLocationManager MyLocationManager { get; private set; }
        public static LiveManager LiveManager { get; private set; }
        public static ConnectionManager ConnectionManager { get; private set; }
        /// <summary>
        /// Derived on each read from the application's MainForm, so it stays in step with whatever
        /// form is current.
        /// </summary>
        public static BelviVo.UI.MainWindow MainWindow => Application.Instance.MainForm as BelviVo.UI.MainWindow;
        public static MarkStyleFactory<Bitmap> StyleFactory { get; private set; }
        public static IFileOperations FileOperations { get; private set; }
        public static IDbOperations DatabaseFactory { get; private set; }
        public static DeviceManager DeviceManager { get; private set; }
        public static IDiagnose Diagnose { get; private set; }
        public static DropManager NetDropManager { get; private set; }

        private static cq.cqD _actualVersion;

        /// <summary>
        /// The setter calls ApplyActualVersion only when the comparison reports a change, so
        /// assigning an equal value only stores it.
        /// </summary>
        internal static cq.cqD ActualVersion
        {
            get { return _actualVersion; }
            set
            {
                var changed = !cq.mqs.mXs(value, _actualVersion);
                _actualVersion = value;
                if (changed)
                    ApplyActualVersion();
            }
        }

        /// <summary>
        /// Runs its body through Application.Instance.Invoke, so callers on other threads reach the
        /// UI safely. It updates the writeable-database flag and then refreshes the main window if
        /// one exists.
        /// </summary>
        internal static void ApplyActualVersion()
        {
            Application.Instance.Invoke(() =>
            {
                PlatformDependant.WriteableDbs = ActualVersion.saFc(cq.qqx.WriteableDbs);
                cq.fqt.NXM(ActualVersion);
                if (MainWindow != null)
                    MainWindow.aJb();
            });
        }

        /// <summary>
        /// Created from FileOperations on first access. A read before InitAsync has set
        /// FileOperations would pass null to the constructor.
        /// </summary>
        public static MagVarWmm MagVarCalculator
        {
            get
            {
                if (_mag != null)
                    return _mag;
                return _mag = new MagVarWmm(FileOperations);
            }
        }

        public static string NameVersion
        {
            // Joins the ActualVersion text and the executing assembly's version.
            get { return ActualVersion.ToString() + cq.QCu.rDrO(9538) + HelperX.GetAssemblyVersion(Assembly.GetExecutingAssembly()); }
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

        internal static string AboutInfo => cq.QCu.rDrO(23026) + HomeDir;

        /// <summary>
        /// Returns false when the root folder check fails, after scheduling a quit message, or when
        /// Helper.NYP fails, without a message. The order matters: HomeDir must exist before the
        /// ini paths, FileOperations and the folder roots that depend on it.
        /// </summary>
        private static async Task<bool> InitAsync()
        {
            SplashScreen.Status(cq.QCu.rDrO(215688));
            BelviVo.Native.FileSystem.hSE();

            var commonDocuments = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
            PlatformDependant.OS_Platform = PlatformDependant.OS.Windows;
            PlatformDependant.AppNameShort = cq.QCu.rDrO(215708);
            // OemConfig must be assigned before InitAsync runs, since its RootFolder is combined
            // with the common documents folder here.
            var rootFolder = Path.Combine(commonDocuments, OemConfig.RootFolder);

            if (!Helper.JYs(rootFolder, ""))
            {
                QuitWithMessage(cq.QCu.rDrO(215726) + rootFolder);
                return false;
            }

            string redirected;
            if (!Helper.NYP(rootFolder, out redirected))
                return false;

            // An empty or null redirect result means the root folder itself is the home directory.
            HomeDir = string.IsNullOrEmpty(redirected) ? rootFolder : redirected;
            PlatformDependant.AppDataRootFolder = HomeDir;

            QvxIni = Path.Combine(HomeDir, cq.QCu.rDrO(215782));
            QvxUserIni = Path.Combine(HomeDir, cq.QCu.rDrO(215800));

            Diagnose = new Diagnose();
            FileOperations = new cq.cGW(HomeDir);
            AccountManager = new cq.QNE(HomeDir);

            // The existing ini is first copied to a second path derived from its name, so its
            // previous content survives a later WriteSettings.
            if (File.Exists(QvxIni))
            {
                FileOperations.CopyFile(QvxIni, QvxIni + cq.QCu.rDrO(215826), false, true);
                Settings = BelviVo.Settings.Settings.Load(File.ReadAllText(QvxIni));
            }
            else
            {
                Settings = new BelviVo.Settings.Settings();
            }

            // Runs for both loaded and newly created settings.
            Settings.InitAfterLoad();

            if (File.Exists(QvxUserIni))
            {
                FileOperations.CopyFile(QvxUserIni, QvxUserIni + cq.QCu.rDrO(215826), false, true);
                SettingsUser = BelviVo.Settings.SettingsUser.Load(File.ReadAllText(QvxUserIni));
            }
            else
            {
                // No user ini yet: start from the Default instance.
                SettingsUser = BelviVo.Settings.SettingsUser.Default;
            }

            SimpleAuth.Resolver.Register(Type.GetTypeFromHandle(cq.AC4.DmEtk8(16777755)),
                Type.GetTypeFromHandle(cq.AC4.DmEtk8(33555117)));

            // Unit systems are set from the loaded settings before any manager is built.
            Coordinatesystems.Init(Settings.Units.CoordinateUnits);
            Units.Init(Settings.Units.GeneralUnits);
            Units.Init(Settings.Units.AreaUnits);

            MapsManager = new MapsManager();
            XplorerManager = new XplorerManager();
            NetDropManager = new DropManager(
                new BelviVo.Import.NetDropWorkerQvx(Settings.General.NetDropSettings), Diagnose);

            SplashScreen.Status(cq.QCu.rDrO(13116));

            // Each folder path is combined under HomeDir and passed to JYs. Unlike the root folder
            // check, these return values are ignored.
            Helper.JYs(HomeDir, "");
            MapsRoot = Path.Combine(HomeDir, cq.QCu.rDrO(215838));
            Helper.JYs(MapsRoot, "");
            MapCacheRoot = Path.Combine(HomeDir, cq.QCu.rDrO(37492));
            Helper.JYs(MapCacheRoot, "");
            DbRoot = Path.Combine(HomeDir, cq.QCu.rDrO(213648));
            Helper.JYs(DbRoot, "");

            // Built after DbRoot and MapCacheRoot are set, because it receives both paths.
            DatabaseFactory = new cq.DatabaseManager(HomeDir, DbRoot, MapCacheRoot, FileOperations, Diagnose);

            ExportRoot = Path.Combine(HomeDir, cq.QCu.rDrO(43556));
            Helper.JYs(ExportRoot, "");
            ImportRoot = Path.Combine(HomeDir, cq.QCu.rDrO(215850));
            Helper.JYs(ImportRoot, "");
            PackageRoot = Path.Combine(HomeDir, cq.QCu.rDrO(215866));
            Helper.JYs(PackageRoot, "");
            RoutingRoot = Path.Combine(HomeDir, cq.QCu.rDrO(21340));
            Helper.JYs(RoutingRoot, "");
            RenderthemeRoot = Path.Combine(HomeDir, cq.QCu.rDrO(215886));
            Helper.JYs(RenderthemeRoot, "");
            SymbolsDir = Path.Combine(HomeDir, cq.QCu.rDrO(215914));
            Helper.JYs(SymbolsDir, "");
            TempDir = Path.Combine(HomeDir, cq.QCu.rDrO(215932));
            Helper.JYs(TempDir, "");

            DownloadsDir = BelviVo.Native.FileSystem.qHA();

            LanraVia.Navi.RouterDbFactory.Init(RoutingRoot, PackageRoot, 9, FileOperations);

            PlatformDependant.CreateQmrNavi = QvxItinero.HelperItinero.CreateItineroNavi;
            PlatformDependant.CreateTelogisNavi = cq.GeoBaseNavi.RsU;
            PlatformDependant.CreateHereNavi = cq.HGQ.tsf;
            PlatformDependant.CreateHereGeocoder = cq.wGz.xK9;

            SplashScreen.Status(cq.QCu.rDrO(215688));

            StyleFactory = new MarkStyleFactory<Bitmap>(
                EtoHelper.eog,
                EtoHelper.foC,
                EtoHelper.roI,
                EtoHelper.yon,
                BelviVo.Renderthemes.RenderThemeFactory.Oq9, FileOperations, SymbolsDir);

            BelviVo.Renderthemes.RenderThemeFactory.Dqr();
            DefaultStyles.InitDefaultStyles(Settings.Maps.UserStyles);

            // Created before DefaultTables.Init, whose callback sends each new selection to
            // CommandManager.UpdateAfterNew with false.
            CommandManager = new CommandManager();

            DefaultTables.Init(Settings.XPlorer.DefaultTablesUid, DatabaseFactory,
                async selection => await CommandManager.UpdateAfterNew(selection, false));

            UndoManager = new UndoManager(5);
            DeviceManager = new DeviceManager();
            MyLocationManager = new MyLocationManager();
            LiveManager = new LiveManager();
            ConnectionManager = new ConnectionManager();

            HelperWeb.InitNetStuff(new HelperWeb.NetworkOk(BelviVo.Native.Network.qHH));

            return true;
        }

        internal static void CloseMainWindow(bool doIt)
        {
            MainWindow.Close();
        }

        internal static bool ShutDownInProgress { set; get; }

        internal static bool ShutDownNoQuestions { set; get; }

        /// <summary>
        /// Shutdown order: the live, device and location managers and the map readers are closed
        /// first, then the maps and explorer save their settings and close, and the ini files are
        /// written last. The first exception is logged and skips every later step, including the
        /// ini writes. Diagnose must already exist.
        /// </summary>
        internal static void UnInitQv()
        {
            try
            {
                cq.dN0.WtK((cq.dN0.JET) 1001, "", 0, "");

                LiveManager.Q58();
                DeviceManager.Close();
                MyLocationManager.tqm();
                SylaNor.Maps.Source.Vmi.Vi2();
                SylaNor.Maps.Source.EcwMapReader.GM4();

                MapsManager.SaveSettings();
                MapsManager.Close();
                XplorerManager.SaveSettings();
                XplorerManager.Close();

                // Set after QuitWithMessage, so that failed start-up state is not saved over the
                // ini files.
                if (_dontWriteIni) return;
                WriteSettings(true);
            }
            catch (Exception ex)
            {
                Diagnose.AddEvent(cq.QCu.rDrO(23066), EventType.Error, HelperX.CreateExeptionMessage(ex, true, null), false);
            }
        }

        /// <summary>
        /// Copies the current DEMs, user styles, list columns and default table ids into Settings,
        /// then serializes both settings objects with the same force flag. File write errors
        /// propagate to the caller.
        /// </summary>
        internal static void WriteSettings(bool force = false)
        {
            Settings.Maps.LocalDems = LanraVia.Dems.DemTools.LocalDems;
            Settings.Maps.UserStyles = DefaultStyles.UserStyles;
            Settings.XPlorer.ListDatatypeColumns = ListColumns.UserColumns;
            Settings.XPlorer.DefaultTablesUid = DefaultTables.DefaultTablesUid;
            File.WriteAllText(QvxIni, Settings.Save(force));
            File.WriteAllText(QvxUserIni, SettingsUser.Save(force));
        }

        /// <summary>
        /// Sets _dontWriteIni, formats the message and returns at once, so InitAsync can return
        /// false. The timer fires once after 1000 ms; a period of -1 disables repeats.
        /// </summary>
        internal static void QuitWithMessage(object message)
        {
            _dontWriteIni = true;
            message = string.Format(AppResources.TextAppMustQuit, message);
            _closeTimer = new System.Threading.Timer(OnCloseTimer, message, 1000, -1);
        }

        /// <summary>
        /// The timer callback runs off the UI thread, so the dialog and the quit are marshalled
        /// through Invoke.
        /// </summary>
        private static void OnCloseTimer(object state)
        {
            Application.Instance.Invoke(() =>
            {
                MessageBox.Show(state as string, MessageBoxType.Error);
                Quit(true);
            });
        }

        /// <summary>
        /// Records noQuestions for the shutdown code, then calls Application.Quit on the UI thread.
        /// </summary>
        internal static void Quit(bool noQuestions)
        {
            ShutDownNoQuestions = noQuestions;
            Application.Instance.Invoke(Application.Instance.Quit);
        }
    }
}
