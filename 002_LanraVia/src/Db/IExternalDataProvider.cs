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
    }
}
