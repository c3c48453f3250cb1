/*
 * Sends telemetry records to a remote HTTP endpoint. Each method serializes one record with
 * Newtonsoft.Json, stamps it with the current UTC time, and posts it as UTF-8 JSON with a key
 * header and a ten-second timeout. Both methods report the outcome as a bool, so a failed send
 * never reaches the caller as an exception.
 */
using System;
using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json;
using System.Text;

namespace LanraVia.Live.Azure.Internal
{
    /// <summary>
    /// Payload shape for AddQvInternalRecord; its property names become the JSON field names.
    /// </summary>
    internal class QvInternalRecord
    {
        public string Sender { get; set; }
        public string Ip { get; set; }
        public string Message { get; set; }
        public string Info { get; set; }
        public DateTime Time { get; set; }
    }

    /// <summary>
    /// Payload shape for AddQvUsage, serialized the same way.
    /// </summary>
    internal class QvUsageRecord
    {
        public string Serial { get; set; }
        public string Module { get; set; }
        public string Version { get; set; }
        public DateTime Time { get; set; }
    }

    public class QvInternal
    {
        public async static Task<bool> AddQvInternalRecord(string sender, string ip, string message, string info)
        {
            
            try
            {
                string json = JsonConvert.SerializeObject(
                    new QvInternalRecord {
                        Sender = sender,
                        Ip = ip,
                        Message = message,
                        Info = info,
                        Time = DateTime.UtcNow
                    }
                );

                string uri = "https://telemetry.example/api/internal";

                // A new HttpClient is created and disposed on each call, so the header and timeout
                // set below apply only to this one request.
                using (var httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Add("x-functions-key", "<function-key>");
                    httpClient.Timeout = TimeSpan.FromSeconds(10);

                    var content = new StringContent(json, Encoding.UTF8, "application/json");
                    var result = await httpClient.PostAsync(uri, content);

                    // Returns true only for a 2xx status, and false for any other status.
                    // Serialization errors, network failures and timeouts fall into the empty
                    // catch and also give false.
                    if (result != null)
                        return result.IsSuccessStatusCode;
                } 

            }
            catch (Exception ex)
            {
            }

            return false;            
        }

        /// <summary>
        /// Uses the same send path as AddQvInternalRecord but posts a usage record to a separate
        /// endpoint.
        /// </summary>
        public async static Task<bool> AddQvUsage(string serial, string module, string version)
        {

            try
            {
                string json = JsonConvert.SerializeObject(
                    new QvUsageRecord
                    {
                        Serial = serial,
                        Module = module,
                        Version = version,
                        Time = DateTime.UtcNow
                    }
                );

                string uri = "https://telemetry.example/api/usage";

                using (var httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Add("x-functions-key", "<function-key>");
                    httpClient.Timeout = TimeSpan.FromSeconds(10);

                    var content = new StringContent(json, Encoding.UTF8, "application/json");
                    var result = await httpClient.PostAsync(uri, content);

                    if (result != null)
                        return result.IsSuccessStatusCode;
                }

            }
            catch (Exception ex)
            {
            }

            return false;
        }      

    }
}
