/*
 * Synchronizes the active session's device authorization and module licenses with a server in one
 * async pass. upgrade sets a server address, enables the manager and raises the busy callback.
 * When authorized, it downloads a file list, copies customer data from it into the session, builds
 * module licenses, re-authenticates, refreshes and merges the module list, and registers the
 * device. The finally block writes the report, disables the manager and clears the busy callback
 * after a one-second wait, even on early return or exception. CallSiteCache holds static wrappers
 * that cast object arguments back to their real types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Imaging;

  public partial class LicenseManager {
    /// <summary>
    /// 同步设备授权与模块列表
    /// </summary>
    /// <returns>System.Threading.Tasks.Task</returns>
    private async Task upgrade() {
      try {
        // When ActivationCodec.kdW() is true nothing is synced, but the finally block still runs
        // and invokes the busy callback with false.
        if (ActivationCodec.kdW()) {
          return;
        }
        SetServerAddress((string)CallSiteCache.ResolveString(215946));
        SetEnabled(true);
        var busy = verifyingHandler;
        if (busy != null) {
          CallSiteCache.InvokeBusyHandler(busy, true);
        }
        // An unauthorized session waits half a second on a pool thread and returns, leaving the
        // cleanup to the finally block.
        if (!CallSiteCache.IsAuthorized(GetAuthentication())) {
          await (Task)CallSiteCache.RunAsTask(new Action(DelegateCache.Instance2.WaitHalfSecond));
          return;
        }
        var server = (LanraVia.Packages.QvFiles.Server)CallSiteCache.AuthenticateSession(CallSiteCache.GetOemConfig(), GetAuthentication());
        await (Task)CallSiteCache.GetDiagnosticsLog();
        var art = new LanraVia.Packages.QvFiles();
        var ptn = await art.GetFiles(server, new LanraVia.ReportProgressDelegate(CheckReportStatus));
        List<ModuleLicense> module_list = null;
        ((LanraVia.Diagnose.IDiagnose)CallSiteCache.GetDiagnoseState()).AddEvent(StringTable.Lookup(215974), (LanraVia.Diagnose.EventType)1, (string)CallSiteCache.GetResultText(CallSiteCache.GetRawFileData(art)), false);
        if (ptn != null) {
          // A list of more than 50 files is filtered with IsStatusDifferent before it becomes
          // module licenses; one of 50 or fewer is kept whole.
          if (CallSiteCache.GetFileCount(ptn.Files) > 50) {
            ptn.Files = ptn.Files.Where(DelegateCache.Instance2.IsStatusDifferent).ToList();
          }
          CallSiteCache.SetJtlCustomerId(GetActiveSession(), CallSiteCache.GetFileListClientId(ptn));
          CallSiteCache.SetClientName(GetActiveSession(), CallSiteCache.GetFileListName(ptn));
          module_list = ptn.Files.Select(DelegateCache.Instance2.CreateModuleInfo).ToList();
          ModuleLicenseChecker.UpdateModuleSerials(ref module_list);
        }
        else if (CallSiteCache.InvokeContainsIgnoreCase(CallSiteCache.GetResultText(CallSiteCache.GetRawFileData(art)), StringTable.Lookup(216022))) {
          // With no file list, a result text containing the looked-up string resets the customer
          // id to 0 instead of failing.
          CallSiteCache.SetJtlCustomerId(GetActiveSession(), 0);
        }
        else if (!CallSiteCache.IsDownloadOk(CallSiteCache.GetRawFileData(art))) {
          // Any other missing list with a failed download throws the download error. A missing
          // list from a successful download continues with module_list still null.
          throw new Exception((string)CallSiteCache.GetDownloadError(art.RawData));
        }
        CallSiteCache.SetClientId(GetActiveSession(), await ActivationService.AuthenticateAsync(GetAuthentication(), CallSiteCache.OWDO(GetActiveSession())));
        await ActivationService.ValidatePersonalDataAsync(GetActiveSession(), GetAuthentication());
        if (CallSiteCache.GetClientId(GetActiveSession()) > 0) {
          // A module that passes CanActivate is saved before the server's list replaces the
          // session's, then appended so it survives the refresh.
          var MODULE_TO_UPDATE = GetActiveSession().Modules?.FirstOrDefault(DelegateCache.Instance2.CanActivate);
          GetActiveSession().Modules = await ActivationService.GetModulesAsync(GetActiveSession().ClientId);
          if (MODULE_TO_UPDATE != null) {
            GetActiveSession().Modules.Add(MODULE_TO_UPDATE);
          }
          ModuleLicenseChecker.MergeModules(GetActiveSession().Modules, module_list);
        }
        // The list can still be null here when the client id is 0 or less, so later code always
        // gets a list.
        if (GetActiveSession().Modules == null) {
          GetActiveSession().Modules = new List<ModuleLicense>();
        }
        var result = await ActivationService.RegisterDeviceAsync(CallSiteCache.LoadProviderConfig(), GetActiveSession().Mashinename);
        GetActiveSession().DeviceId = CallSiteCache.GetEntityId(result);
        CallSiteCache.RecordDiagnostic(GetActiveSession());
        CallSiteCache.FlushDiagnostics(GetActiveSession());
        CallSiteCache.ResetClientRecord(GetActiveSession());
        var completion = moduleListHandler;
        if (completion != null) {
          CallSiteCache.InvokeCallback(completion);
        }
      }
      finally {
        WriteLicenseReport();
        SetEnabled(false);
        await (Task)CallSiteCache.RunAsTask(new Action(DelegateCache.Instance2.WaitOneSecond));
        var busy2 = verifyingHandler;
        if (busy2 != null) {
          CallSiteCache.InvokeBusyHandler(busy2, false);
        }
      }
    }

    private partial struct CallSiteCache {
      internal static object ResolveString(int id) {
        return StringTable.Lookup(id);
      }

      internal static void InvokeBusyHandler(object handler, bool busy) {
        ((BusyCallback)handler).Invoke(busy);
      }

      internal static bool IsAuthorized(object authentication) {
        return ((LanraVia.User.Authentification)authentication).IsOk;
      }

      /// <summary>
      /// The started Task is returned as object, so callers cast it back to Task before awaiting.
      /// </summary>
      internal static object RunAsTask(object action) {
        return Task.Run((Action)action);
      }
    }
  }
