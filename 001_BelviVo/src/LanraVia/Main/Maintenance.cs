/*
 * Checks the running build against the support period of the current license. A static table pairs
 * each released Version with a Date. GetUpdateInfo turns a license's expiry into the newest entry
 * dated on or before it, which is the highest build that license still covers. Check runs the full
 * sequence on the license from BelviVo.QvxApp.ActualVersion: it warns about a period ending soon,
 * or falls back to DemoVersion when the build is too new. CheckMinVersion and MaintenanceAgreement
 * only answer yes or no. Message builds most of the notices and, when ShowMessageBox returns true,
 * opens a shop link.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LanraVia.Main
{
    public class Maintenance
    {
        /// <summary>
        /// Release table read only through GetUpdateInfo, which sorts by Date on each lookup, so
        /// list order does not matter. It must hold at least one entry, because GetUpdateInfo calls
        /// First and First throws on an empty sequence.
        /// </summary>
        internal static List<UpdateInfo> _versions;

        /// <summary>
        /// Runs once, before the first access to any static member, so every public method sees the
        /// filled table.
        /// </summary>
        static Maintenance()
        {
            _versions = new List<UpdateInfo>
            {
                new UpdateInfo { Version = new Version(1, 0, 7, 13), Date = new DateTime(2020, 6, 26), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 7, 14), Date = new DateTime(2020, 8, 18), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 7, 15), Date = new DateTime(2020, 8, 19), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 7, 16), Date = new DateTime(2020, 8, 24), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 7, 17), Date = new DateTime(2020, 8, 28), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 7, 18), Date = new DateTime(2020, 8, 31), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 7, 20), Date = new DateTime(2020, 9, 11), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 7, 21), Date = new DateTime(2020, 9, 15), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 7, 22), Date = new DateTime(2020, 10, 30), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 7, 23), Date = new DateTime(2020, 11, 8), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 7, 24), Date = new DateTime(2020, 11, 21), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 7, 25), Date = new DateTime(2020, 11, 22), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 7, 26), Date = new DateTime(2020, 11, 30), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 7, 27), Date = new DateTime(2020, 12, 1), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 7, 28), Date = new DateTime(2020, 12, 2), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 7, 29), Date = new DateTime(2020, 12, 5), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 8, 2), Date = new DateTime(2020, 12, 7), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 8, 3), Date = new DateTime(2020, 12, 17), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 8, 4), Date = new DateTime(2020, 12, 22), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 8, 5), Date = new DateTime(2020, 12, 26), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 8, 6), Date = new DateTime(2021, 1, 15), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 8, 7), Date = new DateTime(2021, 1, 17), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 9, 0), Date = new DateTime(2021, 1, 26), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 9, 1), Date = new DateTime(2021, 1, 27), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 9, 2), Date = new DateTime(2021, 1, 28), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 9, 3), Date = new DateTime(2021, 1, 29), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 9, 4), Date = new DateTime(2021, 1, 30), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 9, 5), Date = new DateTime(2021, 2, 4), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 9, 6), Date = new DateTime(2021, 2, 5), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 9, 7), Date = new DateTime(2021, 2, 12), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 9, 8), Date = new DateTime(2021, 2, 18), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 9, 9), Date = new DateTime(2021, 3, 3), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 9, 10), Date = new DateTime(2021, 3, 12), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 9, 11), Date = new DateTime(2021, 3, 17), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 9, 12), Date = new DateTime(2021, 5, 3), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 9, 14), Date = new DateTime(2021, 5, 8), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 9, 15), Date = new DateTime(2021, 5, 10), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 9, 16), Date = new DateTime(2021, 5, 16), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 9, 17), Date = new DateTime(2021, 5, 17), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 9, 18), Date = new DateTime(2021, 5, 18), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 9, 19), Date = new DateTime(2021, 5, 26), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 10, 1), Date = new DateTime(2021, 5, 31), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 10, 2), Date = new DateTime(2021, 6, 1), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 10, 3), Date = new DateTime(2021, 6, 4), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 10, 4), Date = new DateTime(2021, 7, 26), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 10, 5), Date = new DateTime(2021, 8, 21), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 11, 0), Date = new DateTime(2021, 11, 11), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 11, 1), Date = new DateTime(2021, 11, 13), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 11, 2), Date = new DateTime(2021, 11, 14), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 11, 3), Date = new DateTime(2021, 11, 18), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 12, 0), Date = new DateTime(2021, 11, 18), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 13, 0), Date = new DateTime(2022, 4, 15), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 13, 1), Date = new DateTime(2022, 4, 16), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 14, 1), Date = new DateTime(2022, 4, 21), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 14, 2), Date = new DateTime(2022, 4, 26), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 15, 0), Date = new DateTime(2022, 5, 2), Download = "" },
                new UpdateInfo { Version = new Version(1, 0, 15, 3), Date = new DateTime(2022, 6, 18), Download = "" }
            };
        }

        /// <summary>
        /// The checks run in a fixed order: expired, active, support lapsed, then the days left. An
        /// expired or active license stops before any version comparison, and the countdown is
        /// reached only when none of the first three holds.
        /// </summary>
        public static void Check()
        {
            // Casting null gives null, which the test below handles by doing nothing. A license
            // object of another type makes the cast throw.
            QvbDobe loc = (QvbDobe)BelviVo.QvxApp.ActualVersion.GetLicense();
            Version assemblyversion = (Version)BelviVo.HelperAssemblies.QvxAssemblyVersion;


            if (loc != null)
            {
                if (loc.IsExpired())
                {
                    return;
                }
                if (loc.IsActive())
                {
                    return;
                }
                if (loc.IsSupportExpired())
                {
                    var cur = GetUpdateInfo(loc.Expires);
                    if (assemblyversion > cur.Version)
                    {
                        // The two resource strings are joined into one format and filled with the
                        // build, the expiry and the download link, in that order.
                        Message(string.Format(Localization.AppResources.Maintenance1 + "" + Localization.AppResources.Maintenance2, assemblyversion, loc.Expires, cur.GetDownloadUrl()), loc.QvArticleNo);
                        // This second box is shown directly, not through Message, so it carries no
                        // shop text. When it returns true, the release download link is opened.
                        if (BelviVo.Helper.ShowMessageBox(string.Format(Localization.AppResources.Maintenance3, cur.GetDownloadUrl()), null, Eto.Forms.MessageBoxDefaultButton.OK))
                        {
                            BelviVo.Helper.BrowseURI(cur.GetDownloadUrl());
                        }
                        // Replaces the application's current version object after the notices, so
                        // later reads of ActualVersion and GetLicense go through the new
                        // DemoVersion.
                        BelviVo.QvxApp.ActualVersion = new DemoVersion();
                    }
                    return;
                }

                double days = (loc.Expires - DateTime.Now).TotalDays;
                // Math.Round defaults to round-half-to-even. So 27.4 days becomes 27 and warns,
                // 27.6 becomes 28 and stays silent, and 27.5 becomes 28.
                days = Math.Round(days);
                if (days < 28)
                {
                    // Unlike the other notices, this one passes the OEM renewal coupon, so Message
                    // appends that extra line when the coupon is non-empty.
                    Message(string.Format(LanraVia.Localization.AppResources.Maintenance4, loc.Name, days), loc.QvArticleNo, BelviVo.QvxApp.OemConfig.ShopRenewalCoupon);
                }
            }
        }

        /// <summary>
        /// The argument must box a Version, since it is cast at the comparison. Returns false only
        /// when the license is not active, support has lapsed, and the build is newer than the last
        /// covered release. In that case the user is also told.
        /// </summary>
        public static bool CheckMinVersion(object assemblyversion)
        {
            QvbDobe qvbDobe = (QvbDobe)BelviVo.QvxApp.ActualVersion.GetLicense();
            if (qvbDobe.IsActive())
            {
                return true;
            }
            if (!qvbDobe.IsSupportExpired())
            {
                return true;
            }
            var cur = GetUpdateInfo(qvbDobe.Expires);
            // Equality passes: a build exactly matching the covered release is allowed.
            if ((Version)assemblyversion <= cur.Version)
            {
                return true;
            }

            Message(string.Format(Localization.AppResources.Maintenance1, assemblyversion, qvbDobe.Expires), qvbDobe.QvArticleNo);
            return false;
        }

        /// <summary>
        /// Same active and support tests as CheckMinVersion, but with no version comparison: any
        /// lapsed, inactive license gets the message and false.
        /// </summary>
        public static bool MaintenanceAgreement()
        {
            QvbDobe qvbDobe = (QvbDobe)BelviVo.QvxApp.ActualVersion.GetLicense();
            if (qvbDobe.IsActive())
            {
                return true;
            }
            if (!qvbDobe.IsSupportExpired())
            {
                return true;
            }
            Message(string.Format(Localization.AppResources.SupportExpiredMessage, qvbDobe.Expires), qvbDobe.QvArticleNo);
            return false;
        }

        private static UpdateInfo GetUpdateInfo(DateTime expires)
        {
            var ordered = _versions.OrderBy(s => s.Date);
            UpdateInfo result = ordered.First();
            foreach (var info in ordered)
            {
                // Using <= means an expiry falling exactly on a release date still covers that
                // release.
                if (info.Date <= expires)
                {
                    result = info;
                }
            }
            return result;
        }

   
        /// <summary>
        /// Appends the shop-name line to the caller's text and, when maintenanceurl is given, a
        /// coupon line. The article number chooses the link passed to Cut and then opened.
        /// </summary>
        static void Message(object message, string qvarticleno = "QuoVadis X", string maintenanceurl ="")
        {
            string msg = message + "" + string.Format(Localization.AppResources.Maintenance5, BelviVo.QvxApp.OemConfig.ShopName);
            if (!string.IsNullOrEmpty(maintenanceurl))
            {
                msg += "" + string.Format(Localization.AppResources.Maintenance6, maintenanceurl);
            }
            // The link opens only when ShowMessageBox returns true. Otherwise the notice is just
            // dismissed.
            if (BelviVo.Helper.ShowMessageBox(msg, null, Eto.Forms.MessageBoxDefaultButton.OK))
            {
                BelviVo.Helper.BrowseURI(BelviVo.QvxApp.OemConfig.Cut(qvarticleno));
            }
        }

      
    }

}
