/*
 * Serializes device, module-license and user-account records to JSON and passes each to
 * WriteDataAsync with a destination looked up from StringTable, returning that call's integer
 * result. UploadDevice first assembles a ClientMachine from a TokenPath.
 */
using Newtonsoft.Json;
using LanraVia.User;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using static LanraVia.HelperX;

namespace Imaging
{
    partial class ActivationService {


        static public async Task<int> UploadDevice(TokenPath deviceid, string mashinename)
        {
            // The joined TokenPath becomes the fingerprint, while its prefix and suffix fill Os
            // and Lang.
            return await RemoveDeviceAsync(new ClientMachine
            {
                Fingerprint = deviceid.Join,
                Mashinename = mashinename,
                Os = deviceid.Prefix,
                Lang = deviceid.Suffix
            });

        }


        /// <summary>
        /// Serializes the whole record and returns WriteDataAsync's result unchanged.
        /// </summary>
        static async Task<int> RemoveDeviceAsync(ClientMachine devicerecord)
        {
            string json = LanraVia.HelperX.SerialiseJsonStringFull(devicerecord);
            return await WriteDataAsync(StringTable.Lookup(215272), json);

        }

        static async Task<int> ProcessQueue()
        {
            throw new Exception(StringTable.Lookup(215306));
        }

        static async Task<int> CheckConnection()
        {
            throw new Exception(StringTable.Lookup(215306));
        }

		static async Task<int> updatemoduleusage(ModuleLicense module)
		{
                // Defaults are written into the caller's object before serializing: a MaxUsage of
                // 0 becomes 1, and a Created before year 2000 (such as an unset DateTime, year 1)
                // becomes the current UTC time.
                if (module.MaxUsage == 0)
                 module.MaxUsage = 1;

                if (module.Created.Year < 2000)
                    module.Created = DateTime.UtcNow;

                var json = LanraVia.HelperX.SerialiseJsonStringFull(module);

                return await WriteDataAsync(StringTable.Lookup(215392), json);

		}

        static async Task<int> updateuserdata(UserAccount client)
        {
            string json = LanraVia.HelperX.SerialiseJsonStringFull(client);

            return await WriteDataAsync(StringTable.Lookup(215354), json);

        }
    }
}
