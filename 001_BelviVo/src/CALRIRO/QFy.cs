/*
 * Builds a client object from a customer number and awaits an int result for it only when
 * authentication succeeds, serialises a client to JSON and posts it, and collects distinct device
 * ids across module activations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using LanraVia.User;
namespace CALRIRO
{
	internal partial class QFy
	{
		private static object firstStoredValue = swa.Ko63(31532);

		private static object secondStoredValue = swa.Ko63(31606);

		internal static async Task<int> ResolveClientAsync(Authentification auth, int jtlkunde)
		{
			int result = 0;
			// If auth.IsOk is false, no client is built or sent and the method returns 0.
			if (auth.IsOk)
			{
				tQL client = new tQL();
				client.JtlKunde = jtlkunde;
				result = await MD6(client);
			}
			return result;
		}

		private static async Task<int> PostClientAsync(tQL client)
		{
			string data = LanraVia.HelperX.SerialiseJsonString<tQL>(client, false);
			return await eDb(swa.Ko63(232312), data);
		}

		internal static List<int> GetDeviceIds(List<Xs> modules)
		{
			List<int> deviceIds = new List<int>();
			foreach (Xs module in modules)
			{
				foreach (MQG activation in module.Activations)
				{
					// Keeps each device id once, in first-seen order; for example, activations 5,
					// 3, 5 yield [5, 3].
					if (!deviceIds.Contains(activation.DeviceId))
					{
						deviceIds.Add(activation.DeviceId);
					}
				}
			}
			return deviceIds;
		}
	}
}
