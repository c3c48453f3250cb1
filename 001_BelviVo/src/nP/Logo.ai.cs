/*
 * Works out a module's activation status for a user's data, and posts data to a web endpoint to
 * get back a numeric id. ActivateModuleAsync checks the user's stored modules first, then looks up
 * a module by serial number and checks that its article number matches. A match is updated and
 * added to the user's module list, and the status comes back as its enum name. PostQueryAsync
 * returns 0 when the download fails and throws on an unusable reply.
 */
namespace nP
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;


	using Newtonsoft.Json;

	using LanraVia;

	using QvxUserShared.User;

	internal partial class jPR
	{
		private static async Task<string> ActivateModuleAsync(string qvarticleno, string serialno, WPC personaldata)
		{
			if (qvarticleno == GqN.tDvw(211270))
			{
				return GqN.tDvw(211286);
			}

			// Each return goes through this helper, so callers get the enum name as text, e.g.
			// Activated gives "Activated".
			string LHG(ModuleActivationStatus status) => status.ToString();

			List<bJ> modules = personaldata.Modules;
			// A null list counts as no match; the first module with an equal article number wins.
			bJ externalModuleObject = modules != null ? modules.FirstOrDefault(m => m.QvArticleNo == qvarticleno) : null;

			if (externalModuleObject != null)
			{
				return LHG(externalModuleObject.ActivationStatus);
			}

			if (BP0.FDu(qvarticleno))
			{
				return LHG(ModuleActivationStatus.Activated);
			}

			bJ internalModuleObject = await jPR.vPC(serialno);

			if (internalModuleObject == null)
			{
				return LHG(ModuleActivationStatus.ErrorUnknownSerialNo);
			}

			if (!BP0.XDq(internalModuleObject.QvArticleNo, qvarticleno))
			{
				return LHG(ModuleActivationStatus.ErrorArticleNoMismatch);
			}

			internalModuleObject.G5();
			await jPR.NPJ(internalModuleObject, personaldata.ClientId, personaldata.DeviceId);
			internalModuleObject.OrderStatus = GqN.tDvw(5354);
			bJ.g7(personaldata);

			// A failed store returns ErrorDb before the module is added to the user's list.
			if (internalModuleObject.ActivationStatus == ModuleActivationStatus.Unknown)
			{
				if (!await jPR.tPM(internalModuleObject, personaldata.ClientId, personaldata.DeviceId, personaldata.Modules))
				{
					return LHG(ModuleActivationStatus.ErrorDb);
				}

				personaldata.Modules.Add(internalModuleObject);
				return LHG(ModuleActivationStatus.Activated);
			}

			// Modules with any other status are not added; their status is returned as it is.
			if (internalModuleObject.ActivationStatus == ModuleActivationStatus.Available || internalModuleObject.ActivationStatus == ModuleActivationStatus.Useless)
			{
				internalModuleObject.ClientId = personaldata.ClientId;
				internalModuleObject.Id = await jPR.vP6(internalModuleObject);
				personaldata.Modules.Add(internalModuleObject);
			}

			return LHG(internalModuleObject.ActivationStatus);
		}

		private static async Task<int> ReportActivationAsync(N0v activation)
		{
			string ETc =
				HelperX.SerialiseJsonStringFull<N0v>
				(
				    activation
				);

			// The assignment stores the returned id on the activation and also returns it.
			return activation.Id = await jPR.cPN(GqN.tDvw(211314), ETc);
		}

		private static async Task<int> PostQueryAsync(string data, string query)
		{
			string payload = (string)LanraVia.HelperX.M9L_(data);

			LanraVia.HelperWeb.DownloadResult q54e = await LanraVia.HelperWeb.DownloadAsyncPost(GqN.tDvw(211406), String.Format(GqN.tDvw(211344), query, payload, jPR.kPT),
				GqN.tDvw(211484)
			);

			if (!q54e.Success)
			{
				return 0;
			}

			string qWyB = q54e.Content;

			if (qWyB == GqN.tDvw(211554))
			{
				throw new Exception(qWyB);
			}

			// A reply that is not an integer is thrown with the reply as the message.
			if (!int.TryParse(qWyB, out var PqgT))
			{
				throw new Exception(qWyB);
			}

			return PqgT;
		}
	}
}
