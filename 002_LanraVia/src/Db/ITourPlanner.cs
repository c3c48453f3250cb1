using System;
using System.Threading.Tasks;

namespace LanraVia.Db
{
    /// <summary>
    /// A planner that builds the mark it edits from the points the user adds.
    /// </summary>
    public interface ITourPlanner
    {
        IMarkEx MarkEx { get; }
        Task AddPoint(IMarkPoint pt, Action<Selection> done, ReportProgressDelegate reportProgress);
        Task SetActive(bool active);
    }
}
