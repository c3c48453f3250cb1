/*
 * Translates each matching file under a language-named subfolder by posting its text to a web
 * service and writing the result to the same relative path under a sibling subfolder named for the
 * target language. Run walks the source tree, filters files by ending, and calls PrepareText,
 * TranslateAsync and RestoreText on each file in that order. PrepareText and RestoreText share the
 * marker and escape fields set in the constructor, so the swaps made before translation can be
 * undone afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using LanraVia;

namespace id
{
	internal class FolderTranslator
	{
		/// <summary>
		/// Both folders are the base folder joined with a language code; the two markers replace
		/// fixed substrings before translation and are turned back after it.
		/// </summary>
		private string sourceFolder, targetFolder, sourceLanguage, targetLanguage, firstMarker, secondMarker;
		/// <summary>
		/// In each pair, Item1 is the original text and Item2 is what stands in for it during
		/// translation; PrepareText maps Item1 to Item2 and RestoreText maps back.
		/// </summary>
		private Tuple<string, string> firstEscape, secondEscape, thirdEscape, fourthEscape;

		public static async Task Test()
		{
			await new FolderTranslator(Kc9.XpSl(220484), Kc9.XpSl(40406), Kc9.XpSl(44876)).Run();
		}

		public FolderTranslator(string foldername, string strFrom, string strTo)
		{
			firstMarker = Kc9.XpSl(35354);
			secondMarker = Kc9.XpSl(35366);
			firstEscape = new Tuple<string, string>(Kc9.XpSl(35378), Kc9.XpSl(35394));
			secondEscape = new Tuple<string, string>(Kc9.XpSl(35408), Kc9.XpSl(35422));
			thirdEscape = new Tuple<string, string>(Kc9.XpSl(35436), Kc9.XpSl(35448));
			fourthEscape = new Tuple<string, string>(Kc9.XpSl(35462), Kc9.XpSl(35472));
			this.sourceFolder = Path.Combine(foldername, strFrom);
			targetFolder = Path.Combine(foldername, strTo);
			this.sourceLanguage = strFrom;
			targetLanguage = strTo;
		}

		public async Task Run()
		{
			var excludedEndings = new List<string>
			{
				Kc9.XpSl(220546),
				Kc9.XpSl(220594),
				Kc9.XpSl(220638),
				Kc9.XpSl(220662)
			};
			var includedEndings = new List<string>
			{
				Kc9.XpSl(220684),
				Kc9.XpSl(220724)
			};
			string[] files = Directory.GetFiles(sourceFolder, Kc9.XpSl(220768), SearchOption.AllDirectories);
			foreach (string fileFrom in files)
			{
				// Exclusions are checked first, so a file that matches both lists is skipped.
				if (excludedEndings.Any(s => fileFrom.EndsWithCaseInvariant(s)))
					continue;
				if (!includedEndings.Any(s => fileFrom.EndsWithCaseInvariant(s)))
					continue;
				// If any step throws for a file, that file is skipped and the loop goes on to the
				// next one.
				try
				{
					string text = File.ReadAllText(fileFrom);
					text = PrepareText(text);
					string translated = await TranslateAsync(text, sourceLanguage, targetLanguage);
					// A failed or empty translation leaves no target file.
					if (string.IsNullOrEmpty(translated))
						continue;
					translated = RestoreText(translated);
					// Removing the source folder prefix and any leading backslashes gives the path
					// relative to the source tree, which is then rebuilt under the target folder.
					string relativePath = fileFrom.Replace(sourceFolder, "").TrimStart(new char[1]
					{
						'\\'
					});
					string fileTo = Path.Combine(targetFolder, relativePath);
					Directory.CreateDirectory(Path.GetDirectoryName(fileTo));
					File.WriteAllText(fileTo, translated);
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Undoes PrepareText by turning the markers and escape pairs back into their originals,
		/// then swaps the source language code for the target one inside a fixed wrapper.
		/// </summary>
		private string RestoreText(string text) =>
			text.Replace(Kc9.XpSl(35544), "")
				.Replace(Kc9.XpSl(35554), "")
				.Replace(Kc9.XpSl(35566), Kc9.XpSl(35578))
				.Replace(firstMarker, Kc9.XpSl(35486))
				.Replace(secondMarker, Kc9.XpSl(35492))
				.Replace(firstEscape.Item2, firstEscape.Item1)
				.Replace(secondEscape.Item2, secondEscape.Item1)
				.Replace(thirdEscape.Item2, thirdEscape.Item1)
				.Replace(fourthEscape.Item2, fourthEscape.Item1)
				.Replace(string.Concat(Kc9.XpSl(35586), sourceLanguage, Kc9.XpSl(26410)),
					string.Concat(Kc9.XpSl(35586), targetLanguage, Kc9.XpSl(26410)));

		private string PrepareText(string text) =>
			text.Replace(Kc9.XpSl(35486), firstMarker)
				.Replace(Kc9.XpSl(35492), secondMarker)
				.Replace(firstEscape.Item1, firstEscape.Item2)
				.Replace(secondEscape.Item1, secondEscape.Item2)
				.Replace(thirdEscape.Item1, thirdEscape.Item2)
				.Replace(fourthEscape.Item1, fourthEscape.Item2)
				.Replace(Kc9.XpSl(35498), Kc9.XpSl(35506))
				.Replace(Kc9.XpSl(35520), Kc9.XpSl(35528));

		private async Task<string> TranslateAsync(string text, string sourcelang, string destlang)
		{
			string url = Kc9.XpSl(220782);
			// Each field is escaped on its own, so reserved characters in the text stay inside it.
			string postData = string.Format(Kc9.XpSl(220854), new object[] { Uri.EscapeDataString(Kc9.XpSl(221066)), Uri.EscapeDataString(text), Uri.EscapeDataString(sourcelang), Uri.EscapeDataString(destlang) });
			HelperWeb.DownloadResult result = await HelperWeb.DownloadAsyncPost(url, postData, Kc9.XpSl(216806));
			if (!result.IsOk)
				return null;
			// Only the first translation is used; an empty array gives null.
			var translation = HelperX.DeserialiseJsonString<TranslationResponse>(result.ResultAsString).Translations.FirstOrDefault();
			if (translation != null)
				return translation.Text;
			return null;
		}

		public class TranslationResponse
		{
			public Translation[] Translations { get; set; }
		}

		public class Translation
		{
			public string DetectedSourceLanguage { get; set; }

			public string Text { get; set; }
		}
	}
}
