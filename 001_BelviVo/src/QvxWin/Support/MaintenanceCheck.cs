/*
 * Decides, from the maintenance license held in BelviVo.QvxApp.ActualVersion, whether the running
 * build and support requests are still covered, and prompts the user toward the shop or a download
 * when they are not. Coverage rests on a hard-coded release table that the static constructor
 * builds once. GetLastRelease picks the newest release dated on or before the license expiry, and
 * any version newer than that release counts as uncovered. Check is the broad entry point,
 * handling expiry, the switch to a basic version and the renewal reminder; IsVersionCovered and
 * CheckSupport answer single yes/no questions. Each user-facing path goes through
 * ShowMaintenanceMessage, which adds the shop lines and can open the shop page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelviVo;
using QvxApp.Licensing;
using System.Windows.Forms;
using Eto.Forms;
using LanraVia.Localization;

namespace QvxWin.Support
{
    /// <summary>
    /// Holds only static members, so its state lives in the Releases table and in the global app
    /// objects it reads.
    /// </summary>
    public class MaintenanceCheck
    {
        /// <summary>
        /// Runs the maintenance test for the current license and may replace it. It returns
        /// silently when the license is not a Maintenance, is a trial or is unlimited, handles the
        /// expired case, and otherwise warns when expiry is near.
        /// </summary>
        public static void Check()
        {
            // The as cast yields null for any other license type, and the null check below relies
            // on that to skip those licenses.
            var aActualVersion = (BelviVo.QvxApp.ActualVersion as Maintenance);
            var aVersion = HelperAssemblies.QvxAssemblyVersion;
            if (aActualVersion == null)
                return;
            // Trial licenses are left alone by this method, even when they are expired.
            if (aActualVersion.IsTrial())
                return;
            if (aActualVersion.IsUnlimited())
                return;
            if (aActualVersion.IsExpired())
            {
                var aVi = GetLastRelease(aActualVersion.Expires);
                if (aVersion > aVi.Version)
                {
                    // Joins two resource strings and fills three placeholders: the running
                    // version, the expiry and the covered release's download URL. The empty coupon
                    // argument leaves out the coupon line.
                    ShowMaintenanceMessage(
                        String.Format(AppResources.Maintenance1 + Environment.NewLine + AppResources.Maintenance2, aVersion, aActualVersion.Expires, aVi.GetDownloadUrl()),
                        aActualVersion.QvArticleNo, "");
                    // A second prompt, asked whatever the answer to the first one was. On Yes, the
                    // covered release's URL is passed to Helper.Deploy.
                    if (Helper.ShowQuestion(String.Format(AppResources.Maintenance3, aVi.GetDownloadUrl()), null, Eto.Forms.MessageBoxDefaultButton.Yes))
                        Helper.Deploy(aVi.GetDownloadUrl());
                    // Whatever the user answered, the session continues under a BasicVersion
                    // license in place of the expired maintenance one.
                    BelviVo.QvxApp.ActualVersion = new BasicVersion();
                }
                // An expired license never reaches the reminder below, whether or not the running
                // version was covered.
                return;
            }

            // Days left until expiry, rounded by Math.Round's default to-even rule at .5. For
            // example, 27.5 days becomes 28 and shows nothing, while 26.5 becomes 26 and shows the
            // reminder.
            var aDays = Math.Round((aActualVersion.Expires - DateTime.Now).TotalDays);
            // The reminder shows for fewer than 28 rounded days and comes back on every call,
            // since nothing here records that it was already shown.
            if (aDays < 28)
            {
                // Unlike the expiry path, this passes the OEM configuration's renewal coupon, so
                // ShowMaintenanceMessage adds the coupon line when the coupon is non-empty.
                ShowMaintenanceMessage(
                    String.Format(AppResources.Maintenance4, aActualVersion.Name, aDays),
                    aActualVersion.QvArticleNo,
                    (BelviVo.QvxApp.OemConfig as QvxOemConfiguration).ShopRenewalCoupon);
                return;
            }

        }

        /// <summary>
        /// Tells whether the given version, passed as an object and cast to Version, is covered by
        /// the current maintenance license. Unlimited or unexpired licenses cover every version. An
        /// expired one covers versions up to and including the last release dated on or before
        /// expiry, and shows the expiry message before returning false. Unlike Check, it does not
        /// skip trial licenses.
        /// </summary>
        public static bool IsVersionCovered(object version)
        {
            var aActualVersion = (BelviVo.QvxApp.ActualVersion as Maintenance);
            if (aActualVersion.IsUnlimited())
                return true;
            if (!aActualVersion.IsExpired())
                return true;
            var aVi = GetLastRelease(aActualVersion.Expires);
            // Equal versions count as covered, so running exactly the covered release returns
            // true.
            if ((Version)version > aVi.Version)
            {
                // Only the first maintenance text is used here, with no download URL, so the
                // format fills just the version and expiry placeholders.
                ShowMaintenanceMessage(
                    String.Format(AppResources.Maintenance1, version, aActualVersion.Expires),
                    aActualVersion.QvArticleNo, "");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Answers whether support is still included: true for unlimited or unexpired licenses.
        /// Otherwise it shows the support-expired message with the expiry date and returns false.
        /// The release table plays no part here.
        /// </summary>
        public static bool CheckSupport()
        {
            var aActualVersion = (BelviVo.QvxApp.ActualVersion as Maintenance);
            if (aActualVersion.IsUnlimited())
                return true;
            if (!aActualVersion.IsExpired())
                return true;
            ShowMaintenanceMessage(
                String.Format(AppResources.SupportExpiredMessage, aActualVersion.Expires),
                aActualVersion.QvArticleNo, "");
            return false;
        }

        /// <summary>
        /// Returns the newest release whose date is on or before date. When every release is later
        /// than date, it returns the earliest release. First throws if Releases is empty.
        /// </summary>
        private static ReleaseInfo GetLastRelease(DateTime date)
        {
            // OrderBy is a stable sort, so releases sharing a date keep their list order and the
            // loop ends on the later-listed one. The query is deferred, so it is sorted again for
            // First and for the loop.
            var aOrdered = Releases.OrderBy(r => r.Date);
            // This seed value survives only when no release date is on or before date.
            var aResult = aOrdered.First();
            foreach (var aRelease in aOrdered)
            {
                // Each match overwrites the result, and because the sequence is ascending the last
                // match is the latest one. The loop never stops early.
                if (aRelease.Date <= date)
                    aResult = aRelease;
            }
            return aResult;
        }

        /// <summary>
        /// Shows one Yes/No dialog with the message, a line naming the OEM shop and, when coupon is
        /// non-empty, a coupon line. On Yes it passes the shop URL for articleNo to Helper.Deploy.
        /// The message is cast to string, so callers pass formatted strings.
        /// </summary>
        private static void ShowMaintenanceMessage(object message, string articleNo = "QuoVadis X", string coupon = "")
        {
            var aText = (string)message + Environment.NewLine + String.Format(AppResources.Maintenance5, (BelviVo.QvxApp.OemConfig as QvxOemConfiguration).ShopName);
            if (!String.IsNullOrEmpty(coupon))
                aText = aText + Environment.NewLine + String.Format(AppResources.Maintenance6, coupon);
            // A No answer ends here without opening the shop.
            if (!Helper.ShowQuestion(aText, null, Eto.Forms.MessageBoxDefaultButton.Yes))
                return;
            Helper.Deploy((BelviVo.QvxApp.OemConfig as QvxOemConfiguration).GetShopUrl(articleNo));
        }

        /// <summary>
        /// Release table read by GetLastRelease. The runtime runs the static constructor before any
        /// static member is first used, so the table is filled before Check or the others first
        /// read it.
        /// </summary>
        internal static List<ReleaseInfo> Releases;
        /// <summary>
        /// Builds the release table, one entry per listed build with its version, release date and
        /// download link. Order in the list matters only for entries with the same date, because
        /// GetLastRelease sorts by date.
        /// </summary>
        static MaintenanceCheck()
        {
            var aList = new List<ReleaseInfo>();
            // Earliest entry by date, which GetLastRelease falls back to when the license expired
            // before any listed release.
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 7, 13),
                Date = new DateTime(2020, 6, 26),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.7.13",
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 7, 14),
                Date = new DateTime(2020, 8, 18),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.7.14"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 7, 15),
                Date = new DateTime(2020, 8, 19),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.7.15"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 7, 16),
                Date = new DateTime(2020, 8, 24),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.7.16"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 7, 17),
                Date = new DateTime(2020, 8, 28),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.7.17"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 7, 18),
                Date = new DateTime(2020, 8, 31),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.7.18"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 7, 20),
                Date = new DateTime(2020, 9, 11),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.7.20"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 7, 21),
                Date = new DateTime(2020, 9, 15),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.7.21"
            });

            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 7, 22),
                Date = new DateTime(2020, 10, 30),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.7.22"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 7, 23),
                Date = new DateTime(2020, 11, 8),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.7.23"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 7, 24),
                Date = new DateTime(2020, 11, 21),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.7.24"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 7, 25),
                Date = new DateTime(2020, 11, 22),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.7.25"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 7, 26),
                Date = new DateTime(2020, 11, 30),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.7.26"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 7, 27),
                Date = new DateTime(2020, 12, 1),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/download/v.1.0.7.27/QuoVadisXSetup.msi"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 7, 28),
                Date = new DateTime(2020, 12, 2),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.7.28"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 7, 29),
                Date = new DateTime(2020, 12, 5),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.7.29"
            });
            // Gaps in version numbers do not matter here. Lookups go by Date, and the version
            // numbers are only compared with the running or given version.
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 8, 2),
                Date = new DateTime(2020, 12, 7),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.8.2"
            });
 
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 8, 3),
                Date = new DateTime(2020, 12, 17),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.8.3"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 8, 4),
                Date = new DateTime(2020, 12, 22),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.8.4"
            });

            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 8, 5),
                Date = new DateTime(2020, 12, 26),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.8.5"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 8, 6),
                Date = new DateTime(2021, 1, 15),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.8.6"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 8, 7),
                Date = new DateTime(2021, 1, 17),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.8.7"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 9, 0),
                Date = new DateTime(2021, 1, 26),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.9.0"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 9, 1),
                Date = new DateTime(2021, 1, 27),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.9.1"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 9, 2),
                Date = new DateTime(2021, 1, 28),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.9.2"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 9, 3),
                Date = new DateTime(2021, 1, 29),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.9.3"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 9, 4),
                Date = new DateTime(2021, 1, 30),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.9.4"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 9, 5),
                Date = new DateTime(2021, 2, 4),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.9.5"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 9, 6),
                Date = new DateTime(2021, 2, 5),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.9.6"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 9, 7),
                Date = new DateTime(2021, 2, 12),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.9.7"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 9, 8),
                Date = new DateTime(2021, 2, 18),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.9.8"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 9, 9),
                Date = new DateTime(2021, 3, 3),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.9.9"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 9, 10),
                Date = new DateTime(2021, 3, 12),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.9.10"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 9, 11),
                Date = new DateTime(2021, 3, 17),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.9.11"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 9, 12),
                Date = new DateTime(2021, 5, 3),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.9.12"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 9, 14),
                Date = new DateTime(2021, 5, 8),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.9.14"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 9, 15),
                Date = new DateTime(2021, 5, 10),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v1.0.9.15-quickopen"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 9, 16),
                Date = new DateTime(2021, 5, 16),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v1.0.9.16"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 9, 17),
                Date = new DateTime(2021, 5, 17),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v1.0.9.17"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 9, 18),
                Date = new DateTime(2021, 5, 18),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v1.0.9.18"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 9, 19),
                Date = new DateTime(2021, 5, 26),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v1.0.9.19"
            });
            // Here the third component reaches 10. Version compares it numerically, so ordering by
            // date and by version still agree at this point.
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 10, 1),
                Date = new DateTime(2021, 5, 31),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v1.0.10.1"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 10, 2),
                Date = new DateTime(2021, 6, 1),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/V1.0.10.2"
            });

            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 10, 3),
                Date = new DateTime(2021, 6, 4),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.10.3"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 10, 4),
                Date = new DateTime(2021, 7, 26),
                Download = @"https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.10.4"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 10, 5),
                Date = new DateTime(2021, 8, 21),
                Download = @"https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.10.5"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 11, 0),
                Date = new DateTime(2021, 11, 11),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.11.0"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 11, 1),
                Date = new DateTime(2021, 11, 13),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.11.1"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 11, 2),
                Date = new DateTime(2021, 11, 14),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.11.2"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 11, 3),
                Date = new DateTime(2021, 11, 18),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.11.3"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 12, 0),
                Date = new DateTime(2021, 11, 18),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.12.0"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 13, 0),
                Date = new DateTime(2022, 4, 15),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.12.0"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 13, 1),
                Date = new DateTime(2022, 4, 16),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.13.1"
            });

            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 14, 1),
                Date = new DateTime(2022, 4, 21),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.14.1"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 14, 2),
                Date = new DateTime(2022, 4, 26),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.14.2"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 15, 0),
                Date = new DateTime(2022, 5, 2),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.15.0"
            });
            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 15, 3),
                Date = new DateTime(2022, 6, 18),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.15.3"
            });

            aList.Add(new ReleaseInfo()
            {
                Version = new Version(1, 0, 17, 1),
                Date = new DateTime(2022, 6, 21),
                Download = "https://github.com/MibeVel/QuoVadis-X/releases/tag/v.1.0.17.1"
            });

            // Assigned only after the list is complete, so Releases never holds a partly built
            // list.
            Releases = aList;
        }
    }
}
