/*
 * Links personal data to a server-side client id by posting a device registration as JSON, and
 * fetches a device record, creating one when the first lookup returns null. upsertPersonalData
 * relies on createOrUpdatePersonalData, whose returned id decides success.
 */
using System.Threading.Tasks;
using LanraVia;

namespace id
{
    partial class Ddp
    {
        public static async Task<bool> upsertPersonalData(PersonalData personaldata, LanraVia.User.Authentification auth)
        {
            // A nonzero ClientId counts as already linked, so no request is sent.
            if (personaldata.ClientId != 0) return true;
            if (personaldata.JtlKunde <= 0) return false;

            var currentdevice = new DeviceRegistration();
            currentdevice.JtlKunde = personaldata.JtlKunde;
            currentdevice.Email = auth.Username;

            var x = await createOrUpdatePersonalData(currentdevice);
            personaldata.ClientId = x;

            return personaldata.ClientId > 0;
        }

        public static async Task<int> createOrUpdatePersonalData(DeviceRegistration client)
        {
            var a = HelperX.SerialiseJsonString<DeviceRegistration>(client, false);
            var result = await apiPostRequestAsync<DeviceRegistration>("/FDP_Device_create.php", a);
            // A null response maps to 0, which upsertPersonalData reports as false.
            return result == null ? 0 : result.Id;
        }

        public static async Task<DeviceRecord> getOrCreateDeviceRecord(DeviceIdentifier deviceid, string creator)
        {
            var y = await getDeviceRecord(deviceid);
            if (y != null) return y;

            // The created record is not used directly; the second lookup's result is returned as
            // is, null included.
            await createDeviceRecord(deviceid, creator);
            y = await getDeviceRecord(deviceid);
            return y;
        }
    }
}
