/*
 * Keeps one user account, read from a file path, and decides which modules and features the app
 * may use. The constructor loads the account and builds the status on a thread-pool task. The
 * async operations raise OnVerifying(true), call rjE members, and most then call H1.Ij on the
 * account; each raises OnModuleListChanged, rebuilds StatusText through RefreshStatus and raises
 * OnVerifying(false). RefreshStatus sets BelviVo.QvxApp.ActualVersion, which HasQvxLicense and the
 * module checks read, and it can replace UserAccount and both authentications when the fingerprint
 * check fails. A timer with a random interval runs LoadOrdersAsync until one run succeeds.
 */
using Eto.Forms;
using LanraVia;
using LanraVia.Diagnose;
using LanraVia.Localization;
using LanraVia.Packages;
using LanraVia.User;
using QvxUserShared.User;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Wj
{
    public class m7Q
    {
        internal delegate void ModuleListChangedHandler();

        internal delegate void VerifyingHandler(bool busy);

        /// <summary>
        /// Typed as object but only assigned from the constructor's string argument, and cast back
        /// to string in LoadAccount and SaveAccountAsync.
        /// </summary>
        private object accountFilePath;

        private bool isLoaded;

        /// <summary>
        /// Once a tester confirms the prompt, IsModuleAllowed returns true at its second check for
        /// every later call on this instance; IsAnyModuleAllowed does not read this flag.
        /// </summary>
        private bool userOverride;

        /// <summary>
        /// Set after a successful timer-driven LoadOrdersAsync so later ticks skip;
        /// StartOrderCheckTimer resets it.
        /// </summary>
        private bool ordersChecked;

        /// <summary>
        /// Stops a tick from starting another load while an earlier tick is still awaiting
        /// LoadOrdersAsync.
        /// </summary>
        private bool isCheckingOrders;

        private System.Threading.Timer orderCheckTimer;

        /// <summary>
        /// Raised with true when a long operation starts and with false when it ends, so listeners
        /// can show a busy state.
        /// </summary>
        internal event VerifyingHandler OnVerifying;

        internal event ModuleListChangedHandler OnModuleListChanged;

        internal bool IsRefreshing { get; private set; }

        internal Authentification UserAuthentification { get; private set; }

        internal Authentification ShopAuthentification { get; private set; }

        internal NO UserAccount { get; private set; }

        internal string StatusText { get; private set; }

        /// <summary>
        /// Reset to false at the start of every RefreshStatus and set to true only when the
        /// fingerprint check fails there.
        /// </summary>
        internal bool IsLicenseInvalid { get; set; }

        internal string AccountInfo
        {
            get { return StatusText; }
        }

        internal bool IsTester
        {
            get { return F3.hI7(UserAccount); }
        }

        /// <summary>
        /// ActualVersion is assigned in RefreshStatus, so this reads false until a refresh has run;
        /// an ljr version also counts as no license, which is what RefreshStatus assigns after a
        /// failed fingerprint check.
        /// </summary>
        internal bool HasQvxLicense
        {
            get
            {
                if (BelviVo.QvxApp.ActualVersion == null)
                {
                    return false;
                }
                if (BelviVo.QvxApp.ActualVersion is ljr)
                {
                    return false;
                }
                return BelviVo.QvxApp.ActualVersion.QPr5().uo();
            }
        }

        /// <summary>
        /// Counts only modules whose LX() is true; a null module list gives 0.
        /// </summary>
        internal int LicenseModuleCount
        {
            get
            {
                if (UserAccount.Modules != null)
                {
                    return UserAccount.Modules.Count((H1 m) => m.LX());
                }
                return 0;
            }
        }

        /// <summary>
        /// UserAccount and both authentications stay null until the background LoadAndRefresh has
        /// run LoadAccount, so members that read them depend on that task having finished.
        /// </summary>
        public m7Q(string accountFilePath)
        {
            this.accountFilePath = accountFilePath;
            Task.Run(new Action(LoadAndRefresh));
        }

        internal void Initialize()
        {
        }

        /// <summary>
        /// The returned Task is not awaited; SaveAccountAsync handles its own exceptions.
        /// </summary>
        internal void Save()
        {
            SaveAccountAsync();
        }

        /// <summary>
        /// Shop credentials are handed out only for the CommercialMaps search target; every other
        /// target gets an empty string.
        /// </summary>
        internal string GetSearchCredentials(LanraVia.Portal.eSearchWhere where)
        {
            if (where == LanraVia.Portal.eSearchWhere.CommercialMaps)
            {
                return ShopAuthentification.UserPasswordTabbed;
            }
            return string.Empty;
        }

        /// <summary>
        /// Serials are sent one at a time in list order, and each returned line is appended to the
        /// combined result through HelperX.AddLine; the module list is refreshed only once, after
        /// the whole batch.
        /// </summary>
        internal async Task<string> ActivateSerialsAsync(List<Tuple<string, string>> serialsarticles)
        {
            OnVerifying?.Invoke(true);
            string result = "";
            foreach (var serialArticle in serialsarticles)
            {
                string line = await rjE.O3t(serialArticle.Item1, serialArticle.Item2, UserAccount);
                HelperX.AddLine(ref result, line.ToString());
            }
            H1.Ij(UserAccount);
            OnModuleListChanged?.Invoke();
            RefreshStatus();
            OnVerifying?.Invoke(false);
            return result;
        }

        /// <summary>
        /// Activation calls rjE.H3R with the account's client and device ids; deactivation wraps
        /// the single module in a list for rjE.n32, the same call SaveModulesAsync makes.
        /// </summary>
        internal async Task SetModuleActivationAsync(H1 module, bool activate)
        {
            OnVerifying?.Invoke(true);
            if (activate)
            {
                await rjE.H3R(module, UserAccount.ClientId, UserAccount.DeviceId);
            }
            else
            {
                await rjE.n32(new List<H1> { module });
            }
            H1.Ij(UserAccount);
            OnModuleListChanged?.Invoke();
            RefreshStatus();
            OnVerifying?.Invoke(false);
        }

        /// <summary>
        /// Fetches every module for the client, asks rjE.NyN for the device ids among them, and for
        /// each id builds a temporary NO that shares the same module list, runs H1.Ij on it and
        /// sends the activated modules to rjE.n32.
        /// </summary>
        internal async Task SynchronizeDevicesAsync()
        {
            OnVerifying?.Invoke(true);
            List<H1> modules = await rjE.p3z(UserAccount.ClientId);
            List<int> deviceIds = rjE.NyN(modules);
            foreach (int deviceId in deviceIds)
            {
                NO device = new NO();
                device.ClientId = UserAccount.ClientId;
                device.DeviceId = deviceId;
                device.Modules = modules;
                H1.Ij(device);
                // The Where filter runs again on each pass over the shared modules list.
                await rjE.n32(modules.Where((H1 m) => m.ActivationStatus == ModuleActivationStatus.Activated).ToList());
            }
            NO account = UserAccount;
            // The account's list is replaced by a second fetch, not by the modules list used in
            // the loop.
            account.Modules = await rjE.p3z(UserAccount.ClientId);
            H1.Ij(UserAccount);
            OnModuleListChanged?.Invoke();
            RefreshStatus();
            OnVerifying?.Invoke(false);
        }

        internal async Task SaveModulesAsync(List<H1> modules)
        {
            OnVerifying?.Invoke(true);
            await rjE.n32(modules);
            H1.Ij(UserAccount);
            OnModuleListChanged?.Invoke();
            RefreshStatus();
            OnVerifying?.Invoke(false);
        }

        internal async Task UpdateAccountAsync()
        {
            OnVerifying?.Invoke(true);
            await rjE.M3M(UserAccount, UserAuthentification);
            OnModuleListChanged?.Invoke();
            RefreshStatus();
            OnVerifying?.Invoke(false);
        }

        /// <summary>
        /// The device record comes from rjE.e34 using S73.pVt() and the machine name; the module
        /// rjE.t3B returns for it is appended, and a null module list is created first.
        /// </summary>
        internal async Task RegisterDeviceAsync()
        {
            OnVerifying?.Invoke(true);
            ojm device = await rjE.e34(S73.pVt(), UserAccount.Mashinename);
            UserAccount.DeviceId = device.Id;
            H1 module = await rjE.t3B(device);
            if (UserAccount.Modules == null)
            {
                UserAccount.Modules = new List<H1>();
            }
            UserAccount.Modules.Add(module);
            H1.Ij(UserAccount);
            OnModuleListChanged?.Invoke();
            RefreshStatus();
            OnVerifying?.Invoke(false);
        }

        /// <summary>
        /// Passed to QvFiles.GetFiles; an InfoBox report is raised as an exception carrying the
        /// message, and every other status returns true.
        /// </summary>
        private bool ReportProgress(string message, LanraVia.eReportStatus status, int progress = 0)
        {
            if (status == LanraVia.eReportStatus.InfoBox)
            {
                throw new Exception(message);
            }
            return true;
        }

        /// <summary>
        /// Pulls the shop's file list, maps it to modules, then refreshes client id, account data,
        /// server modules and device id before H1.Ij and bIG run on the account.
        /// </summary>
        internal async Task LoadOrdersAsync()
        {
            try
            {
                try
                {
                    StatusText = hHR.fIHj(226346);
                    IsRefreshing = true;
                    OnVerifying?.Invoke(true);
                    // Without valid credentials it only waits 500 ms and returns; the finally
                    // block still refreshes the status and clears the busy state.
                    if (!UserAuthentification.IsOk)
                    {
                        await Task.Run(() => Thread.Sleep(500));
                        return;
                    }
                    QvFiles.Server server = QvShopCommercialMaps.MyQvShopMapsServer;
                    QvShopCommercialMaps.SetAuthentification64(server, UserAuthentification);
                    QvFiles qvFiles = new QvFiles();
                    QvFiles.FileList fileList = await qvFiles.GetFiles(server, new ReportProgressDelegate(ReportProgress));
                    List<H1> shopModules = null;
                    // Logs the server's raw response whatever the outcome, before it is inspected.
                    BelviVo.QvxApp.Diagnose.AddEvent(hHR.fIHj(226374), EventType.NormalLog, qvFiles.RawData.ResultAsString, false);
                    if (fileList != null)
                    {
                        UserAccount.JtlKunde = fileList.ClientID;
                        UserAccount.Clientname = fileList.Name;
                        // Each shop file becomes one H1; its Serial is the order number and the
                        // module id joined by the fixed text from hHR.fIHj(40674).
                        shopModules = fileList.Files.Select((QvFiles.File file) =>
                        {
                            H1 module = new H1 { QvArticleNo = file.ModuleID };
                            module.OrderStatus = file.Status;
                            module.Created = file.Date;
                            module.UsageDays = file.Expires;
                            module.MaxUsage = (int)file.Count;
                            module.DownloadLink = file.Download;
                            module.DownloadInfo = file.DownloadInfo;
                            module.Serial = file.OrderNo + hHR.fIHj(40674) + file.ModuleID;
                            return module;
                        }).ToList();
                        F3.NIl(ref shopModules);
                    }
                    else if (LanraVia.Extensions.ContainsCaseInvariant(qvFiles.RawData.ResultAsString, hHR.fIHj(226422)))
                    {
                        UserAccount.JtlKunde = 0;
                    }
                    else if (!qvFiles.RawData.IsOk)
                    {
                        throw new Exception(qvFiles.RawData.ErrorMessage);
                    }
                    NO account = UserAccount;
                    // The client id is resolved from JtlKunde, so a reset above passes 0 here.
                    account.ClientId = await rjE.x36(UserAuthentification, UserAccount.JtlKunde);
                    await rjE.c3o(UserAccount, UserAuthentification);
                    if (UserAccount.ClientId > 0)
                    {
                        // Keeps the first existing module whose Xv() is true, because the list is
                        // replaced by the server's list on the next line and that module is then
                        // added back.
                        H1 keptModule = UserAccount.Modules?.FirstOrDefault((H1 m) => m.Xv());
                        NO clientAccount = UserAccount;
                        clientAccount.Modules = await rjE.p3z(UserAccount.ClientId);
                        if (keptModule != null)
                        {
                            UserAccount.Modules.Add(keptModule);
                        }
                        // The shop modules, which may be null, are passed with the account's list
                        // to F3.lIW.
                        F3.lIW(UserAccount.Modules, shopModules);
                    }
                    // Makes sure H1.Ij and later readers get a list even when no client id was
                    // found.
                    if (UserAccount.Modules == null)
                    {
                        UserAccount.Modules = new List<H1>();
                    }
                    ojm device = await rjE.e34(S73.pVt(), UserAccount.Mashinename);
                    UserAccount.DeviceId = device.Id;
                    H1.Ij(UserAccount);
                    UserAccount.bIG();
                    OnModuleListChanged?.Invoke();
                }
                catch (Exception ex)
                {
                    // Rethrowing with "throw ex" gives the exception a new stack trace that starts
                    // here.
                    throw ex;
                }
            }
            finally
            {
                // Runs on success, failure and early return, so StatusText and IsRefreshing always
                // end current; the one-second pause comes before listeners are told the operation
                // ended.
                RefreshStatus();
                IsRefreshing = false;
                await Task.Run(() => Thread.Sleep(1000));
                OnVerifying?.Invoke(false);
            }
        }

        /// <summary>
        /// Checks in order: an empty article number, the tester override, the article itself
        /// through F3.jIC (only with a Qvx license), then every alternative from F3.GIh; if none
        /// passes, the refusal is reported and testers may override.
        /// </summary>
        internal bool IsModuleAllowed(string articleNo, string name)
        {
            if (string.IsNullOrEmpty(articleNo))
            {
                return true;
            }
            if (userOverride)
            {
                return true;
            }
            ModuleUsageAllowed moduleUsageAllowed;
            if (!HasQvxLicense)
            {
                moduleUsageAllowed = ModuleUsageAllowed.NoQvxLicense;
            }
            else
            {
                moduleUsageAllowed = F3.jIC(articleNo, UserAccount, BelviVo.QvxApp.ActualVersion);
                if (moduleUsageAllowed == ModuleUsageAllowed.Yes)
                {
                    return true;
                }
            }
            // Alternatives are tried even without a Qvx license, and the reason reported below
            // still refers to the first article only.
            foreach (string alternativeArticleNo in F3.GIh(articleNo))
            {
                if (F3.jIC(alternativeArticleNo, UserAccount, BelviVo.QvxApp.ActualVersion) == ModuleUsageAllowed.Yes)
                {
                    return true;
                }
            }
            e7e.VcI(articleNo, name, moduleUsageAllowed, zjG.Navi);
            // A tester who answers yes turns on the override for the rest of this instance's
            // lifetime.
            if (IsTester && BelviVo.Helper.NsB(hHR.fIHj(25036), null, MessageBoxDefaultButton.Yes))
            {
                userOverride = true;
                return true;
            }
            return false;
        }

        internal bool IsModuleAllowed(H1 module)
        {
            if (module == null)
            {
                return true;
            }
            return IsModuleAllowed(module.QvArticleNo, module.Name);
        }

        /// <summary>
        /// A null list, an empty list or a list of nulls counts as allowed; unlike the
        /// single-module check, alternatives are not tried.
        /// </summary>
        internal bool IsAnyModuleAllowed(List<H1> modules)
        {
            if (modules == null || modules.Count == 0 || modules.Where((H1 m) => m != null).Count() == 0)
            {
                return true;
            }
            IEnumerable<H1> source = modules.Where((H1 m) => m != null);
            // Stays NoLicenseFound when a Qvx license exists but no module is licensed; for
            // example, with [null, A, B] and neither licensed, e7e.VcI gets A's article number and
            // name with NoLicenseFound.
            ModuleUsageAllowed moduleUsageAllowed = ModuleUsageAllowed.NoLicenseFound;
            if (!HasQvxLicense)
            {
                moduleUsageAllowed = ModuleUsageAllowed.NoQvxLicense;
            }
            else if (source.Any(IsModuleLicensed))
            {
                return true;
            }
            string articleNo = source.First().QvArticleNo;
            string name = source.First().Name;
            e7e.VcI(articleNo, name, moduleUsageAllowed, zjG.Navi);
            if (IsTester && BelviVo.Helper.NsB(hHR.fIHj(25036), null, MessageBoxDefaultButton.Yes))
            {
                userOverride = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// When the current version lacks the feature, the first version from gjx.W3O that has it
        /// is passed to e7e.Tc3.
        /// </summary>
        internal bool IsFeatureAvailable(zjG feature)
        {
            if (BelviVo.QvxApp.ActualVersion.vPrV(feature))
            {
                return true;
            }
            Hjw version = gjx.W3O().FirstOrDefault((Hjw v) => v.vPrV(feature));
            e7e.Tc3(version.QvArticleNo, version.Name, feature);
            return false;
        }

        internal void StartOrderCheckTimer()
        {
            StopOrderCheckTimer();
            // The interval is a random value from 2 up to 12 minutes in milliseconds; with
            // NextDouble 0.5 it is (2 + 5) × 60 × 1000 = 420000 ms. It is used both as the first
            // delay and as the period.
            int interval = (int)((2.0 + new Random().NextDouble() * 10.0) * 60.0 * 1000.0);
            ordersChecked = false;
            isCheckingOrders = false;
            orderCheckTimer = new System.Threading.Timer(OnOrderCheckTimer, null, interval, interval);
        }

        internal void StopOrderCheckTimer()
        {
            System.Threading.Timer timer = orderCheckTimer;
            if (timer != null)
            {
                timer.Dispose();
            }
        }

        /// <summary>
        /// The timer callback is async void, so every exception has to be caught here; the flags
        /// and be.QIf() decide whether this tick does anything.
        /// </summary>
        private async void OnOrderCheckTimer(object state)
        {
            if (ordersChecked || isCheckingOrders || be.QIf())
            {
                return;
            }
            try
            {
                isCheckingOrders = true;
                await LoadOrdersAsync();
                ordersChecked = true;
                // After the load, the license state goes to rjE.Pyc for the device; without a
                // license e7e.LVz is called as well.
                if (HasQvxLicense)
                {
                    await rjE.Pyc(UserAccount.DeviceId, true);
                }
                else
                {
                    await rjE.Pyc(UserAccount.DeviceId, false);
                    e7e.LVz();
                }
            }
            catch (Exception ex)
            {
                // No-internet failures are not logged, and because ordersChecked stays false the
                // next tick tries again.
                if (ex.Message != AppResources.TextNoInternet)
                {
                    BelviVo.QvxApp.Diagnose.AddEvent(hHR.fIHj(226450), EventType.Exception, ex.Message, false);
                }
            }
            finally
            {
                isCheckingOrders = false;
            }
        }

        /// <summary>
        /// Builds StatusText and recalculates ActualVersion; when S73.uVM rejects the stored
        /// fingerprint, the account is swapped for a fresh one from NO.OIL and the version set to
        /// ljr, which makes HasQvxLicense false.
        /// </summary>
        internal void RefreshStatus()
        {
            StringBuilder stringBuilder = new StringBuilder();
            IsLicenseInvalid = false;
            try
            {
                if (!S73.uVM(UserAccount.Fingerprint))
                {
                    stringBuilder.Append(AppResources.AccountInvalidLic + hHR.fIHj(25082) + UserAccount.IIo() + hHR.fIHj(25082) + UserAccount.Fingerprint);
                    IsLicenseInvalid = true;
                    UserAccount = NO.OIL(S73.pVt().yb());
                    UserAuthentification = new Authentification { UserPassword64 = UserAccount.Auth64 };
                    ShopAuthentification = new Authentification { UserPassword64 = UserAccount.AuthEr64 };
                    BelviVo.QvxApp.ActualVersion = new ljr();
                }
                else
                {
                    if (UserAccount.Verified)
                    {
                        stringBuilder.AppendLine(string.Format(AppResources.AccountVerifiedOk, UserAccount.Clientname, UserAccount.DateLastVerified.ToString()));
                        if (UserAccount.Modules != null)
                        {
                            // Modules with an empty or null order status are counted here together
                            // with those matching the first status text.
                            int purchased = UserAccount.Modules.Count((H1 m) => m.OrderStatus == hHR.fIHj(170) || string.IsNullOrEmpty(m.OrderStatus));
                            if (purchased != 0)
                            {
                                stringBuilder.AppendLine(string.Format(AppResources.AccountPurchasedItems, purchased));
                            }
                            int ordered = UserAccount.Modules.Count((H1 m) => m.OrderStatus == hHR.fIHj(132));
                            if (ordered != 0)
                            {
                                stringBuilder.AppendLine(string.Format(AppResources.AccountOrderedItems, ordered));
                            }
                            int other = UserAccount.Modules.Count((H1 m) => m.OrderStatus == hHR.fIHj(150));
                            if (other != 0)
                            {
                                stringBuilder.AppendLine(string.Format(hHR.fIHj(25088), other));
                            }
                        }
                        else
                        {
                            stringBuilder.AppendLine(AppResources.AccountNothingPurchasedYet);
                        }
                    }
                    else
                    {
                        stringBuilder.AppendLine("");
                    }
                    // The licensed version is derived from the account by F3.FIm and gjx.g3c;
                    // HasQvxLicense and the module checks read the result.
                    BelviVo.QvxApp.ActualVersion = gjx.g3c(F3.FIm(UserAccount));
                    if (BelviVo.QvxApp.ActualVersion is ljr)
                    {
                        // The no-license line is added only when the version is ljr and no module
                        // passes LX().
                        if (LicenseModuleCount == 0)
                        {
                            stringBuilder.AppendLine(AppResources.AccountNoQvxLicense);
                        }
                    }
                    else
                    {
                        stringBuilder.AppendLine(string.Format(AppResources.AccountQvxLicense, BelviVo.QvxApp.ActualVersion.ToString()));
                    }
                }
                PlatformDependant.IsAdminTesting = IsTester;
            }
            catch (Exception ex)
            {
                stringBuilder.AppendLine(ex.Message);
                string message = HelperX.CreateExeptionMessage(ex, true, null);
                BelviVo.QvxApp.Diagnose.AddEvent(hHR.fIHj(25118), EventType.Exception, message, false);
            }
            // Appended outside the try, so UserAccount.IIo() is added on both the success and the
            // failure path.
            stringBuilder.AppendLine(UserAccount.IIo());
            StatusText = stringBuilder.ToString();
            BelviVo.QvxApp.Diagnose.AddEvent(hHR.fIHj(25118), EventType.NormalLog, StatusText, false);
            isLoaded = true;
        }

        /// <summary>
        /// Both the normal and the exception path end with a UserAccount and both authentications
        /// rebuilt from its stored values; a failed read also shows an information message box.
        /// </summary>
        private void LoadAccount()
        {
            try
            {
                ajn accountStore = new ajn((string)accountFilePath);
                UserAccount = accountStore.n31();
                if (UserAccount == null)
                {
                    UserAccount = NO.OIL(S73.pVt().yb());
                }
                UserAuthentification = new Authentification { UserPassword64 = UserAccount.Auth64 };
                ShopAuthentification = new Authentification { UserPassword64 = UserAccount.AuthEr64 };
            }
            catch (Exception ex)
            {
                BelviVo.Helper.rsS(HelperX.CreateExeptionMessage(ex, false, null), MessageBoxType.Information);
                if (UserAccount == null)
                {
                    UserAccount = NO.OIL(S73.pVt().yb());
                }
                UserAuthentification = new Authentification { UserPassword64 = UserAccount.Auth64 };
                ShopAuthentification = new Authentification { UserPassword64 = UserAccount.AuthEr64 };
            }
        }

        /// <summary>
        /// Writes only verified or licensed accounts, and copies the current user credential into
        /// Auth64 first so the saved file matches UserAuthentification.
        /// </summary>
        private async Task SaveAccountAsync()
        {
            try
            {
                if (UserAccount.Verified || HasQvxLicense)
                {
                    UserAccount.Auth64 = UserAuthentification.UserPassword64;
                    await new ajn((string)accountFilePath).W3E(UserAccount);
                }
            }
            catch (Exception ex)
            {
                BelviVo.Helper.ps0(ex, false, null);
            }
        }

        private void LoadAndRefresh()
        {
            // LoadAccount must come first because RefreshStatus reads UserAccount.
            LoadAccount();
            RefreshStatus();
        }

        /// <summary>
        /// Used by IsAnyModuleAllowed; a null module counts as not licensed, and only the module's
        /// own article number is checked.
        /// </summary>
        private bool IsModuleLicensed(H1 module)
        {
            if (module == null)
            {
                return false;
            }
            return F3.jIC(module.QvArticleNo, UserAccount, BelviVo.QvxApp.ActualVersion) == ModuleUsageAllowed.Yes;
        }
    }
}
