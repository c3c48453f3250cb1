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

        /// <summary>Shifts every point by the given degrees.</summary>
        public void Move(double latdif, double londif)
        {
            foreach (var p in this)
            {
                p.Lat += latdif;
                p.Lon += londif;
            }
        }

        List<RouteWaypoint> _rwps;
        int[] _trpIdx2RwpIdx;

        /// <summary>Sets on each point the meters from the first point (TotalMeters) and the course to the next point.</summary>
        public void RecalcDistanceCourse()
        {
            double meters = 0;
            for (int i = 0; i < Count; i++)
            {
                if (i > 0) meters += Calculations.CalcDistanceMeter(this[i - 1].Coordinate, this[i].Coordinate);
                this[i].TotalMeters = meters;
                if (i < Count - 1) this[i].Course = Calculations.CalcCourse(this[i].Coordinate, this[i + 1].Coordinate);
                else if (i > 0) this[i].Course = this[i - 1].Course;
            }
        }

        /// <summary>
        /// Sets on each point the seconds from the start (TotalSeconds), taken between the route
        /// points before and after it in proportion to its meters (RecalcDistanceCourse first).
        /// </summary>
        public void RecalcTimes(List<RouteWaypoint> maneuvers)
        {
            if (maneuvers == null || maneuvers.Count == 0) return;
            int m = 0;
            foreach (var p in this)
            {
                while (m < maneuvers.Count - 2 && maneuvers[m + 1].TotalMeters <= p.TotalMeters) m++;
                var a = maneuvers[m];
                var b = maneuvers[Math.Min(m + 1, maneuvers.Count - 1)];
                double span = b.TotalMeters - a.TotalMeters;
                p.TotalSeconds = span > 0 ? a.TotalSeconds + (b.TotalSeconds - a.TotalSeconds) * Math.Max(0, Math.Min(1, (p.TotalMeters - a.TotalMeters) / span)) : a.TotalSeconds;
            }
        }

        /// <summary>
        /// Finds for each point the route point that comes next along the segment (GetNextRwpIdx):
        /// each route point is placed at its closest point, searching on from the one before.
        /// Without a list the route points of the last call are placed again.
        /// </summary>
        public void RecalcTrpIdx2RwpIdx(List<RouteWaypoint> rwps = null)
        {
            if (rwps != null) _rwps = rwps;
            _trpIdx2RwpIdx = new int[Count];
            if (_rwps == null || _rwps.Count == 0 || Count == 0) return;
            var at = new int[_rwps.Count];
            int from = 0;
            for (int i = 0; i < _rwps.Count; i++)
            {
                at[i] = ClosestPoint(_rwps[i].Coordinate, out _, from);
                from = at[i];
            }
            int r = 0;
            for (int t = 0; t < Count; t++)
            {
                while (r < _rwps.Count - 1 && at[r] < t) r++;
                _trpIdx2RwpIdx[t] = r;
            }
        }

        /// <summary>The index of the route point that comes next after point trpidx (see RecalcTrpIdx2RwpIdx).</summary>
        public int GetNextRwpIdx(int trpidx)
        {
            if (_trpIdx2RwpIdx == null || _trpIdx2RwpIdx.Length == 0) return 0;
            return _trpIdx2RwpIdx[Math.Max(0, Math.Min(trpidx, _trpIdx2RwpIdx.Length - 1))];
        }

        /// <summary>The index of the point closest to c, from index from on, and its distance in meters; -1 without points.</summary>
        public int ClosestPoint(Coordinate c, out double dist, int from = 0)
        {
            int idx = -1;
            dist = double.MaxValue;
            for (int i = Math.Max(0, from); i < Count; i++)
            {
                double d = Calculations.CalcDistanceMeter(this[i].Lat, this[i].Lon, c.Latitude, c.Longitude);
                if (d < dist)
                {
                    dist = d;
                    idx = i;
                }
            }
            return idx;
        }

        /// <summary>
        /// The index of the point (with lines: of the end of the line) nearest to c within delta
        /// degrees; -1 when nothing is that near.
        /// </summary>
        public int HitLine(Coordinate c, double delta, bool lines)
        {
            int hit = -1;
            double best = delta;
            for (int i = 0; i < Count; i++)
            {
                double d = Calculations.CalcDistDegreeQuick(this[i].Lat, this[i].Lon, c.Latitude, c.Longitude);
                if (lines && i > 0)
                {
                    int beyond = 0;
                    double footlat = 0, footlon = 0;
                    Calculations.CalcDistancePointLine(this[i - 1].Lat, this[i - 1].Lon, this[i].Lat, this[i].Lon, c.Latitude, c.Longitude, ref beyond, ref footlat, ref footlon);
                    d = Math.Min(d, Calculations.CalcDistDegreeQuick(footlat, footlon, c.Latitude, c.Longitude));
                }
                if (d <= best)
                {
                    best = d;
                    hit = i;
                }
            }
            return hit;
        }

        /// <summary>The position at the given time (UTC), between the two points whose times enclose it.</summary>
        public Coordinate PointInTimeOnSegment(DateTime utc)
        {
            if (Count == 0) return null;
            int i = 0;
            while (i < Count - 1 && this[i + 1].Datetime.ToUniversalTime() <= utc) i++;
            var a = this[i];
            if (i == Count - 1) return a.Coordinate;
            var b = this[i + 1];
            double span = (b.Datetime - a.Datetime).TotalSeconds;
            double f = span > 0 ? Math.Max(0, Math.Min(1, (utc - a.Datetime.ToUniversalTime()).TotalSeconds / span)) : 0;
            return new Coordinate(a.Lat + (b.Lat - a.Lat) * f, a.Lon + (b.Lon - a.Lon) * f, a.Alt + (b.Alt - a.Alt) * f, a.Course, b.Speed, utc);
        }
    }
}
