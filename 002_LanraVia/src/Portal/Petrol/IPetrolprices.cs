using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using LanraVia.Geo;
using LanraVia.Qmv;

namespace LanraVia.Portal.Petrol
{
    /// <summary>
    /// A petrol price service (Petrolprice.GetInstance).
    /// </summary>
    public interface IPetrolprices
    {
        bool Init(ReportProgressDelegate progress);
        Task<List<Poi>> GetPrices(LocationArea area, ReportProgressDelegate progress, CancellationToken cancellationtoken);
    }
}
