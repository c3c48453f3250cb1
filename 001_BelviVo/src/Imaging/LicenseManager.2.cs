using Eto.Forms;
using LanraVia.Localization;
using BelviVo;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Imaging
{
    /// <summary>
    /// Common account manager for sharing common functions.
    /// </summary>
    public partial class LicenseManager
    {
        /// <summary>
        /// Counts the modules of the active session that match the activation filter.
        /// </summary>
        /// <returns>The matching modules in number.</returns>
        internal int CountActivatedModules()
        {
            // A session without a module list counts as zero rather than throwing.
            if (GetActiveSession().Modules == null)
                return 0;
            // The ?? assignment builds the delegate on first use and stores it in DelegateCache.
            // Later calls reuse the same instance.
            return GetActiveSession().Modules.Count(DelegateCache.ActivatedModulePredicate ?? (DelegateCache.ActivatedModulePredicate = DelegateCache.Instance2.HasPendingUpdate));
        }

        /// <summary>
        /// Returns a concatenated String with the names of the matching modules.
        /// </summary>
        /// <returns>The module names list.</returns>
        internal string JoinModuleNames()
        {
            return string.Join(StringTable.Lookup(8468), GetActiveSession().Modules
                .Where(DelegateCache.ModuleEnabledFilter ?? (DelegateCache.ModuleEnabledFilter = DelegateCache.Instance2.HasExpired))
                .Select(DelegateCache.ModuleNameSelector ?? (DelegateCache.ModuleNameSelector = DelegateCache.Instance2.GetModuleName)));
        }

        /// <summary>
        /// Method to start the timer for retrying the registration.
        /// </summary>
        internal void Start()
        {
            ScheduleCheck();
        }

        /// <summary>
        /// Restarts the timer for retrying the registration.
        /// </summary>
        private void ScheduleCheck()
        {
            // The old timer is disposed before a new one is made, so repeated calls do not leave a
            // second timer ticking.
            StopTimer();

            // The period is drawn fresh on each call, between 2 and 12 minutes. For example,
            // NextDouble 0.5 gives 2 + 5 = 7 minutes, which is 420000 ms.
            double offset = 2 + (new Random().NextDouble() * 10);
            offset = offset * 60 * 1000; // Have the timer sync automatically every 2 to 12 minutes.
            // The first tick comes after 10 seconds. Later ticks follow the random period above.
            int dueTime = 10000;

            // Both flags are cleared so the next tick starts from an unlicensed state with no
            // check pending.
            checkPending = false;
            isLicensed = false;

            // The double period is truncated to int milliseconds. Twelve minutes is 720000 ms,
            // well inside the int range.
            checkTimer = new System.Threading.Timer(OnTimerTick, null, dueTime, (int)offset);
        }

        /// <summary>
        /// Stops the timer for retrying the registration.
        /// </summary>
        internal void StopTimer()
        {
            if (checkTimer == null)
                return;

            ((System.Threading.Timer)checkTimer).Dispose();
        }

        /// <summary>
        /// Writes the account and license information of the active session.
        /// </summary>
        internal void WriteLicenseReport()
        {
            StringBuilder info = new StringBuilder();

            SetSyncing(false);

            try
            {
                if (UserLocale.MatchesLocale(GetActiveSession().Fingerprint))
                {
                    if (GetActiveSession().Verified)
                    {
                        info.AppendLine(string.Format(AppResources.AccountVerifiedOk, GetActiveSession().Clientname, GetActiveSession().DateLastVerified.ToString()));

                        if (GetActiveSession().Modules != null)
                        {
                            int countpurchased = GetActiveSession().Modules.Count(DelegateCache.ModuleCountFilter ?? (DelegateCache.ModuleCountFilter = DelegateCache.Instance2.HasNoOrderStatus));
                            if (countpurchased != 0)
                                info.AppendLine(string.Format(AppResources.AccountPurchasedItems, countpurchased));

                            int countordered = GetActiveSession().Modules.Count(DelegateCache.ModuleCountPredicate ?? (DelegateCache.ModuleCountPredicate = DelegateCache.Instance2.MatchesPrimaryOrderStatus));
                            if (countordered != 0)
                                info.AppendLine(string.Format(AppResources.AccountOrderedItems, countordered));

                            int countsecondary = GetActiveSession().Modules.Count(DelegateCache.ModuleArticleFilter ?? (DelegateCache.ModuleArticleFilter = DelegateCache.Instance2.MatchesSecondaryOrderStatus));
                            if (countsecondary != 0)
                                info.AppendLine(string.Format(StringTable.Lookup(16296), countsecondary));
                        }
                        else
                        {
                            info.AppendLine(AppResources.AccountNothingPurchasedYet);
                        }

                        // This line is added only for a verified session.
                        if (ActivationCodec.kdW())
                            info.AppendLine(StringTable.Lookup(16326));
                    }
                    else
                    {
                        // A session that is not verified adds only a blank line and no module
                        // counts.
                        info.AppendLine("");
                    }

                    // ActualVersion must be set here, before CountActivatedModules below and
                    // before IsModuleAllowed, because both read it.
                    BelviVo.QvxApp.ActualVersion = ModuleCatalog.FromLicense(ModuleLicenseChecker.FindModuleByProfile(GetActiveSession()));

                    if (BelviVo.QvxApp.ActualVersion is BasicEdition2)
                    {
                        if (BelviVo.QvxApp.AccountManager.CountActivatedModules() == 0)
                            info.AppendLine(AppResources.AccountNoQvxLicense);
                    }
                    else
                    {
                        info.AppendLine(string.Format(AppResources.AccountQvxLicense, BelviVo.QvxApp.ActualVersion.ToString()));
                    }
                }
                else
                {
                    // When the stored fingerprint does not match the current locale, the report
                    // records the old ids and fingerprint before the session is replaced.
                    info.Append(AppResources.AccountInvalidLic + StringTable.Lookup(1378) + GetActiveSession().DescribeIds() + StringTable.Lookup(1378) + GetActiveSession().Fingerprint);

                    // Syncing is switched back on only on this path. Every other path leaves it
                    // off from the start of the method.
                    SetSyncing(true);
                    // The replacement session has to be set first, because both credentials below
                    // are read from it.
                    SetActiveSession(ClientActivation.CreateFromFingerprint(UserLocale.Current.Join));
                    SetAuthentication(new LanraVia.User.Authentification() { UserPassword64 = GetActiveSession().Auth64 });

                    LanraVia.User.Authentification verification = new LanraVia.User.Authentification();
                    verification.UserPassword64 = GetActiveSession().AuthEr64;
                    SetPendingAuthentication(verification);

                    // The version is reset to a plain BasicEdition2, so a later report from this
                    // session counts as having no licence.
                    BelviVo.QvxApp.ActualVersion = new BasicEdition2();
                }

                // This runs after either branch, but it is skipped when an exception is thrown.
                LanraVia.PlatformDependant.IsAdminTesting = HasValidSession();
            }
            catch (Exception ex)
            {
                // On failure, the message becomes part of the report and is logged as an error.
                // The report is still stored and logged below.
                info.AppendLine(ex.Message);
                BelviVo.QvxApp.Diagnose.AddEvent(StringTable.Lookup(16366), LanraVia.Diagnose.EventType.Error, LanraVia.HelperX.CreateExeptionMessage(ex, true, null), false);
            }

            // The session ids are appended whether or not the checks above succeeded.
            info.AppendLine(GetActiveSession().DescribeIds());

            SetServerAddress(info.ToString());
            BelviVo.QvxApp.Diagnose.AddEvent(StringTable.Lookup(16366), LanraVia.Diagnose.EventType.Info, GetServerAddress(), false);

            // The manager is marked initialised even when the report ended in an error.
            isInitialized = true;
        }

        /// <summary>
        /// Loads the stored license and sets the credentials of the active session.
        /// </summary>
        private void LoadLicense()
        {
            try
            {
                SecureProfileStore store = new SecureProfileStore((string)configSource);
                SetActiveSession(store.Load());
            }
            catch (CryptographicException)
            {
                new SecureProfileStore((string)configSource).Reset();
                BelviVo.QvxApp.StartCloseTimer(AppResources.AccountErrorReadingLic);
            }
            catch (Exception ex)
            {
                BelviVo.Helper.ShowMessage(LanraVia.HelperX.CreateExeptionMessage(ex, false, null), MessageBoxType.Information);
            }

            // When the store holds no session or could not be read, one is built from the current
            // locale, so the credential lines below and the report never see a null session.
            if (GetActiveSession() == null)
                SetActiveSession(ClientActivation.CreateFromFingerprint(UserLocale.Current.Join));

            LanraVia.User.Authentification verification = new LanraVia.User.Authentification();
            verification.UserPassword64 = GetActiveSession().Auth64;
            SetAuthentication(verification);

            LanraVia.User.Authentification pending = new LanraVia.User.Authentification();
            pending.UserPassword64 = GetActiveSession().AuthEr64;
            SetPendingAuthentication(pending);
        }

        /// <summary>
        /// Loads the license and writes the license report.
        /// </summary>
        private void RunChecks()
        {
            // The licence has to be loaded first, because the report reads the active session.
            LoadLicense();
            WriteLicenseReport();
        }

        /// <summary>
        /// Helper function for finding out whether the module is unlocked or not.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <returns>True when the module may be used.</returns>
        private bool IsModuleAllowed(ModuleLicense module)
        {
            // A null module is never allowed.
            if (module == null)
                return false;

            return ModuleLicenseChecker.GetModuleUsageAllowed(module.QvArticleNo, GetActiveSession(), BelviVo.QvxApp.ActualVersion, true) == QvxUserShared.User.ModuleUsageAllowed.Yes;
        }

        /// <summary>
        /// Helper function for finding out whether the module is not activated.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <returns>True when the module is not activated.</returns>
        private bool IsModuleNotActivated(ModuleLicense module)
        {
            // A null module is reported as not "not activated", so it returns false here too.
            if (module == null)
                return false;

            return ModuleLicenseChecker.GetModuleUsageAllowed(module.QvArticleNo, GetActiveSession(), BelviVo.QvxApp.ActualVersion, true) == QvxUserShared.User.ModuleUsageAllowed.ModuleNotActivated;
        }

        [Serializable]
        private sealed partial class DelegateCache
        {
            public static readonly DelegateCache Instance2;
            public static Func<ModuleLicense, bool> AnyModulePredicate;
            public static Action ReloadAction;
            public static Func<LanraVia.Packages.QvFiles.File, bool> FileFilter;
            public static Func<LanraVia.Packages.QvFiles.File, ModuleLicense> FileToModule;
            public static Func<ModuleLicense, bool> ModuleFilter;
            public static Action RefreshAction;
            public static Func<ModuleLicense, bool> ModuleSelector;
            public static Func<ModuleLicense, bool> ModuleCheck;
            public static Func<ModuleLicense, bool> ActivatedModulePredicate;
            public static Func<ModuleLicense, bool> ModuleEnabledFilter;
            public static Func<ModuleLicense, string> ModuleNameSelector;
            public static Func<ModuleLicense, bool> ModuleCountFilter;
            public static Func<ModuleLicense, bool> ModuleCountPredicate;
            public static Func<ModuleLicense, bool> ModuleArticleFilter;
            private static DelegateCache Instance;

            /// <summary>
            /// The statics are initialised before Instance2 is created. Instance2 is the target of
            /// every cached delegate above.
            /// </summary>
            static DelegateCache()
            {
                InitializeStatics();
                Instance2 = new DelegateCache();
            }

            public DelegateCache()
            {
                InitializeStatics();
            }

            internal bool IsActivated(ModuleLicense module)
            {
                return GetActivationStatus(module) == QvxUserShared.User.ModuleActivationStatus.Activated;
            }
        }
    }
}
