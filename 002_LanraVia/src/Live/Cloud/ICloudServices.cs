using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia.Files;

namespace LanraVia.Live.Cloud
{
    /// <summary>
    /// A cloud or server connection of the explorer: its state, connecting, and its files.
    /// </summary>
    public interface ICloudServices
    {
        string Name { get; set; }
        ConnectionStatus Status { get; }
        Task<bool> Connect();
        Task<List<FileProperties>> GetFiles(Subtype subtype);
    }
}
