using System.Collections.Generic;
using System.Threading.Tasks;

namespace LanraVia.Db
{
    /// <summary>
    /// A device, cloud or server that marks are sent to and received from.
    /// </summary>
    public interface IExternalDataProvider
    {
        string Name { get; }
        Capabilities Capabilities { get; }
        string StatusText { get; }
        Task<List<IMarkEx>> Receive();
        Task Send(List<IMarkEx> marks);
        Task Remove(IMarkEx markex);

        /// <summary>Copies file from the provider to localpath; false when that fails.</summary>
        Task<bool> Download(Files.FileProperties file, string localpath);

        /// <summary>The control with the provider's options for sending selection; null when it has none.</summary>
        object SendParameterControl(Selection selection, ReportProgressDelegate progress);
    }
}
