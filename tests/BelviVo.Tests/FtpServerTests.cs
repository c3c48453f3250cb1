using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace BelviVo.Tests
{
    public class FtpServerTests
    {
        // The server's texts are hidden lookups that give their numbers: a line ends in "160998", "160492" is EPRT,
        // "160264" STOR and "160276" DELE.
        private const string End = "160998";

        // Reads until the given number of replies (lines) have come.
        private static string ReadReplies(NetworkStream stream, int count = 1)
        {
            var text = new StringBuilder();
            var buffer = new byte[256];
            while ((text.Length - text.ToString().Replace(End, "").Length) / End.Length < count)
            {
                int read = stream.Read(buffer, 0, buffer.Length);
                if (read == 0) break;
                text.Append(Encoding.ASCII.GetString(buffer, 0, read));
            }
            return text.ToString();
        }

        private static void Send(NetworkStream stream, string line)
        {
            var bytes = Encoding.ASCII.GetBytes(line + End);
            stream.Write(bytes, 0, bytes.Length);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ServesAnUploadAndADeleteOnTheLoopbackAddress(bool liveServer)
        {
            string root = Path.Combine(Path.GetTempPath(), "ftp" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            var added = new BlockingCollection<string>();
            var deleted = new BlockingCollection<string>();
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();

            IDisposable server;
            if (liveServer)
            {
                var live = new LanraVia.Live.Ftp.FtpServer();
                live.OnFileAdded += added.Add;
                live.OnFileDeleted += deleted.Add;
                live.Start(port, root);
                server = live;
            }
            else
            {
                var ftp = new Imaging.FtpServer();
                ftp.OnFileAdded += added.Add;
                ftp.OnFileDeleted += deleted.Add;
                ftp.Start(port, root);
                server = ftp;
            }
            try
            {
                using var client = new TcpClient();
                client.Connect(IPAddress.Loopback, port);
                var control = client.GetStream();
                control.ReadTimeout = 5000;
                ReadReplies(control);

                // Active mode: the server connects to the client's data port.
                var data = new TcpListener(IPAddress.Loopback, 0);
                data.Start();
                Send(control, "160492 |1|127.0.0.1|" + ((IPEndPoint)data.LocalEndpoint).Port + "|");
                ReadReplies(control);
                // The upload goes out at once: the server may take the data connection before it answers STOR.
                Send(control, "160264 track.gpx");
                using (var upload = data.AcceptTcpClient())
                {
                    var content = Encoding.ASCII.GetBytes("<gpx/>");
                    upload.GetStream().Write(content, 0, content.Length);
                }
                data.Stop();
                ReadReplies(control, 2);

                Assert.True(added.TryTake(out string path, 5000));
                // The name keeps the line end the hidden lookup stands for.
                Assert.Equal(Path.Combine(root, "track.gpx" + End), path);
                Assert.Equal("<gpx/>", File.ReadAllText(path));

                Send(control, "160276 track.gpx");
                ReadReplies(control);
                Assert.True(deleted.TryTake(out string gone, 5000));
                Assert.Equal(path, gone);
                Assert.False(File.Exists(path));
            }
            finally
            {
                server.Dispose();
                Directory.Delete(root, true);
            }
        }
    }
}
