/*
 * Manages the user's account and module licenses. It loads the account from a store, verifies it
 * against the commercial maps server and the Ddp service calls, and rebuilds the status text and
 * the app's active version. Most async operations raise OnVerifying(true), do their work, call
 * sG.M3 on the account, raise OnModuleListChanged, run UpdateStatus and then raise
 * OnVerifying(false). Usage checks go through HasQvxLicense and n6.DpA. Once an administrator
 * confirms usage, _usageConfirmed lets every later check pass. A timer runs one background
 * verification after a random delay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using LanraVia.User;

namespace id;

public class Bwe
{
    /// <summary>
    /// GetSearchCredentials compares against this value. Only a matching search location gets the
    /// tabbed user and password; any other location gets an empty string.
    /// </summary>
    private const LanraVia.Portal.eSearchWhere SearchWhereWithCredentials = (LanraVia.Portal.eSearchWhere)5;

    /// <summary>
    /// ReportProgress throws when it receives this status, so a failed report during GetFiles
    /// surfaces as an exception inside VerifyAccountAsync.
    /// </summary>
    private const LanraVia.eReportStatus ReportStatusFailed = (LanraVia.eReportStatus)5;

    private const LanraVia.Diagnose.EventType StatusEventType = (LanraVia.Diagnose.EventType)1;

    private const LanraVia.Diagnose.EventType FailureEventType = (LanraVia.Diagnose.EventType)4;

    private const Eto.Forms.MessageBoxDefaultButton ConfirmDefaultButton = (Eto.Forms.MessageBoxDefaultButton)1;

    /// <summary>
    /// IsModuleUsable compares n6.DpA results against this value. AreModulesUsable, through
    /// IsModuleAllowed, compares against ModuleUsageAllowed.Yes instead.
    /// </summary>
    private const QvxUserShared.User.ModuleUsageAllowed UsageAllowed = 0;

    internal delegate void ModuleListChangedHandler();

    internal delegate void VerifyingHandler(bool busy);

    internal event VerifyingHandler OnVerifying;

    internal event ModuleListChangedHandler OnModuleListChanged;

    private object _accountStore;

    private bool _statusUpdated;

    /// <summary>
    /// Once set by an administrator's confirmation, both usability checks return true at once. No
    /// shown code resets it.
    /// </summary>
    private bool _usageConfirmed;

    /// <summary>
    /// Set only after a background verification succeeds; later timer ticks then return
    /// immediately.
    /// </summary>
    private bool _autoVerifyDone;

    /// <summary>
    /// Guards against overlapping timer callbacks while one verification is still awaiting.
    /// </summary>
    private bool _autoVerifyRunning;

    private Timer _verifyTimer;

    /// <summary>
    /// True only while VerifyAccountAsync runs. The other operations raise OnVerifying without
    /// touching this flag.
    /// </summary>
    internal bool IsVerifying { get; private set; }

    internal Authentification Authentication { get; private set; }

    internal Authentification SearchAuthentication { get; private set; }

    internal O8 Account { get; private set; }

    internal string StatusText { get; private set; }

    /// <summary>
    /// UpdateStatus clears this on each call and sets it again only when the fingerprint check
    /// fails.
    /// </summary>
    internal bool IsInvalidLicense { get; set; }

    internal string StatusMessage
    {
        get { return StatusText; }
    }

    internal bool IsAdministrator
    {
        get { return n6.wpx(Account); }
    }

    /// <summary>
    /// Returns false when there is no version or the version is the BdP placeholder. Otherwise it
    /// casts the version to zdC and asks the sG returned by RY4J through Jh.
    /// </summary>
    internal bool HasQvxLicense
    {
        get
        {
            if (BelviVo.QvxApp.ActualVersion == null)
            {
                return false;
            }
            if (BelviVo.QvxApp.ActualVersion is BdP)
            {
                return false;
            }
            return ((sG)((zdC)BelviVo.QvxApp.ActualVersion).RY4J()).Jh();
        }
    }

    /// <summary>
    /// Counts the modules for which BB returns true; a null module list gives 0. UpdateStatus reads
    /// this through the app's account manager.
    /// </summary>
    internal int PurchasedModuleCount
    {
        get
        {
            if (Account.Modules == null)
            {
                return 0;
            }
            return Account.Modules.Count(m => m.BB());
        }
    }

    internal void KeepAlive()
    {
    }

    /// <summary>
    /// The task is discarded. SaveAccountAsync handles its own exceptions and writes only for a
    /// verified or licensed account.
    /// </summary>
    internal void SaveAccount()
    {
        _ = SaveAccountAsync();
    }

    /// <summary>
    /// Callers outside the matching location receive an empty string rather than null.
    /// </summary>
    internal string GetSearchCredentials(LanraVia.Portal.eSearchWhere where)
    {
        if (where == SearchWhereWithCredentials)
        {
            return SearchAuthentication.UserPasswordTabbed;
        }
        return string.Empty;
    }

    /// <summary>
    /// Each tuple holds a serial and an article, sent one request at a time in list order. Each
    /// response is added as a line of the returned text, so two pairs yield two lines.
    /// </summary>
    internal async Task<string> RegisterSerialsAsync(List<Tuple<string, string>> serialsArticles)
    {
        OnVerifying?.Invoke(true);
        string text = "";
        foreach (Tuple<string, string> item in serialsArticles)
        {
            string response = await Ddp.D45(item.Item1, item.Item2, Account);
            LanraVia.HelperX.AddLine(ref text, response.ToString());
        }
        sG.M3(Account);
        OnModuleListChanged?.Invoke();
        UpdateStatus();
        OnVerifying?.Invoke(false);
        return text;
    }

    /// <summary>
    /// Activation sends the module together with the account's client and device ids. Deactivation
    /// passes a one-item list to x4h, the same call UpdateModulesAsync uses.
    /// </summary>
    internal async Task SetModuleActivationAsync(sG module, bool activate)
    {
        OnVerifying?.Invoke(true);
        if (activate)
        {
            await Ddp.n4q(module, Account.ClientId, Account.DeviceId);
        }
        else
        {
            await Ddp.x4h(new List<sG> { module });
        }
        sG.M3(Account);
        OnModuleListChanged?.Invoke();
        UpdateStatus();
        OnVerifying?.Invoke(false);
    }

    /// <summary>
    /// Fetches the client's modules and derives device ids from them. For each device it builds a
    /// temporary account that shares the same module list, runs M3 on it and submits the activated
    /// modules. Afterwards the account's own module list is fetched again.
    /// </summary>
    internal async Task RestoreDevicesAsync()
    {
        OnVerifying?.Invoke(true);
        List<sG> modules = await Ddp.S48(Account.ClientId);
        List<int> deviceIds = Ddp.u4U(modules);
        foreach (int deviceId in deviceIds)
        {
            O8 deviceAccount = new O8();
            deviceAccount.ClientId = Account.ClientId;
            deviceAccount.DeviceId = deviceId;
            deviceAccount.Modules = modules;
            sG.M3(deviceAccount);
            await Ddp.x4h(modules.Where(m => m.ActivationStatus == QvxUserShared.User.ModuleActivationStatus.Activated).ToList());
        }
        Account.Modules = await Ddp.S48(Account.ClientId);
        sG.M3(Account);
        OnModuleListChanged?.Invoke();
        UpdateStatus();
        OnVerifying?.Invoke(false);
    }

    internal async Task UpdateModulesAsync(List<sG> modules)
    {
        OnVerifying?.Invoke(true);
        await Ddp.x4h(modules);
        sG.M3(Account);
        OnModuleListChanged?.Invoke();
        UpdateStatus();
        OnVerifying?.Invoke(false);
    }

    /// <summary>
    /// Unlike the other operations, this one does not call sG.M3; S4T receives both the account and
    /// the authentication.
    /// </summary>
    internal async Task SynchronizeAccountAsync()
    {
        OnVerifying?.Invoke(true);
        await Ddp.S4T(Account, Authentication);
        OnModuleListChanged?.Invoke();
        UpdateStatus();
        OnVerifying?.Invoke(false);
    }

    /// <summary>
    /// Registers the current device by its kwa.KrH() value and machine name, then appends the
    /// module returned for that device. A null module list is created first.
    /// </summary>
    internal async Task RegisterDeviceAsync()
    {
        OnVerifying?.Invoke(true);
        FdH device = await Ddp.a4c(kwa.KrH(), Account.Mashinename);
        Account.DeviceId = device.Id;
        sG module = await Ddp.z4b(device);
        if (Account.Modules == null)
        {
            Account.Modules = new List<sG>();
        }
        Account.Modules.Add(module);
        sG.M3(Account);
        OnModuleListChanged?.Invoke();
        UpdateStatus();
        OnVerifying?.Invoke(false);
    }

    /// <summary>
    /// Every status other than the failed one returns true.
    /// </summary>
    private bool ReportProgress(string message, LanraVia.eReportStatus status, int id = 0)
    {
        if (status == ReportStatusFailed)
        {
            throw new Exception(message);
        }
        return true;
    }

    /// <summary>
    /// Verification order: set the status text, fetch the shop file list, resolve ClientId, call
    /// v4C, reload modules, register the device, then M3 and tpT.
    /// </summary>
    internal async Task VerifyAccountAsync()
    {
        try
        {
            try
            {
                StatusText = Kc9.XpSl(217432);
                IsVerifying = true;
                OnVerifying?.Invoke(true);
                // Without valid authentication it pauses half a second and returns. The finally
                // block still updates the status and clears the busy state.
                if (!Authentication.IsOk)
                {
                    await Task.Run(() => Thread.Sleep(500));
                    return;
                }
                LanraVia.Packages.QvFiles.Server server = LanraVia.Packages.QvShopCommercialMaps.MyQvShopMapsServer;
                // The server must carry the authentication before GetFiles requests the list.
                LanraVia.Packages.QvShopCommercialMaps.SetAuthentification64(server, Authentication);
                LanraVia.Packages.QvFiles files = new LanraVia.Packages.QvFiles();
                LanraVia.Packages.QvFiles.FileList fileList = await files.GetFiles(server, new LanraVia.ReportProgressDelegate(ReportProgress));
                List<sG> shopModules = null;
                // For a null list whose raw result contains the marker text, JtlKunde is reset to
                // 0. A non-ok raw result throws its error message. An ok raw result leaves
                // JtlKunde unchanged and shopModules null.
                if (fileList == null)
                {
                    if (LanraVia.Extensions.ContainsCaseInvariant(files.RawData.ResultAsString, Kc9.XpSl(217460)))
                    {
                        Account.JtlKunde = 0;
                    }
                    else if (!files.RawData.IsOk)
                    {
                        throw new Exception(files.RawData.ErrorMessage);
                    }
                }
                else
                {
                    Account.JtlKunde = fileList.ClientID;
                    Account.Clientname = fileList.Name;
                    shopModules = fileList.Files.Select(CreateModule).ToList();
                }
                // ClientId comes from the authentication and JtlKunde, and modules are reloaded
                // only when it is positive.
                Account.ClientId = await Ddp.L4g(Authentication, Account.JtlKunde);
                await Ddp.v4C(Account, Authentication);
                if (Account.ClientId > 0)
                {
                    // S48 replaces the whole list, so the first module for which Kc is true is
                    // kept and re-added afterwards. Dp6 then receives the list together with the
                    // shop modules, which may be null.
                    sG keptModule = Account.Modules?.FirstOrDefault(m => m.Kc());
                    Account.Modules = await Ddp.S48(Account.ClientId);
                    if (keptModule != null)
                    {
                        Account.Modules.Add(keptModule);
                    }
                    n6.Dp6(Account.Modules, shopModules);
                }
                // Device registration and M3 below expect a list, so an empty one replaces null.
                if (Account.Modules == null)
                {
                    Account.Modules = new List<sG>();
                }
                FdH device = await Ddp.a4c(kwa.KrH(), Account.Mashinename);
                Account.DeviceId = device.Id;
                sG.M3(Account);
                Account.tpT();
                OnModuleListChanged?.Invoke();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        finally
        {
            // Runs on success, early return or exception alike. The one-second pause comes before
            // OnVerifying(false).
            UpdateStatus();
            IsVerifying = false;
            await Task.Run(() => Thread.Sleep(1000));
            OnVerifying?.Invoke(false);
        }
    }

    /// <summary>
    /// Maps one shop file to a module. The serial joins the order number, a separator string and
    /// the module id, so order "A1" with module "M2" gives "A1" + separator + "M2".
    /// </summary>
    private static sG CreateModule(LanraVia.Packages.QvFiles.File file)
    {
        sG module = new sG();
        module.QvArticleNo = file.ModuleID;
        module.OrderStatus = file.Status;
        module.Created = file.Date;
        module.UsageDays = file.Expires;
        // The cast to int drops any fractional part of Count.
        module.MaxUsage = (int)file.Count;
        module.DownloadLink = file.Download;
        module.DownloadInfo = file.DownloadInfo;
        module.Serial = string.Concat(file.OrderNo, Kc9.XpSl(40258), file.ModuleID);
        return module;
    }

    /// <summary>
    /// Checks in order: an empty article number passes, then an earlier confirmation passes. Next
    /// comes the license status from n6.DpA, or NoQvxLicense when there is no license, followed by
    /// each alternative from n6.rpO. Only then is the denial reported and an administrator asked.
    /// </summary>
    internal bool IsModuleUsable(string articleNumber, string moduleName)
    {
        if (string.IsNullOrEmpty(articleNumber))
        {
            return true;
        }
        if (_usageConfirmed)
        {
            return true;
        }
        QvxUserShared.User.ModuleUsageAllowed moduleUsageAllowed;
        if (!HasQvxLicense)
        {
            moduleUsageAllowed = QvxUserShared.User.ModuleUsageAllowed.NoQvxLicense;
        }
        else
        {
            moduleUsageAllowed = n6.DpA(articleNumber, Account, BelviVo.QvxApp.ActualVersion);
        }
        if (moduleUsageAllowed == UsageAllowed)
        {
            return true;
        }
        // Alternatives are checked with n6.DpA even when HasQvxLicense is false.
        foreach (string alternative in n6.rpO(articleNumber))
        {
            if (n6.DpA(alternative, Account, BelviVo.QvxApp.ActualVersion) == UsageAllowed)
            {
                return true;
            }
        }
        pwb.MrT(articleNumber, moduleName, moduleUsageAllowed, cdg.Navi);
        // Because of short-circuit evaluation, non-administrators never see the confirmation
        // dialog and simply get false.
        if (IsAdministrator && BelviVo.Helper.a9N(Kc9.XpSl(24856), null, ConfirmDefaultButton))
        {
            _usageConfirmed = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// A null module counts as usable.
    /// </summary>
    internal bool IsModuleUsable(sG module)
    {
        if (module != null)
        {
            return IsModuleUsable(module.QvArticleNo, module.Name);
        }
        return true;
    }

    /// <summary>
    /// A null list, an empty list or a list of only nulls passes. Otherwise the first non-null
    /// module is reported: for [null, A, B] with none allowed, A is reported with NoLicenseFound,
    /// or with NoQvxLicense when there is no license.
    /// </summary>
    internal bool AreModulesUsable(List<sG> modules)
    {
        if (modules == null || modules.Count == 0 || modules.Where(m => m != null).Count() == 0)
        {
            return true;
        }
        IEnumerable<sG> enumerable = modules.Where(m => m != null);
        QvxUserShared.User.ModuleUsageAllowed moduleUsageAllowed = QvxUserShared.User.ModuleUsageAllowed.NoLicenseFound;
        if (!HasQvxLicense)
        {
            moduleUsageAllowed = QvxUserShared.User.ModuleUsageAllowed.NoQvxLicense;
        }
        else if (enumerable.Any(IsModuleAllowed))
        {
            return true;
        }
        string qvArticleNo = enumerable.First().QvArticleNo;
        string name = enumerable.First().Name;
        pwb.MrT(qvArticleNo, name, moduleUsageAllowed, cdg.Navi);
        if (IsAdministrator && BelviVo.Helper.a9N(Kc9.XpSl(24856), null, ConfirmDefaultButton))
        {
            _usageConfirmed = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Passes when the active version supports the context. Otherwise the first license from
    /// Kd4.G4Y that supports it is reported through pwb.qr5, and the result is false.
    /// </summary>
    internal bool IsFeatureAllowed(cdg context)
    {
        if (((zdC)BelviVo.QvxApp.ActualVersion).WY4z(context))
        {
            return true;
        }
        zdC license = Kd4.G4Y().FirstOrDefault(v => v.WY4z(context));
        pwb.qr5(license.QvArticleNo, license.Name, context);
        return false;
    }

    internal void StartAutoVerify()
    {
        StopAutoVerify();
        // The due time is 2 to 12 minutes. For example, NextDouble 0.5 gives (2 + 5) × 60 × 1000 =
        // 420000 ms. The period equals the due time, so ticks repeat until one verification
        // succeeds.
        int dueTime = (int)((2.0 + new Random().NextDouble() * 10.0) * 60.0 * 1000.0);
        _autoVerifyDone = false;
        _autoVerifyRunning = false;
        _verifyTimer = new Timer(OnAutoVerify, null, dueTime, dueTime);
    }

    /// <summary>
    /// Disposing the existing timer lets StartAutoVerify replace it without two timers firing.
    /// </summary>
    internal void StopAutoVerify()
    {
        Timer timer = _verifyTimer;
        if (timer != null)
        {
            timer.Dispose();
        }
    }

    /// <summary>
    /// This is an async void timer callback, so it catches failures itself. A tick is skipped when
    /// verification is done, is still running, or when tn.bpI() returns true. Failures leave
    /// _autoVerifyDone false, so the next tick retries.
    /// </summary>
    private async void OnAutoVerify(object state)
    {
        if (_autoVerifyDone)
        {
            return;
        }
        if (_autoVerifyRunning)
        {
            return;
        }
        if (tn.bpI())
        {
            return;
        }
        try
        {
            try
            {
                _autoVerifyRunning = true;
                await VerifyAccountAsync();
                _autoVerifyDone = true;
                // Reports the license state through c4k for the device. When there is no license,
                // pwb.er2 is also called.
                if (!HasQvxLicense)
                {
                    await Ddp.c4k(Account.DeviceId, false);
                    pwb.er2();
                }
                else
                {
                    await Ddp.c4k(Account.DeviceId, true);
                }
            }
            catch (Exception ex)
            {
                // A no-internet message is not logged as a diagnose event; other failure messages
                // are.
                if (ex.Message != LanraVia.Localization.AppResources.TextNoInternet)
                {
                    BelviVo.QvxApp.Diagnose.AddEvent(Kc9.XpSl(217488), FailureEventType, ex.Message, false);
                }
            }
        }
        finally
        {
            _autoVerifyRunning = false;
        }
    }

    /// <summary>
    /// Rebuilds StatusText and the app's active version. A failed fingerprint check replaces the
    /// account with a fresh one, rebuilds both authentications and installs the BdP placeholder.
    /// Otherwise it writes verification and order counts and derives the version from n6.opn
    /// through Kd4.z4D. Exceptions become part of the text and are logged.
    /// </summary>
    internal void UpdateStatus()
    {
        StringBuilder stringBuilder = new StringBuilder();
        IsInvalidLicense = false;
        try
        {
            if (!kwa.Frs(Account.Fingerprint))
            {
                stringBuilder.Append(LanraVia.Localization.AppResources.AccountInvalidLic + Kc9.XpSl(24902) + Account.Gpq() + Kc9.XpSl(24902) + Account.Fingerprint);
                IsInvalidLicense = true;
                Account = O8.ip2(kwa.KrH().MM());
                Authentication = new Authentification { UserPassword64 = Account.Auth64 };
                SearchAuthentication = new Authentification { UserPassword64 = Account.AuthEr64 };
                BelviVo.QvxApp.ActualVersion = new BdP();
            }
            else
            {
                if (Account.Verified)
                {
                    stringBuilder.AppendLine(string.Format(LanraVia.Localization.AppResources.AccountVerifiedOk, Account.Clientname, Account.DateLastVerified.ToString()));
                    if (Account.Modules != null)
                    {
                        // Modules with an empty order status are counted as purchased too.
                        int purchased = Account.Modules.Count(m => m.OrderStatus == Kc9.XpSl(170) || string.IsNullOrEmpty(m.OrderStatus));
                        if (purchased != 0)
                        {
                            stringBuilder.AppendLine(string.Format(LanraVia.Localization.AppResources.AccountPurchasedItems, purchased));
                        }
                        int ordered = Account.Modules.Count(m => m.OrderStatus == Kc9.XpSl(132));
                        if (ordered != 0)
                        {
                            stringBuilder.AppendLine(string.Format(LanraVia.Localization.AppResources.AccountOrderedItems, ordered));
                        }
                        int other = Account.Modules.Count(m => m.OrderStatus == Kc9.XpSl(150));
                        if (other != 0)
                        {
                            stringBuilder.AppendLine(string.Format(Kc9.XpSl(24908), other));
                        }
                    }
                    else
                    {
                        stringBuilder.AppendLine(LanraVia.Localization.AppResources.AccountNothingPurchasedYet);
                    }
                }
                else
                {
                    stringBuilder.AppendLine("");
                }
                // ActualVersion is replaced here, so HasQvxLicense reflects the account only after
                // this line.
                BelviVo.QvxApp.ActualVersion = Kd4.z4D(n6.opn(Account));
                if (BelviVo.QvxApp.ActualVersion is BdP)
                {
                    // The count is read from the app's AccountManager cast to Bwe, not from this
                    // instance.
                    if (((Bwe)BelviVo.QvxApp.AccountManager).PurchasedModuleCount == 0)
                    {
                        stringBuilder.AppendLine(LanraVia.Localization.AppResources.AccountNoQvxLicense);
                    }
                }
                else
                {
                    stringBuilder.AppendLine(string.Format(LanraVia.Localization.AppResources.AccountQvxLicense, BelviVo.QvxApp.ActualVersion.ToString()));
                }
            }
            LanraVia.PlatformDependant.IsAdminTesting = IsAdministrator;
        }
        catch (Exception ex)
        {
            stringBuilder.AppendLine(ex.Message);
            string message = LanraVia.HelperX.CreateExeptionMessage(ex, true, null);
            BelviVo.QvxApp.Diagnose.AddEvent(Kc9.XpSl(24938), FailureEventType, message, false);
        }
        // Runs after the try/catch, so the account line ends the text in every case.
        stringBuilder.AppendLine(Account.Gpq());
        StatusText = stringBuilder.ToString();
        BelviVo.QvxApp.Diagnose.AddEvent(Kc9.XpSl(24938), StatusEventType, StatusText, false);
        _statusUpdated = true;
    }

    /// <summary>
    /// Loads the account from the store whose path is held in _accountStore. A missing account or a
    /// load exception falls back to a fresh one. Both authentications are always rebuilt from the
    /// stored base64 fields, and a load error is shown as an information message.
    /// </summary>
    private void LoadAccount()
    {
        try
        {
            idb store = new idb((string)_accountStore);
            Account = store.m4B();
            if (Account == null)
            {
                Account = O8.ip2(kwa.KrH().MM());
            }
            Authentication = new Authentification { UserPassword64 = Account.Auth64 };
            SearchAuthentication = new Authentification { UserPassword64 = Account.AuthEr64 };
        }
        catch (Exception ex)
        {
            BelviVo.Helper.G9v(LanraVia.HelperX.CreateExeptionMessage(ex, false, null), Eto.Forms.MessageBoxType.Information);
            if (Account == null)
            {
                Account = O8.ip2(kwa.KrH().MM());
            }
            Authentication = new Authentification { UserPassword64 = Account.Auth64 };
            SearchAuthentication = new Authentification { UserPassword64 = Account.AuthEr64 };
        }
    }

    private async Task SaveAccountAsync()
    {
        try
        {
            // Unverified, unlicensed accounts are not written. The current authentication is
            // copied into Auth64 before the write.
            if (Account.Verified || HasQvxLicense)
            {
                Account.Auth64 = Authentication.UserPassword64;
                await new idb((string)_accountStore).R4V(Account);
            }
        }
        catch (Exception ex)
        {
            BelviVo.Helper.b9R(ex, false, null);
        }
    }

    /// <summary>
    /// Loading comes first because UpdateStatus dereferences Account.
    /// </summary>
    private void LoadAndUpdateStatus()
    {
        LoadAccount();
        UpdateStatus();
    }

    /// <summary>
    /// A null module is not allowed, and only an exact Yes from n6.DpA counts.
    /// </summary>
    private bool IsModuleAllowed(sG module)
    {
        if (module == null)
        {
            return false;
        }
        return n6.DpA(module.QvArticleNo, Account, BelviVo.QvxApp.ActualVersion) == QvxUserShared.User.ModuleUsageAllowed.Yes;
    }
}
