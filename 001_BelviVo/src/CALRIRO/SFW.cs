/*
 * Decides whether the running program version is covered by the license's maintenance period and
 * tells the user when it is not, or soon will not be. Check reads the license from the current
 * version and compares the running assembly version with the newest release dated on or before the
 * license expiry. dXR and GXP apply the same test to a given version, or to the maintenance state
 * alone, and return false once they have shown a message. Every path ends in
 * ShowMaintenanceMessage, which reads the release table filled once by the static constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraVia.Localization;
using BelviVo;

namespace CALRIRO
{
  public class SFW
  {
    /// <summary>
    /// The release table is listed by ascending version. GetLatestRelease sorts it by Date, so the
    /// listing order does not matter there.
    /// </summary>
    internal static List<XF5> Releases;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void Check()
    {
      Xs license = ((KFk) QvxApp.ActualVersion).wPuz();
      Version currentVersion = (Version) HelperAssemblies.QvxAssemblyVersion;
      // A missing license, or FCi or GCA being true, ends the check without any message.
      if (license == null || license.FCi() || license.GCA())
        return;
      if (license.fCg())
      {
        // Only releases dated on or before expiry count, so this asks whether the running build is
        // newer than anything the license covers.
        XF5 latest = GetLatestRelease(license.Expires);
        if (!(currentVersion > latest.Version))
          return;
        // The three placeholders are filled with the running version, the expiry and the nXs text
        // of the covered release.
        string message = string.Format(AppResources.Maintenance1 + swa.Ko63(1244) + AppResources.Maintenance2, currentVersion, license.Expires, latest.nXs());
        ShowMaintenanceMessage(message, license.QvArticleNo, "");
        // A second question follows the first message. When Helper.Jhx returns true, the covered
        // release's nXs text goes to Helper.NhF.
        if (Helper.Jhx(string.Format(AppResources.Maintenance3, latest.nXs()), null, Eto.Forms.MessageBoxDefaultButton.Yes))
          Helper.NhF(latest.nXs());
        // QvxApp.Lh2 receives the same message whatever the user answered.
        QvxApp.Lh2(message);
      }
      else
      {
        // When fCg is false, the user is warned ahead of expiry. Rounding means 20.4 days becomes
        // 20 and warns, while 20.6 becomes 21 and does not. Once past expiry the count is
        // negative, which also warns.
        TimeSpan remaining = license.Expires - DateTime.Now;
        double daysLeft = Math.Round(remaining.TotalDays);
        if (daysLeft < 21.0)
          ShowMaintenanceMessage(string.Format(AppResources.Maintenance4, license.Name, daysLeft), license.QvArticleNo, swa.Ko63(30466));
      }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool dXR(object version)
    {
      Xs license = ((KFk) QvxApp.ActualVersion).wPuz();
      if (license.GCA() || !license.fCg())
        return true;
      XF5 latest = GetLatestRelease(license.Expires);
      // version must be a Version. The method returns true when it is not newer than the newest
      // release covered by the expiry.
      if (!((Version) version > latest.Version))
        return true;
      // This message is shorter than Check's: only Maintenance1 with version and expiry, and no
      // download paragraph.
      ShowMaintenanceMessage(string.Format(AppResources.Maintenance1, version, license.Expires), license.QvArticleNo, "");
      return false;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool GXP()
    {
      Xs license = ((KFk) QvxApp.ActualVersion).wPuz();
      // Returns true unless fCg is true and GCA is false; in that case it shows the expiry message
      // and returns false.
      if (license.GCA() || !license.fCg())
        return true;
      ShowMaintenanceMessage(string.Format(AppResources.SupportExpiredMessage, license.Expires), license.QvArticleNo, "");
      return false;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static XF5 GetLatestRelease(DateTime expirationDate)
    {
      // Sorting by Date makes the loop end on the last release not dated after expirationDate. If
      // every release is later, the earliest one is returned instead. An empty table makes First
      // throw.
      IOrderedEnumerable<XF5> ordered = SFW.Releases.OrderBy<XF5, DateTime>(s => s.Date);
      XF5 latest = ordered.First<XF5>();
      foreach (XF5 release in ordered)
      {
        if (release.Date <= expirationDate)
          latest = release;
      }
      return latest;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static void ShowMaintenanceMessage(object reason, string articleTitle = "QuoVadis X", string downloadLink = "")
    {
      // The reason is cast to string, so callers must pass text. It is joined with a swa.Ko63
      // string and Maintenance5.
      string message = (string) reason + swa.Ko63(30506) + AppResources.Maintenance5;
      // The download paragraph is added only for a non-empty link. Check passes an empty link when
      // fCg is true and a swa.Ko63 value for the near-expiry warning.
      if (!string.IsNullOrEmpty(downloadLink))
        message = message + swa.Ko63(30506) + string.Format(AppResources.Maintenance6, downloadLink);
      if (Helper.Jhx(message, null, Eto.Forms.MessageBoxDefaultButton.Yes))
        Helper.NhF(swa.Ko63(30514) + articleTitle);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public SFW()
    {
      WwX.uelS4z();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static SFW()
    {
      WwX.uelS4z();
      // Versions ascend along with their dates, and each Download is read through swa.Ko63. To add
      // a release, append an entry with its version and date; GetLatestRelease relies on the
      // dates.
      SFW.Releases = new List<XF5>()
      {
        new XF5()
        {
          Version = new Version(1, 0, 7, 13),
          Date = new DateTime(2020, 6, 26),
          Download = swa.Ko63(30592)
        },
        new XF5()
        {
          Version = new Version(1, 0, 7, 14),
          Date = new DateTime(2020, 8, 18),
          Download = swa.Ko63(30614)
        },
        new XF5()
        {
          Version = new Version(1, 0, 7, 15),
          Date = new DateTime(2020, 8, 19),
          Download = swa.Ko63(30636)
        },
        new XF5()
        {
          Version = new Version(1, 0, 7, 16),
          Date = new DateTime(2020, 8, 24),
          Download = swa.Ko63(30658)
        },
        new XF5()
        {
          Version = new Version(1, 0, 7, 17),
          Date = new DateTime(2020, 8, 28),
          Download = swa.Ko63(30680)
        },
        new XF5()
        {
          Version = new Version(1, 0, 7, 18),
          Date = new DateTime(2020, 8, 31),
          Download = swa.Ko63(30702)
        },
        new XF5()
        {
          Version = new Version(1, 0, 7, 20),
          Date = new DateTime(2020, 9, 11),
          Download = swa.Ko63(30724)
        },
        new XF5()
        {
          Version = new Version(1, 0, 7, 21),
          Date = new DateTime(2020, 9, 15),
          Download = swa.Ko63(30746)
        },
        new XF5()
        {
          Version = new Version(1, 0, 7, 22),
          Date = new DateTime(2020, 10, 30),
          Download = swa.Ko63(30768)
        },
        new XF5()
        {
          Version = new Version(1, 0, 7, 23),
          Date = new DateTime(2020, 11, 8),
          Download = swa.Ko63(30790)
        },
        new XF5()
        {
          Version = new Version(1, 0, 7, 24),
          Date = new DateTime(2020, 11, 21),
          Download = swa.Ko63(30812)
        },
        new XF5()
        {
          Version = new Version(1, 0, 7, 25),
          Date = new DateTime(2020, 11, 22),
          Download = swa.Ko63(30834)
        },
        new XF5()
        {
          Version = new Version(1, 0, 7, 26),
          Date = new DateTime(2020, 11, 30),
          Download = swa.Ko63(30856)
        },
        new XF5()
        {
          Version = new Version(1, 0, 7, 27),
          Date = new DateTime(2020, 12, 1),
          Download = swa.Ko63(30878)
        },
        new XF5()
        {
          Version = new Version(1, 0, 7, 28),
          Date = new DateTime(2020, 12, 2),
          Download = swa.Ko63(30900)
        },
        new XF5()
        {
          Version = new Version(1, 0, 7, 29),
          Date = new DateTime(2020, 12, 5),
          Download = swa.Ko63(30922)
        },
        new XF5()
        {
          Version = new Version(1, 0, 8, 2),
          Date = new DateTime(2020, 12, 7),
          Download = swa.Ko63(30944)
        },
        new XF5()
        {
          Version = new Version(1, 0, 8, 3),
          Date = new DateTime(2020, 12, 17),
          Download = swa.Ko63(30966)
        },
        new XF5()
        {
          Version = new Version(1, 0, 8, 4),
          Date = new DateTime(2020, 12, 22),
          Download = swa.Ko63(30988)
        },
        new XF5()
        {
          Version = new Version(1, 0, 8, 5),
          Date = new DateTime(2020, 12, 26),
          Download = swa.Ko63(31010)
        }
      };
    }
  }
}
