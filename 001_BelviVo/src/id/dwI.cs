/*
 * Supplies a file source that lists the signed-in account's purchased downloads. The static
 * constructor builds one Server and stores it in qrg. That Server calls GetPurchasedFiles whenever
 * it needs its local files. GetPurchasedFiles turns qualifying account modules into File entries,
 * dropping repeats by name, and sorts them newest first. ParseSizeMB turns each module's size text
 * into whole megabytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraVia.Packages.QvFiles;
using LanraVia.Geo;
using BelviVo;
using LanraVia.Localization;

namespace id
{
    public class dwI
    {
        /// <summary>
        /// Typed as object, so callers must cast it back to Server.
        /// </summary>
        public static object qrg;

        static dwI()
        {
            Server server = new Server { Name = AppResources.QvShopMyPurchases };
            server.GetFilesLocal = new GetFilesLocalDelegate(GetPurchasedFiles);
            qrg = server;
        }

        private static FileList GetPurchasedFiles(object a)
        {
            FileList fileList = new FileList();
            fileList.Name = AppResources.QvShopMyPurchases;
            fileList.Info = AppResources.QvShopMyDownloadsHint;
            fileList.Files = new List<File>();
            fileList.OriginalUrl = Kc9.XpSl(25566);
            // Only modules with a non-empty DownloadLink and an article number starting with one
            // of two prefixes are listed.
            foreach (sG module in QvxApp.AccountManager.lDF().Modules.Where(m => !string.IsNullOrEmpty(m.DownloadLink) && (m.QvArticleNo.StartsWith(Kc9.XpSl(37672)) || m.QvArticleNo.StartsWith(Kc9.XpSl(37678)))))
            {
                File file = new File();
                file.Name = module.QvArticleNo + Kc9.XpSl(25626) + module.Name;
                file.ModuleID = module.QvArticleNo;
                file.SizeMB = ParseSizeMB(module.DownloadInfo);
                file.Url = module.DownloadLink;
                file.Date = module.Created;
                List<string> qs1 = new List<string>();
                qs1.Add(Kc9.XpSl(25636));
                file.Categories = qs1;
                // On duplicate names the first module in account order is kept, not the newest,
                // because sorting happens only after the loop.
                if (!fileList.Files.Any(f => f.Name == file.Name))
                {
                    fileList.Files.Add(file);
                }
            }
            // Sorting by Date descending puts the most recent purchase first.
            fileList.Files = fileList.Files.OrderByDescending(f => f.Date).ToList();
            return fileList;
        }

        /// <summary>
        /// Returns 0 for null or empty text. Otherwise it strips a fragment, parses the rest, and
        /// reads one unit marker as megabytes and another as 1024 times that. For example, a parse
        /// of 1.5 with the second marker gives (int)1536.0 = 1536, and 12.7 with the first marker
        /// truncates to 12.
        /// </summary>
        private static int ParseSizeMB(string sizeText)
        {
            double d = 0;
            if (string.IsNullOrEmpty(sizeText))
            {
                return 0;
            }

            d = Units.StringToDouble(sizeText.Replace(Kc9.XpSl(25654), ""));
            if (d > 0)
            {
                if (LanraVia.Extensions.ContainsCaseInvariant(sizeText, Kc9.XpSl(25664)))
                {
                    return (int)d;
                }
                else if (LanraVia.Extensions.ContainsCaseInvariant(sizeText, Kc9.XpSl(25672)))
                {
                    return (int)(d * 1024);
                }
            }

            // A non-positive or unparsed number, or text with neither marker, yields 1 rather than
            // 0.
            return 1;
        }
    }
}
