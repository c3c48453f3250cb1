/*
 * Creates activation records that link a module to a client and device. ActivateModuleAsync gets
 * the module a fresh id from e4o when its client differs or its id is zero, builds the record,
 * takes the record's id from p4Z and attaches it to the module with HR. The other methods post or
 * request activations.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia;
using QvxUserShared.User;

namespace id
{
	internal partial class Ddp
	{
		internal static async Task<bool> ActivateModuleAsync(sG module, int clientid, int deviceid)
		{
			// Any non-default activation status returns false with nothing changed.
			if (module.ActivationStatus != default(ModuleActivationStatus))
			{
				return false;
			}
			if (module.ClientId != clientid || module.Id == 0)
			{
				module.ClientId = clientid;
				module.Id = await e4o(module);
			}
			wwS activation = new wwS();
			activation.Created = module.Kc() ? module.Created : DateTime.Now;
			activation.ModuleId = module.Id;
			activation.ClientId = clientid;
			activation.DeviceId = deviceid;
			activation.Id = await p4Z(activation);
			// A zero or negative id counts as failure, so HR is skipped.
			if (activation.Id <= 0)
			{
				return false;
			}
			module.HR(activation);
			return true;
		}

		internal static async Task SavePendingActivationsAsync(List<sG> modules)
		{
			foreach (sG module in modules)
			{
				// Each qualifying module's gy() result goes to p4Z in list order, one awaited call
				// at a time.
				if (!module.Kc() && module.b7())
				{
					await p4Z(module.gy());
				}
			}
		}

		internal static async Task RequestActivationAsync(sG module, int clientid, int deviceid)
		{
			wwS request = new wwS
			{
				ModuleId = module.Id,
				ClientId = clientid
			};
			request.DeviceId = deviceid;
			string json = HelperX.SerialiseJsonString<wwS>(request, false);
			wwS result = await D4j<wwS>(Kc9.XpSl(217006), json);
			// A null response leaves the module unchanged.
			if (result != null)
			{
				module.HR(result);
			}
		}

		internal static async Task<int> PostActivationAsync(wwS activation)
		{
			string json = HelperX.SerialiseJsonString<wwS>(activation, false);
			activation.Id = await L4J(Kc9.XpSl(217038), json);
			return activation.Id;
		}
	}
}
