using System.Collections.Generic;
using System.Linq;
using LanraVia.Db;

namespace LanraVia.Geo
{
    /// <summary>
    /// The segments of a track: a new segment starts at each point whose Fp (first point) is set.
    /// </summary>
    public class Segments : List<Segment>
    {
        public Segments()
        {
        }

        public Segments(IEnumerable<Trackpoint> points)
        {
            foreach (var p in points)
            {
                if (Count == 0 || p.Fp) Add(new Segment());
                this[Count - 1].Add(p);
            }
        }

        /// <summary>Adds the point to the last segment; a track point with Fp set starts a new one.</summary>
        public void AddPoint(IMarkPoint point)
        {
            if (Count == 0 || ((point as Trackpoint)?.Fp == true && this[Count - 1].Count > 0)) Add(new Segment());
            this[Count - 1].Add(point);
        }

        /// <summary>The point of all segments nearest to c, its coordinate and its distance in meters.</summary>
        public void ClosestPoint(Coordinate c, out double dist, out Coordinate closest)
        {
            dist = double.MaxValue;
            closest = null;
            foreach (var segment in this)
            {
                int idx = segment.ClosestPoint(c, out double d);
                if (idx >= 0 && d < dist)
                {
                    dist = d;
                    closest = segment[idx].Coordinate;
                }
            }
        }

        /// <summary>Index (over all segments) of the first line that passes within delta of c; -1 when none does.</summary>
        public int HitLine(Coordinate c, double delta, bool degrees)
        {
            int offset = 0;
            foreach (var segment in this)
            {
                int idx = segment.HitLine(c, delta, degrees);
                if (idx >= 0) return offset + idx;
                offset += segment.Count;
            }
            return -1;
        }

        /// <summary>All points of all segments as one segment.</summary>
        public Segment AllJoined()
        {
            return new Segment(this.SelectMany(s => s));
        }
    }
}
