namespace Imaging;
/// <summary>
/// Identifiers for all serviceworthy features
/// </summary>

public enum LicenseFeature
{
    /// <summary>
    /// Just in case we need a nonset
    /// </summary>
    None,

    /// <summary>
    /// Available in all versions
    /// This is indicated by an asterisk
    /// </summary>
    Basic,

    // Features set below

    /// <summary>
    /// Look for evelation data offline
    /// </summary>
    OfflineElevations,

    /// <summary>
    /// All possible search criteria, e.g. nearby POIs
    /// </summary>
    SearchFull,

    /// <summary>
    /// Calculate and use alternative routes along the way
    /// </summary>
    AlternativeRoutes,

    /// <summary>
    /// User can create a track and follow it
    /// </summary>
    Tracknavigation,

    /// <summary>
    /// Calculate and use alternative routes when route planning
    /// Some basic options are allowed even when this option is not available
    /// </summary>
    RoutingOptionsFull,

    /// <summary>
    /// Calculate and use alternative routes when route planning
    /// This feature set is generally available but has been limited
    /// with respect to the configurability of route options
    /// </summary>
    RoutingOptionsLimited,

    /// <summary>
    /// Work with maps offline
    /// </summary>
    OfflineMaps,

    /// <summary>
    /// Calculate routes offline
    /// </summary>
    OfflineRouting,

    /// <summary>
    /// Share data
    /// </summary>
    ShareData,

    /// <summary>
    /// Share location
    /// </summary>
    ShareLocation,

    /// <summary>
    /// Weather and wind adviser: Reporting
    /// </summary>
    Weather,

    /// <summary>
    /// Weather and wind adviser: Arrows overlay on maps
    /// </summary>
    WeatherYRNO,

    /// <summary>
    /// Make a ad hoc round trip from the current position
    /// </summary>
    RoundTrips,

    /// <summary>
    /// Routing option curvy
    /// </summary>
    RouteOptionCurvy,

    /// <summary>
    /// Road surface
    /// </summary>
    RoadSurface,

    /// <summary>
    /// Record tracklogs
    /// </summary>
    Tracklogs,

    /// <summary>
    /// Routes
    /// </summary>
    PoisAlongRoute,

    /// <summary>
    /// Work with of POIs for travel expenses
    /// </summary>
    TravelExpenses,

    /// <summary>
    /// Data DBs can be combined in any way, i.e. 3
    /// </summary>
    Max3,

    /// <summary>
    /// Data DBs can be combined in any way, i.e. 99
    /// </summary>
    Max99,

    /// <summary>
    /// Export/import data as GPX
    /// </summary>
    ExportGpx,

    /// <summary>
    /// Export/import data as not GPX
    /// </summary>
    ExportOther,

    /// <summary>
    /// DBs can be created and edited
    /// </summary>
    WriteableDbs,

    /// <summary>
    /// Edit POIs directly in the map
    /// </summary>
    EditInMap,

    /// <summary>
    /// Add additional POIs in the map
    /// </summary>
    EditInMap2,

    /// <summary>
    /// Pocket Mentor can be used
    /// </summary>
    PM,

    /// <summary>
    /// Search for texts in online Wiki 
    /// </summary>
    Search,

    /// <summary>
    /// Print maps
    /// </summary>
    Print,

    /// <summary>
    /// Route planning i.e. all kinds of editing and saving GPX routes
    /// </summary>
    PlanningRts,

    /// <summary>
    /// Route planning, i.e. upper limit of route points.
    /// </summary>
    PlanningRtsEx,

    /// <summary>
    /// Route navigation.
    /// </summary>
    Routing,

    /// <summary>
    /// Array of currently ill defined post QO stuff, i.e. GPS 
    /// </summary>
    GpsSendReceive,

    /// <summary>
    /// Import GPX
    /// </summary>
    ImportGpx,

    /// <summary>
    /// Import old, proprietary file formats
    /// </summary>
    ImportOther,

    /// <summary>
    /// Export old, proprietary file formats
    /// </summary>
    MapExport,

    /// <summary>
    /// Allows (un-/)installing of online POI layers installable via web 
    /// </summary>
    OnlinePoiLayer,

    /// <summary>
    /// Allows creation of project files for trans and WP1.0 transfers
    /// </summary>
    PlanningTrsWps,

    /// <summary>
    /// Allows downloading POIs tours
    /// </summary>
    DownloadTours,

    /// <summary>
    /// Allows downloading maps/DEMs
    /// </summary>
    DownloadMaps,

    /// <summary>
    /// Allows Garmin devices via public facilities
    /// </summary>
    GpsOnline,

    /// <summary>
    /// Allows for Korrektes Ansagen and Zusätzliche geografische Informationen
    /// </summary>
    Navi,

    /// <summary>
    /// Can make tracks public and look at other peoples tracks
    /// </summary>
    Live,

    /// <summary>
    /// Sets up the connection dialog in thew communications tab
    /// </summary>
    Connections,

    /// <summary>
    /// Allows multiple map windows
    /// </summary>
    MultiMapwindows,

    /// <summary>
    /// Allows to drop geometry (such as GPX) into the map
    /// </summary>
    NetDrop,

    /// <summary>
    /// Allows to calibrate QMaps
    /// </summary>
    CalibrateMaps,

    /// <summary>
    /// Allows Qmap compilation
    /// </summary>
    QmvrCompiler,

    /// <summary>
    /// Allows QWP with four serial ports
    /// </summary>
    Multitracking,

    /// <summary>
    /// Allows QRE editing
    /// </summary>
    Roadbookeditor,

    /// <summary>
    /// Allows shape format export/import
    /// </summary>
    ShapeFormat,

    /// <summary>
    /// Allows search for lines along the route
    /// </summary>
    Drawings,

    /// <summary>
    /// User defined workspaces
    /// </summary>
    Projects,

    /// <summary>
    /// Allows optimization of routes, currently only in itinero
    /// </summary>
    RouteOptimization,

    /// <summary>
    /// Allows traffic information
    /// </summary>
    Traffic,

    /// <summary>
    /// Create shaded relief
    /// </summary>
    DemShader,

    /// <summary>
    /// Change application icon to QvPhoto
    /// </summary>
    QvPhoto,

    /// <summary>
    /// Allows download and installation of later updates and upgrades
    /// </summary>
    MaintenanceUpdateApp,

    /// <summary>
    /// Allows QV only content: URLs for map and wiki services
    /// </summary>
    OnlyQvNotEr,

    /// <summary>
    /// Allows DataEx types
    /// </summary>
    DatatypesEx,

    /// <summary>
    /// Allows to load selected maps into the app
    /// </summary>
    ChooseMaps,

    /// <summary>
    /// Allows the usage of the trip system (i.e. 1-n routes in jurney order)
    /// </summary>
    Trip,

    /// <summary>
    /// Extent Track Editing, with keyboard
    /// </summary>
    ExtentedTrackEditing,

    /// <summary>
    /// Allows to edit default style
    /// </summary>
    EditDefaultStyle,

    /// <summary>
    /// Allows to use Google Maps as a renderer
    /// </summary>
    GoogleMaps,

    /// <summary>
    /// Allows to show petrol prices
    /// </summary>
    Petrolprices,
    
    /// <summary>
    /// Allows QvSync
    /// </summary>
    CloudSync,
}
