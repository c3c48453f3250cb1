using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using LanraVia.Live.Cloud;
using LanraVia.Db;
using LanraVia.Files;
using ZensaLix.Cloud;
using Xunit;

namespace BelviVo.Tests
{
    /// <summary>
    /// The FTP connection to a device (a phone's FTP server) on the loopback address. The program's
    /// own FTP servers speak with hidden command words, so the test plays the device's server.
    /// </summary>
    public class FtpClientTests : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "belvivo-ftpclient-" + Guid.NewGuid().ToString("N"));

        public FtpClientTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        /// <summary>A plain passive-mode FTP server holding its files by path ("upload/a.gpx").</summary>
        sealed class DeviceFtp : IDisposable
        {
            readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
            public readonly ConcurrentDictionary<string, byte[]> Files = new ConcurrentDictionary<string, byte[]>();
            public string Listing = "";
            public string Address => "127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port;

            public DeviceFtp()
            {
                _listener.Start();
                Task.Run(async () =>
                {
                    while (true)
                    {
                        TcpClient client;
                        try { client = await _listener.AcceptTcpClientAsync(); } catch { return; }
                        _ = Task.Run(() => Session(client));
                    }
                });
            }

            void Session(TcpClient client)
            {
                using (client)
                {
                    var reader = new StreamReader(client.GetStream(), Encoding.ASCII);
                    var writer = new StreamWriter(client.GetStream(), Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" };
                    writer.WriteLine("220 ready");
                    string folder = "";
                    TcpListener data = null;
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        string[] parts = line.Split(' ', 2);
                        string arg = parts.Length > 1 ? parts[1] : "";
                        string path = string.Join("/", (arg.StartsWith("/") ? arg : folder + "/" + arg).Split('/', StringSplitOptions.RemoveEmptyEntries));
                        switch (parts[0].ToUpperInvariant())
                        {
                            case "USER": writer.WriteLine("331 password"); break;
                            case "PASS": writer.WriteLine("230 logged in"); break;
                            case "PWD": writer.WriteLine("257 \"/\""); break;
                            case "CWD": folder = arg; writer.WriteLine("250 ok"); break;
                            case "PASV":
                                data = new TcpListener(IPAddress.Loopback, 0);
                                data.Start();
                                int port = ((IPEndPoint)data.LocalEndpoint).Port;
                                writer.WriteLine($"227 passive (127,0,0,1,{port >> 8},{port & 255})");
                                break;
                            case "RETR" when !Files.ContainsKey(path): writer.WriteLine("550 not found"); break;
                            case "DELE": writer.WriteLine(Files.TryRemove(path, out _) ? "250 deleted" : "550 not found"); break;
                            case "LIST":
                            case "RETR":
                            case "STOR":
                                writer.WriteLine("150 data");
                                using (var connection = data.AcceptTcpClient())
                                {
                                    var stream = connection.GetStream();
                                    if (parts[0] == "STOR")
                                    {
                                        var content = new MemoryStream();
                                        stream.CopyTo(content);
                                        Files[path] = content.ToArray();
                                    }
                                    else
                                    {
                                        byte[] bytes = parts[0] == "LIST" ? Encoding.ASCII.GetBytes(Listing) : Files[path];
                                        stream.Write(bytes, 0, bytes.Length);
                                    }
                                }
                                data.Stop();
                                writer.WriteLine("226 done");
                                break;
                            case "QUIT": writer.WriteLine("221 bye"); return;
                            default: writer.WriteLine("200 ok"); break;
                        }
                    }
                }
            }

            public void Dispose() => _listener.Stop();
        }

        // A listing line as the client reads it: size in the 13 columns from 29, date from 43, name from 56.
        static string Entry(long size, string date, string name) =>
            "-rw-r--r--   1 user     group".PadRight(29) + size.ToString().PadLeft(13) + " " + date.PadRight(13) + name + "\r\n";

        [Fact]
        public async Task TheDeviceFilesOfAKindAreListedFetchedAndSent()
        {
            using var device = new DeviceFtp();
            device.Listing = Entry(1234, "Jun 1 09:15", "track.gpx") + Entry(88, "Dec 24  2023", "old route.gpx")
                + Entry(5000, "Jun 2 10:00", "photo.jpg") + "total 3\r\n";
            device.Files["download/track.gpx"] = Encoding.ASCII.GetBytes("<gpx/>");
            var client = new FtpClient(device.Address);

            Assert.True(await client.Connect());
            Assert.Equal(ConnectionStatus.ONLINE, client.Status);
            Assert.Equal(device.Address + " (anonymous)", await client.GetAccountInfo());

            // Only the marks files of the listing; this year's date has a time, an older one its year.
            var files = await client.GetFiles(Subtype.MarksImport);
            Assert.Equal(new[] { "track.gpx", "old route.gpx" }, files.Select(f => f.Name));
            Assert.Equal(new long[] { 1234, 88 }, files.Select(f => f.SizeBytes));
            Assert.Equal(new DateTime(DateTime.Now.Year, 6, 1, 9, 15, 0), files[0].LastTimeWriteUtc);
            Assert.Equal(new DateTime(2023, 12, 24), files[1].LastTimeWriteUtc);

            Assert.True(await client.Download(files[0], _dir));
            Assert.Equal(Path.Combine(_dir, "track.gpx"), files[0].LocalPathFile);
            Assert.Equal("<gpx/>", File.ReadAllText(files[0].LocalPathFile));
            await client.Remove(new FileEx(new FileItem(files[0], client), null));
            Assert.False(device.Files.ContainsKey("download/track.gpx"));

            string local = Path.Combine(_dir, "route.gpx");
            File.WriteAllText(local, "<gpx><rte/></gpx>");
            Assert.True(await client.Upload(local));
            Assert.Equal("<gpx><rte/></gpx>", Encoding.ASCII.GetString(device.Files["upload/route.gpx"]));
        }

        [Fact]
        public async Task NoServerIsAnErrorStatusAndARemoteNameStaysInsideTheFolder()
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string nobody = "127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            var offline = new FtpClient(nobody);
            Assert.False(await offline.Connect());
            Assert.Equal(ConnectionStatus.ERROR, offline.Status);
            Assert.Contains(nobody, offline.StatusText);

            using var device = new DeviceFtp();
            device.Files["escape.gpx"] = Encoding.ASCII.GetBytes("<gpx/>");
            var folder = Path.Combine(_dir, "in");
            Directory.CreateDirectory(folder);
            var file = new FileProperties(null, "../escape.gpx", DateTime.Now, 6, false);
            await Assert.ThrowsAsync<IOException>(() => new FtpClient(device.Address).Download(file, folder));
            Assert.False(File.Exists(Path.Combine(_dir, "escape.gpx")));
        }
    }
}
