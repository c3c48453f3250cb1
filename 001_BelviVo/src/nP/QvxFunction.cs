/*
 * Lists the features whose availability each version checks, grouped under comments. Values are
 * implicit and number from zero in declaration order.
 */
namespace nP;

public enum QvxFunction
{
	/// <summary>
	/// None is zero, so it is also the default value of any uninitialized QvxFunction field.
	/// </summary>
	None,
	Basic,

	/// <summary>
	/// Inserting or reordering members shifts the numeric value of every member after it.
	/// </summary>
	OfflineElevations,

	// search
	SearchFull,

	// routing
	AlternativeRoutes,
	Tracknavigation,
	RoutingOptionsFull,
	RoutingOptionsLimited,
	OfflineMaps,
	OfflineRouting,

	ShareData,
	ShareLocation,
	Weather,
	WeatherYRNO,
	RoundTrips,
	RouteOptionCurvy,
	RoadSurface,
	Tracklogs,
	PoisAlongRoute,
	TravelExpenses,
	Max3,
	Max99,
	ExportGpx,
	ExportOther,
	WriteableDbs,
	EditInMap,
	EditInMap2,

	PM,
	Search,
	Print,
	PlanningRts,
	PlanningRtsEx,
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

	OnlyQvNotEr,
	DatatypesEx,
	ChooseMaps,
	Trip,
	ExtentedTrackEditing,
	EditDefaultStyle,
}
