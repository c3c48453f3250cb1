using System;
using System.Threading.Tasks;
using LanraVia.Geo;
using Newtonsoft.Json;

namespace LanraVia.Live.Azure
{
    /// <summary>
    /// The client of the location sharing service: a shared position is a record of its table,
    /// added once (with name and the keys it is shared with) and then updated under its id.
    /// </summary>
    public class AzureRestClient
    {
        const string TableUrl = "https://live.example/tables/LocationRecord";

        /// <summary>
        /// Sends the position: without a record id a new record is added and its id is handed back
        /// as NewRecordId; with one, that record gets the new position and message. The result
        /// action hears first that the sending started (Done false), then how it ended.
        /// </summary>
        public async Task ShareMyLocation(string recordid, Coordinate location, string name, string sharedwith, Action<AzureResult> result, string message)
        {
            result(new AzureResult { Status = name });
            bool isnew = string.IsNullOrEmpty(recordid);
            string json = isnew
                ? JsonConvert.SerializeObject(new LocationRecordLong { Location = HelperAzure.LocationToString(location), Name = name, SharedWith = sharedwith, Message = message })
                : JsonConvert.SerializeObject(new LocationRecordShort { Location = HelperAzure.LocationToString(location), Message = message });
            var answer = await HelperWeb.DownloadAsyncPost(isnew ? TableUrl : TableUrl + "/" + recordid, json, "application/json");
            var done = new AzureResult { Done = true, Ok = answer.IsOk, Status = answer.IsOk ? name : answer.ErrorMessage };
            if (answer.IsOk && isnew)
                done.NewRecordId = JsonConvert.DeserializeObject<LocationRecordFull>(answer.ResultAsString)?.Id;
            result(done);
        }
    }
}
