/*
 * Decides which licensed modules a contract grants and whether a given module may be used,
 * comparing article numbers loosely through ArticleMatches. The module catalogue comes from
 * KnownModules, whose getter calls Tc.ei() on every access, and FindModule, GetModuleName and
 * IsModuleImported all search it. GetModuleUsage checks three things in turn: region codes, then
 * the contract's own module list, then the actual version. GetRoutingModules turns a routing
 * profile into an ordered list of catalogue modules. MergeModules and ExpandBundles change module
 * lists in place, matching entries by serial and by dash-separated article numbers.
 */
using LanraVia;
using LanraVia.Diagnose;
using LanraVia.LicenseService;
using LanraVia.Navi.Profiles;
using LanraVia.Search;
using QvXAddInApi;
using BelviVo;
using QvxMapsforge;
using QvxUserShared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace nP
{
  internal class ModuleLicenseHelper
  {
    /// <summary>
    /// IsRegionModule treats these codes as usable without any contract entry, along with every
    /// code that starts with "Landkreis".
    /// </summary>
    private static List<string> regionModules = new List<string>() { "FZ8", "FZI" };

    internal static List<bJ> KnownModules
    {
      get
      {
        return Tc.ei();
      }
    }

    /// <summary>
    /// Comparison is exact and case-sensitive, so "payed" or a null status falls through to
    /// unknown; note that "Canceled" maps to Storno.
    /// </summary>
    public static User.ShopStatus ParseShopStatus(string status)
    {
      if (status == "Imported")
        return User.ShopStatus.Imported;
      if (status == "Payed")
        return User.ShopStatus.Payed;
      if (status == "Ordered")
        return User.ShopStatus.Ordered;
      if (status == "Canceled")
        return User.ShopStatus.Storno;
      if (status == "Locked")
        return User.ShopStatus.Locked;
      return User.ShopStatus.unknown;
    }

    /// <summary>
    /// Region codes return Yes before the contract is touched, so a null contract is only reached
    /// for other codes.
    /// </summary>
    internal static User.ModuleUsageAllowed GetModuleUsage(
      string moduleCode,
      WPC contract,
      object actualVersion)
    {
      if (IsRegionModule(moduleCode))
        return User.ModuleUsageAllowed.Yes;
      List<bJ> list = contract.Modules;
      // A null module list counts as no match; the contract's article is passed first, so an entry
      // with an empty article never matches.
      bJ module = list != null ? list.Find(m => ArticleMatches(m.QvArticleNo, moduleCode) && !m.Gz() && !m.Gm()) : (bJ) null;
      if (module == null)
        return User.ModuleUsageAllowed.NoLicenseForModuleFound;
      if (module.Gm())
        return User.ModuleUsageAllowed.ModuleIsExpired;
      // actualVersion must be a kPu, otherwise the cast throws InvalidCastException.
      if (((kPu) actualVersion).EqO7(moduleCode))
        return User.ModuleUsageAllowed.Yes;
      return User.ModuleUsageAllowed.DeniedByActualVersion;
    }

    internal static bool IsPagesModuleAllowed(WPC contract)
    {
      if (contract == null)
        return false;
      // Only these client ids can get the pages module; any other client gets false whatever the
      // licence says.
      if (contract.ClientId == 269 || contract.ClientId == 1 || contract.ClientId == 7 || contract.ClientId == 12)
        return GetModuleUsage("qvZPages", contract, QvxApp.ActualVersion) == User.ModuleUsageAllowed.Yes;
      return false;
    }

    /// <summary>
    /// Entries are matched by Serial: unknown serials are appended as the same instances, and known
    /// ones keep their other fields but take these four from source. A serial repeated within
    /// source updates the entry added earlier; target must not be null.
    /// </summary>
    internal static void MergeModules(List<bJ> target, List<bJ> source)
    {
      if (source == null)
        return;
      foreach (bJ module in source)
      {
        bJ existing = target.Find(m => m.Serial == module.Serial);
        if (existing == null)
        {
          target.Add(module);
        }
        else
        {
          existing.DownloadLink = module.DownloadLink;
          existing.DownloadInfo = module.DownloadInfo;
          existing.OrderStatus = module.OrderStatus;
          existing.MaxUsage = module.MaxUsage;
        }
      }
    }

    /// <summary>
    /// Candidate versions are those from RPw.cXI(), used only for verified contracts, followed by
    /// the demo version when the OEM config allows it; the list order decides priority.
    /// </summary>
    internal static bJ FindVersionModule(WPC contract)
    {
      bJ found = null;
      if (contract.Modules == null)
        return found;
      List<kPu> versions = new List<kPu>();
      if (contract.Verified)
        versions.AddRange((IEnumerable<kPu>) RPw.cXI());
      if (((cPQ) QvxApp.OemConfig).AllowDemo)
        versions.Add((kPu) new hPg());
      // The first pass stops at the first version in list order that has a module passing QDD().
      foreach (kPu version in versions)
      {
        bJ module = contract.Modules.Find(m => m.QDD() && ArticleMatches(m.QvArticleNo, version.QvArticleNo));
        if (module != null)
        {
          found = module;
          break;
        }
      }
      // The fallback pass has no break, so when several versions match, the last one in list order
      // wins.
      if (found == null)
      {
        foreach (kPu version in versions)
        {
          bJ module = contract.Modules.Find(m => m.uDp() && !m.Ex() && ArticleMatches(m.QvArticleNo, version.QvArticleNo));
          if (module != null)
            found = module;
        }
      }
      return found;
    }

    /// <summary>
    /// Short codes need an exact match: "FZ8" vs "FZ8X" fails on the length check. Codes of six or
    /// more characters also match by prefix in either direction, so "network18" matches "network".
    /// </summary>
    internal static bool ArticleMatches(string first, string second)
    {
      if (string.IsNullOrEmpty(first))
        return false;
      if (first == second)
        return true;
      if (first.Length < 6 || second.Length < 6)
        return false;
      return first.StartsWithCaseInvariant(second) || second.StartsWithCaseInvariant(first);
    }

    /// <summary>
    /// Only Network and NetPlan have a search module; every other value returns null.
    /// </summary>
    internal static bJ GetSearchModule(SearchParameter.eWhere where)
    {
      if (where == SearchParameter.eWhere.Network)
        return FindModule("network18");
      if (where == SearchParameter.eWhere.NetPlan)
        return FindModule("netplan18");
      return (bJ) null;
    }

    /// <summary>
    /// ForceNetPlan is checked before the engine and overrides it. Except in the Itinero branch,
    /// entries can be null when FindModule finds nothing, and the netcentral and nettransit modules
    /// always come last; an unknown engine yields null.
    /// </summary>
    internal static List<bJ> GetRoutingModules(Profile profile)
    {
      bJ bJ1 = FindModule("netcentral");
      bJ bJ2 = FindModule("nettransit");
      // The running version's own article leads the list for the Network (without NetPlanOnly) and
      // Hybrid engines.
      string queriedVersionNo = QvxApp.ActualVersion.QvArticleNo;
      if (profile.HasOption(MoreOptionFlags.ForceNetPlan))
        return new List<bJ>()
        {
          FindModule("netplan18"),
          bJ1,
          bJ2
        };
      switch (profile.Engine)
      {
        case OptionFlags.EngineNetwork:
          if (profile.HasOption(MoreOptionFlags.NetPlanOnly))
            return new List<bJ>()
            {
              FindModule("netplan18"),
              bJ1,
              bJ2
            };
          else
            return new List<bJ>()
            {
              FindModule(queriedVersionNo),
              FindModule("network18"),
              FindModule("netplan18"),
              bJ1,
              bJ2
            };
        case OptionFlags.EngineNetPlan:
          return new List<bJ>()
          {
            FindModule("netplan18"),
            bJ1,
            bJ2
          };
        case OptionFlags.EngineHybrid:
          return new List<bJ>()
          {
            FindModule(queriedVersionNo),
            FindModule("network18"),
            FindModule("netplan18"),
            bJ1,
            bJ2
          };
        case OptionFlags.EngineItinero:
          // The codes come from the profile's RouterDb through qb1.VIG; codes with no catalogue
          // match are dropped, so this list has no nulls.
          return ((IEnumerable<string>) qb1.VIG(profile.RouterDb)).Select(code => FindModule(code)).Where(m => m != null).ToList();
        default:
          return (List<bJ>) null;
      }
    }

    /// <summary>
    /// Returns the first run of three digits, for example "abc2018" gives "201", while "network18"
    /// gives an empty string.
    /// </summary>
    public static string ExtractNumber(string text)
    {
      return Regex.Match(text, "[0-9]{3}").Value;
    }

    /// <summary>
    /// Returns the first catalogue match or null; a null or empty articleNo never matches because
    /// it is the first argument.
    /// </summary>
    internal static bJ FindModule(string articleNo)
    {
      return KnownModules.Find(m => ArticleMatches(articleNo, m.QvArticleNo));
    }

    /// <summary>
    /// An unknown article gives an empty string, never null.
    /// </summary>
    internal static string GetModuleName(string articleNo)
    {
      bJ bJ = KnownModules.Find(m => ArticleMatches(articleNo, m.QvArticleNo));
      if (bJ == null)
        return "";
      return bJ.Name;
    }

    internal static bool IsModuleImported(string articleNo)
    {
      // Import status 1 and 4 both count as imported.
      return KnownModules.Find(m => ArticleMatches(articleNo, m.QvArticleNo) && (m.ImportStatus == 1 || m.ImportStatus == 4)) != null;
    }

    internal static bool IsRegionModule(string moduleCode)
    {
      if (regionModules.Contains(moduleCode))
        return true;
      return moduleCode.StartsWith("Landkreis");
    }

    /// <summary>
    /// A fixed lookup table; unknown articles get a new empty list, never null, and each call
    /// builds a new list, so callers can change it.
    /// </summary>
    public static List<string> GetRelatedArticles(string articleNo)
    {
      switch (articleNo)
      {
        case "network18":
          return new List<string>() { "netplan18" };
        case "FZC":
          return new List<string>() { "ED3" };
        case "FZF":
          return new List<string>() { "ED8" };
        case "FZ8":
          return new List<string>() { "FZD" };
        case "FZA":
          return new List<string>() { "ED1", "EH2" };
        case "FZH":
        case "FZJ":
        case "FZG":
        case "FZE":
          return new List<string>() { "FZL", "FZM", "FZN", "FZO", "FZJ", "FZP", "FZQ", "FZR" };
        case "FZK":
          return new List<string>() { "FZC", "ED3" };
        default:
          return new List<string>();
      }
    }

    internal static async Task RefreshModulesAsync()
    {
      await Tc.CP();
    }

    private static bJ CreateModule(int importStatus, string articleNo, string name)
    {
      return new bJ()
      {
        ImportStatus = importStatus,
        QvArticleNo = articleNo,
        Name = name
      };
    }

    /// <summary>
    /// The loop walks a ToList snapshot, so removing and adding entries in list_0 does not break
    /// enumeration. Both dash-separated halves must be known, otherwise the bundle is left
    /// untouched.
    /// </summary>
    internal static void ExpandBundles(ref List<bJ> list_0)
    {
      foreach (bJ bundle in list_0.Where(IsBundleCandidate).ToList())
      {
        try
        {
          string[] strArray = bundle.QvArticleNo.Split('-');
          bJ bJ1 = KnownModules.Find(m => m.QvArticleNo == strArray[0]);
          bJ bJ2 = KnownModules.Find(m => m.QvArticleNo == strArray[1]);
          if (bJ1 == null || bJ2 == null)
            continue;
          // The bundle is removed before its parts are added; when neither condition below holds,
          // it is removed with nothing put in its place.
          list_0.Remove(bundle);
          if (bJ1.QvArticleNo == "8B0" || bJ1.QvArticleNo == "8J0" || bJ1.QvArticleNo == "FZE" || bJ1.QvArticleNo == "ED3")
          {
            bJ part = bundle.YL();
            part.Name = bJ1.Name;
            part.QvArticleNo = bJ1.QvArticleNo;
            // The serial is rebuilt by replacing the bundle article inside it: bundle "FZE-ED3"
            // with serial "S-FZE-ED3-9" gives a part with serial "S-FZE-9".
            part.Serial = bundle.Serial.Replace(bundle.QvArticleNo, part.QvArticleNo);
            list_0.Add(part);
          }
          if (bJ2.QvArticleNo.StartsWithCaseInvariant("ED3"))
          {
            bJ bJ3 = bundle.YL();
            bJ3.Name = bJ2.Name;
            bJ3.QvArticleNo = bJ2.QvArticleNo;
            bJ3.DownloadLink = "ED3 Package";
            bJ3.DownloadInfo = "Full Package (Offline + Online)";
            bJ3.UsageDays = 365;
            bJ3.Serial = bundle.Serial.Replace(bundle.QvArticleNo, bJ3.QvArticleNo);
            list_0.Add(bJ3);
          }
        }
        catch (Exception ex)
        {
          ((IDiagnose) QvxApp.Diagnose).AddEvent("EMailContractService::AddWindows7AndDownlaodLinks() ", EventType.Error, bundle.QvArticleNo + "more detailed restore information available!" + ex.Message, false);
        }
      }
    }

    private static bool IsBundleCandidate(bJ module)
    {
      string articleNo = module.QvArticleNo;
      bool isBundle = articleNo.Contains(GqN.tDvw(210956))
        || articleNo.Contains(GqN.tDvw(210986))
        || articleNo.Contains(GqN.tDvw(211016))
        || articleNo.StartsWithCaseInvariant(GqN.tDvw(211046))
        || articleNo.StartsWithCaseInvariant(GqN.tDvw(211072))
        || articleNo.StartsWithCaseInvariant(GqN.tDvw(211098))
        || articleNo.StartsWithCaseInvariant(GqN.tDvw(211124));
      if (!isBundle)
        return false;
      // Bundles whose order was canceled are never expanded.
      return module.OrderStatus != "Canceled";
    }
  }
}
