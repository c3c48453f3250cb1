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
        /// | Route | Track ...); the named values above Station stand for single kinds only.
        /// </summary>
        [Flags]
        public enum eDatatypes
        {
            None = 0,
            Unknown = 1,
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
            FileContent = 131072,
            Summary = 262144,
            Points = 524288,
            GpsDevice = 1048576,
            SharedLocation = 2097152,
            ProjParams = 4194304,
            PhotoMeta = Photo, // the photo datatype under the name the photo import gives it
            Tour = 16777216,
            Photo = 33554432,
            Image = 67108864,
            File = 134217728,
            User = 268435456,
            Station = 536870912,
            All = 0x40000000,
            AllDatatypes = 0x40000001,
            AllForLayer = 0x40000002,
            Area = 0x40000003,
            Bookmark = 0x40000004,
            CanvasMaps = 0x40000005,
            CrowdPoint = 0x40000006,
            DBS = 0x40000007,
            DRIVING_SPEEDCOLORS = 0x40000008,
            DataCopy = 0x40000009,
            DatabaseFolder = 0x4000000A,
            DbMarks = 0x4000000B,
            Default = 0x4000000C,
            Device = 0x4000000D,
            Draw = 0x4000000E,
            DrawingEntities = 0x4000000F,
            DrawingOtherTypes = 0x40000010,
            DrawingPoint = 0x40000011,
            DrawingSelected = 0x40000012,
            Drawings = 0x40000013,
            EtStation = 0x40000014,
            Files = 0x40000015,
            GEOMETRY = 0x40000016,
            GPX = 0x40000017,
            GPXWPT = 0x40000018,
            GeoPackage = 0x40000019,
            Geocaches = 0x4000001A,
            Group = 0x4000001B,
            ImportAll = 0x4000001C,
            Items = 0x4000001D,
            Logpoint = 0x4000001E,
            MapItem = 0x4000001F,
            MapProject = 0x40000020,
            MapSource = 0x40000021,
            Mark = 0x40000022,
            MarkExV2 = 0x40000023,
            MarkPoint = 0x40000024,
            Marker = 0x40000025,
            Note = 0x40000026,
            Nothing = 0x40000027,
            OnlineMap = 0x40000028,
            OnlinePois = 0x40000029,
            Overlay = 0x4000002A,
            POI = 0x4000002B,
            POIs = 0x4000002C,
            Package = 0x4000002D,
            PackageFiles = 0x4000002E,
            Photos = 0x4000002F,
            Places = 0x40000030,
            PntOfint = 0x40000031,
            Point = 0x40000032,
            Polygon = 0x40000033,
            Polyline = 0x40000034,
            ProjItem = 0x40000035,
            ProjParam = 0x40000036,
            ProjPoly = 0x40000037,
            ProjPrms = 0x40000038,
            ProjectItems = 0x40000039,
            Projections = 0x4000003A,
            Projects = 0x4000003B,
            QPix = 0x4000003C,
            Qmap = 0x4000003D,
            RasterLayer = 0x4000003E,
            Record = 0x4000003F,
            Roadblocks = 0x40000040,
            Roadmap = 0x40000041,
            RoutePoint = 0x40000042,
            RouteWaypoint = 0x40000043,
            RouteWaypoints = 0x40000044,
            RouterDb = 0x40000045,
            Routes = 0x40000046,
            SQlitePoi = 0x40000047,
            Sample = 0x40000048,
            Selfmade = 0x40000049,
            Sqfile = 0x4000004A,
            TRANSITCHART = 0x4000004B,
            Table = 0x4000004C,
            Todo = 0x4000004D,
            ToolBoxes = 0x4000004E,
            TrackPoint = 0x4000004F,
            Trackpoints = 0x40000050,
            Tracks = 0x40000051,
            Tracksingle = 0x40000052,
            Trails = 0x40000053,
            Trkpt = 0x40000054,
            Undefined = 0x40000055,
            VectorLayer = 0x40000056,
            Waypoints = 0x40000057,
            Wpt = 0x40000058,
            Wtp = 0x40000059,
            XploreModel = 0x4000005A,
            alPois = 0x4000005B,
            all = 0x4000005C,
            db = 0x4000005D,
            deviceList = 0x4000005E,
            eDatatypeRoute = 0x4000005F,
            eDatatypeTrack = 0x40000060,
            eDatatypeWaypoint = 0x40000061,
            eDrawingsDb = 0x40000062,
            eMarkElement = 0x40000063,
            eProjectDb = 0x40000064,
            eRouteElement = 0x40000065,
            eTrackElement = 0x40000066,
            eTrackPos = 0x40000067,
            eViewMark = 0x40000068,
            edtAllMarks = 0x40000069,
            edtOnlineMapsPoi = 0x4000006A,
            edtProjection = 0x4000006B,
            edtTile = 0x4000006C,
            edtUnknown = 0x4000006D,
            file = 0x4000006E,
            folderNode = 0x4000006F,
            generic = 0x40000070,
            geo = 0x40000071,
            image = 0x40000072,
            map = 0x40000073,
            mybecher = 0x40000074,
            project = 0x40000075,
            projection = 0x40000076,
            route = 0x40000077,
            rwp = 0x40000078,
            tNodeLine = 0x40000079,
            tText = 0x4000007A,
            track = 0x4000007B,
            waypoints = 0x4000007C,
            wp = 0x4000007D,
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
            Breaks = 0x40,
            Points = 0x80,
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

        /// <summary>Bits of IMark.Flags for marks the program makes itself.</summary>
        [Flags]
        public enum MarkFlagsEnum
        {
            IsNotShareMyLocation = 0x20000000,
            IsCurrentLocation = 0x40000000,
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
