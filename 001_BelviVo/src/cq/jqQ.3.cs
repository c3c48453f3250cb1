/*
 * Async helpers that attach ids to records. UploadPersonalData fills a missing client id from the
 * customer number and login name. RegisterDevice reuses any module with the same serial, or else
 * gives the new one an id. UploadModules sends modules one by one.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SimpleAuth;

using Eto.Drawing;
using Eto.Forms;

using LanraVia;


namespace cq
{
	internal partial class jqQ
	{
		static async  public Task<bool> UploadPersonalData(Kq5 personaldata, LanraVia.User.Authentification auth)
		{
			bool result = false;

			// The lookup runs only when no client id is set and JtlKunde is positive.
			if (personaldata.ClientId == 0)
			{
				if (personaldata.JtlKunde > 0)
				{
					nf0 pgr = new nf0();
					pgr.JtlKunde = personaldata.JtlKunde;
					pgr.Email = (string)auth.Username;
					Kq5 xeg = personaldata;
					int bob = await jqQ.n0x(pgr);
					xeg.ClientId = bob;
				}
			}

			// This is checked again because n0x may return 0.
			if (personaldata.ClientId == 0)
			{
				MessageBox.Show("no Id");
			}
			else
			{
				result = true;
			}
			return result;
		}

		static async  public Task<fn> RegisterDevice(pqp devicerecord)
		{
			fn module = (fn)pq6.JpV(devicerecord.Id, devicerecord.Created);

			int bid = 0;

			// A non-null result means this serial is already known, so that record is returned.
			fn result = await jqQ.i0f(module.Serial);

			if (result != null) // if module exists
			{
				await jqQ.H01(result, bid, devicerecord.Id);
				return result;
			}
			else
			{
				module.Id = await jqQ.X0m(module);

				List<fn> listmodule = new List<fn>();

				await jqQ.S03(module, bid, devicerecord.Id, listmodule);
			}

			return module;
		}

		static public async Task UploadModules(List<fn> modules)
		{
			foreach (var module in modules)
			{
				// Modules where qI() is true are skipped, and the upload result is ignored.
				if (module.qI())
				{
					continue;
				}

				if (module.ib())
				{
					var result = await jqQ.r0Y(module.JT());
				}
			}
		}
	}
}
