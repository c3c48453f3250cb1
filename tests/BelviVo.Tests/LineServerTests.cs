using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using QvxServer;
using Xunit;

namespace BelviVo.Tests
{
    public class LineServerTests
    {
        // A server as the line servers are: it takes one client on the end point it is given and answers its line.
        private class EchoServer : LineServer
        {
            public LineRequest Last;

            public override void Start(object para)
            {
                var listener = (TcpListener)para;
                Client = listener.AcceptTcpClient();
                NetStream = Client.GetStream();
                EndPoint = (IPEndPoint)Client.Client.RemoteEndPoint;
                var reader = new StreamReader(NetStream, Encoding.ASCII);
                SendController(Request(reader.ReadLine()));
                Client.Close();
            }

            protected override void Send(string AText)
            {
                var bytes = Encoding.ASCII.GetBytes(AText + "\n");
                NetStream.Write(bytes, 0, bytes.Length);
            }

            protected override LineAnswer OnRequest(LineRequest ARequest)
            {
                Last = ARequest;
                return new LineAnswer { CommandName = ARequest.FirstWord, Text = "{0} words: {1}" }.WithArgs(ARequest.Words.Count, ARequest.ArgumentString);
            }
        }

        [Fact]
        public void ServesAClientOnTheLoopbackAddress()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var server = new EchoServer();
            var run = Task.Run(() => server.Start(listener));
            using (var client = new TcpClient())
            {
                client.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
                var stream = client.GetStream();
                var line = Encoding.ASCII.GetBytes("list  Maps here\n");
                stream.Write(line, 0, line.Length);
                var reader = new StreamReader(stream, Encoding.ASCII);
                // The command word is upper-cased, the arguments keep their case and the empty word between two spaces.
                Assert.Equal("LIST:3 words:  Maps here", reader.ReadLine());
            }
            Assert.True(run.Wait(5000));
            listener.Stop();
            Assert.Equal(new[] { "", "Maps", "here" }, server.Last.Words);
        }

        [Fact]
        public void AnswerFormatsItsArgumentsBehindTheCommandName()
        {
            var answer = new LineAnswer { CommandName = "LIST", Text = "{0} files" }.WithArgs(3);
            Assert.Equal("LIST:3 files", answer.ToString());
            Assert.Equal("QUIT", new LineAnswer { CommandName = "QUIT" }.ToString());
        }

        [Fact]
        public void AnswerFormatsNumbersInItsCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var answer = new LineAnswer { CommandName = "SIZE", Text = "{0}" }.WithArgs(1.5).WithCulture(CultureInfo.InvariantCulture);
                Assert.Equal("SIZE:1.5", answer.ToString());
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
