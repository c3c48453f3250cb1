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

        /// <summary>Adds the point to the last segment, making the first one when there is none.</summary>
        public void AddPoint(IMarkPoint point)
        {
            if (Count == 0) Add(new Segment());
            this[Count - 1].Add(point);
        }

        /// <summary>
        /// The point of all segments closest to c, and its distance in meters; closest stays null
        /// without points.
        /// </summary>
        public void ClosestPoint(Coordinate c, out double dist, out Coordinate closest)
        {
            dist = double.MaxValue;
            closest = null;
            foreach (var segment in this)
            {
                int i = segment.ClosestPoint(c, out double d);
                if (i >= 0 && d < dist)
                {
                    dist = d;
                    closest = segment[i].Coordinate;
                }
            }
        }

        /// <summary>All points of all segments as one segment.</summary>
        public Segment AllJoined()
        {
            return new Segment(this.SelectMany(s => s));
        }
    }
}
