/*
 * Lists the abilities a plugin can support, as queried by IPluginInfo.Supports and held by
 * IAbilityHolder, numbered 0 to 33 without gaps.
 */
namespace SOLNOZO;

public enum ADI
{
    None,
    ExportGpx = 1,
    ExportOther,
    WriteableDbs = 3,
    EditInMap = 4,
    PM = 5,
    Search = 6,
    Print = 7,
    PlanningRts = 8,
    /// <summary>
    /// Routing has no explicit number, so it takes 9, one past PlanningRts; likewise ExportOther is
    /// 2, PlanningTrsWps 15, MultiMapwindows 22 and QmvrCompiler 25.
    /// </summary>
    Routing,
    GpsSendReceive = 10,
    ImportGpx = 11,
    ImportOther = 12,
    MapExport = 13,
    OnlinePoiLayer = 14,
    PlanningTrsWps,
    DownloadTours = 16,
    DownloadMaps = 17,
    GpsOnline = 18,
    Navi = 19,
    Live = 20,
    Connections = 21,
    MultiMapwindows,
    NetDrop = 23,
    CalibrateMaps = 24,
    QmvrCompiler,
    Multitracking = 26,
    Roadbookeditor = 27,
    ShapeFormat = 28,
    Drawings = 29,
    Projects = 30,
    RouteOptimization = 31,
    DemShader = 32,
    MaintenanceUpdateApp = 33,
}
