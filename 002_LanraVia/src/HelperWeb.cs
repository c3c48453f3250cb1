using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace LanraVia
{
    /// <summary>
    /// Downloads and posts over HTTP for the portals, the live services and the updates. Every
    /// call answers with what it got; failures come back as a result that is not ok, never as an
    /// exception.
    /// </summary>
    public static class HelperWeb
    {
        /// <summary>
        /// How the answer is read: xml also parses ResultAsXml, image keeps only the bytes.
        /// </summary>
        public enum eWhat
        {
            text,
            xml,
            image,
            Content,
            AsString
        }

        public delegate bool NetworkOk();

        public class DownloadResult
        {
            public bool IsOk { get; internal set; }
            public string ErrorMessage { get; internal set; }
            public byte[] ResultAsBytes { get; internal set; }
            public string ResultAsString { get; internal set; }
            public XElement ResultAsXml { get; internal set; }
        }

        private static readonly HttpClient _client = CreateClient();
        private static NetworkOk _networkOk;

        /// <summary>
        /// When set, every request goes to this server (scheme, host and port) instead of the one
        /// its URL names; path and query stay as they are.
        /// </summary>
        public static Uri Server { get; set; }

        private static HttpClient CreateClient()
        {
            var client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
            client.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue("LanraVia", "1.0"));
            return client;
        }

        /// <summary>
        /// The app hands in how it knows that the network is there; without it every call is tried.
        /// </summary>
        public static void InitNetStuff(NetworkOk networkok)
        {
            _networkOk = networkok;
        }

        private static string Redirect(string url)
        {
            if (Server == null)
                return url;
            var b = new UriBuilder(url) { Scheme = Server.Scheme, Host = Server.Host, Port = Server.Port };
            return b.Uri.AbsoluteUri;
        }

        private static async Task<DownloadResult> SendAsync(HttpRequestMessage request, eWhat what)
        {
            var result = new DownloadResult();
            if (_networkOk != null && !_networkOk())
            {
                result.ErrorMessage = "No network";
                return result;
            }
            try
            {
                using (var response = await _client.SendAsync(request).ConfigureAwait(false))
                {
                    result.ResultAsBytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (what != eWhat.image)
                        result.ResultAsString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    result.IsOk = response.IsSuccessStatusCode;
                    if (!result.IsOk)
                        result.ErrorMessage = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                if (result.IsOk && what == eWhat.xml)
                    result.ResultAsXml = XElement.Parse(result.ResultAsString);
            }
            catch (Exception ex)
            {
                result.IsOk = false;
                result.ErrorMessage = ex.Message;
            }
            return result;
        }

        public static Task<DownloadResult> DownloadAsyncResult(string url, eWhat what = eWhat.text, string authorization = null)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, Redirect(url));
            if (!string.IsNullOrEmpty(authorization))
                request.Headers.TryAddWithoutValidation("Authorization", authorization);
            return SendAsync(request, what);
        }

        public static Task<DownloadResult> DownloadAsyncPost(string url, string body, string contenttype)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, Redirect(url))
            {
                Content = new StringContent(body ?? "", Encoding.UTF8, contenttype)
            };
            return SendAsync(request, eWhat.text);
        }

        /// <summary>
        /// Posts a form and hands a good JSON answer to onresult; false when the post failed.
        /// </summary>
        public static async Task<bool> DownloadAsyncJsonPost(string url, Action<DownloadResult> onresult, string body, string authorization)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, Redirect(url))
            {
                Content = new StringContent(body ?? "", Encoding.UTF8, "application/x-www-form-urlencoded")
            };
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            if (!string.IsNullOrEmpty(authorization))
                request.Headers.TryAddWithoutValidation("Authorization", authorization);
            var result = await SendAsync(request, eWhat.text).ConfigureAwait(false);
            if (!result.IsOk)
                return false;
            onresult(result);
            return true;
        }

        /// <summary>
        /// The JSON text of the answer, or null when the request failed.
        /// </summary>
        public static async Task<string> GetJsonAsync(string url, string authorization)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, Redirect(url));
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            if (!string.IsNullOrEmpty(authorization))
                request.Headers.TryAddWithoutValidation("Authorization", authorization);
            var result = await SendAsync(request, eWhat.text).ConfigureAwait(false);
            return result.IsOk ? result.ResultAsString : null;
        }

        /// <summary>
        /// Copies the answer into dest; progress gets the percentage when reportpercent is set and
        /// the size is known. False when the download failed or was stopped through progress.
        /// </summary>
        public static async Task<bool> DownloadFile(string url, Stream dest, ReportProgressDelegate progress, bool reportpercent = false)
        {
            if (_networkOk != null && !_networkOk())
            {
                progress?.Invoke("No network", eReportStatus.Error);
                return false;
            }
            try
            {
                using (var response = await _client.GetAsync(Redirect(url), HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        progress?.Invoke((int)response.StatusCode + " " + response.ReasonPhrase, eReportStatus.Error);
                        return false;
                    }
                    long total = response.Content.Headers.ContentLength ?? 0, done = 0;
                    using (var src = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                    {
                        var buffer = new byte[81920];
                        int n;
                        while ((n = await src.ReadAsync(buffer, 0, buffer.Length).ConfigureAwait(false)) > 0)
                        {
                            await dest.WriteAsync(buffer, 0, n).ConfigureAwait(false);
                            done += n;
                            var percent = reportpercent && total > 0 ? (int)(done * 100 / total) : 0;
                            if (progress != null && !progress(url, eReportStatus.Downloading, percent))
                                return false;
                        }
                    }
                }
                progress?.Invoke("", eReportStatus.Done);
                return true;
            }
            catch (Exception ex)
            {
                progress?.Invoke(ex.Message, eReportStatus.Error);
                return false;
            }
        }
    }
}
