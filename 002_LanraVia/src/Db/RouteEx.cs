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

        public EnumsConsts.eDatatypes Datatype => EnumsConsts.eDatatypes.Route;
        public IMark Mark { get; set; }
        public ViewModel Viewmodel { get; set; }
        public bool IsReadOnly => Viewmodel?.IsReadOnly ?? false;
        public Segments Track { get => _track ?? (_track = Mark == null || Mark.Id == 0 || Viewmodel == null ? new Segments() : Viewmodel.GetSegments(Mark)); set => _track = value; }
        Segments _track;
        public LocationArea BoundingBox => BoundingBoxOfPoints();
        public bool Hidden { get; set; }
        public string Name2 { get; set; }
        public bool NeedRecalc { get; set; }
        public long ID { get; set; }
        public LocationVector Vector { get; set; }
        /// <summary>The copy holds copies of the route points, so undo (UndoEdit) can bring them back.</summary>
        public IMarkEx Clone => new RouteEx(Mark?.Clone as Route, Viewmodel) { RWPs = RWPs.Select(p => (RouteWaypoint)p.Clone).ToList() };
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

        public override string ToString() => Mark?.Name;

        public int CompareTo(object obj) => string.Compare(Mark?.Name, (obj as IMarkEx)?.Mark?.Name, StringComparison.CurrentCulture);
    }
}
