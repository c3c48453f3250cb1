/*
 * Single-precision counterparts of the integer point helpers work on mb0 lists: an even-odd
 * point-in-polygon test, a Wb8 bounding box, a centroid, a check that four points form an
 * axis-aligned rectangle, and greedy thinning by minimum spacing. nMg depends on the box from sMP,
 * and none of the methods modify their input.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace nP {
    public static class PointCollectionExtensions {
        /// <summary>
        /// Uses the same half-open crossing test as the integer version: an edge toggles inside
        /// when it spans x and its line at x has a Y greater than y. With fewer than three vertices
        /// the answer is false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Boolean wMp(this IList<mb0> polygon, Single x, Single y) {
            mb0 left, right;
            var inside = false;
            if (polygon.Count < 3)
                return inside;
            var previous = new mb0(polygon[polygon.Count - 1].X, polygon[polygon.Count - 1].Y);
            for (var index = 0; index < polygon.Count; index++) {
                var current = new mb0(polygon[index].X, polygon[index].Y);
                (left, right) = current.X <= previous.X ? (current, previous) : (previous, current);
                if (current.X < x == x <= previous.X && (y - left.Y) * (right.X - left.X) < (right.Y - left.Y) * (x - left.X))
                    inside =! inside;
                previous = current;
            }
            return inside;
        }
        /// <summary>
        /// The extremes start at float.MaxValue and float.MinValue, the most negative float, so the
        /// first point replaces all four; empty input returns Wb8.eJ3.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Wb8 sMP(this IEnumerable<mb0> points) {
            if (!points.Any())
                return Wb8.eJ3;
            var minX = float.MaxValue;
            var maxX = float.MinValue;
            var minY = float.MaxValue;
            var maxY = float.MinValue;
            foreach (var point in points) {
                if (point.X < minX)
                    minX = point.X;
                if (point.X > maxX)
                    maxX = point.X;
                if (point.Y < minY)
                    minY = point.Y;
                if (point.Y > maxY)
                    maxY = point.Y;
            }
            return new Wb8(minX, minY, maxX - minX, maxY - minY);
        }
        /// <summary>
        /// Averages X and Y separately by summing and then dividing by the count, so (0,0) and
        /// (4,2) give (2,1).
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static mb0 eMi(this IEnumerable<mb0> points) {
            mb0 center = default;
            var count = 0;
            foreach (var point in points) {
                center.X += point.X;
                center.Y += point.Y;
                count += 1;
            }
            center.X /= count;
            center.Y /= count;
            return center; }
        /// <summary>
        /// Corner matching uses exact float equality against the box: columns bounds.X and
        /// bounds.Iox(), rows bounds.soe() and bounds.uoI().
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Boolean nMg(this IEnumerable<mb0> points) {
            if (points.Count() != 4)
                return false;
            var bounds = points.sMP();
            var topLeft = false;
            var topRight = false;
            var bottomLeft = false;
            var bottomRight = false;
            foreach (var point in points) {
                if (bounds.soe() == point.Y) {
                    if (bounds.X == point.X)
                        topLeft = true;
                    if (bounds.Iox() == point.X)
                        topRight = true;
                }
                if (bounds.uoI() == point.Y) {
                    if (bounds.X == point.X)
                        bottomLeft = true;
                    if (bounds.Iox() == point.X)
                        bottomRight = true;
                }
            }
            return topLeft & topRight & bottomLeft & bottomRight;
        }
        //take only points with interdistance at least minDistance
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<mb0> CMG(this IEnumerable<mb0> points, Single minDistance) {
            // Compares squared distances, so no square root is needed, and a point exactly
            // minDistance away is kept. Each candidate is checked against every kept point, so the
            // cost grows with input size times result size.
            var minDistanceSquared = minDistance * minDistance;
            var result = new List<mb0>();
            foreach (var point in points) {
                var keep = true;
                foreach (var kept in result) {
                    var dx = point.X - kept.X;
                    var dy = point.Y - kept.Y;
                    if (dx * dx + dy * dy < minDistanceSquared) {
                        keep = false;
                        break;
                    }
                }
                if (keep)
                    result.Add(point);
            }
            return result;
        }
    }
}
