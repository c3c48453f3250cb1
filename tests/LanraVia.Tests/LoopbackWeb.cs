using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace LanraVia.Tests
{
    /// <summary>
    /// A web server on 127.0.0.1 that answers every request with the text the test gives, and the
    /// HelperWeb setting that sends every request of the program to it.
    /// </summary>
    sealed class LoopbackWeb : IDisposable
    {
        readonly HttpListener _listener = new HttpListener();
        readonly string _answer;
        readonly int _status;
        public readonly List<string> Requests = new List<string>();
        public readonly List<string> Authorizations = new List<string>();

        public LoopbackWeb(string answer, int status = 200)
        {
            _answer = answer;
            _status = status;
            int port = FreePort();
            _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            _listener.Start();
            Task.Run(Serve);
            HelperWeb.Server = new Uri($"http://127.0.0.1:{port}/");
        }

        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await _listener.GetContextAsync(); }
                catch (Exception) { return; }
                lock (Requests)
                {
                    Requests.Add(ctx.Request.Url.PathAndQuery);
                    Authorizations.Add(ctx.Request.Headers["Authorization"]);
                }
                var bytes = Encoding.UTF8.GetBytes(_answer);
                ctx.Response.StatusCode = _status;
                ctx.Response.ContentType = "text/plain; charset=utf-8";
                await ctx.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }

        public void Dispose()
        {
            HelperWeb.Server = null;
            _listener.Stop();
        }
    }
}
