using System;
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

        /// <summary>The number of points of all segments.</summary>
        public int CountPoints => this.Sum(s => s.Count);

        /// <summary>Where the name of the track is shown: its middle point; null without points.</summary>
        public Coordinate LabelPoint() => CountPoints == 0 ? null : GetPoint(CountPoints / 2).Coordinate;

        /// <summary>The points of all segments that lie in the area.</summary>
        public IEnumerable<IMarkPoint> GetPointsInArea(LocationArea area) => this.SelectMany(s => s).Where(p => area.IsPointIn(p.Coordinate));

        /// <summary>The point at the index over all segments; null outside them.</summary>
        public IMarkPoint GetPoint(int index)
        {
            if (index < 0) return null;
            foreach (var segment in this)
            {
                if (index < segment.Count) return segment[index];
                index -= segment.Count;
            }
            return null;
        }

        /// <summary>
        /// Index (over all segments) of the point whose time is nearest to the time of point moved
        /// by offsetmilliseconds; delta is that point's time less the moved time, in milliseconds
        /// (positive when the point lies later). -1 when there are no points.
        /// </summary>
        public int ClosestPointTime(IMarkPoint point, int offsetmilliseconds, out int delta)
        {
            var time = point.Datetime.AddMilliseconds(offsetmilliseconds);
            int closest = -1;
            double best = double.MaxValue;
            delta = int.MaxValue;
            for (int i = 0; i < CountPoints; i++)
            {
                double ms = (GetPoint(i).Datetime - time).TotalMilliseconds;
                if (Math.Abs(ms) < best)
                {
                    best = Math.Abs(ms);
                    closest = i;
                    delta = (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, ms));
                }
            }
            return closest;
        }

        /// <summary>
        /// Places point on the way at its time as ClosestPointTime found it (the point at index, and
        /// delta milliseconds later than that time): between that point and the one before or after
        /// it, by their times; at the first or last point beyond the ends.
        /// </summary>
        public void InterpolateTime(IMarkPoint point, int index, int delta)
        {
            var at = GetPoint(index);
            if (at == null) return;
            var other = GetPoint(delta > 0 ? index - 1 : index + 1);
            double f = 0;
            if (other != null && delta != 0)
            {
                double span = Math.Abs((at.Datetime - other.Datetime).TotalMilliseconds);
                f = span > 0 ? Math.Min(1.0, Math.Abs(delta) / span) : 0;
            }
            point.Lat = at.Lat + (other == null ? 0 : f * (other.Lat - at.Lat));
            point.Lon = at.Lon + (other == null ? 0 : f * (other.Lon - at.Lon));
        }

        /// <summary>
        /// Index (over all segments) of the first point within delta degrees of c; -1 when none is.
        /// </summary>
        public int HitPoint(Coordinate c, double delta)
        {
            int offset = 0;
            foreach (var segment in this)
            {
                int idx = segment.HitPoint(c, delta);
                if (idx >= 0) return offset + idx;
                offset += segment.Count;
            }
            return -1;
        }

        /// <summary>
        /// The segments with the points thinned out: a point is kept when it lies more than delta
        /// degrees (on one axis) from the last kept one; the first and last point of a segment
        /// stay. count is the number of points kept.
        /// </summary>
        public Segments ReducedSimple(double delta, out int count)
        {
            var result = new Segments();
            count = 0;
            foreach (var segment in this)
            {
                var reduced = new Segment();
                for (int i = 0; i < segment.Count; i++)
                {
                    var p = segment[i];
                    var last = reduced.Count > 0 ? reduced[reduced.Count - 1] : null;
                    if (last == null || i == segment.Count - 1 || Math.Abs(p.Lat - last.Lat) > delta || Math.Abs(p.Lon - last.Lon) > delta)
                        reduced.Add(p);
                }
                count += reduced.Count;
                result.Add(reduced);
            }
            return result;
        }

        /// <summary>
        /// The part ahead: from the point with this index (over all segments) on, as far as the
        /// given distance in meters.
        /// </summary>
        public Segments ClipSegment(int fromIndex, double meters)
        {
            var result = new Segments();
            double dist = 0;
            int index = 0;
            IMarkPoint previous = null;
            foreach (var segment in this)
            {
                var part = new Segment();
                foreach (var p in segment)
                {
                    if (index++ < fromIndex) continue;
                    if (previous != null) dist += Calculations.CalcDistanceMeter(previous.Coordinate, p.Coordinate);
                    previous = p;
                    part.Add(p);
                    if (dist > meters) break;
                }
                if (part.Count > 0) result.Add(part);
                if (dist > meters) break;
            }
            return result;
        }

        public Segment AllJoined()
        {
            return new Segment(this.SelectMany(s => s));
        }
    }
}
