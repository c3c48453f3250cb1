using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Db;

namespace LanraVia.Geo
{
    /// <summary>
    /// Track and route processing.
    /// </summary>
    public static class TrackProzessor
    {
        /// <summary>
        /// How a track is reduced: by a point count, by 10 or 20 metres, finely, or modestly by
        /// the user's metres.
        /// </summary>
        public enum ReduceMode
        {
            ScanStream,
            M10,
            M20,
            Fine,
            Modest
        }

        /// <summary>
        /// The routes of the selection as tracks along their calculated line (their points when
        /// they have none), each thinned out evenly to at most max points, first and last kept;
        /// other marks stay as they are.
        /// </summary>
        /// <summary>
        /// Cuts a track at one of its points: the track keeps its points up to it, the returned new
        /// track (a copy of its record, not saved yet) gets the points from it on.
        /// </summary>
        public static TrackEx Cut(TrackEx track, Trackpoint at)
        {
            var points = track.Track.SelectMany(s => s).OfType<Trackpoint>().ToList();
            int idx = IndexOf(points, at);
            var mark = (Track)track.Mark.Clone;
            mark.Id = 0;
            var part = new TrackEx(mark, track.Viewmodel) { Track = new Segments(points.Skip(idx).Select(p => (Trackpoint)p.Clone)) };
            track.Track = new Segments(points.Take(idx + 1));
            return part;
        }

        /// <summary>
        /// Cuts a route at one of its points: the route keeps its points up to it, the returned new
        /// route (a copy of its record, not saved yet) gets the points from it on.
        /// </summary>
        public static RouteEx Cut(RouteEx route, RouteWaypoint at)
        {
            var points = route.RWPs;
            int idx = IndexOf(points, at);
            var mark = (Route)route.Mark.Clone;
            mark.Id = 0;
            var part = new RouteEx(mark, route.Viewmodel) { RWPs = points.Skip(idx).Select(p => (RouteWaypoint)p.Clone).ToList() };
            route.RWPs = points.Take(idx + 1).ToList();
            return part;
        }

        /// <summary>
        /// Joins two tracks at the given end points: the points of the second follow those of the
        /// first, each turned so that the joined ends meet. The second track stays as it is.
        /// </summary>
        public static void JoinTracks(TrackEx track, Trackpoint end, TrackEx other, Trackpoint otherEnd)
        {
            var points = JoinedPoints(track.Track.SelectMany(s => s).OfType<Trackpoint>().ToList(), end,
                other.Track.SelectMany(s => s).OfType<Trackpoint>().Select(p => (Trackpoint)p.Clone).ToList(), otherEnd);
            track.Track = new Segments(points);
        }

        /// <summary>
        /// Joins two routes at the given end points: the points of the second follow those of the
        /// first, each turned so that the joined ends meet. The second route stays as it is.
        /// </summary>
        public static void JoinRoutes(RouteEx route, RouteWaypoint end, RouteEx other, RouteWaypoint otherEnd)
        {
            route.RWPs = JoinedPoints(route.RWPs, end, other.RWPs.Select(p => (RouteWaypoint)p.Clone).ToList(), otherEnd);
        }

        static List<T> JoinedPoints<T>(List<T> first, T end, List<T> second, T otherEnd) where T : class, IMarkPoint
        {
            // The first list has to end at its joined end, the second to start at its one.
            var a = IndexOf(first, end) == 0 && first.Count > 1 ? Enumerable.Reverse(first).ToList() : new List<T>(first);
            var b = IndexOf(second, otherEnd) == second.Count - 1 && second.Count > 1 ? Enumerable.Reverse(second).ToList() : second;
            a.AddRange(b);
            return a;
        }

        /// <summary>The index of a point in the list: the same object, the same record, or (a copy) at the same place; the last when none.</summary>
        static int IndexOf<T>(List<T> points, T point) where T : class, IMarkPoint
        {
            int idx = points.FindIndex(p => ReferenceEquals(p, point) || point.Id != 0 && p.Id == point.Id);
            if (idx < 0)
                idx = points.FindIndex(p => Coordinate.IsCoordinatesClose(p.Coordinate, point.Coordinate));
            return idx < 0 ? points.Count - 1 : idx;
        }

        public static Task<Selection> ToTrack(Selection selection, int max)
        {
            var result = new Selection();
            foreach (var mark in selection)
            {
                if (!(mark is RouteEx route))
                {
                    result.Add(mark);
                    continue;
                }
                var navitrack = (route.Mark as Route)?.Navitrack;
                List<Coordinate> points = navitrack != null && navitrack.Length > 0
                    ? new Segment(navitrack).Select(p => p.Coordinate).ToList()
                    : route.RWPs.Select(p => p.Coordinate).ToList();
                int step = points.Count > max ? (int)Math.Ceiling((double)points.Count / max) : 1;
                var segment = new Segment();
                for (int i = 0; i < points.Count; i += step)
                    segment.Add(new Trackpoint { Coordinate = points[i] });
                if (points.Count > 0 && (points.Count - 1) % step != 0)
                    segment[segment.Count - 1] = new Trackpoint { Coordinate = points[points.Count - 1] };
                result.Add(new TrackEx(new Track { Name = route.Mark.Name }, null) { Track = new Segments { segment } });
            }
            return Task.FromResult(result);
        }
    }
}
