using System;

namespace LanraVia.Db
{
    /// <summary>
    /// Kinds of records, flag values and fixed texts shared by the database and the program.
    /// </summary>
    public static class EnumsConsts
    {
        /// <summary>
        /// Kinds of records. A database keeps the kinds it holds as a set of these flags (Waypoint
        /// | Route | Track ...). The program names many kinds in more than one way: such a name
        /// takes the value of the kind it stands for, a name for several kinds (AllDatatypes,
        /// ImportAll, Polyline) is the set of them, and None (also Undefined) opens a database
        /// with the kinds its tables hold.
        /// </summary>
        [Flags]
        public enum eDatatypes
        {
            None = 0,
            Unknown = Route,
            Waypoint = 2,
            Route = 4,
            RouteWP = 8,
            Track = 16,
            Trackpoint = 32,
            Map = 64,
            Categorie = 128,
            MapTile = 256,
            Database = 512,
            Poi = 1024,
            Folder = 2048,
            Drawing = 4096,
            DrawingEntity = 8192,
            Connection = 16384,
            Project = 32768,
            ProjectItem = 65536,
            FileContent = Photo,
            Summary = ProjectItem,
            Points = RouteWP,
            GpsDevice = 1048576,
            SharedLocation = 2097152,
            ProjParams = 4194304,
            PhotoMeta = Photo, // the photo datatype under the name the photo import gives it
            Tour = 16777216,
            Photo = 33554432,
            Image = Map,
            File = 134217728,
            User = Track,
            Station = 536870912,
            All = AllDatatypes,
            AllDatatypes = Waypoint | Route | Track | Map | Drawing | Project | Photo, // 33591382, the set a copied database is opened with
            AllForLayer = AllDatatypes,
            Area = DrawingEntity,
            Bookmark = ProjParams,
            CanvasMaps = Drawing,
            CrowdPoint = 0x40000006,
            DBS = Database,
            DRIVING_SPEEDCOLORS = Track,
            DataCopy = AllDatatypes,
            DatabaseFolder = Database,
            DbMarks = 0x4000000B,
            Default = AllDatatypes,
            Device = GpsDevice,
            Draw = MapTile,
            DrawingEntities = DrawingEntity,
            DrawingOtherTypes = Drawing,
            DrawingPoint = Drawing,
            DrawingSelected = Drawing,
            Drawings = Drawing,
            EtStation = RouteWP,
            Files = 0x40000015,
            GEOMETRY = DrawingEntity,
            GPX = 0x40000017,
            GPXWPT = 0x40000018,
            GeoPackage = 0x40000019,
            Geocaches = Track,
            Group = 0x4000001B,
            ImportAll = AllDatatypes,
            Items = Project,
            Logpoint = 0x4000001E,
            MapItem = Map,
            MapProject = Project,
            MapSource = Map,
            Mark = Waypoint,
            MarkExV2 = Files,
            MarkPoint = Waypoint,
            Marker = 0x40000025,
            Note = Drawing,
            Nothing = None,
            OnlineMap = MapTile,
            OnlinePois = Poi,
            Overlay = Drawing,
            POI = Poi,
            POIs = Poi,
            Package = 0x4000002D,
            PackageFiles = Files,
            Photos = Photo,
            Places = Route,
            PntOfint = Waypoint,
            Point = 0x40000032,
            Polygon = Drawing,
            Polyline = Route | Track,
            ProjItem = 0x40000035,
            ProjParam = ProjParams,
            ProjPoly = Project,
            ProjPrms = ProjParams,
            ProjectItems = ProjectItem,
            Projections = ProjParams,
            Projects = Project,
            QPix = Photo,
            Qmap = Map,
            RasterLayer = 0x4000003E,
            Record = 0x4000003F,
            Roadblocks = Drawing,
            Roadmap = Map,
            RoutePoint = RouteWP,
            RouteWaypoint = RouteWP,
            RouteWaypoints = RouteWP,
            RouterDb = 0x40000045,
            Routes = Route,
            SQlitePoi = Map,
            Sample = Database,
            Selfmade = 0x40000049,
            Sqfile = 0x4000004A,
            TRANSITCHART = Route,
            Table = 0x4000004C,
            Todo = Route,
            ToolBoxes = Drawing,
            TrackPoint = Trackpoint,
            Trackpoints = Trackpoint,
            Tracks = Track,
            Tracksingle = Track,
            Trails = Track,
            Trkpt = 0x40000054,
            Undefined = None,
            VectorLayer = 0x40000056,
            Waypoints = Waypoint,
            Wpt = Waypoint,
            Wtp = Waypoint,
            XploreModel = DrawingEntity,
            alPois = Poi,
            all = AllDatatypes,
            db = Waypoint,
            deviceList = 0x4000005E,
            eDatatypeRoute = Route,
            eDatatypeTrack = Track,
            eDatatypeWaypoint = Waypoint,
            eDrawingsDb = Drawing,
            eMarkElement = DrawingEntity,
            eProjectDb = Project,
            eRouteElement = RouteWP,
            eTrackElement = Trackpoint,
            eTrackPos = Trackpoint,
            eViewMark = ProjectItem,
            edtAllMarks = AllDatatypes,
            edtOnlineMapsPoi = Poi,
            edtProjection = ProjParams,
            edtTile = MapTile,
            edtUnknown = None,
            file = Map,
            folderNode = 0x4000006F,
            generic = Poi,
            geo = Files,
            image = 0x40000072,
            map = MapTile,
            mybecher = 0x40000074,
            project = Project,
            projection = ProjParams,
            route = Route,
            rwp = RouteWP,
            tNodeLine = DrawingEntity,
            tText = Track,
            track = Track,
            waypoints = Photo,
            wp = Waypoint,
        }

        /// <summary>Bits of IMark.Flags.</summary>
        public static class eFlag
        {
            public const int Shared = 0x100;
            public const int StateOnline_waiting = 0x200;
        }

        /// <summary>Bits of IMarkStyle.Flagstyle set by the style factory.</summary>
        public static class eFlagstyle
        {
            public const int ColorsTansposed = 0x20000;
        }

        /// <summary>Bits of IMarkStyle.Flagstyle for lines: decorations and how segments are colored.</summary>
        [Flags]
        public enum eFlagsStyle
        {
            Arrows = 0x10,
            Dots = 0x20,
            Breaks = 0x80,
            Points = 0x40,
            Loop = 0x100,
            Dashed = 0x200,
            DisplaySegmentColor = 0x400,
            DisplayParameterColor = 0x800,
            DisplaySpeedColor = 0x1000,
            DisplayTrafficVolumeColor = 0x2000,
            DisplayCadenzColor = 0x4000,
            DisplayHRColor = 0x8000,
            DisplayPoiGroupRoadSurfaced = 0x10000,
        }

        /// <summary>
        /// Bits of IMark.Flags for marks the program makes itself: the bits of its location mark
        /// (BIT26) and of its cursor mark (BIT27) beside IsInternal (see SylaNor StandardMaps).
        /// </summary>
        [Flags]
        public enum MarkFlagsEnum
        {
            IsNotShareMyLocation = 0x08000000,
            IsCurrentLocation = 0x04000000,
            IsInternal = unchecked((int)0x80000000),
        }

        /// <summary>Layers the program adds to a map; each value carries MarkFlagsEnum.IsInternal.</summary>
        [Flags]
        public enum InternalLayer
        {
            BaseMapLayer = unchecked((int)0x80010000),
            DebugTileDataLayer = unchecked((int)0x80020000),
            MapGridLayer = unchecked((int)0x80040000),
            DayNightTerminatorLayer = unchecked((int)0x80080000),
            TemperatureLayer = unchecked((int)0x80100000),
            DrawingLayerVbo = unchecked((int)0x80400000),
        }

        /// <summary>Bits of MapItem.Flags for online maps.</summary>
        [Flags]
        public enum eOnlineMapFlags
        {
            NoCaching = 0x1000,
            NoDownloads = 0x2,
            PcOnly = 0x4,
        }

        /// <summary>Bits of RouteWaypoint.Flags for nodes of a route.</summary>
        [Flags]
        public enum eRoutewaynodes
        {
            EtAway = 0x1000,
        }

        /// <summary>Which statistics a track or route label shows.</summary>
        [Flags]
        public enum eStatisticFlags
        {
            Length = 0x1,
            Duration = 0x2,
            Speed = 0x4,
            Altitude = 0x8,
        }

        /// <summary>Start of the paths of files inside map packages.</summary>
        public const string Startmappacks = "mappacks://";

        /// <summary>A symbol holding this text is a key=value of the render theme.</summary>
        public const string TAG_SYMBOL_RENDERTHEME = "=";
    }
}
