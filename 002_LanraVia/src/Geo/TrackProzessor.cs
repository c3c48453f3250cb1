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
