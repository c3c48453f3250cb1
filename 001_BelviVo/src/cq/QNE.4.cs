using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace cq
{
	public partial class QNE
	{
		#region Methods

		public async Task RefreshDevicesAsync()
		{
			// EtE gets false only at the end, so an exception before then leaves the busy
			// indicator showing.
			EtE?.Invoke(true);

			var modules = await jqQ.b05(bhb().ClientId);

			foreach (var deviceId in jqQ.P0q(modules))
			{
				var deviceSettings = new Kq5();
				deviceSettings.ClientId = bhb().ClientId;
				deviceSettings.DeviceId = deviceId;
				deviceSettings.Modules = modules;
				fn.m8(deviceSettings);

				// The selected modules are saved once per device inside the loop, so an account
				// with N devices repeats this save N times.
				await jqQ.o0Q(modules.Where(IsSelectedModule).ToList());
			}

			// The module list is fetched again after the per-device pushes, so the stored copy
			// reflects any change those pushes made.
			var current = bhb();
			current.Modules = await jqQ.b05(bhb().ClientId);

			fn.m8(bhb());
			itD?.Invoke();
			Oh2();
			EtE?.Invoke(false);
		}

		public async Task SaveModulesAsync(List<fn> modules)
		{
			EtE?.Invoke(true);

			await jqQ.o0Q(modules);

			fn.m8(bhb());
			itD?.Invoke();
			Oh2();
			EtE?.Invoke(false);
		}

		public async Task SaveAuthenticationAsync()
		{
			try
			{
				if (bhb().Verified || VhW())
				{
					bhb().Auth64 = hhc().UserPassword64;
					bhb().AuthEr64 = MhS().UserPassword64;

					await new aqJ((string)zte).Save(bhb());
				}
			}
			catch (Exception e)
			{
				BelviVo.Helper.Q5D(e, false, null);
			}
		}

		#endregion
	}
}
