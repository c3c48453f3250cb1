/*
 * Works out a module activation outcome for an article number and serial, and returns it as a
 * formatted status message. A serial already in the personal data's module list is answered from
 * its stored status. Otherwise the serial is looked up through Ddp.s4d and its article number is
 * compared with the requested one before the module is processed and possibly added to that list.
 * fillmodulesreserved runs Ddp.n4q over every listed module.
 */
#nullable enable
using System;
using System.Linq;
using System.Threading.Tasks;

namespace id
{
	internal partial class Ddp
	{
		/// <summary>
		/// Activate module if it's not already active.
		/// </summary>
		/// <returns>A localized message</returns>
		public async Task<string> ActivateModule(string qvarticleno, string serialno, O8 personaldata)
		{
			if (qvarticleno == Kc9.XpSl(3760))
			{
				return Kc9.XpSl(216978);
			}

			// Activated-locally and demo states use a format without the serial; every other state
			// also passes the serial as a third argument.
			Func<QvxUserShared.User.ModuleActivationStatus, string> statusText = (QvxUserShared.User.ModuleActivationStatus s) =>
				(s == QvxUserShared.User.ModuleActivationStatus.ActivatedAtLocalMachine || s == QvxUserShared.User.ModuleActivationStatus.ActivatedDemo)
					? string.Format(Kc9.XpSl(216928), qvarticleno, s.ToString())
					: string.Format(Kc9.XpSl(216948), qvarticleno, s.ToString(), serialno);

			// Find matching module
			sG? poco_local = personaldata.Modules.FirstOrDefault((sG m) => m.Serial == serialno);
			// Returning the stored status here means repeated calls for the same serial never add
			// a duplicate entry.
			if (poco_local != null)
			{
				// Module is already registered
				return statusText(poco_local.ActivationStatus);
			}

			if (n6.bpW(qvarticleno))
			{
				return statusText(QvxUserShared.User.ModuleActivationStatus.Activated);
			}

			sG? poco_from_cloud = await Ddp.s4d(serialno);
			if (poco_from_cloud == null)
			{
				return statusText(QvxUserShared.User.ModuleActivationStatus.ErrorUnknownSerialNo);
			}
			if (!n6.SpN(poco_from_cloud.QvArticleNo, qvarticleno))
			{
				return statusText(QvxUserShared.User.ModuleActivationStatus.ErrorArticleNoMismatch);
			}

			poco_from_cloud.v9();
			await Ddp.B4Q(poco_from_cloud, personaldata.ClientId, personaldata.DeviceId);
			poco_from_cloud.OrderStatus = Kc9.XpSl(150);
			sG.M3(personaldata);

			if (poco_from_cloud.ActivationStatus == QvxUserShared.User.ModuleActivationStatus.Activated)
			{
				// If n4q fails, ErrorDb is returned and the module is not added, although v9, B4Q
				// and M3 have already run.
				if (!await Ddp.n4q(poco_from_cloud, personaldata.ClientId, personaldata.DeviceId))
				{
					return statusText(QvxUserShared.User.ModuleActivationStatus.ErrorDb);
				}
				personaldata.Modules.Add(poco_from_cloud);
				return statusText(QvxUserShared.User.ModuleActivationStatus.Activated);
			}

			// Only Available or Useless modules get the client id and an Id from e4o before being
			// listed; other statuses are reported without being added.
			if (poco_from_cloud.ActivationStatus == QvxUserShared.User.ModuleActivationStatus.Available
				|| poco_from_cloud.ActivationStatus == QvxUserShared.User.ModuleActivationStatus.Useless)
			{
				poco_from_cloud.ClientId = personaldata.ClientId; // Update clientid in personaldata
				poco_from_cloud.Id = await Ddp.e4o(poco_from_cloud);
				personaldata.Modules.Add(poco_from_cloud);
			}
			return statusText(poco_from_cloud.ActivationStatus);
		}

		public async Task fillmodulesreserved(O8 personaldata)
		{
			foreach (sG module in personaldata.Modules)
			{
				// M3 runs once for each module where n4q returns true; false results are skipped
				// without being reported.
				if (await Ddp.n4q(module, personaldata.ClientId, personaldata.DeviceId))
				{
					sG.M3(personaldata);
				}
			}
		}
	}
}
