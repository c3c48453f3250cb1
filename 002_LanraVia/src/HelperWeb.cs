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
    /// Downloads over http(s): texts, xml, files, and posts; every call answers with a result
    /// instead of throwing.
    /// </summary>
    public static class HelperWeb
    {
        /// <summary>
        /// What the caller wants from a download.
        /// </summary>
        public enum eWhat
        {
            text,
            xml,
            image,
            Content,
            AsString
        }

        /// <summary>
        /// Tells whether the network can be used at all; the platform hands it in.
        /// </summary>
        public delegate bool NetworkOk();

        /// <summary>
        /// Result of a download: the bytes, as text or xml, or the error.
        /// </summary>
        public class DownloadResult
        {
            public bool IsOk { get; set; }
            public string ErrorMessage { get; set; }
            public byte[] ResultAsBytes { get; set; }

            public string ResultAsString => ResultAsBytes == null ? null : Encoding.UTF8.GetString(ResultAsBytes);

            /// <summary>
            /// The text parsed as xml; null when it is none.
            /// </summary>
            public XElement ResultAsXml
            {
                get
                {
                    try
                    {
                        return string.IsNullOrEmpty(ResultAsString) ? null : XElement.Parse(ResultAsString);
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
            }
        }

        private static readonly HttpClient _client = CreateClient();
        private static NetworkOk _networkOk;

        /// <summary>
        /// When set, every request goes to this server (scheme, host and port) instead of the one
        /// its URL names; path and query stay as they are.
        /// </summary>
        public static Uri Server { get; set; }

        /// <summary>
        /// Services such as the OSM and weather servers refuse requests without a program name.
        /// </summary>
        private static HttpClient CreateClient()
        {
            var client = new HttpClient();
            client.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue("LanraVia", "1.0"));
            return client;
        }

        private static string Redirect(string url)
        {
            if (Server == null)
                return url;
            return new UriBuilder(url) { Scheme = Server.Scheme, Host = Server.Host, Port = Server.Port }.Uri.AbsoluteUri;
        }

        public static void InitNetStuff(NetworkOk networkok)
        {
            _networkOk = networkok;
        }

        private static bool Offline => _networkOk != null && !_networkOk();

        private static async Task<DownloadResult> Send(HttpRequestMessage request)
        {
            if (Offline)
                return new DownloadResult { IsOk = false, ErrorMessage = "Network not available" };
            try
            {
                using (var response = await _client.SendAsync(request).ConfigureAwait(false))
                {
                    var bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    return new DownloadResult
                    {
                        IsOk = response.IsSuccessStatusCode,
                        ResultAsBytes = bytes,
                        ErrorMessage = response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase
                    };
                }
            }
            catch (Exception ex)
            {
                return new DownloadResult { IsOk = false, ErrorMessage = ex.Message };
            }
        }

        private static HttpRequestMessage Request(HttpMethod method, string url, string authorization)
        {
            var request = new HttpRequestMessage(method, Redirect(url));
            if (!string.IsNullOrEmpty(authorization))
                request.Headers.TryAddWithoutValidation("Authorization", authorization);
            return request;
        }

        public static Task<DownloadResult> DownloadAsyncResult(string url, eWhat what = eWhat.text, string authorization = null)
        {
            return Send(Request(HttpMethod.Get, url, authorization));
        }

        public static Task<DownloadResult> DownloadAsyncPost(string url, string payload, string contenttype)
        {
            var request = Request(HttpMethod.Post, url, null);
            request.Content = new StringContent(payload ?? "", Encoding.UTF8);
            request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(contenttype);
            return Send(request);
        }

        /// <summary>
        /// Posts form data and hands the json answer to onresult; false when the post failed.
        /// </summary>
        public static async Task<bool> DownloadAsyncJsonPost(string url, Action<DownloadResult> onresult, string postdata, string authorization)
        {
            var request = Request(HttpMethod.Post, url, authorization);
            request.Content = new StringContent(postdata ?? "", Encoding.UTF8, "application/x-www-form-urlencoded");
            var result = await Send(request).ConfigureAwait(false);
            if (result.IsOk)
                onresult(result);
            return result.IsOk;
        }

        public static async Task<string> GetJsonAsync(string url, string authorization)
        {
            var result = await Send(Request(HttpMethod.Get, url, authorization)).ConfigureAwait(false);
            return result.IsOk ? result.ResultAsString : null;
        }

        /// <summary>
        /// Copies the file at url into the stream, reporting the progress in percent (or in bytes
        /// when reportPercent is false); false on any error.
        /// </summary>
        public static async Task<bool> DownloadFile(string url, Stream stream, ReportProgressDelegate progress, bool reportPercent = true)
        {
            if (Offline) return false;
            try
            {
                using (var response = await _client.GetAsync(Redirect(url), HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false))
                {
                    if (!response.IsSuccessStatusCode) return false;
                    long? total = response.Content.Headers.ContentLength;
                    using (var source = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                    {
                        var buffer = new byte[81920];
                        long done = 0;
                        int read;
                        while ((read = await source.ReadAsync(buffer, 0, buffer.Length).ConfigureAwait(false)) > 0)
                        {
                            await stream.WriteAsync(buffer, 0, read).ConfigureAwait(false);
                            done += read;
                            if (progress != null)
                            {
                                if (reportPercent && total > 0)
                                    progress(url, eReportStatus.Progress, (int)(done * 100 / total.Value));
                                else if (!reportPercent)
                                    progress(Geo.Units.FormatSizeMem(done), eReportStatus.Progress);
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
