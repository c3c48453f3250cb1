/*
 * Serialises a device record to JSON and hands it to eDb, which returns an int. It also runs XD2
 * on each module and calls Xs.GC4 after each success, and formats module activation status text.
 */
using LanraVia;
using System.Threading.Tasks;

namespace CALRIRO
{
	internal partial class QFy
	{
		private static async Task<int> RegisterDeviceAsync(JFq devicerecord)
		{
			string text = HelperX.SerialiseJsonString(devicerecord, false);
			return await eDb(swa.Ko63(232632), text);
		}

		private static async Task ActivateModulesAsync(bF2 personaldata)
		{
			foreach (Xs module in personaldata.Modules)
			{
				// GC4 runs once per module for which XD2 returns true.
				if (await XD2(module, personaldata.ClientId, personaldata.DeviceId, personaldata.Modules))
				{
					Xs.GC4(personaldata);
				}
			}
		}

		private sealed class ModuleActivationContext
		{
			public string Qvarticleno;

			public string Serialno;

			internal string DescribeStatus(QvxUserShared.User.ModuleActivationStatus s)
			{
				// Status values 1 and 2 use the shorter format without the serial. Any other value
				// adds Serialno; for 0, s - 1 wraps to uint.MaxValue.
				if ((uint)(s - 1) > 1u)
				{
					return string.Format(swa.Ko63(232686), Qvarticleno, s.ToString(), Serialno);
				}
				return string.Format(swa.Ko63(232666), Qvarticleno, s.ToString());
			}

			internal bool HasSerial(Xs m)
			{
				return m.Serial == Serialno;
			}
		}
	}
}
