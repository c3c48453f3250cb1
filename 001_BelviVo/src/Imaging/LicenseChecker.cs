/*
 * Decides from the current edition's module license whether to show maintenance or renewal
 * prompts. The static constructor loads the OEM list of previous setups once, and FindSetup picks
 * from that list the newest release dated within the support term. Check, ShouldNotify and
 * CheckSupportExpired each read the license afresh and send any message through
 * ShowSupportMessage.
 */
using Eto.Forms;
using LanraVia.Localization;
using BelviVo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Imaging
{
    public class LicenseChecker
    {
		static List<ReleaseInfo> previousSetups;

		static LicenseChecker()
		{
			Bootstrapper.Initialize();
			previousSetups = QvxApp.OemConfig.AllPreviousSetups;
		}

		public LicenseChecker()
		{
			Bootstrapper.Initialize();
		}

		public static void Check()
		{
			ModuleLicense supportInfo = (ModuleLicense)((IProductEdition)QvxApp.ActualVersion).GetLicense();
			Version v = (Version)HelperAssemblies.QvxAssemblyVersion;
			if (supportInfo == null)
			{
				return;
			}
			if (supportInfo.IsTrialArticle() || supportInfo.IsExpired())
			{
				return;
			}

			if (supportInfo.IsExpiredSoon())
			{
				ReleaseInfo latestVersion = FindSetup(supportInfo.Expires);
				// The download offer and the edition change happen only when the running assembly
				// is newer than the last release dated within the support term.
				if (v > latestVersion.Version)
				{
					string text = string.Format(AppResources.Maintenance1 + StringTable.Lookup(1378) + AppResources.Maintenance2, v, supportInfo.Expires, latestVersion.BuildDownloadPath());
					ShowSupportMessage(text, supportInfo.QvArticleNo, "");
					if (Helper.ConfirmAction(string.Format(AppResources.Maintenance3, latestVersion.BuildDownloadPath()), null, MessageBoxDefaultButton.OK))
					{
						Helper.OpenUrl(latestVersion.BuildDownloadPath());
					}
					// Replaces the active edition after the prompts, whatever the user answered.
					QvxApp.ActualVersion = new BasicEdition2();
				}
				return;
			}

			TimeSpan remaining = supportInfo.Expires - DateTime.Now;
			// Rounding sets the threshold: 27.6 days rounds to 28 and shows nothing, while 27.4
			// rounds to 27 and shows the renewal prompt with the coupon.
			double days = Math.Round(remaining.TotalDays);
			if (days >= 28d)
			{
				return;
			}
			ShowSupportMessage(string.Format(AppResources.Maintenance4, supportInfo.Name, days), supportInfo.QvArticleNo, QvxApp.OemConfig.ShopRenewalCoupon);
		}

		/// <summary>
		/// Returns false, after showing a message, only when the license expires soon and the given
		/// version is newer than the release found for its expiry.
		/// </summary>
		public static bool ShouldNotify(object version)
		{
			ModuleLicense supportInfo = (ModuleLicense)((IProductEdition)QvxApp.ActualVersion).GetLicense();
			if (supportInfo.IsExpired())
			{
				return true;
			}
			if (!supportInfo.IsExpiredSoon())
			{
				return true;
			}
			DateTime expires = supportInfo.Expires;
			ReleaseInfo latestVersion = FindSetup(expires);
			if (!((Version)version > latestVersion.Version))
			{
				return true;
			}
			ShowSupportMessage(string.Format(AppResources.Maintenance1, version, expires), supportInfo.QvArticleNo, "");
			return false;
		}

		public static bool CheckSupportExpired()
		{
			ModuleLicense supportInfo = (ModuleLicense)((IProductEdition)QvxApp.ActualVersion).GetLicense();
			if (supportInfo.IsExpired())
			{
				return true;
			}
			if (!supportInfo.IsExpiredSoon())
			{
				return true;
			}
			ShowSupportMessage(string.Format(AppResources.SupportExpiredMessage, supportInfo.Expires), supportInfo.QvArticleNo, "");
			return false;
		}

		/// <summary>
		/// Starts from the newest setup, then keeps the last one dated on or before expires: with
		/// releases in January, March and June and an expiry in April, it returns March.
		/// </summary>
		static ReleaseInfo FindSetup(DateTime expires)
		{
			IOrderedEnumerable<ReleaseInfo> setups = previousSetups.OrderBy(s => s.Date);
			ReleaseInfo result = setups.Last();
			foreach (ReleaseInfo setup in setups)
			{
				if (setup.Date <= expires)
				{
					result = setup;
				}
			}
			return result;
		}

		static void ShowSupportMessage(object message, string articleNo = "DrasaZa X", string coupon = "")
		{
			// Adds the shop text, and the coupon line when a coupon is given, each after
			// StringTable entry 15008.
			string result = message + StringTable.Lookup(15008) + string.Format(AppResources.Maintenance5, QvxApp.OemConfig.ShopName);
			if (!string.IsNullOrEmpty(coupon))
			{
				result = result + StringTable.Lookup(15008) + string.Format(AppResources.Maintenance6, coupon);
			}
			if (Helper.ConfirmAction(result, null, MessageBoxDefaultButton.OK))
			{
				Helper.OpenUrl(QvxApp.OemConfig.Localize(articleNo));
			}
		}
	}
}
