// Stand-in for Itinero.RouterDb (Itinero routing library): the road graph. Vertices are road
// junctions and road ends; each edge is a piece of road between two vertices with its shape and
// tags. The database keeps the vehicles it was built for, the profiles marked as contracted, and
// per vehicle the vertices it may not pass (barriers). It is written as a version byte followed by
// a binary body; this stand-in always reads the whole file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Attribute = Itinero.Attributes.Attribute;
using Itinero.LocalGeo;
using Itinero.Profiles;

namespace Itinero
{
    public class RouterDb
    {
        /// <summary>Format version, the first byte of a serialized database.</summary>
        internal const byte Version = 9;

        internal class Edge
        {
            public uint From;
            public uint To;
            public float Distance;
            public Coordinate[] Shape; // inner points, from From to To
            public Attribute[] Tags;

            /// <summary>All points of the edge from From to To.</summary>
            public Coordinate[] Points(RouterDb db)
            {
                var all = new Coordinate[Shape.Length + 2];
                all[0] = db.Vertices[(int)From];
                Shape.CopyTo(all, 1);
                all[all.Length - 1] = db.Vertices[(int)To];
                return all;
            }
        }

        internal readonly List<Coordinate> Vertices = new List<Coordinate>();
        internal readonly List<Edge> Edges = new List<Edge>();
        internal readonly List<Vehicle> Vehicles = new List<Vehicle>();
        internal readonly List<string> Contracted = new List<string>();
        internal readonly Dictionary<string, HashSet<uint>> Restricted = new Dictionary<string, HashSet<uint>>();
        internal readonly Dictionary<long, uint> OsmVertices = new Dictionary<long, uint>(); // kept while loading, to join files
        private List<int>[] _adjacency;

        internal IReadOnlyList<int> EdgesAt(uint vertex)
        {
            if (_adjacency == null || _adjacency.Length != Vertices.Count)
            {
                _adjacency = new List<int>[Vertices.Count];
                for (int i = 0; i < _adjacency.Length; i++)
                    _adjacency[i] = new List<int>();
                for (int e = 0; e < Edges.Count; e++)
                {
                    _adjacency[Edges[e].From].Add(e);
                    if (Edges[e].To != Edges[e].From)
                        _adjacency[Edges[e].To].Add(e);
                }
            }
            return _adjacency[vertex];
        }

        internal uint AddVertex(Coordinate c)
        {
            Vertices.Add(c);
            return (uint)(Vertices.Count - 1);
        }

        internal void AddEdge(uint from, uint to, List<Coordinate> shape, Attribute[] tags)
        {
            var edge = new Edge { From = from, To = to, Shape = shape.ToArray(), Tags = tags };
            var pts = edge.Points(this);
            for (int i = 1; i < pts.Length; i++)
                edge.Distance += Coordinate.DistanceEstimateInMeter(pts[i - 1], pts[i]);
            Edges.Add(edge);
        }

        internal bool IsRestricted(Profile profile, uint vertex)
        {
            return Restricted.TryGetValue(profile.Vehicle.Name, out var set) && set.Contains(vertex);
        }

        public IEnumerable<Vehicle> GetSupportedVehicles() => Vehicles;

        public IEnumerable<Profile> GetSupportedProfiles() => Vehicles.SelectMany(v => v.Profiles);

        /// <summary>Names of the profiles marked as contracted.</summary>
        public IEnumerable<string> GetContractedProfiles() => Contracted;

        /// <summary>Restrictions for the profile's vehicle, each a sequence of vertices (here one barrier vertex).</summary>
        public List<uint[]> GetRestrictions(Profile profile)
        {
            if (!Restricted.TryGetValue(profile.Vehicle.Name, out var set))
                return new List<uint[]>();
            return set.Select(v => new[] { v }).ToList();
        }

        /// <summary>
        /// Marks the profile as contracted. This stand-in routes without a contraction hierarchy,
        /// so only the mark is kept.
        /// </summary>
        public void AddContracted(Profile profile)
        {
            if (!Contracted.Contains(profile.FullName))
                Contracted.Add(profile.FullName);
        }

        public long Serialize(Stream stream)
        {
            var start = stream.CanSeek ? stream.Position : 0;
            stream.WriteByte(Version);
            using (var w = new BinaryWriter(stream, System.Text.Encoding.UTF8, true))
            {
                w.Write(Vehicles.Count);
                foreach (var v in Vehicles)
                {
                    w.Write(v.Name);
                    w.Write(v.FollowsOneway);
                    w.Write(v.Speeds.Count);
                    foreach (var s in v.Speeds)
                    {
                        w.Write(s.Key);
                        w.Write(s.Value);
                    }
                    var barriers = v.Barriers.ToArray();
                    w.Write(barriers.Length);
                    foreach (var b in barriers)
                        w.Write(b);
                }
                w.Write(Contracted.Count);
                foreach (var c in Contracted)
                    w.Write(c);
                w.Write(Vertices.Count);
                foreach (var c in Vertices)
                {
                    w.Write(c.Latitude);
                    w.Write(c.Longitude);
                }
                w.Write(Edges.Count);
                foreach (var e in Edges)
                {
                    w.Write(e.From);
                    w.Write(e.To);
                    w.Write(e.Distance);
                    w.Write(e.Shape.Length);
                    foreach (var c in e.Shape)
                    {
                        w.Write(c.Latitude);
                        w.Write(c.Longitude);
                    }
                    w.Write(e.Tags.Length);
                    foreach (var t in e.Tags)
                    {
                        w.Write(t.Key);
                        w.Write(t.Value);
                    }
                }
                w.Write(Restricted.Count);
                foreach (var r in Restricted)
                {
                    w.Write(r.Key);
                    w.Write(r.Value.Count);
                    foreach (var v in r.Value)
                        w.Write(v);
                }
            }
            return stream.CanSeek ? stream.Position - start : 0;
        }

        public static RouterDb Deserialize(Stream stream)
        {
            return Deserialize(stream, null);
        }

        public static RouterDb Deserialize(Stream stream, RouterDbProfile profile)
        {
            var version = stream.ReadByte();
            if (version != Version)
                throw new Exception(string.Format("Cannot deserialize routing db: Invalid version #: {0}, upgrade Itinero.", version));
            var db = new RouterDb();
            using (var r = new BinaryReader(stream, System.Text.Encoding.UTF8, true))
            {
                var count = r.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    var name = r.ReadString();
                    var oneway = r.ReadBoolean();
                    var speeds = new Dictionary<string, float>();
                    var n = r.ReadInt32();
                    for (int j = 0; j < n; j++)
                        speeds[r.ReadString()] = r.ReadSingle();
                    var barriers = new string[r.ReadInt32()];
                    for (int j = 0; j < barriers.Length; j++)
                        barriers[j] = r.ReadString();
                    db.Vehicles.Add(new Vehicle(name, speeds, oneway, barriers));
                }
                count = r.ReadInt32();
                for (int i = 0; i < count; i++)
                    db.Contracted.Add(r.ReadString());
                count = r.ReadInt32();
                for (int i = 0; i < count; i++)
                    db.Vertices.Add(new Coordinate(r.ReadSingle(), r.ReadSingle()));
                count = r.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    var e = new Edge { From = r.ReadUInt32(), To = r.ReadUInt32(), Distance = r.ReadSingle() };
                    e.Shape = new Coordinate[r.ReadInt32()];
                    for (int j = 0; j < e.Shape.Length; j++)
                        e.Shape[j] = new Coordinate(r.ReadSingle(), r.ReadSingle());
                    e.Tags = new Attribute[r.ReadInt32()];
                    for (int j = 0; j < e.Tags.Length; j++)
                        e.Tags[j] = new Attribute(r.ReadString(), r.ReadString());
                    db.Edges.Add(e);
                }
                count = r.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    var name = r.ReadString();
                    var set = new HashSet<uint>();
                    var n = r.ReadInt32();
                    for (int j = 0; j < n; j++)
                        set.Add(r.ReadUInt32());
                    db.Restricted[name] = set;
                }
            }
            return db;
        }
    }
}
