// Stand-in for Itinero.Router (Itinero routing library): snaps locations onto the road graph and
// calculates the best route between them for a profile (Dijkstra over the edges the profile may
// use, in the directions it may use them; barrier vertices of the vehicle are not passed).
// Preferred directions restrict how a route may leave a location; turn penalties are not modelled.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Itinero.Exceptions;
using Itinero.LocalGeo;
using Itinero.Profiles;

namespace Itinero
{
    public class Router
    {
        private readonly RouterDb _db;

        public Router(RouterDb db)
        {
            _db = db;
        }

        public Result<RouterPoint> TryResolve(Profile profile, float latitude, float longitude, float searchDistanceInMeter)
        {
            var location = new Coordinate(latitude, longitude);
            var cos = Math.Cos(latitude * Math.PI / 180);
            RouterPoint best = null;
            float bestDistance = float.MaxValue;
            for (int e = 0; e < _db.Edges.Count; e++)
            {
                var edge = _db.Edges[e];
                if (profile.Weight(edge.Tags, true, 1) == null && profile.Weight(edge.Tags, false, 1) == null)
                    continue;
                var pts = edge.Points(_db);
                float along = 0;
                for (int i = 1; i < pts.Length; i++)
                {
                    var a = pts[i - 1];
                    var b = pts[i];
                    double dx = (b.Longitude - a.Longitude) * cos, dy = b.Latitude - a.Latitude;
                    double px = (longitude - a.Longitude) * cos, py = latitude - a.Latitude;
                    double len2 = dx * dx + dy * dy;
                    float f = len2 == 0 ? 0 : (float)Math.Max(0, Math.Min(1, (px * dx + py * dy) / len2));
                    var onroad = Coordinate.Between(a, b, f);
                    var d = Coordinate.DistanceEstimateInMeter(location, onroad);
                    var seglen = Coordinate.DistanceEstimateInMeter(a, b);
                    if (d < bestDistance)
                    {
                        bestDistance = d;
                        best = new RouterPoint(onroad.Latitude, onroad.Longitude, (uint)e, edge.Distance > 0 ? (along + f * seglen) / edge.Distance : 0);
                    }
                    along += seglen;
                }
            }
            if (best == null || bestDistance > searchDistanceInMeter)
                return new Result<RouterPoint>(string.Format(CultureInfo.InvariantCulture,
                    "Could not resolve point at [{0}, {1}]. Probably too far from closest road or outside of the loaded network.", latitude, longitude),
                    m => new ResolveFailedException(m));
            return new Result<RouterPoint>(best);
        }

        public Route Calculate(Profile profile, RouterPoint[] locations)
        {
            return TryCalculate(profile, locations).Value;
        }

        public Result<Route> TryCalculate(Profile profile, RouterPoint[] locations)
        {
            return TryCalculate(profile, locations, 0, null);
        }

        public Result<Route> TryCalculate(Profile profile, RouterPoint[] locations, float turnPenaltyInSeconds, float?[] preferredDirections)
        {
            var route = new Route { Profile = profile.FullName };
            var shape = new List<Coordinate>();
            var metas = new List<Route.Meta>();
            var stops = new List<Route.Stop>();
            for (int i = 0; i + 1 < locations.Length; i++)
            {
                var pieces = CalculateLeg(profile, locations[i], locations[i + 1], preferredDirections?[i]);
                if (pieces == null)
                    return new Result<Route>(string.Format("Route was not found between {0} and {1}.", locations[i], locations[i + 1]), m => new RouteNotFoundException(m));
                if (i == 0)
                    AddStop(stops, shape, metas, locations[0]);
                foreach (var piece in pieces)
                {
                    var edge = _db.Edges[(int)piece.Edge];
                    foreach (var c in PartialShape(edge, piece.From, piece.To))
                    {
                        if (shape.Count == 0)
                        {
                            shape.Add(c);
                            metas.Add(new Route.Meta { Shape = 0, Attributes = edge.Tags });
                            continue;
                        }
                        var last = metas[metas.Count - 1];
                        var meters = Coordinate.DistanceEstimateInMeter(shape[shape.Count - 1], c);
                        if (meters == 0)
                            continue;
                        shape.Add(c);
                        metas.Add(new Route.Meta { Shape = shape.Count - 1, Attributes = edge.Tags, Distance = last.Distance + meters, Time = last.Time + profile.Seconds(edge.Tags, meters) });
                    }
                    if (piece.Vertex.HasValue)
                        route.Junctions.Add((shape.Count - 1, piece.Vertex.Value));
                }
                AddStop(stops, shape, metas, locations[i + 1]);
            }
            if (shape.Count == 0 && locations.Length > 0)
            {
                var edge = _db.Edges[(int)locations[0].EdgeId];
                shape.Add(locations[0].Location);
                metas.Add(new Route.Meta { Shape = 0, Attributes = edge.Tags });
                AddStop(stops, shape, metas, locations[0]);
            }
            route.Shape = shape.ToArray();
            route.ShapeMeta = metas.ToArray();
            route.Stops = stops.ToArray();
            route.TotalDistance = metas.Count > 0 ? metas[metas.Count - 1].Distance : 0;
            route.TotalTime = metas.Count > 0 ? metas[metas.Count - 1].Time : 0;
            return new Result<Route>(route);
        }

        private static void AddStop(List<Route.Stop> stops, List<Coordinate> shape, List<Route.Meta> metas, RouterPoint point)
        {
            var index = Math.Max(0, shape.Count - 1);
            stops.Add(new Route.Stop
            {
                Shape = index,
                Coordinate = point.Location,
                Distance = metas.Count > 0 ? metas[index].Distance : 0,
                Time = metas.Count > 0 ? metas[index].Time : 0,
            });
        }

        private struct Piece
        {
            public uint Edge;
            public float From;
            public float To;
            public uint? Vertex; // the vertex at the piece's end, when the route goes on from there
        }

        /// <summary>The pieces of road from source to target, or null when the target cannot be reached.</summary>
        private List<Piece> CalculateLeg(Profile profile, RouterPoint source, RouterPoint target, float? heading)
        {
            var es = _db.Edges[(int)source.EdgeId];
            var et = _db.Edges[(int)target.EdgeId];
            bool fwdOk = profile.Weight(es.Tags, true, 1) != null && Departs(es, source, true, heading);
            bool bwdOk = profile.Weight(es.Tags, false, 1) != null && Departs(es, source, false, heading);

            float best = float.MaxValue;
            List<Piece> bestPieces = null;
            if (source.EdgeId == target.EdgeId && (target.Offset >= source.Offset ? fwdOk : bwdOk))
            {
                best = profile.Weight(es.Tags, target.Offset >= source.Offset, es.Distance * Math.Abs(target.Offset - source.Offset)).Value;
                bestPieces = new List<Piece> { new Piece { Edge = source.EdgeId, From = source.Offset, To = target.Offset } };
            }

            var dist = new Dictionary<uint, float>();
            var prev = new Dictionary<uint, (uint? Vertex, uint Edge, bool Forward)>();
            var queue = new PriorityQueue<uint, float>();
            void Reach(uint vertex, float weight, uint? from, uint edge, bool forward)
            {
                if (_db.IsRestricted(profile, vertex) || (dist.TryGetValue(vertex, out var known) && known <= weight))
                    return;
                dist[vertex] = weight;
                prev[vertex] = (from, edge, forward);
                queue.Enqueue(vertex, weight);
            }
            if (fwdOk)
                Reach(es.To, profile.Weight(es.Tags, true, es.Distance * (1 - source.Offset)).Value, null, source.EdgeId, true);
            if (bwdOk)
                Reach(es.From, profile.Weight(es.Tags, false, es.Distance * source.Offset).Value, null, source.EdgeId, false);

            var settled = new HashSet<uint>();
            while (queue.TryDequeue(out var vertex, out var weight))
            {
                if (weight >= best)
                    break;
                if (!settled.Add(vertex) || weight > dist[vertex])
                    continue;
                if (et.From == vertex && profile.Weight(et.Tags, true, 1) != null)
                    Arrive(weight + profile.Weight(et.Tags, true, et.Distance * target.Offset).Value, vertex, true);
                if (et.To == vertex && profile.Weight(et.Tags, false, 1) != null)
                    Arrive(weight + profile.Weight(et.Tags, false, et.Distance * (1 - target.Offset)).Value, vertex, false);
                foreach (var e in _db.EdgesAt(vertex))
                {
                    var edge = _db.Edges[e];
                    bool forward = edge.From == vertex;
                    var w = profile.Weight(edge.Tags, forward, edge.Distance);
                    if (w.HasValue)
                        Reach(forward ? edge.To : edge.From, weight + w.Value, vertex, (uint)e, forward);
                }
            }
            return bestPieces;

            void Arrive(float total, uint vertex, bool forward)
            {
                if (total >= best)
                    return;
                best = total;
                var pieces = new List<Piece> { new Piece { Edge = target.EdgeId, From = forward ? 0 : 1, To = target.Offset } };
                var v = vertex;
                while (true)
                {
                    var p = prev[v];
                    if (p.Vertex == null)
                    {
                        pieces.Add(new Piece { Edge = p.Edge, From = source.Offset, To = p.Forward ? 1 : 0, Vertex = v });
                        break;
                    }
                    pieces.Add(new Piece { Edge = p.Edge, From = p.Forward ? 0 : 1, To = p.Forward ? 1 : 0, Vertex = v });
                    v = p.Vertex.Value;
                }
                pieces.Reverse();
                bestPieces = pieces;
            }
        }

        /// <summary>Whether leaving the point along the edge (forward or backward) keeps within 90° of the heading.</summary>
        private bool Departs(RouterDb.Edge edge, RouterPoint point, bool forward, float? heading)
        {
            if (!heading.HasValue)
                return true;
            var ahead = PartialShape(edge, point.Offset, forward ? 1 : 0)
                .Where(c => Coordinate.DistanceEstimateInMeter(c, point.Location) > 0).Select(c => (Coordinate?)c).FirstOrDefault();
            if (ahead == null)
                return true;
            var diff = Math.Abs(Coordinate.Bearing(point.Location, ahead.Value) - heading.Value) % 360;
            return Math.Min(diff, 360 - diff) < 90;
        }

        /// <summary>The points of an edge between two fractions of its length, in the order from, to.</summary>
        private List<Coordinate> PartialShape(RouterDb.Edge edge, float from, float to)
        {
            var pts = edge.Points(_db);
            bool reverse = to < from;
            if (reverse)
            {
                Array.Reverse(pts);
                from = 1 - from;
                to = 1 - to;
            }
            var result = new List<Coordinate>();
            float start = from * edge.Distance, end = to * edge.Distance, along = 0;
            result.Add(PointAt(pts, start));
            for (int i = 1; i < pts.Length; i++)
            {
                along += Coordinate.DistanceEstimateInMeter(pts[i - 1], pts[i]);
                if (along > start && along < end)
                    result.Add(pts[i]);
            }
            result.Add(PointAt(pts, end));
            return result;
        }

        private static Coordinate PointAt(Coordinate[] pts, float meters)
        {
            float along = 0;
            for (int i = 1; i < pts.Length; i++)
            {
                var seg = Coordinate.DistanceEstimateInMeter(pts[i - 1], pts[i]);
                if (along + seg >= meters)
                    return seg == 0 ? pts[i] : Coordinate.Between(pts[i - 1], pts[i], (meters - along) / seg);
                along += seg;
            }
            return pts[pts.Length - 1];
        }
    }
}
