/*
 * Lists the account's downloadable licensed modules as a purchases file list, and builds a device
 * identity that keys are matched against. The MyPurchases static constructor stores a Server in
 * FileServer with GetFiles as its local file source. GetFiles filters modules through
 * IsDownloadable, turns each into a File sized by ParseSizeMB, drops repeated names and sorts the
 * list newest first. DeviceIdentity builds its TokenPath once, from system ids, a hardware id and
 * the UI language, and Matches compares keys against it.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LanraVia.Localization;
using static LanraVia.Packages.QvFiles;

namespace QvxWin.Shop {
	public class MyPurchases {
		public static object FileServer;

		static MyPurchases () {
			DHI.j5WKhz ();
			var server = new Server ();
			server.Name = AppResources.QvShopMyPurchases;
			server.GetFilesLocal = new GetFilesLocalDelegate (GetFiles);
			FileServer = server;
		}

		private static FileList GetFiles (object a) {
			var list = new FileList ();
			list.Name = AppResources.QvShopMyPurchases;
			list.Info = AppResources.QvShopMyDownloadsHint;
			list.Files = new List<File> ();
			list.OriginalUrl = hHR.fIHj (25746);

			foreach (Imaging.ModuleLicense module in BelviVo.QvxApp.AccountManager.uV5 ().Modules.Where (IsDownloadable)) {
				var file = new File ();
				file.Name = module.QvArticleNo + hHR.fIHj (25806) + module.Name;
				file.ModuleID = module.QvArticleNo;
				file.SizeMB = (float) ParseSizeMB (module.DownloadInfo);
				file.Url = module.DownloadLink;
				file.Date = module.Created;
				file.Categories = new List<string> () { hHR.fIHj (25816) };

				// Only the first file for each generated name is kept; later modules that produce
				// the same name are skipped.
				if (!list.Files.Any (f => f.Name == file.Name))
					list.Files.Add (file);
			}

			list.Files = list.Files.OrderByDescending (f => f.Date).ToList ();
			return list;
		}

		private static bool IsDownloadable (Imaging.ModuleLicense module) {
			if (string.IsNullOrEmpty (module.DownloadLink))
				return false;
			if (module.QvArticleNo.StartsWith (hHR.fIHj (38088)))
				return true;
			return module.QvArticleNo.StartsWith (hHR.fIHj (38094));
		}

		private static int ParseSizeMB (string info) {
			if (string.IsNullOrEmpty (info))
				return 0;

			double size = LanraVia.Geo.Units.StringToDouble (info.Replace (hHR.fIHj (25834), ""));
			// Non-empty info that parses to zero or less still reports 1, as does info that
			// matches neither unit check below; only null or empty info gives 0.
			if (size <= 0)
				return 1;

			if (LanraVia.Extensions.ContainsCaseInvariant (info, hHR.fIHj (25844)))
				return (int) size;
			if (LanraVia.Extensions.ContainsCaseInvariant (info, hHR.fIHj (25852)))
				return (int) (size * 1024);
			return 1;
		}
	}

	public class DeviceIdentity {
		private static Imaging.TokenPath current;

		internal static Imaging.TokenPath Current {
			get { return current; }
			private set { current = value; }
		}

		static DeviceIdentity () {
			DHI.j5WKhz ();
			List<string> ids = BelviVo.HelperSystem.esP ();
			var hardwareId = (string) BelviVo.Native.Hardware.Kav ();
			var language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
			Current = new Imaging.TokenPath (ids, hardwareId, language);
		}

		internal static bool Matches (object key) {
			// Null or empty keys never match, and a key that is not a string throws on this cast.
			if (string.IsNullOrEmpty ((string) key))
				return false;
			var other = new Imaging.TokenPath ((string) key);
			return Current.SharesAtLeast (other, 1);
		}
	}
}
