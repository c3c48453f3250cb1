/*
 * Builds and sends test e-mail messages and checks whether a network connection is available.
 * SendNotification fixes the sender, recipient and copy addresses and passes them to SendMail,
 * which builds an HTML MailMessage and sends it through a default SmtpClient. Test instead joins
 * name=value pairs into an escaped query and starts a process from a formatted resource string.
 * Network offers connectivity probes through wininet, ping and DNS, and builds HttpClient
 * instances with optional gzip/deflate decompression.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace BelviVo.Native
{
    using System;
    using System.Collections.Generic;
    using System.Net.Mail;

    public class Mail
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Test()
        {
            // Every part but the last ends in "|", so the joined query reads
            // "name1=value1|&name2=value2|&...", and the subject uses "+" in place of spaces.
            String[] bodyParts = new String[] { "name1=value1|", "name2=value2|", "name3=value3|", @"subject=The+subject+here+1" };
            // EscapeUriString percent-encodes "|" but leaves "&", "=" and "+", so the pair
            // structure survives escaping.
            String query = System.Uri.EscapeUriString(String.Join(@"&", bodyParts));
            // The placeholders receive, in order, the recipient address, a second resource string
            // and the query, so what Process.Start runs depends on the resource text.
            Process.Start(String.Format(Imaging.StringResources.GetString(23332), @"test2@test.com", Imaging.StringResources.GetString(23296), query));
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SendNotification()
        {
            MailAddress from = new MailAddress(@"test@test.com", "Alice");
            MailAddress to = new MailAddress(@"test2@test.com", "Cheshire");
            List<MailAddress> cc = new List<MailAddress>();
            cc.Add(new MailAddress(@"test@test.com", "Robert"));
            Mail.SendMail(@"The Subject", from, to, cc);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void SendMail(object subject, object from, object to, List<MailAddress> cc, List<MailAddress> bcc = null)
        {
            // The parameterless SmtpClient takes its host and port from application configuration,
            // and Send throws if no host is set.
            SmtpClient client = new SmtpClient();
            String body = @"Test Email Message Body";
            MailMessage message = new MailMessage();
            message.From = ((MailAddress)(from));
            message.To.Add(((MailAddress)(to)));
            foreach (MailAddress addressObj in cc)
            {
                message.CC.Add(addressObj);
            }
            if (bcc != null)
            {
                foreach (MailAddress addressObj in bcc)
                {
                    message.Bcc.Add(addressObj);
                }
            }
            message.Subject = ((String)(subject));
            message.Body = body;
            // The body is plain text but is flagged as HTML.
            message.IsBodyHtml = (true);
            client.Send(message);
            // Dispose is reached only when Send returns, so a failed send skips it.
            message.Dispose();
        }
    }
    public class Network
    {
        [DllImport("wininet.dll", EntryPoint = "InternetGetConnectedState")]
        static extern bool InternetGetConnectedState(out int flags, int reserved);
        private static bool _networkIsAvailable;
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Network()
        {
            _networkIsAvailable = (true);
            // Handlers attached to the static NetworkChange events stay subscribed for the life of
            // the process.
            System.Net.NetworkInformation.NetworkChange.NetworkAddressChanged += new System.Net.NetworkInformation.NetworkAddressChangedEventHandler(AppNetAddressChangedHandler);
            System.Net.NetworkInformation.NetworkChange.NetworkAvailabilityChanged += new System.Net.NetworkInformation.NetworkAvailabilityChangedEventHandler(AppNetworkAvailabilityChangedHandler);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AppNetworkAvailabilityChangedHandler(object sender, EventArgs e)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AppNetAddressChangedHandler(object sender, EventArgs e)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static System.Net.Http.HttpClient CreateHttpClient(bool enableGzipAndDeflate)
        {
            // When true, the handler decompresses gzip or deflate responses before their content
            // is read.
            if (enableGzipAndDeflate)
            {
                System.Net.Http.HttpClientHandler handler = new System.Net.Http.HttpClientHandler();
                handler.AutomaticDecompression = System.Net.DecompressionMethods.GZip | System.Net.DecompressionMethods.Deflate;
                return new System.Net.Http.HttpClient(handler);
            }
            return new System.Net.Http.HttpClient();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsInternetAvailable()
        {
            // Only the wininet probe is used here, and its connection-type flags are discarded.
            return Network.CheckInternetConnect_SystemAPI();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartRecord()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static bool CheckInternetConnect_Ping()
        {
            // IPAddress.Parse throws FormatException if the resource string is not an IP address.
            // A reply that misses the 100 ms limit returns a TimedOut status instead of throwing.
            System.Net.NetworkInformation.PingReply reply = new System.Net.NetworkInformation.Ping().Send(System.Net.IPAddress.Parse(Imaging.StringResources.GetString(48144)), 100);
            return reply.Status == System.Net.NetworkInformation.IPStatus.Success;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static bool CheckInternetConnect_SystemAPI()
        {
            int flags;
            return Network.InternetGetConnectedState(out flags, 0);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static bool CheckInternetConnect_dnsAPI()
        {
            bool contented = false;
            try
            {
                // Any exception from the lookup, such as an unresolvable host, is caught and
                // reported as no connection. The returned entry is ignored.
                System.Net.Dns.GetHostEntry(Imaging.StringResources.GetString(48174));
                contented = (true);
            }
            catch
            {
                contented = (false);
            }
            return contented;
        }
    }
}
