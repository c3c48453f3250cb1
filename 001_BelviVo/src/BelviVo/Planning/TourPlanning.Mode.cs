namespace BelviVo.Planning;

public partial class TourPlanning
{
    /// <summary>
    /// The planning modes the toggles switch between; Off (the start) shows no planner.
    /// </summary>
    internal enum Mode
    {
        Off,
        NewRoute,
        Roundtrip,
        Download,
        NewTrack,
        NewWps,
        NewDrawing,
        PrintMap,
        ExportMap
    }
}
