/*
 * Decides whether modules and product features may be used, from the active client activation, the
 * actual product version and a trial flag set once the user accepts a trial. The constructor
 * initializes the library, keeps the config path and starts RunChecks on a pool thread without
 * waiting. The internal async methods only forward to implementation methods. CheckModuleLicense
 * and ValidateModules show an error through AccountPanel when access fails. If HasValidSession
 * holds, they then offer a trial, and an accepted trial sets isTrialAccepted, which lets every
 * later CheckModuleLicense call pass at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Eto.Forms;

using LanraVia;
using LanraVia.User;
using LanraVia.Portal;
using LanraVia.Localization;
using BelviVo;

namespace Imaging
{


    public partial class LicenseManager
	{

        #region EVENTS

        /// <summary>
        /// Backing delegate for OnVerifying, null until the first handler is added; the accessors
        /// below replace it atomically.
        /// </summary>
        private BusyCallback verifyingHandler;
        private CompletionCallback moduleListHandler;

        internal event BusyCallback OnVerifying
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                // Lock-free add: read the field, build the combined delegate, then CompareExchange
                // it in. If another thread changed the field in between, the exchange fails,
                // returns that newer value, and the loop retries with it. Delegates are immutable,
                // so a failed attempt leaves nothing shared half-changed.
                BusyCallback current = verifyingHandler;
                BusyCallback previous;
                do
                {
                    previous = current;
                    BusyCallback combined = (BusyCallback)Delegate.Combine(previous, value);
                    // Stores combined only if verifyingHandler still equals previous; otherwise
                    // current gets the other thread's value and the loop repeats.
                    current = Interlocked.CompareExchange(ref verifyingHandler, combined, previous);
                }
                while (current != previous);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                BusyCallback current = verifyingHandler;
                BusyCallback previous;
                do
                {
                    previous = current;
                    // Delegate.Remove yields null when the last handler goes, so the field returns
                    // to its empty state.
                    BusyCallback reduced = (BusyCallback)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref verifyingHandler, reduced, previous);
                }
                while (current != previous);
            }
        }

        /// <summary>
        /// Same compare-and-retry loop as OnVerifying, applied to moduleListHandler.
        /// </summary>
        internal event CompletionCallback OnModuleListChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                CompletionCallback current = moduleListHandler;
                CompletionCallback previous;
                do
                {
                    previous = current;
                    CompletionCallback combined = (CompletionCallback)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref moduleListHandler, combined, previous);
                }
                while (current != previous);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                CompletionCallback current = moduleListHandler;
                CompletionCallback previous;
                do
                {
                    previous = current;
                    CompletionCallback reduced = (CompletionCallback)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref moduleListHandler, reduced, previous);
                }
                while (current != previous);
            }
        }

        #endregion

        #region PROPERTIES

        /// <summary>
        /// The setter is private, so only this class changes the flag; others read it through
        /// GetEnabled.
        /// </summary>
        private bool isEnabled;
		internal bool GetEnabled()
		{
			return isEnabled;
		}
		private void SetEnabled(bool value)
		{
			isEnabled = value;
		}

		private Authentification authentication;
		internal Authentification GetAuthentication()
		{
			return authentication;
		}
		private void SetAuthentication(Authentification value)
		{
			authentication = value;
		}

        /// <summary>
        /// Kept apart from authentication; GetUserPassword reads the password from this pending
        /// value, not from the committed one.
        /// </summary>
        private Authentification pendingAuthentication;
        internal Authentification GetPendingAuthentication()
        {
            return pendingAuthentication;
        }
        private void SetPendingAuthentication(Authentification value)
		{
			pendingAuthentication = value;
		}

		private ClientActivation activeSession;
		internal ClientActivation GetActiveSession()
		{
			return activeSession;
		}
        private void SetActiveSession(ClientActivation value)
        {
            activeSession = value;
        }

        private string serverAddress;
		internal string GetServerAddress()
		{
			return serverAddress;
		}
		private void SetServerAddress(string value)
		{
			serverAddress = value;
		}

        private bool isSyncing;
        internal bool GetSyncing()
        {
            return isSyncing;
        }
        /// <summary>
        /// Unlike the other setters this one is internal, so code outside the class can mark a sync
        /// as running.
        /// </summary>
        internal void SetSyncing(bool value)
        {
            isSyncing = value;
        }

        internal string ReadServerAddress()
		{
			return GetServerAddress();
		}
        #endregion

        private object configSource;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LicenseManager(string path)
		{
			InitializeLibrary();
			// Assigned before the task starts, so RunChecks can read the path.
			configSource = path;
			// The returned Task is not kept, so the constructor returns before the checks finish
			// and nothing here waits on them or observes their exceptions.
			System.Threading.Tasks.Task.Run(new Action(this.RunChecks));
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Reset2()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Save()
        {
            // Saving here only schedules a check.
            this.ScheduleCheck();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal string GetUserPassword(eSearchWhere searchWhere)
		{
			// Only the user-account target carries a password; every other eSearchWhere value
			// gives an empty string.
			if (searchWhere != eSearchWhere.UserAcc)
			{
				return string.Empty;
			}
			return this.GetPendingAuthentication().UserPasswordTabbed;
		}

		private bool isInitialized;
		private bool isTrialAccepted;

		private bool checkPending;
		private bool isLicensed;

        private object checkTimer = null;

        private static bool isDebugMode;
        internal static object SharedCache;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Task<string> RequestActivationCodeAsync(List<Tuple<string, string>> serialsarticles)
		{
            return RequestActivationCodesAsync(serialsarticles);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Task<string> ActivateAsync(string serialNr, string activationcode64)
        {
            return ActivateWithCodeAsync(activationcode64);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Task ActivateModuleAsync(ModuleLicense module, bool activate)
        {
            // The arguments are swapped, so overload resolution picks the (bool, ModuleLicense)
            // overload instead of calling this method again.
            return ActivateModuleAsync(activate, module);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Task SyncModulesAsync()
        {
            return SendModulesAsync();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Task RegisterModulesAsync(List<ModuleLicense> modules)
        {
            return UploadModulesAsync(modules);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Task StartVerificationAsync()
        {
            return VerifyDeviceAsync();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Task RefreshAsync()
        {
            return LoadModulesAsync();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckReportStatus(string message, eReportStatus status, int code = 0)
        {
            // Only Error throws, with the message as the exception text; every other status
            // returns true and the code is not used.
            if (status == eReportStatus.Error)
            {
                throw new Exception(message);
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Task ValidateAsync()
        {
            return upgrade();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool CheckModuleLicense(string articleNo, string moduleName)
        {
            if (IsEmptyString(articleNo))
            {
                return true;
            }
            if (this.isTrialAccepted)
            {
                return true;
            }
            QvxUserShared.User.ModuleUsageAllowed usage;
            // An unsupported version forces NoQvxLicense for the error dialog, but the feature
            // loop below still runs.
            if (!this.IsVersionSupported())
            {
                usage = QvxUserShared.User.ModuleUsageAllowed.NoQvxLicense;
            }
            else if (IsEmptyString(articleNo))
            {
                usage = QvxUserShared.User.ModuleUsageAllowed.Yes;
            }
            else
            {
                usage = ModuleLicenseChecker.GetModuleUsageAllowed(articleNo, GetActiveSession(), GetActualVersion(), false);
            }
            if (usage == QvxUserShared.User.ModuleUsageAllowed.Yes)
            {
                return true;
            }
            foreach (string feature in ModuleLicenseChecker.GetModuleFeatures(articleNo))
            {
                if (ModuleLicenseChecker.GetModuleUsageAllowed(feature, GetActiveSession(), GetActualVersion(), false) == QvxUserShared.User.ModuleUsageAllowed.Yes)
                {
                    return true;
                }
            }
            // Shows the article's own usage result, not any feature's.
            AccountPanel.ShowModuleError(articleNo, moduleName, usage, LicenseFeature.Navi);
            // A trial is offered only when the active session is a tester's. For any other, the
            // call fails right after the error message.
            if (!this.HasValidSession())
            {
                return false;
            }
            // Declining leaves isTrialAccepted unset, so the next failing check asks again.
            if (!Helper.ConfirmAction(GetResourceString(16250), null, MessageBoxDefaultButton.Yes))
            {
                return false;
            }
            this.isTrialAccepted = true;
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool HasValidSession()
        {
            return IsLicenseValid(GetActiveSession());
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal bool IsModuleLicensed(ModuleLicense module)
		{
			// A null module counts as licensed.
			if (module == null)
			{
				return true;
			}
			return this.CheckModuleLicense((string)GetModuleArticleNo(module), (string)GetModuleName(module));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal bool ValidateModules(List<ModuleLicense> modules)
		{
			// A null or empty list passes without any message.
			if (modules == null || modules.Count == 0)
			{
				return true;
			}
			// The predicate is built once and cached in a static field; if it matches no entry,
			// the list passes.
			if (modules.Where(DelegateCache.ModuleSelector ?? (DelegateCache.ModuleSelector = new Func<ModuleLicense, bool>(DelegateCache.Instance2.IsModuleNotNull))).Count<ModuleLicense>() == 0)
			{
				return true;
			}
			// This filtered sequence is lazy, so each Any and First below enumerates the list
			// again.
			IEnumerable<ModuleLicense> modules2 = modules.Where(DelegateCache.ModuleCheck ?? (DelegateCache.ModuleCheck = new Func<ModuleLicense, bool>(DelegateCache.Instance2.IsRecordNotNull)));
			// NoLicenseFound is the default error; it changes to NoQvxLicense only for an
			// unsupported version, which also skips the allowed-module test.
			QvxUserShared.User.ModuleUsageAllowed releaseUnlockType = QvxUserShared.User.ModuleUsageAllowed.NoLicenseFound;
			if (!this.IsVersionSupported())
			{
				releaseUnlockType = QvxUserShared.User.ModuleUsageAllowed.NoQvxLicense;
			}
			else if (modules2.Any(new Func<ModuleLicense, bool>(IsModuleAllowed)))
			{
				return true;
			}
			// The message uses the first filtered module's article number and name, whichever
			// module caused the failure.
			string userArticleNo = modules2.First<ModuleLicense>().QvArticleNo;
			string userSerial = modules2.First<ModuleLicense>().Name;
			// A module that is not activated takes priority: the user gets an activation hint and
			// neither the error dialog nor a trial offer.
			if (modules2.Any(new Func<ModuleLicense, bool>(IsModuleNotActivated)))
			{
				Helper.ShowMessage(LanraVia.Localization.AppResources.ActivationHint1 + Environment.NewLine + Environment.NewLine + userArticleNo + StringTable.Lookup(588) + userSerial, MessageBoxType.Information);
				return false;
			}
			AccountPanel.ShowModuleError(userArticleNo, userSerial, releaseUnlockType, LicenseFeature.Navi);
			// Same trial rule as CheckModuleLicense: a tester's session is needed, and the user must
			// confirm. Yes is the default button.
			if (this.HasValidSession() && Helper.ConfirmAction(StringTable.Lookup(16250), null, MessageBoxDefaultButton.Yes))
			{
				this.isTrialAccepted = true;
				return true;
			}
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal bool ApplySearchTarget(LicenseFeature type)
		{
			// The filter serves twice: for the version check and as the predicate that selects
			// editions.
			ModuleFilter filter = new ModuleFilter();
			filter.Criteria = type;
			if (MatchesFilter(this.GetActualVersion(), filter.Criteria))
			{
				return true;
			}
			// LastOrDefault takes the last matching edition in catalog order; if none matches, the
			// shop prompt gets null article and name.
			IProductEdition edition = Enumerable.LastOrDefault<IProductEdition>(ModuleCatalog.GetAllEditions(), new Func<IProductEdition, bool>(filter.Matches));
			object orig_Issuer_article = edition != null ? GetProductArticleNo(edition) : null;
			object orig_Issuer_name = edition != null ? GetProductName(edition) : null;
			AccountPanel.PromptGotoShop(orig_Issuer_article, orig_Issuer_name, filter.Criteria);
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal bool IsVersionSupported()
		{
			// BasicEdition counts as supported without a product key; note this reads
			// QvxApp.ActualVersion, while the rest uses GetActualVersion.
			if (QvxApp.ActualVersion is BasicEdition)
			{
				return true;
			}
			object version = this.GetActualVersion();
			object productKey = version != null ? GetProductKey(version) : null;
			// A missing version or product key means unsupported.
			if (productKey == null)
			{
				return false;
			}
			// Otherwise the answer comes from the edition license's CanUse.
			return ((IProductEdition)this.GetActualVersion()).GetLicense().CanUse();
		}
	}
}
