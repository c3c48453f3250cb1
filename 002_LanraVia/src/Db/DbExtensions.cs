using System;
using System.Collections.Generic;
using System.Threading;

namespace LanraVia.Db
{
    /// <summary>Ids and comparisons of marks.</summary>
    public static class DbExtensions
    {
        static long _nextId;
        static readonly Random _random = new Random();

        /// <summary>A random positive id for a mark that is not (yet) stored.</summary>
        public static long NewRandomID
        {
            get
            {
                lock (_random) return (long)(_random.NextDouble() * long.MaxValue) + 1;
            }
        }

        /// <summary>Ids counting up from 1, for marks made while the program runs.</summary>
        public static long NewNextID => Interlocked.Increment(ref _nextId);

        /// <summary>
        /// Two wrappers stand for the same record when they hold the same mark, or the same stored
        /// record (type and Id) of the same database.
        /// </summary>
        public static bool IsSame(IMarkEx m1, IMarkEx m2)
        {
            if (m1 == null || m2 == null) return false;
            if (ReferenceEquals(m1, m2) || ReferenceEquals(m1.Mark, m2.Mark)) return true;
            if (m1.Mark == null || m2.Mark == null) return m1.ID == m2.ID;
            if (m1.Mark.Id == 0 || m2.Mark.Id == 0) return false;
            return m1.Mark.GetType() == m2.Mark.GetType() && m1.Mark.Id == m2.Mark.Id && m1.Viewmodel?.Path == m2.Viewmodel?.Path;
        }

        /// <summary>A waypoint shared with others (flag EnumsConsts.eFlag.Shared).</summary>
        public static bool IsSharedLocation(IMarkEx markex)
        {
            return markex?.Mark is Waypoint && HelperX.IsFlagSet(markex.Mark.Flags, EnumsConsts.eFlag.Shared);
        }

        /// <summary>The stations among the route points (see RouteEx.JustStations).</summary>
        public static List<RouteWaypoint> JustStations(this List<RouteWaypoint> rwps) => RouteEx.JustStations(rwps);
    }
}
