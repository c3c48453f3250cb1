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

        /// <summary>
        /// Thins the tracks of the selection out and saves them: to at most points points
        /// (ScanStream), or to points at least 10 m, 20 m, 2 m (Fine) or the user's metres
        /// (Modest) apart; the first and last point of a segment stay.
        /// </summary>
        public static async Task ReduceAsync(Selection selection, ReduceMode mode, int points, int usermeters)
        {
            foreach (var track in selection.OfType<TrackEx>())
            {
                if (mode == ReduceMode.ScanStream)
                {
                    int step = Math.Max(1, (int)Math.Ceiling((double)track.CountPoints() / Math.Max(1, points)));
                    foreach (var segment in track.Track)
                    {
                        var kept = segment.Where((p, i) => i % step == 0 || i == segment.Count - 1).ToList();
                        segment.Clear();
                        segment.AddRange(kept);
                    }
                }
                else
                {
                    double meters = mode == ReduceMode.M10 ? 10 : mode == ReduceMode.M20 ? 20 : mode == ReduceMode.Fine ? 2 : usermeters;
                    track.Track = track.Track.ReducedSimple(Calculations.MeterToDegree(meters), out _);
                }
                await track.Save(true);
            }
        }

        /// <summary>
        /// Closes the gaps of the tracks of the selection: their segments become one; gives the
        /// number of gaps closed.
        /// </summary>
        public static async Task<int> CloseFpsAsync(Selection selection)
        {
            int count = 0;
            foreach (var track in selection.OfType<TrackEx>().Where(t => t.Track.Count > 1))
            {
                count += track.Track.Count - 1;
                var joined = new Segment();
                foreach (var segment in track.Track)
                    joined.AddRange(segment);
                foreach (var point in joined.Skip(1).OfType<Trackpoint>())
                    point.Fp = false;
                track.Track = new Segments { joined };
                await track.Save(true);
            }
            return count;
        }

        /// <summary>
        /// A new track (not saved yet) with the record of the first track of the selection and the
        /// segments of all its tracks, one after the other; null when the selection holds no track.
        /// </summary>
        public static Task<IMarkEx> JoinTracksAsync(Selection selection)
        {
            var tracks = selection.OfType<TrackEx>().ToList();
            if (tracks.Count == 0)
                return Task.FromResult<IMarkEx>(null);
            var joined = (TrackEx)tracks[0].Clone;
            joined.Mark.Id = 0;
            joined.Track = new Segments();
            foreach (var track in tracks)
                foreach (var segment in track.Track)
                {
                    var copy = new Segment();
                    copy.AddRange(segment.Select(p => (IMarkPoint)p.Clone));
                    joined.Track.Add(copy);
                }
            return Task.FromResult<IMarkEx>(joined);
        }

        /// <summary>
        /// Reverses the tracks of the selection (last point first) and saves them; true when any
        /// track was reversed.
        /// </summary>
        public static async Task<bool> RevertTrack(Selection selection)
        {
            bool reverted = false;
            foreach (var track in selection.OfType<TrackEx>().Where(t => t.CountPoints() > 1))
            {
                var segments = new Segments();
                foreach (var segment in Enumerable.Reverse(track.Track))
                {
                    var back = new Segment();
                    back.AddRange(Enumerable.Reverse(segment));
                    for (int i = 0; i < back.Count; i++)
                        if (back[i] is Trackpoint tp)
                            tp.Fp = i == 0;
                    segments.Add(back);
                }
                track.Track = segments;
                await track.Save(true);
                reverted = true;
            }
            return reverted;
        }

        /// <summary>
        /// Gives each point of the tracks of the selection the speed (km/h) and course from the
        /// point before it, where both have a time, and saves the tracks; true when any point got
        /// them.
        /// </summary>
        public static async Task<bool> CalcSpeedCourse(Selection selection)
        {
            bool done = false;
            foreach (var track in selection.OfType<TrackEx>())
            {
                bool changed = false;
                foreach (var segment in track.Track)
                    for (int i = 1; i < segment.Count; i++)
                    {
                        if (!(segment[i - 1] is Trackpoint a) || !(segment[i] is Trackpoint b))
                            continue;
                        double seconds = (b.Datetime - a.Datetime).TotalSeconds;
                        if (seconds <= 0)
                            continue;
                        b.Speed = Calculations.CalcDistanceMeter(a.Coordinate, b.Coordinate) / seconds * 3.6;
                        b.Course = Calculations.CalcCourse(a.Coordinate, b.Coordinate);
                        changed = true;
                    }
                if (changed)
                {
                    await track.Save(true);
                    done = true;
                }
            }
            return done;
        }

        /// <summary>
        /// The tracks of the selection as new routes (not saved yet), a route point for each track
        /// point, under the track's name.
        /// </summary>
        public static Task<Selection> ToRoute(Selection selection)
        {
            var result = new Selection();
            foreach (var track in selection.OfType<TrackEx>())
            {
                var route = new RouteEx(new Route { Name = track.Mark?.Name });
                foreach (var point in track.Track.SelectMany(s => s))
                    route.AddRouteWp(new RouteWaypoint { Coordinate = point.Coordinate });
                result.Add(route);
            }
            return Task.FromResult(result);
        }

        /// <summary>
        /// Gives the points of the tracks of the selection their altitude from the online elevation
        /// service and saves the tracks; the error of the service, or null when all went well.
        /// </summary>
        public static async Task<string> ElevationOnlineAsync(Selection selection)
        {
            foreach (var track in selection.OfType<TrackEx>())
            {
                if (!await Dems.BingElevation.GetElevation(track.Track))
                    return Dems.BingElevation.LastError ?? Localization.AppResources.Error;
                await track.Save(true);
            }
            return null;
        }
    }
}
