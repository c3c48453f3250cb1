using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace LanraVia.Db
{
    /// <summary>
    /// The marks the user has chosen (in the explorer, on the map) or that a job works on.
    /// </summary>
    public class Selection : List<IMarkEx>
    {
        public Selection()
        {
        }

        public Selection(IEnumerable<IMarkEx> marks) : base(marks)
        {
        }

        public Selection(IMarkEx mark)
        {
            if (mark != null) Add(mark);
        }

        /// <summary>The first mark with its wrapper; null for an empty selection.</summary>
        public IMarkEx MarkExFirstItem => Count > 0 ? this[0] : null;

        /// <summary>The first mark; null for an empty selection.</summary>
        public IMark MarkFirstItem => MarkExFirstItem?.Mark;

        /// <summary>The kind of the first mark; None for an empty selection.</summary>
        public EnumsConsts.eDatatypes Datatype => MarkExFirstItem?.Datatype ?? EnumsConsts.eDatatypes.None;

        /// <summary>Waypoints, routes or tracks (all of one kind), which can be exported, printed as a list or sent.</summary>
        public bool CanExportSend => Count > 0 && this.All(m => m.Datatype == Datatype)
            && (Datatype == EnumsConsts.eDatatypes.Waypoint || Datatype == EnumsConsts.eDatatypes.Route || Datatype == EnumsConsts.eDatatypes.Track);

        /// <summary>Where on the map the selection was dropped (screen pixels); null when it was not dropped.</summary>
        public DropPoint DropPointInMap { get; set; }

        public class DropPoint
        {
            public int x;
            public int y;
        }

        /// <summary>The marks split by their kind, one selection a kind.</summary>
        public IEnumerable<Selection> GroupByDatatype() => this.GroupBy(m => m.Datatype).Select(g => new Selection(g));

        /// <summary>A selection of nothing.</summary>
        public static Selection Empty => new Selection();

        /// <summary>The marks of the selection.</summary>
        public IEnumerable<IMarkEx> Items => this;

        /// <summary>True when something changed that is not saved yet.</summary>
        public bool Dirty { get; set; }

        public bool IsEmpty => Count == 0;

        public bool IsSingle => Count == 1;

        public bool IsAllSameDatatype => this.All(m => m.Datatype == Datatype);

        bool IsAll(EnumsConsts.eDatatypes datatype) => Count > 0 && IsAllSameDatatype && Datatype == datatype;

        public bool IsTracks => IsAll(EnumsConsts.eDatatypes.Track);
        /// <summary>Only points (waypoints, POIs, photos), whose coordinate a job can read and set.</summary>
        public bool IsIMarkPoints => Count > 0 && this.All(m => m.Mark is IMarkPoint);
        public bool IsWaypoints => IsAll(EnumsConsts.eDatatypes.Waypoint);
        public bool IsRoutes => IsAll(EnumsConsts.eDatatypes.Route);
        public bool IsDbs => IsAll(EnumsConsts.eDatatypes.Database);
        public bool IsFolders => IsAll(EnumsConsts.eDatatypes.Folder);
        public bool IsConnection => IsAll(EnumsConsts.eDatatypes.Connection);
        public bool IsPhotos => IsAll(EnumsConsts.eDatatypes.Photo);
        public bool IsCategories => IsAll(EnumsConsts.eDatatypes.Categorie);
        public bool IsGpsDevice => IsAll(EnumsConsts.eDatatypes.GpsDevice);
        public bool IsSingleRoute => IsSingle && IsRoutes;
        public bool IsSingleFolder => IsSingle && IsFolders;
        public bool IsSingleDrawing => IsSingle && Datatype == EnumsConsts.eDatatypes.Drawing;
        public bool IsSingleCategorie => IsSingle && IsCategories;
        public bool IsSingleMap => IsSingle && Datatype == EnumsConsts.eDatatypes.Map;
        public bool IsSingleDatabase => IsSingle && IsDbs;

        /// <summary>True when the categories hold waypoints, routes, tracks, drawings or photos.</summary>
        public bool IsBasicDatabaseMarkCategories
        {
            get
            {
                var basic = EnumsConsts.eDatatypes.Waypoint | EnumsConsts.eDatatypes.Route | EnumsConsts.eDatatypes.Track | EnumsConsts.eDatatypes.Drawing | EnumsConsts.eDatatypes.Photo;
                return IsCategories && (CategorieDatatype & basic) != 0;
            }
        }

        public bool IsSingleTrack => IsSingle && IsTracks;
        public bool IsSingleWp => IsSingle && IsWaypoints;
        public bool IsProjects => IsAll(EnumsConsts.eDatatypes.Project);
        public bool IsSingleProject => IsSingle && IsProjects;
        /// <summary>True when any mark is a track, route or waypoint (what the map highlights).</summary>
        public bool HasTracksOrRoutesOrWps => this.Any(m => m.Datatype == EnumsConsts.eDatatypes.Track || m.Datatype == EnumsConsts.eDatatypes.Route || m.Datatype == EnumsConsts.eDatatypes.Waypoint);
        /// <summary>A new selection of the same marks, made by the same control.</summary>
        public Selection Clone => new Selection(this) { Creator = Creator };
        /// <summary>The start of the first mark; null for an empty selection.</summary>
        public Geo.Coordinate Startpoint => MarkExFirstItem?.Startpoint;
        /// <summary>The file names of the marks (files in folders, on devices, in clouds).</summary>
        public string[] Filenames => this.Select(m => m.Mark?.Name).ToArray();
        /// <summary>True when a tour a portal found is among the marks and still lacks its points.</summary>
        public bool IsToursNeedFullDownload => this.Any(m => m.IsTourNeedFullDownload());
        /// <summary>The category the first mark is, where marks put into this selection go; null when it is none.</summary>
        public Categorie DestCategorie => MarkFirstItem as Categorie;
        /// <summary>
        /// Gives the points of the selection that have no position yet the given one; true when any
        /// got it.
        /// </summary>
        public bool ApplyCoordinateIfEmpty(Geo.Coordinate coo)
        {
            bool applied = false;
            foreach (var point in this.Select(m => m.Mark).OfType<IMarkPoint>())
                if (!Geo.Coordinate.IsCoordinateOk(point.Coordinate))
                {
                    point.Coordinate = coo;
                    applied = true;
                }
            return applied;
        }

        /// <summary>The marks written by Extensions.ToJson, each with a wrapper of its kind and its points.</summary>
        public static Selection FromJson(string json) => new Selection(Newtonsoft.Json.JsonConvert.DeserializeObject<List<MarkWithPoints>>(json,
            new Newtonsoft.Json.JsonSerializerSettings { TypeNameHandling = Newtonsoft.Json.TypeNameHandling.Auto }).Select(m => m.ToMarkEx()));

        /// <summary>A single waypoint, route or track, which the navigation can lead to.</summary>
        public bool CanNavigate => IsSingle && (Datatype == EnumsConsts.eDatatypes.Waypoint || Datatype == EnumsConsts.eDatatypes.Route || Datatype == EnumsConsts.eDatatypes.Track);

        /// <summary>True when the first mark is not stored yet (Id 0).</summary>
        public bool IsNewMark => MarkFirstItem != null && MarkFirstItem.Id == 0;

        /// <summary>True when no mark of the selection lies in a read-only database.</summary>
        public bool IsWritable => ForceWritable || (Count > 0 && this.All(m => !m.IsReadOnly));

        /// <summary>Set when the user unlocked a read-only database for this selection.</summary>
        public bool ForceWritable { get; set; }

        /// <summary>Set once the marks were sent to a device or server.</summary>
        public bool SentOk { get; set; }

        /// <summary>The kind of the first mark, as the explorer keeps its last tab by it.</summary>
        public EnumsConsts.eDatatypes mSelectionDataType => Datatype;

        public bool IsDrawingEntities => IsAll(EnumsConsts.eDatatypes.DrawingEntity);
        public bool IsMarkpoints => IsAll(EnumsConsts.eDatatypes.MarkPoint);

        /// <summary>True when the first mark is the program's standard database file.</summary>
        public bool IsStandardDb => DbExtensions.IsStandardDb(MarkFirstItem);

        /// <summary>True when a mark links to a jpg picture.</summary>
        public bool HasJpgLinks => this.Any(m => m.Mark?.Links?.Any(l => l.Address != null && l.Address.EndsWith(".jpg", System.StringComparison.OrdinalIgnoreCase)) == true);

        /// <summary>True when every mark has the flag set.</summary>
        public bool HasFlag(int flag) => Count > 0 && this.All(m => m.Mark != null && (m.Mark.Flags & flag) != 0);

        public static bool IsNullOrEmpty(Selection selection) => selection == null || selection.Count == 0;

        /// <summary>The UIDs of the marks, for the debug output.</summary>
        public string GetFullID() => string.Join(";", this.Select(m => UID.Create(m).ToString()));

        /// <summary>True when every mark is a calibration point of a map.</summary>
        public bool IsCalpoint => Count > 0 && this.All(m => m is CalpointEx);

        /// <summary>True when every mark is a point of a track or of a route.</summary>
        public bool IsTrackpointOrRouteWp => Count > 0 && this.All(m => m.Datatype == EnumsConsts.eDatatypes.Trackpoint || m.Datatype == EnumsConsts.eDatatypes.RouteWP);

        /// <summary>True when the marks may be deleted: all writable, none of the map's own marks.</summary>
        public bool CanDelete => IsWritable && !IsInternalLayer;

        /// <summary>The kind of records of the category that the selection holds first.</summary>
        public EnumsConsts.eDatatypes CategorieDatatype => (MarkFirstItem as Categorie)?.Datatype ?? EnumsConsts.eDatatypes.None;

        /// <summary>The mark that holds the first mark (its category, route, track or folder).</summary>
        public Selection Parent => new Selection(DbHelper.GetParent(MarkExFirstItem));

        /// <summary>The id of the first mark across databases.</summary>
        public UID UidFirstItem => UID.Create(MarkExFirstItem);

        /// <summary>The area all marks lie in.</summary>
        public Geo.LocationArea BoundingBox
        {
            get
            {
                var area = new Geo.LocationArea();
                foreach (var m in this)
                    if (m.BoundingBox != null) area.Join(m.BoundingBox);
                return area;
            }
        }

        /// <summary>True when a mark is in both selections.</summary>
        public bool Intersects(Selection other) => this.Any(m => other.Any(o => DbExtensions.IsSame(m, o)));

        /// <summary>The summaries of the marks, one a line.</summary>
        public string JoinedSummary() => string.Join(System.Environment.NewLine, this.Select(m => m.Mark?.Summary).Where(x => !string.IsNullOrEmpty(x)));

        /// <summary>Saves every mark; afterwards nothing is unsaved.</summary>
        public async Task Save(bool full_save)
        {
            foreach (var m in this)
                await m.Save(full_save);
            Dirty = false;
        }

        /// <summary>
        /// Deletes every mark from its database; a database file goes through the file operations
        /// (to the recycle bin where the platform has one). False when one could not be deleted.
        /// </summary>
        public bool Delete(DeleteMode deletemode, Files.IFileOperations fileoperations)
        {
            bool ok = true;
            foreach (var m in this)
            {
                if (m is FileEx)
                {
                    if (fileoperations == null) { ok = false; continue; }
                    fileoperations.DeleteToTrashbin(m.Mark.Source);
                }
                else if (m.Viewmodel != null)
                    // a mark deleted to the trash bin stays under its Id made negative, where the
                    // trash bin's search looks for deleted records (ID<0); Restore takes it back
                    ok &= deletemode == DeleteMode.MarkAsDeleted ? m.Viewmodel.DeleteItemKeepId(m.Mark, deletemode) > 0 && NegateId(m, m.Mark.Id) > 0 : m.Viewmodel.DeleteItem(m.Mark, deletemode) > 0;
                else
                    ok = false;
            }
            return ok;
        }

        /// <summary>The control or source that made this selection.</summary>
        public SelectionCreator Creator { get; set; }

        /// <summary>Set once a change of this selection was recorded for undo.</summary>
        public bool HasUndoPoint { get; set; }

        public bool IsInternalLayer => Count > 0 && this.All(m => DbHelper.IsInternalLayer(m.Mark));

        public bool IsGpsDeviceList => Count > 0 && this.All(m => m.Mark is GpsDeviceListItem);

        /// <summary>True when every mark lies outside the databases: in a cloud, on FTP, in a file or on a device.</summary>
        public bool IsCloudOrFtpOrFile => Count > 0 && this.All(m => m.ExternalDataProvider() != null);

        /// <summary>True when every mark is a stored cloud or FTP connection.</summary>
        public bool IsCloudOrFtp => Count > 0 && this.All(m => m.Connection()?.IsCloudOrFtp ?? false);

        /// <summary>True when every mark is a device that holds the program's own databases.</summary>
        public bool IsQVMA => Count > 0 && this.All(m => m.ExternalDataProvider()?.Capabilities.HasFlag(Capabilities.Vma) ?? false);

        /// <summary>True when the first mark lies in an open database.</summary>
        public bool HasProperViewmodel => MarkExFirstItem?.Viewmodel != null && !MarkExFirstItem.Viewmodel.IsDisposed;

        /// <summary>The databases of the marks, each once.</summary>
        public IEnumerable<ViewModel> DistinctViewmodels => this.Select(m => m.Viewmodel).Where(v => v != null).Distinct();

        /// <summary>True when the first mark's place outside the databases lets it be downloaded.</summary>
        public bool CanDownload => MarkExFirstItem?.ExternalDataProvider()?.CanDownload() ?? false;

        /// <summary>The selection with its POIs as waypoints; other marks stay as they are.</summary>
        public Selection ToWaypointsIfPois() => new Selection(this.Select(m => m.Mark is PoiMark poi ? new WaypointEx(poi, m.Viewmodel) : m));

        /// <summary>Takes back the deletion of marks their databases only flagged as deleted.</summary>
        public void Restore()
        {
            foreach (var m in this.Where(x => x.Viewmodel != null))
            {
                NegateId(m, -System.Math.Abs(m.Mark.Id));
                m.Mark.Id = System.Math.Abs(m.Mark.Id);
                m.Viewmodel.RestoreItem(m.Mark);
            }
        }

        /// <summary>Turns the sign of the record's Id in its table (named as its class); the number of rows changed.</summary>
        static int NegateId(IMarkEx m, int id) => m.Viewmodel.GetConenction().Execute("UPDATE " + m.Mark.GetType().Name + " SET Id = -Id WHERE Id = ?", id);

        /// <summary>The database of the first mark, where marks put into this selection go.</summary>
        public ViewModel DestViewmodel => MarkExFirstItem?.Viewmodel;

        /// <summary>
        /// True when the first mark is a waypoint, route, track, drawing or photo that is not
        /// stored yet (Id 0).
        /// </summary>
        public bool IsBasicDatabaseMarkNew => IsBasicDatabaseMark && MarkFirstItem.Id == 0;

        /// <summary>True when the first mark is a waypoint, route, track, drawing or photo.</summary>
        public bool IsBasicDatabaseMark
        {
            get
            {
                var basic = EnumsConsts.eDatatypes.Waypoint | EnumsConsts.eDatatypes.Route | EnumsConsts.eDatatypes.Track | EnumsConsts.eDatatypes.Drawing | EnumsConsts.eDatatypes.Photo;
                return MarkFirstItem != null && (Datatype & basic) != 0;
            }
        }

        /// <summary>True when the first mark is being planned by a tour planner.</summary>
        public bool IsTourPlanning => (MarkExFirstItem as IMarkWithPointsEx)?.TourPlanner != null || (MarkExFirstItem as WaypointEx)?.TourPlanner != null;

        /// <summary>True for a single route kept in the basic database's table of the active route.</summary>
        public bool IsActiveNavi => IsSingleRoute && DbHelper.GetParent(MarkExFirstItem)?.Mark?.Name == "ActiveRoute";

        public bool IsSharedLocation => Count > 0 && this.All(DbExtensions.IsSharedLocation);

        public bool CanHaveLinks => IsBasicDatabaseMark;

        /// <summary>True when any of the detail flags 16, 32 or 64 is set on every mark.</summary>
        public bool HasAnyDetailsFlag() => HasFlag(16 | 32 | 64);

        /// <summary>Reads every mark again from its database, dropping unsaved edits.</summary>
        public void Reload()
        {
            foreach (var m in this)
                DbHelper.ReadMarkFromDb(m);
        }

        /// <summary>True when other holds the same marks in the same order.</summary>
        public bool IsSame(Selection other) => other != null && Count == other.Count && this.Zip(other).All(p => DbExtensions.IsSame(p.First, p.Second));

        /// <summary>The selection whose details are shown; project items are shown as they stand in the project.</summary>
        public Selection ToOriginalIfProject() => this;

        /// <summary>The marks not stored yet (Id 0).</summary>
        public List<IMark> NewMarks => this.Select(m => m.Mark).Where(m => m != null && m.Id == 0).ToList();
    }

    /// <summary>
    /// A mark as a package (Extensions.ToJson) and NetDrop carry it: with the points of a route or
    /// the segments of a track, which its record does not hold.
    /// </summary>
    public class MarkWithPoints
    {
        public IMark Mark { get; set; }
        public List<RouteWaypoint> RWPs { get; set; }
        public Geo.Segments Track { get; set; }

        public MarkWithPoints()
        {
        }

        public MarkWithPoints(IMarkEx markex)
        {
            Mark = markex.Mark;
            RWPs = (markex as RouteEx)?.RWPs;
            Track = (markex as TrackEx)?.Track;
        }

        /// <summary>The mark in its wrapper, in no database yet, with the points it carries.</summary>
        public IMarkEx ToMarkEx()
        {
            var markex = DbHelper.NewMarkEx(Mark);
            if (markex is RouteEx route && RWPs != null) route.RWPs = RWPs;
            if (markex is TrackEx track && Track != null) track.Track = Track;
            return markex;
        }
    }
}
