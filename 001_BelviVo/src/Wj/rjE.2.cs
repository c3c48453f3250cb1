using System;
using System.Threading.Tasks;
using LanraVia.User.UserSpace.UserInterfaces;
using LanraVia.User.Functions;
using LanraVia.User;
using LanraVia;
using Newtonsoft.Json;
using System.Timers;
using LanraVia.MainWindowManager;
using QvzWin;
using System.Security.Cryptography;
using GarX;
using QvzLib;
using System.Runtime;
using System.Runtime.InteropServices;

namespace Wj
{
	partial class rjE : UserInterface, IUserInterface
	{
		/// <summary>
		/// Returns the Id of the record qvprocsingleresult yields for the JSON-serialised client,
		/// or 0 when it yields null.
		/// </summary>
		private static async Task<int> TwPersistentClientProcedure(tjO client)
		{
			var clientrecord = await rjE.qvprocsingleresult<tjO>(System.Guid.Empty,
				LanraVia.HelperX.SerialiseJsonString(client));
			return (clientrecord != null ? clientrecord.Id : 0);
		}

		public static async Task<bool> TwPersistentFindAndSetOperator(NO personaldata, LanraVia.User.Authentification auth)
		{
			// A nonzero ClientId counts as already set.
			if (personaldata.ClientId != 0)
				return (true);
			// Only a positive JtlKunde leads to a client lookup; otherwise false is returned.
			if(personaldata.JtlKunde > 0)
			{
				var client = new tjO();
				client.JtlKunde = personaldata.JtlKunde;
				client.Email = auth.Username;
				// A null record leaves ClientId at 0, so false is returned.
				personaldata.ClientId = await TwPersistentClientProcedure(client);
				return (personaldata.ClientId > 0);
			}
			return (false);
		}


		public static async Task<ojm> PersistentConnectGlobal(wF deviceid, string creator)
		{
			var devicerecord = await rjE.PersistentFindDevice(deviceid);

			// An unknown device is registered with creator and then looked up again; that second
			// result is returned even if it is null.
			if (devicerecord == null)
			{
				await rjE.PersistentRegisterDevice(deviceid, creator);
				devicerecord = await rjE.PersistentFindDevice(deviceid);
			}
			return (devicerecord);
		}
	}
}
