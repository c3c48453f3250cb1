using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Geo;

namespace LanraVia.Maps
{
    /// <summary>
    /// A map control as the portable code sees it: its centre, its cursor, what it shows and the
    /// marks loaded into it.
    /// </summary>
    public interface IMapControlQvm3
    {
        Coordinate Center { get; set; }
        Coordinate CursorLocation { get; set; }
        LocationArea CurrentVisibleMapDetail { get; set; }
        List<IMarkEx> GetLoadedMarks(EnumsConsts.eDatatypes eMapDatatype);

        float Zoom { get; set; }
        float AltWorld { get; set; }
        float ViewDirection { get; set; }
        Coordinate MyLocation { set; }
        Worldmodes Worldmode { get; set; }
        ReportProgressDelegate ReportProgress { get; set; }
        Task AddMark(IMarkEx markex);
        void UpdateMark(IMarkEx markex, WhatsChanging what);
        void UpdateMarks(Selection selects, WhatsChanging what);
        void RemoveMark(IMarkEx markex);
        bool ContainsMark(IMarkEx markex);
        Task<bool> AddSelection(Selection selection);
        Task RemoveSelection(Selection selection);
        object PerformCommand(MapHelpers.Commands mapCommand, params object[] args);
        void Resume();
        void Close();
    }
}
