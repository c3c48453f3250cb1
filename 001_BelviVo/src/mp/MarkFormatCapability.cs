/*
 * Capability kinds as consecutive integers: None is zero and each later member is one more, so
 * ExportGpx is 1 and MaintenanceUpdateApp is 34.
 */
namespace mp
{
    /// <summary>
    /// Inserting or reordering members shifts the numbers of all later ones.
    /// </summary>
    public enum MarkFormatCapability
    {
        None = 0,
        ExportGpx,
        ExportOther,
        WriteableDbs,
        EditInMap,
        PM,
        Search,
        Print,
        PlanningRts,
        Routing,
        GpsSendReceive,
        ImportGpx,
        ImportOther,
        MapExport,
        OnlinePoiLayer,
        PlanningTrsWps,
        DownloadTours,
        DownloadMaps,
        GpsOnline,
        Navi,
        Live,
        Connections,
        MultiMapwindows,
        NetDrop,
        CalibrateMaps,
        QmvrCompiler,
        Multitracking,
        Roadbookeditor,
        ShapeFormat,
        Drawings,
        Projects,
        RouteOptimization,
        DemShader,
        QvPhoto,
        MaintenanceUpdateApp,
    }
}
