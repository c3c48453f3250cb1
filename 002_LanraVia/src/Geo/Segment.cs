using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LanraVia.Db;

namespace LanraVia.Geo
{
    /// <summary>
    /// A run of points of a track, route or drawing. RouteWP is the route point a route segment
    /// leads to. As a blob (Route.Navitrack, DrawingEntity.Points) it holds per point latitude,
    /// longitude, altitude and time.
    /// </summary>
    public class Segment : List<IMarkPoint>
    {
        public Segment()
        {
        }

        public Segment(IEnumerable<IMarkPoint> points) : base(points)
        {
        }

        public Segment(IEnumerable<Coordinate> coordinates)
        {
            foreach (var c in coordinates)
                Add(new Trackpoint { Coordinate = c });
        }

        /// <summary>Reads the points written by ToBlob; a damaged blob gives the points read so far.</summary>
        public Segment(byte[] blob)
        {
            if (blob == null) return;
            using (var r = new BinaryReader(new MemoryStream(blob)))
            {
                try
                {
                    int count = r.ReadInt32();
                    for (int i = 0; i < count; i++)
                    {
                        var p = new Trackpoint { Lat = r.ReadDouble(), Lon = r.ReadDouble(), Alt = r.ReadDouble() };
                        p.Datetime = new DateTime(r.ReadInt64(), DateTimeKind.Utc);
                        Add(p);
                    }
                }
                catch (EndOfStreamException) { }
            }
        }

        public RouteWaypoint RouteWP { get; set; }

        public byte[] ToBlob()
        {
            using (var ms = new MemoryStream())
            using (var w = new BinaryWriter(ms))
            {
                w.Write(Count);
                foreach (var p in this)
                {
                    w.Write(p.Lat);
                    w.Write(p.Lon);
                    w.Write(p.Alt);
                    w.Write(p.Datetime.Ticks);
                }
                w.Flush();
                return ms.ToArray();
            }
        }

        public LocationArea BoundingBox
        {
            get
            {
                var area = new LocationArea();
                foreach (var p in this)
                    area.Join(p.Coordinate);
                return area;
            }
        }

        /// <summary>For each point the index of the route point it leads to (see RecalcTrpIdx2RwpIdx).</summary>
        private List<int> _trpIdx2RwpIdx;

        /// <summary>
        /// Index of the point nearest to c (from startidx on), with its distance in meters; -1 when
        /// no point is nearer than maxdist (0: any distance).
        /// </summary>
        public int ClosestPoint(Coordinate c, out double dist, int startidx = 0, double maxdist = 0)
        {
            int best = -1;
            dist = double.MaxValue;
            for (int i = Math.Max(0, startidx); i < Count; i++)
            {
                var d = Calculations.CalcDistanceMeter(this[i].Lat, this[i].Lon, c.Latitude, c.Longitude);
                if (d < dist && (maxdist <= 0 || d <= maxdist))
                {
                    dist = d;
                    best = i;
                }
            }
            return best;
        }

        /// <summary>
        /// Index of the first line (from point i-1 to point i) that passes within delta of c; -1
        /// when none does. With degrees delta is in degrees (as a map area gives it), else in
        /// meters.
        /// </summary>
        public int HitLine(Coordinate c, double delta, bool degrees)
        {
            double meters = degrees ? delta * Calculations.MeterPerDegree : delta;
            for (int i = 1; i < Count; i++)
            {
                int beyond = 0;
                Coordinate foot = null;
                if (Calculations.CalcDistancePointLine(this[i - 1].Coordinate, this[i].Coordinate, c, ref beyond, ref foot) <= meters)
                    return i;
            }
            if (Count == 1 && Calculations.CalcDistanceMeter(this[0].Coordinate, c) <= meters)
                return 0;
            return -1;
        }

        /// <summary>
        /// Index of the first point within delta (degrees, on each axis) of c; -1 when none is.
        /// </summary>
        public int HitPoint(Coordinate c, double delta)
        {
            return FindIndex(p => Math.Abs(p.Lat - c.Latitude) <= delta && Math.Abs(p.Lon - c.Longitude) <= delta);
        }

        /// <summary>
        /// The line cut into pieces of the given length in degrees, from its start; the last
        /// piece ends at the last point.
        /// </summary>
        public List<Tuple<Coordinate, Coordinate>> SubDivideDegree(double step)
        {
            var pieces = new List<Tuple<Coordinate, Coordinate>>();
            if (Count < 2 || step <= 0)
                return pieces;
            Coordinate from = this[0].Coordinate;
            double left = step;
            for (int i = 1; i < Count; i++)
            {
                Coordinate a = this[i - 1].Coordinate, b = this[i].Coordinate;
                double len = Math.Sqrt((b.Latitude - a.Latitude) * (b.Latitude - a.Latitude) + (b.Longitude - a.Longitude) * (b.Longitude - a.Longitude));
                double done = 0;
                while (len - done >= left)
                {
                    done += left;
                    var to = Coordinate.Interpolate(a, b, done / len);
                    pieces.Add(Tuple.Create(from, to));
                    from = to;
                    left = step;
                }
                left -= len - done;
            }
            var last = this[Count - 1].Coordinate;
            if (from.Latitude != last.Latitude || from.Longitude != last.Longitude)
                pieces.Add(Tuple.Create(from, last));
            return pieces;
        }

        /// <summary>Sets each point's distance from the start (TotalMeters) and its course to the next point.</summary>
        public void RecalcDistanceCourse()
        {
            double total = 0;
            for (int i = 0; i < Count; i++)
            {
                if (i > 0)
                    total += Calculations.CalcDistanceMeter(this[i - 1].Coordinate, this[i].Coordinate);
                this[i].TotalMeters = total;
                if (i < Count - 1)
                    this[i].Course = Calculations.CalcCourse(this[i].Coordinate, this[i + 1].Coordinate);
                else if (i > 0)
                    this[i].Course = this[i - 1].Course;
            }
        }

        /// <summary>
        /// Sets each point's time from the start (TotalSeconds) from the times of the maneuvers,
        /// in proportion to the distance between the two maneuvers around it. Needs TotalMeters
        /// (RecalcDistanceCourse).
        /// </summary>
        public void RecalcTimes(List<RouteWaypoint> maneuvers)
        {
            if (maneuvers == null || maneuvers.Count == 0) return;
            var ordered = maneuvers.OrderBy(m => m.TotalMeters).ToList();
            foreach (var p in this)
            {
                var after = ordered.FirstOrDefault(m => m.TotalMeters >= p.TotalMeters) ?? ordered.Last();
                var before = ordered.LastOrDefault(m => m.TotalMeters <= p.TotalMeters) ?? ordered.First();
                double span = after.TotalMeters - before.TotalMeters;
                p.TotalSeconds = span <= 0 ? before.TotalSeconds
                    : before.TotalSeconds + (after.TotalSeconds - before.TotalSeconds) * (p.TotalMeters - before.TotalMeters) / span;
            }
        }

        /// <summary>
        /// Records for each point the index of the route point that comes next on the way: the
        /// given route points (each placed at its nearest point), or else the points of this
        /// segment that are route points themselves.
        /// </summary>
        public void RecalcTrpIdx2RwpIdx(List<RouteWaypoint> rwps = null)
        {
            var stops = new List<int>();
            if (rwps != null)
            {
                int from = 0;
                foreach (var rwp in rwps)
                {
                    int idx = ClosestPoint(rwp.Coordinate, out _, from);
                    stops.Add(idx < 0 ? Count - 1 : idx);
                    if (idx > 0) from = idx;
                }
            }
            else
            {
                for (int i = 0; i < Count; i++)
                    if (this[i] is RouteWaypoint)
                        stops.Add(i);
            }
            _trpIdx2RwpIdx = new List<int>(Count);
            int next = 0;
            for (int i = 0; i < Count; i++)
            {
                while (next < stops.Count && stops[next] < i) next++;
                _trpIdx2RwpIdx.Add(next < stops.Count ? next : -1);
            }
        }

        /// <summary>
        /// For each point, the number (from 1) of the last of the route points reached at or before
        /// it, each route point placed at its nearest point after the one before.
        /// </summary>
        public List<int> GetTrpIdx2RwpIdx(List<RouteWaypoint> rwps)
        {
            var stops = new List<int>();
            int from = 0;
            foreach (var rwp in rwps)
            {
                int idx = ClosestPoint(rwp.Coordinate, out _, from);
                stops.Add(idx < 0 ? Count - 1 : idx);
                if (idx > 0) from = idx;
            }
            var map = new List<int>(Count);
            int reached = 0;
            for (int i = 0; i < Count; i++)
            {
                while (reached < stops.Count && stops[reached] <= i) reached++;
                map.Add(Math.Max(reached, 1));
            }
            return map;
        }

        /// <summary>Index of the route point that comes next after the point trpidx; -1 when unknown.</summary>
        public int GetNextRwpIdx(int trpidx)
        {
            if (_trpIdx2RwpIdx == null || trpidx < 0 || trpidx >= _trpIdx2RwpIdx.Count) return -1;
            return _trpIdx2RwpIdx[trpidx];
        }

        /// <summary>
        /// Where the way was at the given time (UTC), between the two points around it by their
        /// times; the first or last point outside the times of the segment.
        /// </summary>
        public Coordinate PointInTimeOnSegment(DateTime utc)
        {
            if (Count == 0) return null;
            for (int i = 1; i < Count; i++)
            {
                var t0 = this[i - 1].Datetime;
                var t1 = this[i].Datetime;
                if (utc >= t0 && utc <= t1)
                {
                    double f = t1 > t0 ? (utc - t0).TotalSeconds / (t1 - t0).TotalSeconds : 0;
                    return new Coordinate(this[i - 1].Lat + f * (this[i].Lat - this[i - 1].Lat), this[i - 1].Lon + f * (this[i].Lon - this[i - 1].Lon));
                }
            }
            return (utc < this[0].Datetime ? this[0] : this[Count - 1]).Coordinate;
        }

        /// <summary>Shifts every point by the given degrees.</summary>
        public void Move(double latdif, double londif)
        {
            foreach (var p in this)
            {
                p.Lat += latdif;
                p.Lon += londif;
            }
        }
    }
}
