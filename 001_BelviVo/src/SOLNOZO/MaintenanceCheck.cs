/*
 * Compares the license taken from the app's current version through DpMY with a static release
 * table and the running assembly version, and shows prompts that can open a page through vbx. When
 * tX() holds, Check finds the release current at the license's expiry and warns only if the
 * running version is newer. Otherwise it warns when expiry is under 21 days away. IsVersionCovered
 * and IsSupportValid return false, after a prompt, only when tX() holds and jf() does not.
 */
using Eto.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace SOLNOZO
{
  public class MaintenanceCheck
  {
    internal static List<wDJ> Releases;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Check()
    {
      Dg license = (Dg) ((fDc) BelviVo.QvxApp.ActualVersion).DpMY();
      Version version = (Version) BelviVo.HelperAssemblies.QvxAssemblyVersion;
      // A null license, or ph() or jf() returning true, ends the check without any prompt.
      if (license == null)
        return;
      if (license.ph())
        return;
      if (license.jf())
        return;
      if (license.tX())
      {
        wDJ release = MaintenanceCheck.FindRelease(license.Expires);
        // Only a running version strictly newer than that release is warned about; an equal
        // version returns silently.
        if (!(version > release.Version))
          return;
        string message = string.Format(LanraVia.Localization.AppResources.Maintenance1 + p31.wPlS(25626) + LanraVia.Localization.AppResources.Maintenance2, (object) version, (object) license.Expires, release.M1W());
        MaintenanceCheck.ShowMaintenanceMessage((object) message, license.QvArticleNo, "");
        // A second question offers the release's M1W() value, and a yes passes that same value to
        // vbx before the message goes to ybd.
        if (BelviVo.Helper.qb2(string.Format(LanraVia.Localization.AppResources.Maintenance3, release.M1W()), null, MessageBoxDefaultButton.Yes))
          BelviVo.Helper.vbx(release.M1W());
        BelviVo.QvxApp.ybd((object) message);
        return;
      }
      // Days until expiry, rounded half to even, so 20.5 becomes 20 and warns; an expiry already
      // passed gives a negative count, which also warns.
      double days = Math.Round((license.Expires - DateTime.Now).TotalDays);
      if (days >= 21.0)
        return;
      // This path passes a non-empty reason, so the prompt gains the Maintenance6 line that the
      // expired path leaves out.
      MaintenanceCheck.ShowMaintenanceMessage((object) string.Format(LanraVia.Localization.AppResources.Maintenance4, (object) license.Name, (object) days), license.QvArticleNo, p31.wPlS(25632));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsVersionCovered(object version)
    {
      Dg license = (Dg) ((fDc) BelviVo.QvxApp.ActualVersion).DpMY();
      if (license.jf())
        return true;
      if (!license.tX())
        return true;
      wDJ release = MaintenanceCheck.FindRelease(license.Expires);
      // Same test as in Check, but the version comes from the caller and the prompt leaves out the
      // release's M1W() value.
      if (!((Version) version > release.Version))
        return true;
      MaintenanceCheck.ShowMaintenanceMessage((object) string.Format(LanraVia.Localization.AppResources.Maintenance1, version, (object) license.Expires), license.QvArticleNo, "");
      return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsSupportValid()
    {
      Dg license = (Dg) ((fDc) BelviVo.QvxApp.ActualVersion).DpMY();
      if (license.jf())
        return true;
      if (!license.tX())
        return true;
      MaintenanceCheck.ShowMaintenanceMessage((object) string.Format(LanraVia.Localization.AppResources.SupportExpiredMessage, (object) license.Expires), license.QvArticleNo, "");
      return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static wDJ FindRelease(DateTime date)
    {
      IOrderedEnumerable<wDJ> ordered = MaintenanceCheck.Releases.OrderBy<wDJ, DateTime>((Func<wDJ, DateTime>) (s => s.Date));
      wDJ result = ordered.First<wDJ>();
      foreach (wDJ release in ordered)
      {
        if (release.Date <= date)
          result = release;
      }
      return result;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void ShowMaintenanceMessage(
      object message,
      string articleNo = "QuoVadis X",
      string reason = "")
    {
      // Each prompt ends with the Maintenance5 text; a non-empty reason is formatted into
      // Maintenance6 and added on a further line.
      string text = (string) message + p31.wPlS(25672) + LanraVia.Localization.AppResources.Maintenance5;
      if (!string.IsNullOrEmpty(reason))
        text = text + p31.wPlS(25672) + string.Format(LanraVia.Localization.AppResources.Maintenance6, (object) reason);
      // Only a yes answer opens the fixed prefix joined with articleNo; any other answer leaves
      // the method with nothing else done.
      if (!BelviVo.Helper.qb2(text, null, MessageBoxDefaultButton.Yes))
        return;
      BelviVo.Helper.vbx(p31.wPlS(25680) + articleNo);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public MaintenanceCheck()
    {
      g3U.X6TCvz();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static MaintenanceCheck()
    {
      g3U.X6TCvz();
      // FindRelease reads this table and needs at least one entry, so the static constructor fills
      // it before any check can run.
      List<wDJ> releases = new List<wDJ>();
      releases.Add(new wDJ()
      {
        Version = new Version(1, 0, 7, 13),
        Date = new DateTime(2020, 6, 26),
        Download = p31.wPlS(25758)
      });
      releases.Add(new wDJ()
      {
        Version = new Version(1, 0, 7, 14),
        Date = new DateTime(2020, 8, 18),
        Download = p31.wPlS(25780)
      });
      releases.Add(new wDJ()
      {
        Version = new Version(1, 0, 7, 15),
        Date = new DateTime(2020, 8, 19),
        Download = p31.wPlS(25802)
      });
      releases.Add(new wDJ()
      {
        Version = new Version(1, 0, 7, 16),
        Date = new DateTime(2020, 8, 24),
        Download = p31.wPlS(25824)
      });
      releases.Add(new wDJ()
      {
        Version = new Version(1, 0, 7, 17),
        Date = new DateTime(2020, 8, 28),
        Download = p31.wPlS(25846)
      });
      releases.Add(new wDJ()
      {
        Version = new Version(1, 0, 7, 18),
        Date = new DateTime(2020, 8, 31),
        Download = p31.wPlS(25868)
      });
      releases.Add(new wDJ()
      {
        Version = new Version(1, 0, 7, 20),
        Date = new DateTime(2020, 9, 11),
        Download = p31.wPlS(25890)
      });
      releases.Add(new wDJ()
      {
        Version = new Version(1, 0, 7, 21),
        Date = new DateTime(2020, 9, 15),
        Download = p31.wPlS(25912)
      });
      releases.Add(new wDJ()
      {
        Version = new Version(1, 0, 7, 22),
        Date = new DateTime(2020, 10, 30),
        Download = p31.wPlS(25934)
      });
      releases.Add(new wDJ()
      {
        Version = new Version(1, 0, 7, 23),
        Date = new DateTime(2020, 11, 8),
        Download = p31.wPlS(25956)
      });
      releases.Add(new wDJ()
      {
        Version = new Version(1, 0, 7, 24),
        Date = new DateTime(2020, 11, 21),
        Download = p31.wPlS(25978)
      });
      releases.Add(new wDJ()
      {
        Version = new Version(1, 0, 7, 25),
        Date = new DateTime(2020, 11, 22),
        Download = p31.wPlS(26000)
      });
      releases.Add(new wDJ()
      {
        Version = new Version(1, 0, 7, 26),
        Date = new DateTime(2020, 11, 30),
        Download = p31.wPlS(26022)
      });
      releases.Add(new wDJ()
      {
        Version = new Version(1, 0, 7, 27),
        Date = new DateTime(2020, 1, 12),
        Download = p31.wPlS(26044)
      });
      releases.Add(new wDJ()
      {
        Version = new Version(1, 0, 7, 28),
        Date = new DateTime(2020, 2, 12),
        Download = p31.wPlS(26066)
      });
      releases.Add(new wDJ()
      {
        Version = new Version(1, 0, 7, 29),
        Date = new DateTime(2020, 5, 12),
        Download = p31.wPlS(26088)
      });
      releases.Add(new wDJ()
      {
        Version = new Version(1, 0, 8, 2),
        Date = new DateTime(2020, 7, 12),
        Download = p31.wPlS(26110)
      });
      MaintenanceCheck.Releases = releases;
    }
  }
}
