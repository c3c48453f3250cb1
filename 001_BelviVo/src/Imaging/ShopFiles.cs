/*
 * Lists the active session's downloadable modules as a file list for a shop server entry, and
 * builds one static token path from device-derived id lists, a serial string and the UI language
 * so that other strings can be matched against it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraVia;
using LanraVia.Geo;
using LanraVia.Localization;
using static LanraVia.Packages.QvFiles;
using BelviVo;

namespace Imaging
{
    public class ShopFiles
    {

        public static Server Server = new Server
        {
            Name = AppResources.QvShopMyPurchases,
            GetFilesLocal = GetPurchasedFiles
        };

        static FileList GetPurchasedFiles(string source)
        {
            FileList FileList;
            FileList = new FileList () 
            {
                Name = AppResources.QvShopMyPurchases,
                Info = AppResources.QvShopMyDownloadsHint,
                Files = new List<File> (),
                OriginalUrl = @"https://downloads.example/user/downloads",
            };
            // Only modules with a non-empty download link and an article number starting with one
            // of four prefixes are listed; the cast throws if the active session is not a
            // ClientActivation.
            foreach(var m in ((ClientActivation)BelviVo.QvxApp.AccountManager.GetActiveSession()).Modules.Where(m => !string.IsNullOrEmpty(m.DownloadLink) && (m.QvArticleNo.StartsWith("PKG20910") || m.QvArticleNo.StartsWith("PKG20916") || m.QvArticleNo.StartsWith("PKG216064") || m.QvArticleNo.StartsWith("PKG160604"))))
            {
                File FileM = new File()
                {
                    Name = m.QvArticleNo + AppResources.QvShopMyDownloadsApfelfuerWindows + m.Name,
                    ModuleID = m.QvArticleNo,
                    SizeMB = GetSizeFromString(m.DownloadInfo),
                    Url = m.DownloadLink,
                    Date = m.Created,
                    Categories = new List<string>{ "Module" },
                };
                // Names combine article number, a resource text and module name, so a repeated
                // name is skipped and the first module in session order wins.
                if (FileList.Files.Any(f => f.Name == FileM.Name)) continue;

                FileList.Files.Add(FileM);
            }
            // Newest Created date first.
            FileList.Files = FileList.Files.OrderByDescending(f => f.Date).ToList();
            return FileList;
        }

        /// <summary>
        /// Returns 0 for null or empty text, and 1 when the number is not positive or no unit
        /// matches; a value of 1.5 with "GB" gives (int)(1.5 * 1024) = 1536.
        /// </summary>
        static int GetSizeFromString(string si)
        {
            double siD;
            if (string.IsNullOrEmpty(si)) return 0;

            siD = Units.StringToDouble(si.Replace("MB", ""));
            // The negated comparison also sends NaN to the fallback of 1.
            if (!(siD > 0))
            {
                return 1;
            }

            if (LanraVia.Extensions.ContainsCaseInvariant(si, (string)StringTable.Lookup(17092)))
                return (int)siD;

            if (LanraVia.Extensions.ContainsCaseInvariant(si, "GB")) 
                return (int)(siD * 1024);

            return 1;
        }
    }

    public class UserLocale
    {
        /// <summary>
        /// Runs once before Current is first used, putting the hardware ids ahead of the second
        /// list.
        /// </summary>
        static UserLocale()
        {
            List<string> orgIds = BelviVo.Native.Hardware.eOG();
            List<string> hardwareIds = BelviVo.HelperSystem.XeC();

            List<string> ids = new List<string>();
            ids.AddRange(hardwareIds);
            ids.AddRange(orgIds);

            string serial = BelviVo.Native.Hardware.uOV();
            string lang = System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;

            Current = new TokenPath(ids, serial, lang);
        }

        internal static TokenPath Current { get; private set; }

        internal static bool MatchesLocale(string a)
        {
            // Empty input is rejected before any TokenPath is parsed.
            if (string.IsNullOrEmpty(a))
                return false;
            TokenPath dAID = new TokenPath(a);
            return Current.SharesAtLeast(dAID, 1);
        }
    }
}
