/*
 * Keeps a user's account and module licenses: the constructor loads the account from a file in the
 * background, async operations change modules through server calls, and permission checks decide
 * whether an article or embedding may be used. Every async operation raises OnVerifying(true)
 * before its work and OnVerifying(false) after it. Most then pass the account to Xs.GC4, raise
 * OnModuleListChanged and rebuild AccountInfo through UpdateAccountInfo. Start runs a timer that
 * calls LoadAccountAsync until one load completes without throwing, then reports the license
 * state. Account and the two authentication objects are shared state: LoadAccount sets them,
 * UpdateAccountInfo may replace them, and SaveAsync copies the credentials back into Account
 * before writing it.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Text;
using System.Collections.Generic;
using Eto.Forms;
using LanraVia.Diagnose;
using LanraVia.Localization;
using QvxUserShared.User;

namespace CALRIRO
{
    public class Qme
    {
        internal delegate void ModuleListChangedHandler();

        /// <summary>
        /// Called with true when an account operation begins and with false when it ends.
        /// </summary>
        internal delegate void VerifyingHandler(bool busy);

        /// <summary>
        /// Path handed to tFE both when loading the account and when saving it.
        /// </summary>
        private string fileName;
        private bool infoLoaded;
        /// <summary>
        /// Set once the user accepts the download prompt. After that, IsModuleAllowed returns true
        /// for any article. Nothing in this class resets it.
        /// </summary>
        private bool downloadOffered;
        /// <summary>
        /// Set after a timer run's LoadAccountAsync returns without throwing, so later ticks skip
        /// the check until StartTimer clears it.
        /// </summary>
        private bool timerCheckDone;
        /// <summary>
        /// True while a timer run is in progress, so a tick that fires during a slow load returns
        /// at once.
        /// </summary>
        private bool timerCheckRunning;
        private System.Threading.Timer verifyTimer;

        internal event VerifyingHandler OnVerifying;

        internal event ModuleListChangedHandler OnModuleListChanged;

        /// <summary>
        /// True only while LoadAccountAsync runs, up to its finally block.
        /// </summary>
        internal bool Busy { get; private set; }

        internal LanraVia.User.Authentification UserAuthentification { get; private set; }

        internal LanraVia.User.Authentification AuthentificationEr { get; private set; }

        internal bF2 Account { get; private set; }

        /// <summary>
        /// Text built by UpdateAccountInfo. LoadAccountAsync sets a fixed placeholder here while it
        /// works.
        /// </summary>
        internal string AccountInfo { get; private set; }

        /// <summary>
        /// Cleared at the start of every UpdateAccountInfo and set there when the fingerprint check
        /// fails.
        /// </summary>
        internal bool InvalidLicense { get; set; }

        internal string AccountInfoText
        {
            get { return AccountInfo; }
        }

        /// <summary>
        /// Returns before the account is loaded. Account and the authentication objects stay unset
        /// until the background Initialize has run LoadAccount.
        /// </summary>
        public Qme(string fileName)
        {
            WwX.uelS4z();
            this.fileName = fileName;
            Task.Run(new Action(Initialize));
        }

        internal void Reload()
        {
        }

        /// <summary>
        /// Starts SaveAsync without awaiting it. SaveAsync handles its own errors, so the caller
        /// gets neither completion nor an exception.
        /// </summary>
        internal void Save()
        {
            SaveAsync();
        }

        /// <summary>
        /// Only the MyModules search scope sends the stored password; every other scope gets an
        /// empty string.
        /// </summary>
        internal string GetSearchPassword(LanraVia.Portal.eSearchWhere searchWhere)
        {
            if (searchWhere != LanraVia.Portal.eSearchWhere.MyModules)
            {
                return string.Empty;
            }

            return AuthentificationEr.UserPasswordTabbed;
        }

        /// <summary>
        /// Each pair is sent in list order as Item1 then Item2 together with the account. Each
        /// result becomes one line of the returned text, so two pairs give two lines.
        /// </summary>
        internal async Task<string> OrderAsync(List<Tuple<string, string>> serialsarticles)
        {
            OnVerifying?.Invoke(true);
            string text = "";
            foreach (var sa in serialsarticles)
            {
                var r = await QFy.rDh(sa.Item1, sa.Item2, Account);
                LanraVia.HelperX.AddLine(ref text, r.ToString());
            }
            Xs.GC4(Account);
            OnModuleListChanged?.Invoke();
            UpdateAccountInfo();
            OnVerifying?.Invoke(false);
            return text;
        }

        internal async Task SetModuleActivationAsync(Xs module, bool activate)
        {
            OnVerifying?.Invoke(true);
            if (activate)
            {
                await QFy.XD2(module, Account.ClientId, Account.DeviceId, Account.Modules);
            }
            else
            {
                await QFy.bDA(new List<Xs> { module });
            }
            Xs.GC4(Account);
            OnModuleListChanged?.Invoke();
            UpdateAccountInfo();
            OnVerifying?.Invoke(false);
        }

        /// <summary>
        /// Fetches the client's modules once. For every device id that YDi yields, it builds a
        /// temporary bF2 with that id and the full module list, passes it to GC4, and uploads the
        /// activated modules. Each pass filters the same fetched list.
        /// </summary>
        internal async Task SyncDevicesAsync()
        {
            OnVerifying?.Invoke(true);
            List<Xs> modules = await QFy.qDd(Account.ClientId);
            foreach (int deviceId in QFy.YDi(modules))
            {
                var device = new bF2();
                device.ClientId = Account.ClientId;
                device.DeviceId = deviceId;
                device.Modules = modules;
                Xs.GC4(device);
                await QFy.bDA(modules.Where(m => m.ActivationStatus == ModuleActivationStatus.Activated).ToList());
            }
            // Fetched again after the per-device uploads, so the account holds the server's
            // current list rather than the copy read at the start.
            Account.Modules = await QFy.qDd(Account.ClientId);
            Xs.GC4(Account);
            OnModuleListChanged?.Invoke();
            UpdateAccountInfo();
            OnVerifying?.Invoke(false);
        }

        internal async Task UploadModulesAsync(List<Xs> modules)
        {
            OnVerifying?.Invoke(true);
            await QFy.bDA(modules);
            Xs.GC4(Account);
            OnModuleListChanged?.Invoke();
            UpdateAccountInfo();
            OnVerifying?.Invoke(false);
        }

        /// <summary>
        /// Unlike the other operations, this one does not pass the account through Xs.GC4 before
        /// raising the change event.
        /// </summary>
        internal async Task SendAccountAsync()
        {
            OnVerifying?.Invoke(true);
            await QFy.BDL(Account, UserAuthentification);
            OnModuleListChanged?.Invoke();
            UpdateAccountInfo();
            OnVerifying?.Invoke(false);
        }

        /// <summary>
        /// The device comes from cm2.uYA() and the machine name, and its id becomes the account's
        /// DeviceId. The module returned for it is appended, and the list is created first if it is
        /// null.
        /// </summary>
        internal async Task RegisterDeviceAsync()
        {
            OnVerifying?.Invoke(true);
            JFq device = await QFy.kDP(cm2.uYA(), Account.Mashinename);
            Account.DeviceId = device.Id;
            Xs module = await QFy.FDf(device);
            if (Account.Modules == null)
            {
                Account.Modules = new List<Xs>();
            }
            Account.Modules.Add(module);
            Xs.GC4(Account);
            OnModuleListChanged?.Invoke();
            UpdateAccountInfo();
            OnVerifying?.Invoke(false);
        }

        /// <summary>
        /// Progress callback for QvFiles.GetFiles. An Error status is turned into an exception
        /// carrying the message. Every other status returns true, and percent is ignored.
        /// </summary>
        private bool ReportProgress(string message, LanraVia.eReportStatus status, int percent = 0)
        {
            if (status == LanraVia.eReportStatus.Error)
            {
                throw new Exception(message);
            }
            return true;
        }

        /// <summary>
        /// Reads the file list from the shop server and fills the client id, name and server
        /// modules. It then resolves the client id, merges server and stored modules, and looks up
        /// this device. Exceptions propagate to the caller, but only after the finally block has
        /// refreshed the info and cleared Busy.
        /// </summary>
        internal async Task LoadAccountAsync()
        {
            try
            {
                AccountInfo = swa.Ko63(233170);
                Busy = true;
                OnVerifying?.Invoke(true);
                // Without valid credentials it waits 500 ms and returns. The finally block still
                // runs and rebuilds the info text.
                if (!UserAuthentification.IsOk)
                {
                    await Task.Run(() => Thread.Sleep(500));
                    return;
                }

                var server = LanraVia.Packages.QvShopCommercialMaps.MyQvShopMapsServer;
                LanraVia.Packages.QvShopCommercialMaps.SetAuthentification64(server, UserAuthentification);
                var files = new LanraVia.Packages.QvFiles();
                LanraVia.Packages.QvFiles.FileList fileList = await files.GetFiles(server, new LanraVia.ReportProgressDelegate(ReportProgress));
                List<Xs> serverModules = null;
                // Logs the raw server response whatever its outcome.
                BelviVo.QvxApp.Diagnose.AddEvent(swa.Ko63(233198), EventType.Information, files.RawData.ResultAsString, false);
                if (fileList != null)
                {
                    Account.JtlKunde = fileList.ClientID;
                    Account.Clientname = fileList.Name;
                    // Maps each server file to a module. MaxUsage is Count times two, truncated to
                    // int, so a Count of 3 gives 6. Serial is the order number and the module id
                    // joined by a fixed separator.
                    serverModules = fileList.Files.Select(f => new Xs
                    {
                        QvArticleNo = f.ModuleID,
                        OrderStatus = f.Status,
                        Created = f.Date,
                        UsageDays = f.Expires,
                        MaxUsage = (int)(f.Count * 2f),
                        DownloadLink = f.Download,
                        DownloadInfo = f.DownloadInfo,
                        Serial = string.Concat(f.OrderNo, swa.Ko63(548), f.ModuleID)
                    }).ToList();
                    zFM.d5h(ref serverModules);
                }
                else if (LanraVia.Extensions.ContainsCaseInvariant(files.RawData.ResultAsString, swa.Ko63(233246)))
                {
                    Account.JtlKunde = 0;
                }
                else if (!files.RawData.IsOk)
                {
                    throw new Exception(files.RawData.ErrorMessage);
                }

                Account.ClientId = await QFy.uDE(UserAuthentification, Account.JtlKunde);
                await QFy.tDR(Account, UserAuthentification);
                if (Account.ClientId > 0)
                {
                    // The first module matching FCi is kept aside, because the list is replaced by
                    // the server's list on the next line; it is re-added afterwards. F54 then
                    // merges in serverModules, which may be null.
                    Xs keptModule = Account.Modules?.FirstOrDefault(m => m.FCi());
                    Account.Modules = await QFy.qDd(Account.ClientId);
                    if (keptModule != null)
                    {
                        Account.Modules.Add(keptModule);
                    }
                    zFM.F54(Account.Modules, serverModules);
                }
                // Guarantees a non-null list for GC4, t5p and the counting code that follows.
                if (Account.Modules == null)
                {
                    Account.Modules = new List<Xs>();
                }
                JFq device = await QFy.kDP(cm2.uYA(), Account.Mashinename);
                Account.DeviceId = device.Id;
                Xs.GC4(Account);
                Account.t5p();
                OnModuleListChanged?.Invoke();
            }
            finally
            {
                // Runs on success, early return and exception alike. The one-second wait delays
                // only the final OnVerifying(false).
                UpdateAccountInfo();
                Busy = false;
                await Task.Run(() => Thread.Sleep(1000));
                OnVerifying?.Invoke(false);
            }
        }

        /// <summary>
        /// Checks in order: an empty article is allowed, and an accepted download prompt allows
        /// everything. Otherwise the article's usage is taken from R5I, or NoQvxLicense without a
        /// license. Any alternative article from h5S that R5I accepts also allows it, even without
        /// a license. Failing all of these, cmJ.FYK is called with the usage and jF6.Navi, and the
        /// user may be offered a download.
        /// </summary>
        internal bool IsModuleAllowed(string articleNo, string name)
        {
            if (string.IsNullOrEmpty(articleNo))
            {
                return true;
            }
            if (downloadOffered)
            {
                return true;
            }

            ModuleUsageAllowed usage;
            if (!HasLicense)
            {
                usage = ModuleUsageAllowed.NoQvxLicense;
            }
            else
            {
                usage = zFM.R5I(articleNo, Account, BelviVo.QvxApp.ActualVersion);
            }
            if (usage == ModuleUsageAllowed.Yes)
            {
                return true;
            }

            foreach (var alternative in zFM.h5S(articleNo))
            {
                if (zFM.R5I(alternative, Account, BelviVo.QvxApp.ActualVersion) == ModuleUsageAllowed.Yes)
                {
                    return true;
                }
            }

            cmJ.FYK(articleNo, name, usage, jF6.Navi);
            if (CanOfferDownload && BelviVo.Helper.Jhx(swa.Ko63(31722), null, MessageBoxDefaultButton.Yes))
            {
                downloadOffered = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Also copied into PlatformDependant.IsAdminTesting by every UpdateAccountInfo.
        /// </summary>
        internal bool CanOfferDownload
        {
            get { return zFM.T5N(Account); }
        }

        /// <summary>
        /// A null module counts as allowed, as an empty article number does.
        /// </summary>
        internal bool IsModuleAllowed(Xs module)
        {
            if (module == null)
            {
                return true;
            }
            return IsModuleAllowed(module.QvArticleNo, module.Name);
        }

        /// <summary>
        /// Null, empty or all-null lists are allowed. With a license, one non-null module accepted
        /// by IsAllowed is enough. Otherwise the first non-null module is reported with
        /// NoLicenseFound, or NoQvxLicense without a license. Unlike the single-module check, there
        /// is no early exit for downloadOffered and no search of alternative articles.
        /// </summary>
        internal bool AreModulesAllowed(List<Xs> modules)
        {
            if (modules == null || modules.Count == 0 || modules.Where(m => m != null).Count() == 0)
            {
                return true;
            }

            var articleNumbers = modules.Where(m => m != null);
            ModuleUsageAllowed usage = ModuleUsageAllowed.NoLicenseFound;
            if (!HasLicense)
            {
                usage = ModuleUsageAllowed.NoQvxLicense;
            }
            else if (articleNumbers.Any(IsAllowed))
            {
                return true;
            }

            string articleNo = articleNumbers.First().QvArticleNo;
            string name = articleNumbers.First().Name;
            cmJ.FYK(articleNo, name, usage, jF6.Navi);
            if (CanOfferDownload && BelviVo.Helper.Jhx(swa.Ko63(31722), null, MessageBoxDefaultButton.Yes))
            {
                downloadOffered = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The current version decides first. Otherwise the first module from XFu.DXd that supports
        /// the embedding is passed to cmJ.lYj, and the result is false.
        /// </summary>
        internal bool IsEmbeddingAllowed(jF6 embedding)
        {
            if (((KFk)BelviVo.QvxApp.ActualVersion).LPo1(embedding))
            {
                return true;
            }
            KFk module = XFu.DXd().FirstOrDefault(m => m.LPo1(embedding));
            cmJ.lYj(module.QvArticleNo, module.Name, embedding);
            return false;
        }

        /// <summary>
        /// An iFr version always counts as licensed. Otherwise the version's module from wPuz
        /// decides through PCp. A null version or a null module gives false.
        /// </summary>
        internal bool HasLicense
        {
            get
            {
                if (BelviVo.QvxApp.ActualVersion is iFr)
                {
                    return true;
                }
                var version = (KFk)BelviVo.QvxApp.ActualVersion;
                var module = (Xs)version?.wPuz();
                if (module == null)
                {
                    return false;
                }
                return module.PCp();
            }
        }

        /// <summary>
        /// Counts modules for which yCJ is true, and gives 0 while the list is null.
        /// </summary>
        internal int ActivatedModuleCount
        {
            get
            {
                if (Account.Modules == null)
                {
                    return 0;
                }
                return Account.Modules.Count(m => m.yCJ());
            }
        }

        /// <summary>
        /// Uses the same yCJ filter as ActivatedModuleCount and joins the names with a fixed
        /// separator. It expects Account.Modules to be non-null.
        /// </summary>
        internal string GetActiveModuleNames()
        {
            var names = Account.Modules.Where(m => m.yCJ()).Select(m => m.Name);
            return string.Join(swa.Ko63(31768), names);
        }

        /// <summary>
        /// Starts the periodic license check before calling SFW.Check.
        /// </summary>
        internal void Start()
        {
            StartTimer();
            SFW.Check();
        }

        /// <summary>
        /// The first tick comes after 2 seconds, then every 2 to 12 minutes. For example,
        /// NextDouble 0.5 gives (2 + 5) * 60 * 1000 = 420000 ms, which is 7 minutes. Both flags are
        /// cleared, so a restart allows a fresh check.
        /// </summary>
        private void StartTimer()
        {
            StopTimer();
            int period = (int)((2d + new Random().NextDouble() * 10d) * 60d * 1000d);
            int dueTime = 2000;
            timerCheckDone = false;
            timerCheckRunning = false;
            verifyTimer = new System.Threading.Timer(new TimerCallback(OnTimer), null, dueTime, period);
        }

        internal void StopTimer()
        {
            if (verifyTimer != null)
            {
                verifyTimer.Dispose();
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread as async void, so every exception is caught here. It skips
        /// the tick if a check already succeeded, is running, or WFC.M5i() returns true.
        /// </summary>
        private async void OnTimer(object state)
        {
            if (timerCheckDone || timerCheckRunning || WFC.M5i())
            {
                return;
            }
            try
            {
                timerCheckRunning = true;
                await LoadAccountAsync();
                timerCheckDone = true;
                // After the load, PDW receives the device id and the license state; cmJ.cYW runs
                // only for a licensed state.
                if (HasLicense)
                {
                    await QFy.PDW(Account.DeviceId, true);
                    cmJ.cYW();
                }
                else
                {
                    await QFy.PDW(Account.DeviceId, false);
                }
            }
            catch (Exception ex)
            {
                // A failure whose message equals the no-internet text is not logged.
                if (ex.Message != AppResources.TextNoInternet)
                {
                    BelviVo.QvxApp.Diagnose.AddEvent(swa.Ko63(233274), EventType.Error, ex.Message, false);
                }
            }
            finally
            {
                timerCheckRunning = false;
            }
        }

        /// <summary>
        /// If the fingerprint check on the account fails, it records an invalid-license line and
        /// replaces the account and both authentication objects with fresh ones from cm2.uYA(), and
        /// sets the version to pF0. Otherwise it summarizes verified orders by status and derives
        /// the current version from the account. In both cases it appends F59, stores and logs the
        /// text, and marks the info loaded. Errors go into the text and the log instead of
        /// propagating.
        /// </summary>
        internal void UpdateAccountInfo()
        {
            var info = new StringBuilder();
            InvalidLicense = false;
            try
            {
                if (!cm2.pY2(Account.Fingerprint))
                {
                    // The invalid-license text, F59 and the fingerprint are joined with a fixed
                    // separator.
                    info.Append(string.Concat(new string[] { AppResources.AccountInvalidLic, swa.Ko63(1244), Account.F59(), swa.Ko63(1244), Account.Fingerprint }));
                    InvalidLicense = true;
                    Account = (bF2)bF2.E5b(((TU)cm2.uYA()).w3z());
                    UserAuthentification = new LanraVia.User.Authentification { UserPassword64 = Account.Auth64 };
                    AuthentificationEr = new LanraVia.User.Authentification { UserPassword64 = Account.AuthEr64 };
                    BelviVo.QvxApp.ActualVersion = new pF0();
                }
                else
                {
                    if (Account.Verified)
                    {
                        info.AppendLine(string.Format(AppResources.AccountVerifiedOk, Account.Clientname, Account.DateLastVerified.ToString()));
                        if (Account.Modules == null)
                        {
                            info.AppendLine(AppResources.AccountNothingPurchasedYet);
                        }
                        else
                        {
                            // Modules with an empty or null OrderStatus are counted as purchased
                            // together with those matching the purchased status.
                            int purchased = Account.Modules.Count(m => m.OrderStatus == swa.Ko63(5026) || string.IsNullOrEmpty(m.OrderStatus));
                            if (purchased != 0)
                            {
                                info.AppendLine(string.Format(AppResources.AccountPurchasedItems, purchased));
                            }
                            int ordered = Account.Modules.Count(m => m.OrderStatus == swa.Ko63(4988));
                            if (ordered != 0)
                            {
                                info.AppendLine(string.Format(AppResources.AccountOrderedItems, ordered));
                            }
                            int other = Account.Modules.Count(m => m.OrderStatus == swa.Ko63(5006));
                            if (other != 0)
                            {
                                info.AppendLine(string.Format(swa.Ko63(31776), other));
                            }
                        }
                    }
                    else
                    {
                        info.AppendLine("");
                    }

                    // The application-wide version is recalculated on every call, so HasLicense
                    // and the permission checks follow the latest account state.
                    BelviVo.QvxApp.ActualVersion = XFu.pXM(zFM.X5Q(Account));
                    if (BelviVo.QvxApp.ActualVersion is pF0)
                    {
                        // Reads the count from the application's AccountManager cast to Qme, not
                        // from this instance.
                        if (((Qme)BelviVo.QvxApp.AccountManager).ActivatedModuleCount == 0)
                        {
                            info.AppendLine(AppResources.AccountNoQvxLicense);
                        }
                    }
                    else
                    {
                        info.AppendLine(string.Format(AppResources.AccountQvxLicense, BelviVo.QvxApp.ActualVersion.ToString()));
                    }
                }
                LanraVia.PlatformDependant.IsAdminTesting = CanOfferDownload;
            }
            catch (Exception ex)
            {
                info.AppendLine(ex.Message);
                string message = LanraVia.HelperX.CreateExeptionMessage(ex, true, null);
                BelviVo.QvxApp.Diagnose.AddEvent(swa.Ko63(31806), EventType.Error, message, false);
            }
            info.AppendLine(Account.F59());
            AccountInfo = info.ToString();
            BelviVo.QvxApp.Diagnose.AddEvent(swa.Ko63(31806), EventType.Information, AccountInfo, false);
            infoLoaded = true;
        }

        /// <summary>
        /// Reads the stored account through tFE and creates a fresh one from cm2.uYA() when the
        /// file yields null. Both authentication objects are rebuilt from the stored base64
        /// credentials.
        /// </summary>
        private void LoadAccount()
        {
            try
            {
                var file = new tFE(fileName);
                Account = (bF2)file.oDN();
                if (Account == null)
                {
                    Account = (bF2)bF2.E5b(((TU)cm2.uYA()).w3z());
                }
                UserAuthentification = new LanraVia.User.Authentification { UserPassword64 = Account.Auth64 };
                AuthentificationEr = new LanraVia.User.Authentification { UserPassword64 = Account.AuthEr64 };
            }
            catch (Exception ex)
            {
                // Load errors are shown as information; a missing account falls back to a fresh one
                // as above.
                BelviVo.Helper.Wh0(LanraVia.HelperX.CreateExeptionMessage(ex, false, null), MessageBoxType.Information);
                if (Account == null)
                {
                    Account = (bF2)bF2.E5b(((TU)cm2.uYA()).w3z());
                }
                UserAuthentification = new LanraVia.User.Authentification { UserPassword64 = Account.Auth64 };
                AuthentificationEr = new LanraVia.User.Authentification { UserPassword64 = Account.AuthEr64 };
            }
        }

        /// <summary>
        /// Writes only when the account is verified or a license exists. The current credentials
        /// are copied into Account first so the file holds them. Errors go to Helper.Mhm.
        /// </summary>
        private async Task SaveAsync()
        {
            try
            {
                if (Account.Verified || HasLicense)
                {
                    Account.Auth64 = UserAuthentification.UserPassword64;
                    Account.AuthEr64 = AuthentificationEr.UserPassword64;
                    await new tFE(fileName).Save(Account);
                }
            }
            catch (Exception ex)
            {
                BelviVo.Helper.Mhm(ex, false, null);
            }
        }

        /// <summary>
        /// LoadAccount must come first, because UpdateAccountInfo reads Account and its
        /// fingerprint.
        /// </summary>
        private void Initialize()
        {
            LoadAccount();
            UpdateAccountInfo();
        }

        /// <summary>
        /// Used by AreModulesAllowed. A null module is not allowed here, and alternative articles
        /// are not consulted.
        /// </summary>
        private bool IsAllowed(Xs module)
        {
            if (module == null)
            {
                return false;
            }
            return zFM.R5I(module.QvArticleNo, Account, BelviVo.QvxApp.ActualVersion) == ModuleUsageAllowed.Yes;
        }
    }
}
