using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Imaging
{
	internal partial class ActivationService
	{
		/// <summary>
		/// Turns an activation request into a status message, checking in order: a reserved product
		/// name, modules the client already holds, the whitelist, then the server record for the
		/// serial.
		/// </summary>
		private static async Task<string> QplugClick(string qvarticleno, string serialno, ClientActivation personaldata)
		{
			ActivationContext _Ac = new ActivationContext();
			_Ac.ProductName = qvarticleno;
			_Ac.SerialNumber = serialno;
			// The reserved product name returns before any module lookup or network call.
			if (_Ac.ProductName == StringResources.Lookup(214970))
			{
				return StringResources.Lookup(214986);
			}
			Func<QvxUserShared.User.ModuleActivationStatus, string> zAlertMsg = _Ac.FormatStatusMessage;
			List<ModuleLicense> modules = personaldata.Modules;
			// A null module list counts as no match, so the lookup falls through to the whitelist
			// and server checks.
			ModuleLicense xftcData2 = ((modules == null) ? null : modules.FirstOrDefault(_Ac.MatchesSerial));
			if (xftcData2 != null)
			{
				return zAlertMsg(xftcData2.ActivationStatus);
			}
			if (ModuleLicenseChecker.IsWhitelisted(_Ac.ProductName))
			{
				return zAlertMsg(QvxUserShared.User.ModuleActivationStatus.Activated);
			}
			ModuleLicense token = await FindModuleAsync(_Ac.SerialNumber);
			if (token == null)
			{
				return zAlertMsg(QvxUserShared.User.ModuleActivationStatus.ErrorUnknownSerialNo);
			}
			if (!ModuleLicenseChecker.MatchesArticleNo(token.QvArticleNo, _Ac.ProductName))
			{
				return zAlertMsg(QvxUserShared.User.ModuleActivationStatus.ErrorArticleNoMismatch);
			}
			// Status rules run first because every branch below depends on the resulting
			// ActivationStatus.
			token.ApplyStatusRules();
			await ActivateDeviceAsync(token, personaldata.ClientId, personaldata.DeviceId);
			token.OrderStatus = StringResources.Lookup(14020);
			ModuleLicenseChecker.RefreshModuleList(personaldata);
			// The enum's default value takes the fresh-activation path, and the module is added
			// only if CanActivateModuleAsync succeeds.
			if (token.ActivationStatus == default(QvxUserShared.User.ModuleActivationStatus))
			{
				if (!await CanActivateModuleAsync(token, personaldata.ClientId, personaldata.DeviceId, personaldata.Modules))
				{
					return zAlertMsg(QvxUserShared.User.ModuleActivationStatus.ErrorDb);
				}
				personaldata.Modules.Add(token);
				return zAlertMsg(QvxUserShared.User.ModuleActivationStatus.Activated);
			}
			// Only Available and Useless go on to be recorded for this client; any other status is
			// returned unchanged.
			if (token.ActivationStatus != QvxUserShared.User.ModuleActivationStatus.Available && token.ActivationStatus != QvxUserShared.User.ModuleActivationStatus.Useless)
			{
				return zAlertMsg(token.ActivationStatus);
			}
			token.ClientId = personaldata.ClientId;
			ModuleLicense mtk = token;
			mtk.Id = await CountActivationsAsync(token);
			personaldata.Modules.Add(token);
			return zAlertMsg(token.ActivationStatus);
		}

		private static async Task<int> InitActivationInDb(ModuleActivation activation)
		{
			string st = LanraVia.HelperX.SerialiseJsonStringFull<ModuleActivation>(activation);
			// This is the same object as activation, so the Id set on it is the one read back from
			// activation.
			ModuleActivation xpersonaldata = activation;
			int num = await WriteDataAsync(StringResources.Lookup(215014), st);
			xpersonaldata.Id = num;
			return activation.Id;
		}

		private static async Task<int> PostQueryAsync(string query, string data)
		{
			// The data is URL-escaped because it is placed in a formatted request body together
			// with the query and LicenseSource.
			string sendData = Uri.EscapeDataString(data);
			string strXml = string.Format(StringResources.Lookup(215044), (object)query, (object)sendData, LicenseSource);
			LanraVia.HelperWeb.DownloadResult result = await LanraVia.HelperWeb.DownloadAsyncPost(StringResources.Lookup(215106), strXml, StringResources.Lookup(215184));
			// A failed download returns 0; a reply containing the error marker, or any reply that
			// is not an integer, throws with the reply text as the message.
			if (!result.IsOk)
			{
				return 0;
			}
			if (result.ResultAsString.Contains(StringResources.Lookup(215254)))
			{
				throw new Exception(result.ResultAsString);
			}
			int ResidToken;
			if (!int.TryParse(result.ResultAsString, out ResidToken))
			{
				throw new Exception(result.ResultAsString);
			}
			return ResidToken;
		}
	}
}
