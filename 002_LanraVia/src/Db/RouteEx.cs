using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Geo;
using LanraVia.Maps;

namespace LanraVia.Db
{
    /// <summary>
    /// A route with its database and its route points (RWPs), read from the database when first asked for.
    /// </summary>
    public class RouteEx : IMarkWithPointsEx, IComparable
    {
        /// <summary>Without a route a new, empty one is made.</summary>
        public RouteEx(Route mark = null, ViewModel viewmodel = null)
        {
            Mark = mark ?? new Route();
            Viewmodel = viewmodel;
            ID = DbExtensions.NewRandomID;
        }

        /// <summary>
        /// A new route to a mark, planned with the given navigation profile: a route or a track
        /// gives its points, any other mark (a waypoint) becomes the destination.
        /// </summary>
        public RouteEx(IMark mark, ViewModel viewmodel, int profileflags, int moreoptions, string routerdb, Navi.Profiles.Truck truck) : this(null, viewmodel)
        {
            Mark.Name = mark.Name;
            Profile = new Navi.Profiles.Profile(profileflags, routerdb, truck) { MoreOptions = (Navi.Profiles.MoreOptionFlags)moreoptions };
            IEnumerable<IMarkPoint> points = mark is IMarkPoint point ? new[] { point }
                : mark is Route ? viewmodel?.GetRouteWaypoints(mark) : viewmodel?.GetSegments(mark).SelectMany(s => s);
            foreach (var p in points ?? Enumerable.Empty<IMarkPoint>())
                RWPs.Add(new RouteWaypoint { Name = p.Name, Coordinate = p.Coordinate });
        }

        /// <summary>The name of the last station, where the route leads to.</summary>
        public string Destination
        {
            get => JustStations().LastOrDefault()?.Name;
            set { var last = JustStations().LastOrDefault(); if (last != null) last.Name = value; }
        }

        /// <summary>A new route over the stations in reverse order, to be planned again.</summary>
        public RouteEx CloneReverted()
        {
            var copy = new RouteEx(Mark?.Clone as Route, Viewmodel) { RWPs = JustStations().Select(p => (RouteWaypoint)p.Clone).Reverse().ToList() };
            copy.NeedRecalc = true;
            return copy;
        }

        /// <summary>
        /// The way back over the points of the route; offroad it is planned at once along them
        /// (straight lines), as for the way back along a track.
        /// </summary>
        public IMarkEx GetBackRoute(bool offroad)
        {
            var back = CloneReverted();
            if (offroad)
                back.ApplyAndCalcOffroadProfile();
            return back;
        }

        /// <summary>
        /// A copy of the route for planning it again from a position (or from the next position
        /// when null): the start the navigation put in and the stations passed are left out.
        /// </summary>
        public IMarkEx GetRecalcRoute(Coordinate from)
        {
            var passed = Navi.Status?.LastRwpPosPassed ?? 0;
            var copy = new RouteEx(Mark?.Clone as Route, Viewmodel) { RWPs = JustStations().Skip(1).Where(p => p.Pos > passed).Select(p => (RouteWaypoint)p.Clone).ToList() };
            if (from != null)
                copy.RWPs.Insert(0, new RouteWaypoint { Name = Mark?.Name, Coordinate = from });
            copy.NeedRecalc = true;
            return copy;
        }

        /// <summary>
        /// When the way to a route starts somewhere along it, the points before the station
        /// nearest to the location are left out, so that the navigation does not lead back to the
        /// route's start; only for a route as destination.
        /// </summary>
        public void ModifyStartIfAlreadyHalfway(IMarkEx dest, Coordinate location, bool juststations)
        {
            if (!(dest is RouteEx) || location == null)
                return;
            var candidates = juststations ? JustStations() : RWPs;
            if (candidates.Count < 2)
                return;
            var nearest = candidates.OrderBy(p => Calculations.CalcDistanceMeter(p.Coordinate, location)).First();
            RWPs.RemoveRange(0, RWPs.IndexOf(nearest));
        }

        /// <summary>Marks the first point as the start of the route.</summary>
        public void SetStartInstruction()
        {
            if (RWPs.Count == 0)
                return;
            RWPs[0].MakeStation();
            RWPs[0].ManeuverType = LanraVia.Navi.eManeuver.Start;
        }

        /// <summary>
        /// Plans the route with the engine of its profile, or restricted offroad (straight lines),
        /// and keeps the result: the directions become the route points, the calculated line the
        /// navigation track.
        /// </summary>
        public async Task<Navi.NaviStatus> CalculateAsync(ReportProgressDelegate progress, bool restricted)
        {
            var navi = restricted ? new Navi.NaviOffroad((Route)Mark, RWPs) : Navi;
            var status = await navi.CalcRouteAsync(RWPs, Profile, progress);
            if (status.ResultOk)
            {
                Navi = navi;
                if (navi.ResultDirectons != null)
                    RWPs = navi.ResultDirectons;
                var track = navi.ResultTrack ?? new Segment();
                ((Route)Mark).Navitrack = track.ToBlob();
                ((Route)Mark).Summary = status.ResultSummary;
                Track = new Segments { track };
                NeedRecalc = false;
                NeedFullsave = true;
            }
            return status;
        }

        public EnumsConsts.eDatatypes Datatype => EnumsConsts.eDatatypes.Route;
        public IMark Mark { get; set; }
        public ViewModel Viewmodel { get; set; }
        public bool IsReadOnly => Viewmodel?.IsReadOnly ?? false;
        /// <summary>True when the last calculation gave alternative routes.</summary>
        public bool HasAlternatives => TrackAlternatives?.Count > 0;
        /// <summary>The alternative routes of the last calculation.</summary>
        public Segments TrackAlternatives => _navi?.AlternativeSegments;
        public Segments Track { get => _track ?? (_track = Mark == null || Mark.Id == 0 || Viewmodel == null ? new Segments() : Viewmodel.GetSegments(Mark)); set => _track = value; }
        Segments _track;
        public LocationArea BoundingBox => BoundingBoxOfPoints();
        public bool Hidden { get; set; }
        public string Name2 { get; set; }
        public bool NeedRecalc { get; set; }
        public long ID { get; set; }
        public LocationVector Vector { get; set; }
        /// <summary>The copy holds copies of the route points, so undo (UndoEdit) can bring them back.</summary>
        public IMarkEx Clone => new RouteEx(Mark?.Clone as Route, Viewmodel) { RWPs = RWPs.Select(p => (RouteWaypoint)p.Clone).ToList(), NeedRecalc = NeedRecalc };
        public Coordinate Startpoint => RWPs.FirstOrDefault()?.Coordinate;
        public MouseHit MouseHit { get; set; }

        public void SetVectorStart(Coordinate coo)
        {
            Vector = new LocationVector(Startpoint, coo);
        }

        public async Task Save(bool full_save)
        {
            Viewmodel?.SaveMark(Mark);
            if (full_save && Viewmodel != null && !Viewmodel.IsReadOnly)
            {
                Viewmodel.DeleteRouteWaypoints(Mark.Id, DeleteMode.Delete);
                int pos = 0;
                foreach (var p in RWPs)
                {
                    p.IdParent = Mark.Id;
                    p.Pos = ++pos;
                    p.Id = 0;
                }
                Viewmodel.SavePointsAdd(RWPs);
            }
        }

        public List<RouteWaypoint> RWPs { get => _rwps ?? (_rwps = Mark == null || Mark.Id == 0 || Viewmodel == null ? new List<RouteWaypoint>() : Viewmodel.GetRouteWaypoints(Mark).ToList()); set => _rwps = value; }
        List<RouteWaypoint> _rwps;

        LocationArea BoundingBoxOfPoints()
        {
            var area = new LocationArea();
            foreach (var p in RWPs) area.Join(p.Coordinate);
            return area;
        }

        public MoreData MoreData { get; set; }
        public ITourPlanner TourPlanner { get; set; }
        public UndoEdit Undo => _undo ?? (_undo = new UndoEdit(this));
        UndoEdit _undo;

        /// <summary>The way the route is planned for (kept with the route).</summary>
        /// <summary>True when the route's profile goes on roads, so a routing engine calculates it; otherwise its legs are straight lines.</summary>
        public bool AutoCalcRoute { get => _autoCalcRoute ?? Profile.IsOnroad; set => _autoCalcRoute = value; }
        bool? _autoCalcRoute;

        /// <summary>Makes the alternative of the last calculation at index the route's result.</summary>
        public void SetAlternativeRoute(int index) => Navi.SetAlternativeRoute(index);
        public Navi.Profiles.Profile Profile { get => (Mark as Route)?.Profile ?? new Navi.Profiles.Profile(); set => ((Route)Mark).Profile = value; }

        /// <summary>
        /// The routing engine of the profile, made on first use; it starts from the stored result
        /// (Summary, Navitrack) of the route.
        /// </summary>
        public Navi.INavi Navi { get => _navi ?? (_navi = CreateNavi()); set => _navi = value; }
        Navi.INavi _navi;

        Navi.INavi CreateNavi()
        {
            var route = Mark as Route;
            switch (Profile.Engine)
            {
                case LanraVia.Navi.Profiles.OptionFlags.EngineOffroad: return new Navi.NaviOffroad(route, RWPs);
                case LanraVia.Navi.Profiles.OptionFlags.EngineOnroadBing: return new Navi.NaviBing(route, RWPs);
                case LanraVia.Navi.Profiles.OptionFlags.EngineOnroadGoogle: return new Navi.NaviGoogle(route, RWPs);
                case LanraVia.Navi.Profiles.OptionFlags.EngineTomTom: return new Navi.NaviTomTom(route, RWPs);
                case LanraVia.Navi.Profiles.OptionFlags.EngineOnroadQMR when PlatformDependant.CreateQmrNavi != null: return PlatformDependant.CreateQmrNavi(route, RWPs, Profile.RouterDb);
                case LanraVia.Navi.Profiles.OptionFlags.EngineOnroadTelogis when PlatformDependant.CreateTelogisNavi != null: return PlatformDependant.CreateTelogisNavi(route, RWPs);
                case LanraVia.Navi.Profiles.OptionFlags.EngineOnroadMicrosoft when PlatformDependant.CreateHereNavi != null: return PlatformDependant.CreateHereNavi(route, RWPs);
                default: return new Navi.NaviNone();
            }
        }

        /// <summary>True when the next save must write the route points too.</summary>
        public bool NeedFullsave { get; set; }

        public int PointsCount => RWPs.Count;

        /// <summary>
        /// Puts a point into the route at insert_at, or at its end; a point that is no route point
        /// is taken over as one. Always false: a route is never closed by a point.
        /// </summary>
        public bool AddPoint(IMarkPoint point, int insert_at = int.MaxValue)
        {
            if (point == null) return false;
            var rwp = point as RouteWaypoint ?? new RouteWaypoint { Name = point.Name, Coordinate = point.Coordinate };
            if (insert_at >= RWPs.Count)
                RWPs.Add(rwp);
            else
                RWPs.Insert(Math.Max(0, insert_at), rwp);
            return false;
        }

        /// <summary>The stations in reverse order; the route is to be planned again.</summary>
        public void RevertPoints()
        {
            RWPs = JustStations().AsEnumerable().Reverse().ToList();
            NeedRecalc = true;
        }

        /// <summary>
        /// Puts the stations between the start and the destination into the order of a short way
        /// (from each station on to the nearest one left); the route is to be planned again.
        /// </summary>
        public Task OptimizeStationOrder(ReportProgressDelegate progress)
        {
            var stations = JustStations();
            if (stations.Count > 3)
            {
                var rest = stations.Skip(1).Take(stations.Count - 2).ToList();
                var ordered = new List<RouteWaypoint> { stations[0] };
                while (rest.Count > 0)
                {
                    var next = rest.OrderBy(p => Calculations.CalcDistanceMeter(ordered[ordered.Count - 1].Coordinate, p.Coordinate)).First();
                    ordered.Add(next);
                    rest.Remove(next);
                }
                ordered.Add(stations[stations.Count - 1]);
                RWPs = ordered;
                NeedRecalc = true;
            }
            progress?.Invoke("", eReportStatus.Ready, 0);
            return Task.CompletedTask;
        }

        /// <summary>
        /// A point dropped on the station list at index (counted in stations): a station of this
        /// route is moved there when move is set, any other point is put in as a new station.
        /// success is false for a mark that is no point; the result is true when the route changed.
        /// </summary>
        public bool InsertOrMove(IMark mark, int index, bool move, out bool success)
        {
            success = mark is IMarkPoint;
            if (!success) return false;
            var stations = JustStations();
            var target = index >= 0 && index < stations.Count ? stations[index] : null;
            var rwp = mark as RouteWaypoint;
            if (move && rwp != null && RWPs.Contains(rwp))
            {
                if (rwp == target) return false;
                RWPs.Remove(rwp);
            }
            AddPoint((IMarkPoint)mark, target == null ? RWPs.Count : RWPs.IndexOf(target));
            NeedRecalc = true;
            return true;
        }

        public void ClearPoints() => RWPs.Clear();

        public int CountPoints() => RWPs.Count;

        /// <summary>Appends a route point.</summary>
        public void AddRouteWp(RouteWaypoint rwp) => AddPoint(rwp);

        /// <summary>The stations of the route points: the points the user set, not the directions of a calculated route.</summary>
        public static List<RouteWaypoint> JustStations(List<RouteWaypoint> rwps) => rwps?.Where(p => p.IsRelevant).ToList() ?? new List<RouteWaypoint>();

        public List<RouteWaypoint> JustStations() => JustStations(RWPs);

        /// <summary>
        /// Plans the route offroad: the points are joined by straight lines, which become the
        /// route's navigation track.
        /// </summary>
        public Task ApplyAndCalcOffroadProfile()
        {
            Profile = LanraVia.Navi.Profiles.Profile.CreateOffroadProfile;
            Navi = new Navi.NaviOffroad((Route)Mark, RWPs);
            var track = Navi.ResultTrack ?? new Segment();
            ((Route)Mark).Navitrack = track.ToBlob();
            Track = new Segments { track };
            NeedFullsave = true;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Distance in meters from one place to another. No route is planned here, so it is the
        /// direct distance, whatever navigation options are given.
        /// </summary>
        public static Task<double> Distance(int navioptions, int moreoptions, string color, Coordinate from, Coordinate to)
        {
            return Task.FromResult(Calculations.CalcDistanceMeter(from, to));
        }

        /// <summary>The distance along the route from its start to its track point at index, as text.</summary>
        public string PointInfo(int index)
        {
            double meters = 0;
            for (int i = 1; i <= index && i < Track.CountPoints; i++)
                meters += Calculations.CalcDistanceMeter(Track.GetPoint(i - 1).Coordinate, Track.GetPoint(i).Coordinate);
            return meters.ToStringDist();
        }

        public override string ToString() => Mark?.Name;

        public int CompareTo(object obj) => string.Compare(Mark?.Name, (obj as IMarkEx)?.Mark?.Name, StringComparison.CurrentCulture);
    }
}
