using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Imaging;
using LanraVia;
using LanraVia.Db;
using LanraVia.Files;
using LanraVia.Localization;

namespace BelviVo.Packages
{
	public class QvMapSetup
	{
		/// <summary>
		/// Only one package is held at a time, and every ImportFromPath call clears these fields
		/// first.
		/// </summary>
		private static string _copyright;
		private static string _info;
		private static string _articleno;
		private static string _articlename;
		private static string _file;
		private static string _destroot;

		public QvMapSetup() {}

		public static async Task<bool> Import(string destpath, Func<string, string, Task<bool>> importaction, ReportProgressDelegate reportprogress)
		{
			var importok = false;

			try
			{
				reportprogress(string.Format(AppResources.Importing, ""), eReportStatus.start, 0);

				var productpath = Path.Combine(destpath, _articleno);
				Directory.CreateDirectory(productpath); // ensure that the destination folder exists

				await Task.Run(async () =>
				{
					var importfiles = new List<string>();
					var paths = new List<string>();
					var repositorypath = "";
					// The trailing separator stops the prefix check below from also accepting a
					// sibling folder whose name starts the same way.
					var basepath = Path.GetFullPath(productpath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
					using (var zfile = File.OpenRead(_file))
					{
						using (var zipfile = new ZipArchive(zfile, ZipArchiveMode.Read, false))
						{
							foreach (var entry in zipfile.Entries)
							{
								// This skips entries outside the root and the root folder entry
								// itself.
								if (!entry.FullName.Contains(_destroot) || entry.FullName == _destroot) continue;

								// With root "pkg/", entry "pkg/maps/a.map" becomes
								// productpath\maps\a.map.
								var file = Path.Combine(productpath, _destroot.Length == 0 ? entry.FullName : entry.FullName.Replace(_destroot, ""));
								file = file.Replace("/", "\\");
								// Entries that would resolve outside the product folder are not
								// extracted.
								if (!Path.GetFullPath(file).StartsWith(basepath, StringComparison.OrdinalIgnoreCase)) continue;
								// A directory is created only when another entry's path contains
								// it, so empty directories are skipped.
								if (string.IsNullOrEmpty(entry.Name))
								{
									// The entry represents a directory
									if (zipfile.Entries.Count(x => x.FullName.Contains(entry.FullName)) > 1) Directory.CreateDirectory(file);
									continue;
								}

								Directory.CreateDirectory(Path.GetDirectoryName(file));
								entry.ExtractToFile(file, true);

								var extension = Path.GetExtension(entry.Name).ToLower();
								if (extension == ".dat")
								{
									repositorypath = productpath;
								}
								else if (extension == ".map")
								{
									var path = Path.GetDirectoryName(file);
									// Only the first .map file found in each directory is queued
									// for import.
									if (!paths.Contains(path))
									{
										paths.Add(path);
										importfiles.Add(file);
									}
								}
								else if (Filetypes.MatchContent(file, Subtype.Osf2))
								{
									importfiles.Add(file);
								}
							}
						}
					}

					// The loader runs once on the product folder, after every entry has been
					// extracted.
					if (!string.IsNullOrEmpty(repositorypath)) RepositoryLoader.ProcessDirectoryFiles(repositorypath);

					var articlename = _articlename;
					var failed = false;
					// Every file is tried even after a failure, and a single exception is then
					// raised for the whole package.
					foreach (var importfile in importfiles) if (!await importaction(importfile, articlename)) failed = true;
					if (failed) throw new Exception(AppResources.Error + " -> " + articlename);
				});
				reportprogress($"{string.Format(AppResources.ImportSuccessful, _articlename)}", eReportStatus.ok, 0);
				importok = true;
			}
			catch (Exception ex)
			{
				// Any error is reported and the method returns false.
				reportprogress?.Invoke(HelperX.CreateExeptionMessage(ex, true, null), eReportStatus.error, 0);
			}
			return importok;
		}

		public static async Task<bool> ImportFromPath(string zipfile)
		{
			FileStream zfile = null;

			try
			{
				_copyright = "";
				_info = "";
				_articleno = "";
				_articlename = "";
				_file = "";
				_destroot = "";

				if (!DbHelper.IsZipfile(zipfile)) return false;

				_file = zipfile;
				_articleno = ReadArticleNumber(zipfile);
				if (string.IsNullOrEmpty(_articleno)) return false;

				_articlename = ModuleLicenseChecker.GetModuleName(_articleno);
				if (string.IsNullOrEmpty(_articleno)) throw new Exception(AppResources.Error + " -> " + _articleno);

				zfile = File.OpenRead(zipfile);
				// The stream is disposed in the finally block once reading has finished.
				return await QvMapSetup.ReadPackageInfoAsync(zfile);
			}
			finally
			{
				zfile?.Dispose();
			}
		}

		private static async Task<bool> ReadPackageInfoAsync(Stream zipfile)
		{
			try
			{
				return await Task.Run(() =>
				{
					ZipArchive zipfile0 = null;
					bool         result;

					try
					{
						zipfile0 = new ZipArchive(zipfile, ZipArchiveMode.Read, false);

						// find destroot
						var entry = zipfile0.Entries.FirstOrDefault(e => e.FullName.Like("Info_" + AppResources.ResourceLanguage + ".txt"));
						if (entry != null)
						{
							// For an info entry "pkg/Info_xx.txt", the root becomes "pkg/".
							_destroot = entry.FullName.Replace((entry.Name), "");

							_info = ReadEntryText(entry);

							_copyright = ReadEntryText(zipfile0.Entries.FirstOrDefault(e => e.FullName.Like("CopyrightGlobale_" + AppResources.ResourceLanguage + ".txt")));
						}

						// The result is true only when the info entry exists, and any exception
						// turns it into false.
						result = entry != null;
					}
					finally
					{
						zipfile0?.Dispose();
					}

					return result;
				});
			}
			catch (Exception)
			{
				return false;
			}
		}

		private static string ReadEntryText(ZipArchiveEntry a)
		{
			if (a == null) return string.Empty;

			using (var reader = new StreamReader(a.Open(), System.Text.Encoding.Default))
			{
				return reader.ReadToEnd();
			}
		}

		private static string ReadArticleNumber(string a)
		{
			// The match runs from the first "012" to the end of the name, so "maps_0123.zip" gives
			// "0123.zip".
			var regex = new Regex($@"(012)(.)*");
			return regex.Match(Path.GetFileName(a)).Value;
		}
	}
}
