using System.Collections.Generic;
using System.Threading.Tasks;

namespace LanraVia.Portal
{
    /// <summary>
    /// An online or local search service; MultiSearch.CreateServer picks one for each job.
    /// </summary>
    public interface IOnlinePortal
    {
        List<Category> Categories { get; }
        List<Category> Categories2 { get; }
        string Label2 { get; }
        Task<SearchResults> Search(SearchJob job);
    }
}
