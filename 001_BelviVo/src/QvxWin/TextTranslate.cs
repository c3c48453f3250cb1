/*
 * Translates every qualifying file under a source folder tree into another language and writes
 * each result to the same relative path under an output folder. Run walks the files and filters
 * them by name ending, masks selected text with Protect, sends the masked text to a web
 * translation service through TranslateAsync, restores the masks with Unprotect and saves the
 * output. The path, language, marker and swap fields are shared by all these steps and are read as
 * strings.
 */
using System;
using System.Net.Http;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.IO;
using System.Windows.Forms;
using LanraVia;
using static LanraVia.HelperX;
using QvWpd;

namespace QvxWin
{
    internal partial class TextTranslate
    {
        object path, outPath, sourceLang, destLang; // path, outpath, source lang, dest lang
        object tag, marker1, marker2;
        /// <summary>
        /// Each pair maps an original text (Item1) to its masked form (Item2); Protect applies them
        /// forward and Unprotect in reverse.
        /// </summary>
        Tuple<string, string> swap1, swap2, swap3, swap4;

        public static async Task Test()
        {
            var Art = new TextTranslate("en", @"F:\Data\lngset\macosx", @"F:\Data\lngset\ml");
            await Art.Run();
        }
        public async Task Run()
        {
            List<string> cut = new List<string>(); cut.Add("help.pmf.html"); cut.Add("help.pmf.js"); cut.Add("help.pmf.js"); cut.Add("help.pmf.htm");
            List<string> filterformat = new List<string>(); filterformat.Add(@"\starttexmap"); filterformat.Add("help.");

            var arrFiles = Directory.GetFiles((string)path, "*.*", SearchOption.AllDirectories);
            foreach (string item in arrFiles)
            {
                // A file is skipped when its name ends with any excluded suffix, and also unless
                // it ends with one of the accepted suffixes, matched without regard to case.
                if (cut.Any(s => LanraVia.Extensions.EndsWithCaseInvariant(item, s))) continue;
                if (!filterformat.Any(s => LanraVia.Extensions.EndsWithCaseInvariant(item, s))) continue;
                // Any exception while reading, translating or writing skips that file and the loop
                // continues with the next one.
                try
                {
                    string alfa = File.ReadAllText(item);
                    alfa = Protect(alfa); // replace stuff
                    string beta = await TranslateAsync(alfa, (string)sourceLang, (string)destLang);
                    // An empty or failed translation leaves no output file for that item.
                    if (string.IsNullOrEmpty(beta)) continue;

                    beta = Unprotect(beta); // unwrap

                    // Strips the input root to get the relative path, e.g. root F:\a and file
                    // F:\a\sub\x.txt give sub\x.txt, which is then placed under outPath.
                    string relative = item.Replace((string)path, "").TrimStart('\\');
                    var delta = Path.Combine((string)outPath, relative);
                    // Creates any missing output subfolders before writing.
                    Directory.CreateDirectory(Path.GetDirectoryName(delta));
                    File.WriteAllText(delta, beta);
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// Masking runs in a fixed order: the two markers first, then the four swap pairs, then two
        /// further fixed replacements.
        /// </summary>
        string Protect(string a) => a
            .Replace(hHR.fIHj(35902), (string)marker1)
            .Replace(hHR.fIHj(35908), (string)marker2)
            .Replace(swap1.Item1, swap1.Item2)
            .Replace(swap2.Item1, swap2.Item2)
            .Replace(swap3.Item1, swap3.Item2)
            .Replace(swap4.Item1, swap4.Item2)
            .Replace(hHR.fIHj(35914), hHR.fIHj(35922))
            .Replace(hHR.fIHj(35936), hHR.fIHj(35944));
        /// <summary>
        /// Undoes the masking, restoring markers before the swap pairs, and finally rewrites a
        /// language-tagged sequence from sourceLang to destLang.
        /// </summary>
        string Unprotect(string a) => a
            .Replace(hHR.fIHj(35960), hHR.fIHj(35962))
            .Replace(hHR.fIHj(35970), hHR.fIHj(35972))
            .Replace(hHR.fIHj(35982), hHR.fIHj(35994))
            .Replace((string)marker1, hHR.fIHj(35902))
            .Replace((string)marker2, hHR.fIHj(35908))
            .Replace(swap1.Item2, swap1.Item1)
            .Replace(swap2.Item2, swap2.Item1)
            .Replace(swap3.Item2, swap3.Item1)
            .Replace(swap4.Item2, swap4.Item1)
            .Replace(hHR.fIHj(36002) + (string)sourceLang + hHR.fIHj(26808), hHR.fIHj(36002) + (string)destLang + hHR.fIHj(26808));
        /// <summary>
        /// Returns the text of the first translation in the JSON reply, or null when the request
        /// fails or the reply holds no translation; every value in the posted body is URI-escaped.
        /// </summary>
        async Task<string> TranslateAsync(string text, string sourcelang, string destlang)
        {
            string url = hHR.fIHj(229744);
            string beta = string.Format(hHR.fIHj(229816), Uri.EscapeDataString(hHR.fIHj(230028)), Uri.EscapeDataString(text), Uri.EscapeDataString(sourcelang), Uri.EscapeDataString(destlang));
            var result = await HelperWeb.DownloadAsyncPost(url, beta, hHR.fIHj(225720));
            if (!result.IsOk) return null;
            var beta2 = LanraVia.HelperX.DeserialiseJsonString<TranslationResult>(result.ResultAsString).Translations.FirstOrDefault();
            return beta2 != null ? beta2.Text : null;
        }
        public class TranslationResult
        {
            public Translation[] Translations { get; set; }
        }
        public class Translation
        {
            public string To { get; set; }
            public string Text { get; set; }
        }
    }
}
