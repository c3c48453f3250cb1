using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Navi.Profiles;

namespace LanraVia.Navi
{
    /// <summary>
    /// A routing engine: computes a route through route waypoints for a profile and follows it
    /// while new positions come in.
    /// </summary>
    public interface INavi : IDisposable
    {
        NaviStatus Status { get; }
        OptionFlags Engine { get; }
        Action<NaviStatus> StatusAction { get; set; }
        List<Profile> GetSupportedProfiles();
        List<MoreOptionFlags> GetSupportedOptions(Profile profile);
        void CalcRoute(List<RouteWaypoint> rwps, Profile profile);
        Task<NaviStatus> CalcRouteAsync(List<RouteWaypoint> rwps, Profile profile, ReportProgressDelegate progress);
        NaviStatus ProcessNewLocation(Coordinate newlocation);
        void NewLocation(Coordinate newlocation, Action<NaviStatus> locationaction);
        Segment ResultTrack { get; }
        List<RouteWaypoint> ResultDirectons { get; }
        Segments AlternativeSegments { get; }
        void SetAlternativeRoute(int index);
    }
}
