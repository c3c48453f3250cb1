using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Navi.Profiles;

namespace LanraVia.Navi
{
    /// <summary>
    /// Line of sight: the route runs straight from station to station, and the directions point
    /// from the position to the next station.
    /// </summary>
    public class NaviOffroad : INavi
    {
        private NaviStatus _status = new NaviStatus();
        private List<RouteWaypoint> _resultDirectons;
        private Segment _resultTrack;
        private IDirections _directions;

        public NaviOffroad(Route route, List<RouteWaypoint> rwps)
        {
            // A stored route is rebuilt without a calculation.
            if (rwps != null && rwps.Count > 0)
            {
                QuickCalc(rwps, null, null, ref _status, ref _resultDirectons, ref _resultTrack);
            }
        }

        /// <summary>
        /// Joins the points by straight lines: the directions are copies of the points (first the
        /// start, last the destination) with their meters from the start, the track their
        /// coordinates.
        /// </summary>
        public static void QuickCalc(List<RouteWaypoint> rwps, Profile profile, ReportProgressDelegate progress, ref NaviStatus status, ref List<RouteWaypoint> directions, ref Segment track)
        {
            directions = rwps.Select(p => (RouteWaypoint)p.Clone).ToList();
            double meters = 0;
            for (int i = 0; i < directions.Count; i++)
            {
                if (i > 0) meters += Calculations.CalcDistanceMeter(directions[i - 1].Coordinate, directions[i].Coordinate);
                directions[i].TotalMeters = meters;
                directions[i].ManeuverType = i == 0 ? eManeuver.Start : i == directions.Count - 1 ? eManeuver.Destination : eManeuver.IntermidiateDest;
            }
            track = new Segment(rwps.Select(p => p.Coordinate));
            status.TotalDistMeter = meters;
            status.ResultSummary = Units.ToStringDist(meters);
            status.IsBusy = false;
            status.ResultOk = true;
        }

        public NaviStatus Status => _status;
        public OptionFlags Engine => OptionFlags.EngineOffroad;
        public Action<NaviStatus> StatusAction { get; set; }
        public List<Profile> GetSupportedProfiles() => new List<Profile> { Profile.CreateOffroadProfile };
        public List<MoreOptionFlags> GetSupportedOptions(Profile profile) => new List<MoreOptionFlags>();

        public void CalcRoute(List<RouteWaypoint> rwps, Profile profile)
        {
            CalcRouteAsync(rwps, profile, null);
            StatusAction?.Invoke(_status);
        }

        public Task<NaviStatus> CalcRouteAsync(List<RouteWaypoint> rwps, Profile profile, ReportProgressDelegate progress)
        {
            _status = new NaviStatus();
            _directions = null;
            QuickCalc(rwps, profile, progress, ref _status, ref _resultDirectons, ref _resultTrack);
            return Task.FromResult(_status);
        }

        public NaviStatus ProcessNewLocation(Coordinate newlocation)
        {
            if (_status.ResultOk)
            {
                if (_directions == null)
                {
                    _directions = new DirectionsOffroad(_resultDirectons, false, _status.TotalDistMeter, _status);
                }
                _directions.NewLocation(newlocation);
            }
            return _status;
        }

        public void NewLocation(Coordinate newlocation, Action<NaviStatus> locationaction)
        {
            locationaction(ProcessNewLocation(newlocation));
        }

        public Segment ResultTrack => _resultTrack;
        public List<RouteWaypoint> ResultDirectons => _resultDirectons;
        public Segments AlternativeSegments => null;
        public void SetAlternativeRoute(int index) { }
        public void Dispose() { }
    }
}
