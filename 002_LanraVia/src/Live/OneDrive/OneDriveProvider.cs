// Stand-in: the OneDrive connection signs in with a Microsoft account, which cannot be had here.
// It never connects: Connect answers false, there are no files, and nothing is sent or received.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Files;
using LanraVia.Live.Cloud;

namespace LanraVia.Live.OneDrive
{
    public class OneDriveProvider : ICloudServices, IExternalDataProvider
    {
        public OneDriveProvider(string parameter)
        {
        }

        public string Name { get; set; } = "OneDrive";
        public ConnectionStatus Status { get; private set; } = ConnectionStatus.Disconnected;
        public string StatusText { get; private set; } = string.Empty;
        public Capabilities Capabilities => Capabilities.None;

        public Task<bool> Connect()
        {
            Status = ConnectionStatus.Error;
            StatusText = "Not signed in";
            return Task.FromResult(false);
        }

        public Task<List<FileProperties>> GetFiles(Subtype subtype)
        {
            return Task.FromResult(new List<FileProperties>());
        }

        public Task<bool> Download(FileProperties file, string localpath) => Task.FromResult(false);

        public object SendParameterControl(Selection selection, ReportProgressDelegate progress) => null;

        public Task<List<IMarkEx>> Receive()
        {
            throw new NotSupportedException();
        }

        public Task Send(List<IMarkEx> marks)
        {
            throw new NotSupportedException();
        }

        public Task Remove(IMarkEx markex)
        {
            throw new NotSupportedException();
        }
    }
}
