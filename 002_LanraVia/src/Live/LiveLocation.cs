using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia.Db;

namespace LanraVia.Live
{
    /// <summary>
    /// Finds the live location service of a key or of a shared waypoint's Source
    /// ("service,..." or "service;..."), one instance per service.
    /// </summary>
    public static class LiveLocation
    {
        static ILiveLocation _gpsServer, _inReach, _fr24;

        public static ILiveLocation GetServer(string source)
        {
            var name = (source ?? "").Split(',', ';')[0];
            if (!Enum.TryParse<eLiveLocationServer>(name, out var server))
                return null;
            return GetServer(server, source);
        }

        static ILiveLocation GetServer(eLiveLocationServer server, string key)
        {
            switch (server)
            {
                case eLiveLocationServer.QV_TrackingGateway:
                    return QVTG.TrackingGateway.GetInstance(key);
                case eLiveLocationServer.GPS_Server:
                    return _gpsServer ?? (_gpsServer = new GPSS.GPS_Server());
                case eLiveLocationServer.InReach:
                    return _inReach ?? (_inReach = new InReach.InReach());
                case eLiveLocationServer.Flightradar24:
                    return _fr24 ?? (_fr24 = new FR24.Fr25Server());
            }
            return null;
        }

        /// <summary>
        /// The positions shared under the key; an empty list when the service is not available here
        /// or found nothing.
        /// </summary>
        public static async Task<List<Waypoint>> GetWaypoints(eLiveLocationServer server, string key, ReportProgressDelegate reportprogress)
        {
            var s = GetServer(server, key);
            if (s == null)
            {
                reportprogress?.Invoke(server.ToString() + ": not available", eReportStatus.Error);
                return new List<Waypoint>();
            }
            return await s.GetAllShared(key, reportprogress) ?? new List<Waypoint>();
        }

        /// <summary>
        /// The form of the key each service reads.
        /// </summary>
        public static string GetKeyHelp(eLiveLocationServer server)
        {
            switch (server)
            {
                case eLiveLocationServer.QV_TrackingGateway: return "user,password";
                case eLiveLocationServer.GPS_Server: return "https://server,api_key";
                case eLiveLocationServer.InReach: return "password,MapShare-ID";
                case eLiveLocationServer.Flightradar24: return "flight";
            }
            return server.ToString();
        }

        /// <summary>
        /// The full key (as a shared waypoint's Source holds it) of a key typed for the service.
        /// </summary>
        public static string GetTestId(eLiveLocationServer server, string id)
        {
            if (string.IsNullOrEmpty(id))
                return null;
            return server.ToString() + (server == eLiveLocationServer.Flightradar24 ? ";" : ",") + id;
        }
    }
}
