// Stand-in for Itinero.Route (Itinero routing library): the result of a route calculation, its
// shape, one meta entry per shape point (cumulative distance and time, tags of the road), the
// stops, and the totals.
using System.Collections.Generic;
using Itinero.Attributes;
using Itinero.LocalGeo;

namespace Itinero
{
    public class Route
    {
        public Coordinate[] Shape { get; internal set; }
        public Meta[] ShapeMeta { get; internal set; }
        public Stop[] Stops { get; internal set; }
        public float TotalDistance { get; internal set; }
        public float TotalTime { get; internal set; }
        public string Profile { get; internal set; }

        /// <summary>Shape indexes where the route passes from one edge to the next, with that vertex.</summary>
        internal List<(int Shape, uint Vertex)> Junctions { get; } = new List<(int, uint)>();

        public class Meta
        {
            public int Shape { get; set; }
            public Attribute[] Attributes { get; set; }
            public float Distance { get; set; }
            public float Time { get; set; }
        }

        public class Stop
        {
            public int Shape { get; set; }
            public Coordinate Coordinate { get; set; }
            public float Distance { get; set; }
            public float Time { get; set; }
        }
    }
}
