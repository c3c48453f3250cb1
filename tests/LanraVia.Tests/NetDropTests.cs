using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using LanraVia.Diagnose;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.NetDrop;
using Xunit;

namespace LanraVia.Tests
{
    public class NetDropTests
    {
        public NetDropTests()
        {
            // the own address is found by the route to this machine, not to the LAN
            Tools.ProbeAddress = "127.0.0.1";
        }

        /// <summary>
        /// The host program's side of NetDrop (NetDropWorkerQvx in the app): keeps what arrives.
        /// </summary>
        class Platform : IWorkerPlatform
        {
            public readonly TaskCompletionSource<DropPackage> Received = new TaskCompletionSource<DropPackage>();
            public DropSettings SettingsInstance { get; set; }
            public object SettingsControl() => null;
            public object CreateSendParameterControl(string type) => type;
            public string GetDestinationInfo(EnumsConsts.eDatatypes datatype) => datatype.ToString();
            public Task<string> DoImport(DropPackage package)
            {
                Received.TrySetResult(package);
                return Task.FromResult("imported " + package.Selection.Count);
            }
        }

        [Fact]
        public async Task SelectionSentToTheListenerArrivesAsPackage()
        {
            int port = LoopbackWeb.FreePort();
            var platform = new Platform { SettingsInstance = new DropSettings { Port = port, Listening = true } };
            var manager = new DropManager(platform);
            string status = null;
            manager.OnWorkerStatusChanged += s => status = s;
            try
            {
                Assert.True(manager.WorkerActive);
                var wp = new Waypoint { Name = "Drop", Lat = 47.5, Lon = 11.25 };
                var dest = new DropDestination("peer", "", IPAddress.Loopback, port);

                var route = new RouteEx(new Route { Name = "Tour" }, null);
                route.RWPs.Add(new RouteWaypoint { Lat = 47.5, Lon = 11.25 });
                route.RWPs.Add(new RouteWaypoint { Lat = 47.6, Lon = 11.25 });
                await Retry(() => dest.Send(new Selection(new IMarkEx[] { new WaypointEx(wp, null), route })));

                var arrived = await platform.Received.Task.WaitAsync(TimeSpan.FromSeconds(10));
                var got = (Waypoint)arrived.Selection[0].Mark;
                Assert.Equal("Drop", got.Name);
                Assert.Equal(11.25, got.Lon, 5);
                Assert.Equal(2, ((RouteEx)arrived.Selection[1]).RWPs.Count);
                await Task.Delay(200);
                Assert.Equal("imported 2", manager.WorkerStatus);
            }
            finally
            {
                platform.SettingsInstance.Listening = false;
            }
            Assert.False(manager.WorkerActive);
            Assert.False(manager.CanNetDrop(new Selection()));
        }

        [Fact]
        public async Task PortChangedWhileListeningMovesTheListener()
        {
            var platform = new Platform { SettingsInstance = new DropSettings { Port = LoopbackWeb.FreePort(), Listening = true } };
            var manager = new DropManager(platform);
            try
            {
                int port = platform.SettingsInstance.Port = LoopbackWeb.FreePort();
                var dest = new DropDestination("peer", "", IPAddress.Loopback, port);
                await Retry(() => dest.Send(new Selection(new IMarkEx[] { new WaypointEx(new Waypoint { Name = "Moved" }, null) })));
                Assert.Equal("Moved", (await platform.Received.Task.WaitAsync(TimeSpan.FromSeconds(10))).Selection[0].Mark.Name);
            }
            finally
            {
                platform.SettingsInstance.Listening = false;
            }
        }

        /// <summary>The listener starts in the background, so the first connect may come too early.</summary>
        static async Task Retry(Func<Task> send)
        {
            for (int i = 0; ; i++)
            {
                try { await send(); return; }
                catch (SocketException) when (i < 50) { await Task.Delay(100); }
            }
        }

        [Fact]
        public async Task ListenerGoesOnAfterAPeerResetsItsConnection()
        {
            int port = LoopbackWeb.FreePort();
            var platform = new Platform { SettingsInstance = new DropSettings { Port = port, Listening = true } };
            var manager = new DropManager(platform);
            try
            {
                await Retry(async () =>
                {
                    using (var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                    {
                        await socket.ConnectAsync(IPAddress.Loopback, port);
                        await socket.SendAsync(new byte[] { 1, 2, 3 }, SocketFlags.None);
                        // closed this way, the connection is reset instead of ended
                        socket.LingerState = new LingerOption(true, 0);
                    }
                });

                var dest = new DropDestination("peer", "", IPAddress.Loopback, port);
                await Retry(() => dest.Send(new Selection(new IMarkEx[] { new WaypointEx(new Waypoint { Name = "Drop", Lat = 47.5, Lon = 11.25 }, null) })));
                var arrived = await platform.Received.Task.WaitAsync(TimeSpan.FromSeconds(10));
                Assert.Equal("Drop", arrived.Selection[0].Mark.Name);
            }
            finally
            {
                platform.SettingsInstance.Listening = false;
            }
        }

        [Fact]
        public async Task PackageNamingOtherTypesIsRefused()
        {
            int port = LoopbackWeb.FreePort();
            var platform = new Platform { SettingsInstance = new DropSettings { Port = port, Listening = true } };
            var diagnose = new ConsoleDiagnose();
            var manager = new DropManager(platform, diagnose);
            try
            {
                var json = Encoding.UTF8.GetBytes(@"{""_marks"":[{""$type"":""System.IO.FileInfo, System.IO.FileSystem"",""originalPath"":""/etc/passwd""}]}");
                var zipped = new MemoryStream();
                using (var gz = new GZipStream(zipped, CompressionLevel.Fastest, true))
                    gz.Write(json, 0, json.Length);

                await Retry(async () =>
                {
                    using (var client = new TcpClient())
                    {
                        await client.ConnectAsync(IPAddress.Loopback, port);
                        await client.GetStream().WriteAsync(zipped.ToArray());
                    }
                });

                for (int i = 0; i < 50 && !diagnose.HasEvents(EventType.Error, ConstsEvents.NetdropModuleName); i++)
                    await Task.Delay(100);
                Assert.Contains("FileInfo", diagnose.GetAllMessages(EventType.Error, ConstsEvents.NetdropModuleName));
                Assert.False(platform.Received.Task.IsCompleted);
            }
            finally
            {
                platform.SettingsInstance.Listening = false;
            }
        }
    }
}
