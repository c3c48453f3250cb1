using System.Net.Http;
using System.Net.Http.Headers;

namespace LanraVia
{
    /// <summary>
    /// Http clients for services that want the account's authorization (a bearer token) with every
    /// request.
    /// </summary>
    public static class MyHttpClient
    {
        public static HttpClient GetInstance(AuthenticationHeaderValue authorization)
        {
            var client = new HttpClient();
            client.DefaultRequestHeaders.Authorization = authorization;
            return client;
        }
    }
}
