using LanraVia.Db;
using LanraVia.Navi;
using System.Collections.Generic;

namespace QvxItinero
{
    public static class HelperItinero
    {
        /// <summary>
        /// Handed to LanraVia as the factory of the QMR navigation: restores the stored route of
        /// the routing file without recalculating.
        /// </summary>
        public static INavi CreateItineroNavi(Route route, List<RouteWaypoint> rwps, string qmrfile)
        {
            return new NaviItinero(qmrfile, route, rwps);
        }
    }
}
