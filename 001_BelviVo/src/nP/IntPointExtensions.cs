/*
 * Extension methods over integer point lists (zH5) measure a path by summing fZY over consecutive
 * points, pick a point and heading at a given distance along it, test whether a coordinate lies
 * inside a polygon, and compute bounding boxes, centroids, an axis-aligned rectangle check and
 * distance-based thinning. bMS measures segments with the same fZY call as MMW, and oM1 builds on
 * the box from oMv. None of the methods modify their input.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace nP {
    public static class IntPointExtensions {
        /// <summary>
        /// Sums fZY over each consecutive pair, so a list of zero or one point yields 0.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Double MMW(this IList<zH5> path) {
            Double length = 0;
            for (var index = 1; index < path.Count; index++)
                length += path[index - 1].fZY(path[index]);
            return length;
        }
        // returns intermediate point at specified distance travelled along whole path (which has Count-1 segments)
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static zH5 bMS(this IList<zH5> path, Double distance, out Single angle) {
            // Walks the segments while keeping a running total, and interpolates inside the first
            // segment whose end would pass distance. With segment lengths 10 and 10 and distance
            // 15, the first fails 0+10>15 and the second passes. The ratio (15-10)/10 is 0.5, so
            // the result is halfway along the second segment.
            Double travelled = 0;
            for (var index = 1; index < path.Count; index++) {
                var start = path[index - 1];
                var end = path[index];
                Double segment = start.fZY(end);
                if (travelled + segment > distance) {
                    Double segmentLength = start.fZY(end); // current segment length
                    Double ratio = (distance - travelled) / segmentLength;
                    Double x = start.X + (end.X - start.X) * ratio;
                    Double y = start.Y + (end.Y - start.Y) * ratio;
                    // Heading of the current segment in degrees, from -180 to 180, turning from +X
                    // toward +Y; the returned coordinates are truncated to int.
                    angle = (Single)(Math.Atan2(end.Y - start.Y, end.X - start.X) * 180 / Math.PI);
                    return new zH5((int)x, (int)y);
                }
                travelled += segment;
            }
            // Reached when distance is not below the summed length, or when the path has fewer
            // than two points. The comparison is strict, so the exact end lands here.
            angle = default;
            return zH5.TZc;
        }
        /// <summary>
        /// Even-odd test: an edge flips inside when its X-span covers x half-openly and its line at
        /// x has a Y greater than y. For the square (0,0),(10,0),(10,10),(0,10) and point (5,5),
        /// only the edge from (10,10) to (0,10) passes, so the result is true.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Boolean zMd(this IList<zH5> polygon, Single x, Single y) {
            zH5 left, right;
            var inside = false;
            if (polygon.Count < 3)
                return inside;
            var previous = new zH5(polygon[polygon.Count - 1].X, polygon[polygon.Count - 1].Y);
            for (var index = 0; index < polygon.Count; index++) {
                var current = new zH5(polygon[index].X, polygon[index].Y);
                (left, right) = current.X <= previous.X ? (current, previous) : (previous, current);
                if (current.X < x == x <= previous.X && (y - left.Y) * (long)(right.X - left.X) < (right.Y - (long)left.Y) * (x - left.X))
                    inside =! inside;
                previous = current;
            }
            return inside;
        }
        /// <summary>
        /// Empty input returns Tbt.wov; otherwise the result is the min corner plus width and
        /// height, so (2,3) and (5,1) give (2, 1, 3, 2).
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Tbt oMv(this IEnumerable<zH5> points) {
            if (!points.Any())
                return Tbt.wov;
            var minX = int.MaxValue;
            var maxX = int.MinValue;
            var minY = int.MaxValue;
            var maxY = int.MinValue;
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
            return new Tbt(minX, minY, maxX - minX, maxY - minY);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static mb0 gMB(this IEnumerable<zH5> points) {
            mb0 center = default;
            var count = 0;
            foreach (var point in points) {
                center.X += point.X;
                center.Y += point.Y;
                count += 1;
            }
            center.X /= count;
            center.Y /= count;
            return center;
        }
        /// <summary>
        /// True only for exactly four points that hit all four corners of their own bounding box:
        /// columns bounds.X and bounds.SMK() at rows bounds.fMm() and bounds.SMx(). Count, oMv and
        /// the loop each enumerate points, so every pass must yield the same items.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Boolean oM1(this IEnumerable<zH5> points) {
            if (points.Count() != 4)
                return false;
            var bounds = points.oMv();
            var topLeft = false;
            var topRight = false;
            var bottomLeft = false;
            var bottomRight = false;
            foreach (var point in points) {
                if (bounds.fMm() == point.Y) {
                    if (bounds.X == point.X)
                        topLeft = true;
                    if (bounds.SMK() == point.X)
                        topRight = true;
                }
                if (bounds.SMx() == point.Y) {
                    if (bounds.X == point.X)
                        bottomLeft = true;
                    if (bounds.SMK() == point.X)
                        bottomRight = true;
                }
            }
            return topLeft & topRight & bottomLeft & bottomRight;
        }
        //take only points with interdistance at least minDistance
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<zH5> NMQ(this IEnumerable<zH5> points, Single minDistance) {
            // Greedy and order-dependent: a point is kept only if it is at least minDistance from
            // every point already kept. With minDistance 2 and (0,0),(1,0),(2,0), the middle point
            // is dropped (1 < 4) and (2,0) is kept (4 is not below 4). A minDistance of zero keeps
            // everything.
            var minDistanceSquared = minDistance * minDistance;
            var result = new List<zH5>();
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
