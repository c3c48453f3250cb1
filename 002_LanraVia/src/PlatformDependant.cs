using System;
using System.Collections.Generic;
using LanraVia.Db;
using LanraVia.Navi;

namespace LanraVia
{
    /// <summary>
    /// What the host program hands in: the edition and the routing engines that live outside this
    /// library (set at start-up).
    /// </summary>
    public static class PlatformDependant
    {
        public delegate INavi NaviQmrCreateDelegate(Route route, List<RouteWaypoint> rwps, string qmrfile);

        public static bool IsERX { get; set; }

        public static NaviQmrCreateDelegate CreateQmrNavi { get; set; }
        public static Func<object, List<RouteWaypoint>, INavi> CreateTelogisNavi { get; set; }
        public static Func<object, List<RouteWaypoint>, INavi> CreateHereNavi { get; set; }
    }
}
