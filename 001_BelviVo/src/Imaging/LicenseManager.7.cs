using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Windows.Forms;
using SimpleAuth.Windows;
using LanraVia;
using LanraVia.Packages;
using System.Runtime.ExceptionServices;
using BelviVo;

namespace Imaging
{
    public partial class LicenseManager
    {
        /// <summary>
        /// Signature of a no-argument notification; InvokeCallback casts its object argument to
        /// this type before calling it.
        /// </summary>
        internal delegate void CompletionCallback();

        /// <summary>
        /// Signature of a handler that receives one flag, true or false, for whether work is
        /// running.
        /// </summary>
        internal delegate void BusyCallback(bool busy);

        /// <summary>
        /// Runs the same Bootstrapper.Initialize call as DelegateCache.InitializeStatics, so either
        /// entry point prepares the library.
        /// </summary>
        private static void InitializeLibrary()
        {
            Bootstrapper.Initialize();
        }

        /// <summary>
        /// A tick of the retry timer syncs the account; a tick that comes while a sync still runs
        /// is skipped.
        /// </summary>
        private async void OnTimerTick(object state)
        {
            // A tick that arrives while an earlier tick's ValidateAsync has not finished returns
            // at once, so syncs never overlap through this timer.
            if (checkPending)
                return;
            // The flag is set before the first await, so any tick that fires during the validation
            // already sees it as true.
            checkPending = true;
            try
            {
                // Exceptions are caught here because this method is async void: an exception that
                // escaped it could not be observed by the timer and would be raised on the
                // synchronization context instead.
                await ValidateAsync();
            }
            catch (Exception ex)
            {
                // A failed sync is only written to the diagnose log as an Error event, and the
                // timer keeps running for the next tick.
                BelviVo.QvxApp.Diagnose.AddEvent(StringTable.Lookup(16366), LanraVia.Diagnose.EventType.Error, LanraVia.HelperX.CreateExeptionMessage(ex, true, null), false);
            }
            finally
            {
                // Clearing the flag in finally means a sync that threw does not block every later
                // tick.
                checkPending = false;
            }
        }

        /// <summary>
        /// Both null and "" count as empty.
        /// </summary>
        private static bool IsEmptyString(string text) => string.IsNullOrEmpty(text);

        internal IProductEdition GetActualVersion() => BelviVo.QvxApp.ActualVersion;

        private static string GetResourceString(int id) => StringTable.Lookup(id);

        /// <summary>True when the session's account is a tester's, by the tester check of the licence classes.</summary>
        private static bool IsLicenseValid(ClientActivation session) => ModuleLicenseChecker.IsAuthenticationValid(session);

        /// <summary>
        /// The getters below return object, so callers must cast the article number or name back to
        /// its own type.
        /// </summary>
        private static object GetModuleArticleNo(ModuleLicense module) => module.QvArticleNo;

        private static object GetModuleName(ModuleLicense module) => module.Name;

        /// <summary>True when the edition has the feature.</summary>
        private static bool MatchesFilter(IProductEdition version, LicenseFeature feature) => version != null && version.HasFeature(feature);

        private static object GetProductArticleNo(IProductEdition edition) => edition.QvArticleNo;

        private static object GetProductName(IProductEdition edition) => edition.Name;

        /// <summary>
        /// The argument must be an IProductEdition, or the cast throws InvalidCastException; a null
        /// argument passes the cast and then fails on GetLicense.
        /// </summary>
        private static object GetProductKey(object version) => ((IProductEdition)version).GetLicense();

        /// <summary>The feature a shop offer is looked for, and the editions that have it.</summary>
        private sealed class ModuleFilter
        {
            /// <summary>
            /// Until it is assigned, this holds the enum's default value, and Matches reads it on
            /// every call, so changing it changes later matches.
            /// </summary>
            public LicenseFeature Criteria;

            /// <summary>
            /// Fits a predicate over editions; a null edition gives false instead of throwing,
            /// because MatchesFilter checks for null first.
            /// </summary>
            internal bool Matches(IProductEdition edition) => MatchesFilter(edition, Criteria);
        }

        private sealed partial class DelegateCache
        {
            internal static void InitializeStatics() => Bootstrapper.Initialize();

            internal static QvxUserShared.User.ModuleActivationStatus GetActivationStatus(ModuleLicense module) => module.ActivationStatus;

            /// <summary>
            /// Both null checks behave the same way and keep only non-null modules.
            /// </summary>
            internal bool IsModuleNotNull(ModuleLicense module) => module != null;

            internal bool IsRecordNotNull(ModuleLicense module) => module != null;

            /// <summary>A new article of the account that waits for its activation on this device.</summary>
            internal bool HasPendingUpdate(ModuleLicense module) => module.IsAwaitingActivation();

            /// <summary>The same new articles, whose names the activation prompt lists.</summary>
            internal bool HasExpired(ModuleLicense module) => module.IsAwaitingActivation();

            internal string GetModuleName(ModuleLicense module) => module.Name;

            /// <summary>Bought and done: no order status left.</summary>
            internal bool HasNoOrderStatus(ModuleLicense module) => string.IsNullOrEmpty(module.OrderStatus);

            /// <summary>Ordered: the order status SetOrderPending writes.</summary>
            internal bool MatchesPrimaryOrderStatus(ModuleLicense module) => module.OrderStatus == StringTable.Lookup(14020);

            /// <summary>The other placed order status (ModuleLicense.IsOrderPlaced).</summary>
            internal bool MatchesSecondaryOrderStatus(ModuleLicense module) => module.OrderStatus == StringTable.Lookup(14040);

            /// <summary>
            /// The module itself decides whether it may be activated.
            /// </summary>
            internal bool CanActivate(ModuleLicense module) => module.CanActivate();

            /// <summary>
            /// Thread.Sleep blocks the calling thread for the whole pause, so a call from the UI
            /// thread freezes the form for that time.
            /// </summary>
            internal void WaitHalfSecond() => System.Threading.Thread.Sleep(500);

            internal void WaitOneSecond() => System.Threading.Thread.Sleep(1000);

            /// <summary>A shop file that carries a status.</summary>
            internal bool IsStatusDifferent(LanraVia.Packages.QvFiles.File file) => !string.IsNullOrEmpty(file.Status);

            /// <summary>The module a bought shop file stands for.</summary>
            internal ModuleLicense CreateModuleInfo(LanraVia.Packages.QvFiles.File file)
            {
                // Maps each shop file field onto the module, one to one, except DownloadInfo,
                // which appends " MB" to the size; for example, a size of 12 gives "12 MB".
                return new ModuleLicense
                {
                    QvArticleNo = file.ModuleID,
                    Name = file.Name,
                    OrderStatus = file.Status,
                    Created = file.Date,
                    DownloadLink = file.Url,
                    DownloadInfo = file.SizeMB + " MB",
                };
            }
        }

        private partial struct CallSiteCache
        {
            internal static object GetOemConfig() => BelviVo.QvxApp.OemConfig;

            /// <summary>The shop server of the account's bought files.</summary>
            internal static object AuthenticateSession(object oemConfig, object authentication) => ((IAppConfiguration)oemConfig).GetPackageServer((LanraVia.User.Authentification)authentication);

            /// <summary>
            /// Starts the connection check and returns its result without awaiting it, typed as
            /// object, so the caller must cast it and wait for it.
            /// </summary>
            internal static object GetDiagnosticsLog() => ActivationService.CheckConnectionAsync();

            internal static object GetDiagnoseState() => BelviVo.QvxApp.Diagnose;

            internal static object GetRawFileData(LanraVia.Packages.QvFiles files) => files.RawData;

            /// <summary>
            /// A null download result and a null text both give "", so callers can use the text
            /// without a null check.
            /// </summary>
            internal static object GetResultText(object raw) => ((LanraVia.HelperWeb.DownloadResult)raw)?.ResultAsString ?? "";

            /// <summary>
            /// A null result gives false, because null == true is false.
            /// </summary>
            internal static bool IsDownloadOk(object raw) => ((LanraVia.HelperWeb.DownloadResult)raw)?.IsOk == true;

            /// <summary>
            /// As with the result text, a missing result or a missing message gives "".
            /// </summary>
            internal static object GetDownloadError(object raw) => ((LanraVia.HelperWeb.DownloadResult)raw)?.ErrorMessage ?? "";

            internal static int GetFileCount(List<LanraVia.Packages.QvFiles.File> files) => files.Count;

            /// <summary>The shop's customer number of the file list, given as its info text.</summary>
            internal static int GetFileListClientId(LanraVia.Packages.QvFiles.FileList list) => int.TryParse(list.Info, out int id) ? id : 0;

            internal static object GetFileListName(LanraVia.Packages.QvFiles.FileList list) => list.Name;

            /// <summary>
            /// Stores the shop's customer number on the session; OWDO reads it back.
            /// </summary>
            internal static void SetJtlCustomerId(ClientActivation session, int id) => session.JtlKunde = id;

            /// <summary>
            /// The name must be a string or null; any other type makes the cast throw.
            /// </summary>
            internal static void SetClientName(ClientActivation session, object name) => session.Clientname = (string)name;

            /// <summary>
            /// The text must be a string, or the cast throws before the case-insensitive search
            /// runs.
            /// </summary>
            internal static bool InvokeContainsIgnoreCase(object text, string part) => LanraVia.Extensions.ContainsCaseInvariant((string)text, part);

            internal static int OWDO(ClientActivation session) => session.JtlKunde;

            /// <summary>
            /// Writes the id that GetClientId reads back.
            /// </summary>
            internal static void SetClientId(ClientActivation session, int id) => session.ClientId = id;

            internal static int GetClientId(ClientActivation session) => session.ClientId;

            internal static TokenPath LoadProviderConfig() => UserLocale.Current;

            internal static int GetEntityId(ClientMachine machine) => machine.Id;

            /// <summary>
            /// Runs the session's own UpdateVerification step.
            /// </summary>
            internal static void RecordDiagnostic(ClientActivation session) => session.UpdateVerification();

            /// <summary>
            /// Runs the session's own RemoveUselessModules step.
            /// </summary>
            internal static void FlushDiagnostics(ClientActivation session) => session.RemoveUselessModules();

            /// <summary>
            /// Creates a new store rooted at the application home directory on each call and saves
            /// the session to it as the session currently stands.
            /// </summary>
            internal static void ResetClientRecord(ClientActivation session) => new SecureProfileStore(BelviVo.QvxApp.HomeDir).Save(session);

            /// <summary>
            /// Throws InvalidCastException if the object is not a CompletionCallback, and
            /// NullReferenceException if it is null.
            /// </summary>
            internal static void InvokeCallback(object callback) => ((CompletionCallback)callback).Invoke();
        }
    }
}
