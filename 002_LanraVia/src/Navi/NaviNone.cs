using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Navi.Profiles;

namespace LanraVia.Navi
{
    /// <summary>
    /// The engine of a route that is not navigated: nothing is calculated and the status stays
    /// not ok.
    /// </summary>
    public class NaviNone : INavi
    {
        private NaviStatus _status = new NaviStatus();

        public NaviStatus Status => _status;
        public OptionFlags Engine => OptionFlags.EngineNone;
        public Action<NaviStatus> StatusAction { get; set; }
        public List<Profile> GetSupportedProfiles() => new List<Profile>();
        public List<MoreOptionFlags> GetSupportedOptions(Profile profile) => new List<MoreOptionFlags>();

        public void CalcRoute(List<RouteWaypoint> rwps, Profile profile)
        {
            StatusAction?.Invoke(_status);
        }

        public Task<NaviStatus> CalcRouteAsync(List<RouteWaypoint> rwps, Profile profile, ReportProgressDelegate progress) => Task.FromResult(_status);
        public NaviStatus ProcessNewLocation(Coordinate newlocation) => _status;
        public void NewLocation(Coordinate newlocation, Action<NaviStatus> locationaction) => locationaction(_status);
        public Segment ResultTrack => null;
        public List<RouteWaypoint> ResultDirectons => null;
        public Segments AlternativeSegments => null;
        public void SetAlternativeRoute(int index) { }
        public void Dispose() { }
    }
}
