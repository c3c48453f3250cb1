// Stand-in for the OSM loading of Itinero (Itinero.IO.Osm): builds the road graph of a RouterDb
// from OSM data (read with OsmSharp) for the given vehicles. A way becomes road when one of the
// vehicles may use it; a node shared by two roads or ending one becomes a vertex, the nodes
// between stay as the edge's shape. Loading more data into the same database joins it at shared
// nodes. Barrier nodes on roads become vertices that the vehicles they stop may not pass.
using System.Collections.Generic;
using System.Linq;
using Attribute = Itinero.Attributes.Attribute;
using Itinero.LocalGeo;
using Itinero.Profiles;
using OsmSharp;
using OsmSharp.Streams;

namespace Itinero
{
    public static class RouterDbOsmExtensions
    {
        static readonly string[] KeptTags = { "highway", "name", "oneway", "junction", "access", "ref" };

        public static void LoadOsmData(this RouterDb db, OsmStreamSource source, params Vehicle[] vehicles)
        {
            foreach (var v in vehicles)
                if (!db.Vehicles.Any(x => x.Name == v.Name))
                    db.Vehicles.Add(v);

            var nodes = new Dictionary<long, Coordinate>();
            var barriers = new Dictionary<long, string>();
            var ways = new List<(long[] Nodes, Attribute[] Tags)>();
            foreach (var geo in source)
            {
                if (geo is Node node && node.Id.HasValue && node.Latitude.HasValue && node.Longitude.HasValue)
                {
                    nodes[node.Id.Value] = new Coordinate((float)node.Latitude.Value, (float)node.Longitude.Value);
                    if (node.Tags != null && node.Tags.TryGetValue("barrier", out var barrier))
                        barriers[node.Id.Value] = barrier;
                }
                else if (geo is Way way && way.Nodes != null && way.Nodes.Length > 1 && way.Tags != null && way.Tags.ContainsKey("highway"))
                {
                    var tags = KeptTags.Where(k => way.Tags.ContainsKey(k)).Select(k => new Attribute(k, way.Tags[k])).ToArray();
                    if (db.Vehicles.Any(v => v.Speed(tags) > 0))
                        ways.Add((way.Nodes.Where(nodes.ContainsKey).ToArray(), tags));
                }
            }

            // a node used twice (by two ways or twice in one), a way end or a barrier becomes a vertex
            var uses = new Dictionary<long, int>();
            foreach (var way in ways)
                foreach (var n in way.Nodes)
                    uses[n] = uses.TryGetValue(n, out var c) ? c + 1 : 1;

            foreach (var way in ways)
            {
                if (way.Nodes.Length < 2)
                    continue;
                uint from = Vertex(db, way.Nodes[0], nodes);
                var shape = new List<Coordinate>();
                for (int i = 1; i < way.Nodes.Length; i++)
                {
                    var id = way.Nodes[i];
                    bool isVertex = i == way.Nodes.Length - 1 || uses[id] > 1 || barriers.ContainsKey(id) || db.OsmVertices.ContainsKey(id);
                    if (!isVertex)
                    {
                        shape.Add(nodes[id]);
                        continue;
                    }
                    uint to = Vertex(db, id, nodes);
                    db.AddEdge(from, to, shape, way.Tags);
                    shape = new List<Coordinate>();
                    from = to;
                }
            }

            foreach (var b in barriers)
            {
                if (!db.OsmVertices.TryGetValue(b.Key, out var vertex))
                    continue;
                foreach (var v in db.Vehicles.Where(v => v.StoppedBy(b.Value)))
                {
                    if (!db.Restricted.TryGetValue(v.Name, out var set))
                        db.Restricted[v.Name] = set = new HashSet<uint>();
                    set.Add(vertex);
                }
            }
        }

        private static uint Vertex(RouterDb db, long osmid, Dictionary<long, Coordinate> nodes)
        {
            if (!db.OsmVertices.TryGetValue(osmid, out var vertex))
            {
                vertex = db.AddVertex(nodes[osmid]);
                db.OsmVertices[osmid] = vertex;
            }
            return vertex;
        }
    }
}
