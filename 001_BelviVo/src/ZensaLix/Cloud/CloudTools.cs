/*
 * Checks a filename against a list of extensions, turns a provider choice into a cloud service
 * object built from one string parameter, and gets an HttpClient with a Bearer token.
 */
using System;
using LanraVia;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Linq;
using LanraVia.Live.Cloud;
using LanraVia.Live.OneDrive;

namespace ZensaLix.Cloud
{
    public static class CloudTools
    {
        public static bool Match(this string filename, params string[] extensions)
        {
            // A null or empty extension list matches every name. Otherwise both sides are
            // lowercased, so "Photo.JPG" matches ".jpg".
            return extensions == null || (extensions.Count()==0) || !string.IsNullOrEmpty(extensions.FirstOrDefault(e => filename.ToLower().EndsWith(e.ToLower())));
        }


        static public ICloudServices CreateCloudServices(Providers whichone, string parameter)
        {
            switch (whichone)
            {
                case Providers.DropBox:
                    return new DropBoxProvider(parameter);

                case Providers.OneDrive:
                    return new OneDriveProvider(parameter);

                case Providers.FTP:
                    return new FtpClient(parameter);

                default:
                    // Any other provider value gives null, so callers must check the result.
                    return null;
            }
        }
    }
    public class HttpClientWithToken
    {
        public static HttpClient GetWithToken(string token)
        {
            // The token is sent as the Bearer credential in the Authorization header.
            return LanraVia.MyHttpClient.GetInstance(new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token));
        }
    }
}
