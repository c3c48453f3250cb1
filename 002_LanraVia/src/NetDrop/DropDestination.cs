using LanraVia.Db;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace LanraVia.NetDrop
{
    /// <summary>
    /// Another NetDrop app that answered a scan: Send hands it the marks as one package over TCP.
    /// </summary>
    public class DropDestination : IExternalDataProvider
    {
        private IPAddress _address;
        private int _port;
        private IWorkerPlatform _platform;

        public DropDestination(string name, string info, IPAddress address, int port, IWorkerPlatform platform = null)
        {
            Name = name;
            StatusText = info;
            _address = address;
            _port = port;
            _platform = platform;
        }

        public string Name { get; }

        /// <summary>
        /// Where the other app puts what it receives.
        /// </summary>
        public string StatusText { get; }

        public Capabilities Capabilities => Capabilities.UploadWP | Capabilities.UploadRoutes | Capabilities.UploadTracks | Capabilities.UploadMaps | Capabilities.UploadDatabases;

        /// <summary>
        /// The app's control that tells where the other app puts the data.
        /// </summary>
        public object SendParameterControl(Selection selection, ReportProgressDelegate progress)
        {
            return _platform?.CreateSendParameterControl(StatusText);
        }

        /// <summary>A destination only takes what is sent to it; nothing is downloaded from it.</summary>
        public Task<bool> Download(Files.FileProperties file, string localpath) => Task.FromResult(false);

        public Task<List<IMarkEx>> Receive()
        {
            throw new NotSupportedException();
        }

        public Task Remove(IMarkEx markex)
        {
            throw new NotSupportedException();
        }

        public async Task Send(List<IMarkEx> marks)
        {
            var bytes = new DropPackage(marks).ToBytes();
            using (var client = new TcpClient())
            {
                await client.ConnectAsync(_address, _port);
                using (var stream = client.GetStream())
                    await stream.WriteAsync(bytes, 0, bytes.Length);
            }
        }
    }
}
