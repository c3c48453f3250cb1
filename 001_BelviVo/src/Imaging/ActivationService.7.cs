using LanraVia.User;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Imaging
{
	internal partial class ActivationService
	{
		internal async static Task<ModuleLicense> FindModuleAsync(string serialno)
		{
			return await QueryAsync<ModuleLicense>(StringResources.Lookup(215578), serialno);
		}

		public async static Task<List<ModuleLicense>> GetClientSerialsAsync(int clientid)
		{
			ModuleLicense[] serials = await QueryAsync<ModuleLicense[]>(StringResources.Lookup(215620), clientid.ToString());
			if (serials == null)
			{
				return new List<ModuleLicense>();
			}
			// One batched activation query covers every licence, keyed by the joined licence ids
			// values.
			string codes = string.Join((string)StringResources.Lookup(12044), serials.Select((ModuleLicense _) => _.Id));
			ModuleActivation[] orderList = await QueryAsync<ModuleActivation[]>(StringResources.Lookup(215656), codes);
			foreach (ModuleLicense item2 in serials)
			{
				ModuleLicense item = item2;
				// Activations are matched to each licence by its id, so a licence with no
				// matching activation, or a failed activation query, gets an empty list rather
				// than null.
				item.SetActivations((orderList == null) ? new List<ModuleActivation>() : orderList.Where((ModuleActivation _) => _.ModuleId == item.Id).ToList());
				// Lock state takes precedence: any nonzero Locked gives one status regardless of
				// the key, and only unlocked licences are split by KeyValidator.IsValidKey.
				item.OrderStatus = (string)((item.Locked == 0) ? (KeyValidator.IsValidKey(item.Serial) ? StringResources.Lookup(14020) : StringResources.Lookup(14040)) : StringResources.Lookup(14076));
				_ = item.MaxUsage;
			}
			return serials.ToList();
		}

		internal async static Task<int> AuthenticateAsync(Authentification auth, int jtlkunde)
		{
			// Unauthenticated callers get 0 without submitting anything.
			if (!auth.IsOk)
			{
				return 0;
			}
			try
			{
				UserAccount val = new UserAccount();
				val.JtlKunde = jtlkunde;
				return await ShutdownClientAsync(val);
			}
			catch (Exception)
			{
				throw;
			}
		}
	}
}
