using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia.Db;

namespace LanraVia.Live
{
    /// <summary>
    /// A live location service: the positions shared under a key, updates of one shared waypoint,
    /// its label and its track.
    /// </summary>
    public interface ILiveLocation
    {
        Task<List<Waypoint>> GetAllShared(string key, ReportProgressDelegate reportprogress);
        Task<bool> UpdateWaypoint(WaypointEx wp, ReportProgressDelegate reportprogress);
        string GetLabel(Waypoint wp);
        Task DownloadTrack(WaypointEx sourcewpex, TrackEx desttrack, DateTime fromdate, ReportProgressDelegate reportprogress);
    }
}
