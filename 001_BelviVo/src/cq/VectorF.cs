/*
 * Two-dimensional geometry helpers for the mutable VectorF struct, which has float X and Y, and
 * for qOi values, whose X and Y are ints. The per-vector extensions scale, clamp, rotate, offset
 * and measure a single VectorF and always return a new value. The collection extensions treat a
 * list as an ordered polygon or polyline, or as an unordered point set. None of the methods hold
 * state between calls. Several collection methods enumerate their input more than once (GetBounds
 * calls Any and then foreach; IsRectangle calls Count, GetBounds and foreach), so a lazy sequence
 * is re-evaluated each time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace cq {
    public static class VectorFExtensions {
        /// <summary>
        /// Multiplies both coordinates by factor raised to steps; for example, steps=3 with the
        /// default factor 2 maps (3,5) to (24,40), and a negative steps value shrinks the vector
        /// instead.
        /// </summary>
        public static VectorF ScaleUp(this VectorF point, int steps=1, double factor=2) {
            return new VectorF {
                X=point.X * (float)Math.Pow(factor, steps),
                Y=point.Y * (float)Math.Pow(factor, steps)
            };
        }
        /// <summary>
        /// The inverse of ScaleUp, multiplying by 1/factor^steps, so steps=3 maps (24,40) back to
        /// (3,5).
        /// </summary>
        public static VectorF ScaleDown(this VectorF point, int steps=1, double factor=2) {
            return new VectorF {
                X=point.X * (float)(1 / Math.Pow(factor, steps)),
                Y=point.Y * (float)(1 / Math.Pow(factor, steps))
            };
        }
        public static qOi Truncate(this VectorF point) {
            // The int cast truncates toward zero, so (-1.7, 2.9) becomes (-1, 2) rather than being
            // rounded or floored.
            return new qOi { X=(int)point.X, Y=(int)point.Y };
        }
        public static VectorF ClampTo(this VectorF point, HGE size) {
            // Each axis is clamped between 0 and the matching size value; for example, X=-3
            // becomes 0.
            return new VectorF {
                X=Math.Min(Math.Max(0, point.X), size.Width),
                Y=Math.Min(Math.Max(0, point.Y), size.t1V())
            };
        }
        public static VectorF ClampTo(this VectorF point, TGB bounds) {
            // The lower limits come from bounds.X and bounds.Y and the upper limits from gQI() and
            // xQK(); Max is applied before Min, so if a lower limit exceeds its upper limit, the
            // upper limit wins.
            return new VectorF {
                X=Math.Min(Math.Max(bounds.X, point.X), bounds.gQI()),
                Y=Math.Min(Math.Max(bounds.Y, point.Y), bounds.xQK())
            };
        }
        public static VectorF Negate(this VectorF point) {
            return new VectorF { X=-point.X, Y=-point.Y };
        }
        public static VectorF Add(this VectorF point, VectorF other) {
            return new VectorF {
                X=point.X + other.X,
                Y=point.Y + other.Y
            };
        }
        public static VectorF Subtract(this VectorF point, VectorF other) {
            return new VectorF {
                X=point.X - other.X,
                Y=point.Y - other.Y
            };
        }
        public static double DistanceTo(this VectorF point, VectorF other) {
            // Differences are squared in float and only the square root is taken in double; (0,0)
            // to (3,4) gives 5.
            return (double)Math.Sqrt(((point.X - other.X) * (point.X - other.X)) + ((point.Y - other.Y) * (point.Y - other.Y)));
        }
        public static VectorF Rotate(this VectorF point, double degrees, VectorF center) {
            // Converts the angle from degrees to radians before calling Math.Cos and Math.Sin.
            double r = degrees * 0.017453292519943295;
            double cos = (double)Math.Cos(r);
            double sin = (double)Math.Sin(r);
            // Standard 2D rotation about center: translate to the center, rotate, then translate
            // back. Rotating (1,0) by 90 degrees about the origin gives about (0,1), so a positive
            // angle turns +X toward +Y.
            return new VectorF {
                X=(float)(cos * (point.X - center.X) - sin * (point.Y - center.Y) + center.X),
                Y=(float)(sin * (point.X - center.X) + cos * (point.Y - center.Y) + center.Y)
            };
        }
        public static VectorF Rotate(this VectorF point, double degrees) { 
            return point.Rotate(degrees, VectorF.Zero);
        }
        public static qOi ToPoint(this VectorF point) {
            return qOi.R4T(point);
        }
    }

    public static class VectorFListExtensions {
        public static bool ContainsPoint(this IList<VectorF> polygon, float x, float y) {
            bool inside = false;
            VectorF left;
            VectorF right;
            // Fewer than three vertices cannot enclose an area, so the method answers false
            // without testing.
            if(polygon.Count<3) return false;
            // Fix Last Node
            VectorF previous = new VectorF(polygon[polygon.Count-1].X, polygon[polygon.Count-1].Y);
            for(int i=0; i<polygon.Count; i++) {
                VectorF current=new VectorF(polygon[i].X, polygon[i].Y);
                // Orders the edge's endpoints by X so that right.X - left.X is positive whenever
                // the crossing test below can pass, which keeps the cross-multiplied comparison
                // pointing the right way.
                if (current.X > previous.X) {
                    left = previous;
                    right = current;
                } else {
                    left = current;
                    right = previous;
                }
                // cast a ray to the right and count all intersections
                if ((current.X < x) == (x <= previous.X) && (y-left.Y)*(right.X-left.X) < (right.Y-left.Y)*(x-left.X)) {
                    inside = !inside;
                }
                previous = current;
            }
            return inside;
        }

        public static TGB GetBounds(this IEnumerable<VectorF> points) {
            // An empty input returns TGB.b19 instead of running the loop, which would otherwise
            // leave the min and max values at their extreme sentinels.
            if (!points.Any()) return TGB.b19;
            float minX = float.MaxValue;
            float maxX = float.MinValue;
            float minY = float.MaxValue;
            float maxY = float.MinValue;
            foreach (VectorF v in points) {
                if (v.X < minX) minX = v.X;
                if (v.X > maxX) maxX = v.X;
                if (v.Y < minY) minY = v.Y;
                if (v.Y > maxY) maxY = v.Y;
            }
            // Width and height are max minus min, so a single point yields a zero-sized box at
            // that point.
            return new TGB(minX, minY, maxX - minX, maxY - minY);
        }

        /// <summary>
        /// Returns the average of the vertices, not the area centroid; (0,0),(4,0),(4,2) gives
        /// about (2.67, 0.67). An empty input divides 0 by 0 in float and yields NaN coordinates.
        /// </summary>
        public static VectorF GetCentroid(this IEnumerable<VectorF> points) {
            VectorF sum = new VectorF();
            int count = 0;
            foreach (VectorF p in points) {
                sum.X += p.X;
                sum.Y += p.Y;
                count += 1;
            }
            sum.X /= count;
            sum.Y /= count;
            return sum;
        }

        /// <summary>
        /// True only for exactly four points that sit on the four corners of their own bounding
        /// box, in any order, so only axis-aligned rectangles pass. Comparisons use exact float
        /// equality.
        /// </summary>
        public static bool IsRectangle(this IEnumerable<VectorF> points) {
            if (points.Count() != 4) return false;
            TGB bounds = points.GetBounds();
            bool topLeft = false;
            bool topRight = false;
            bool bottomLeft = false;
            bool bottomRight = false;
            foreach (VectorF p in points) {
                // FQB() is compared for the top pair and xQK() for the bottom pair, while bounds.X
                // and gQI() give the left and right columns.
                if (bounds.FQB() == p.Y) {
                    if (bounds.X == p.X) topLeft = true;
                    if (bounds.gQI() == p.X) topRight = true;
                }
                if (bounds.xQK() == p.Y) {
                    if (bounds.X == p.X) bottomLeft = true;
                    if (bounds.gQI() == p.X) bottomRight = true;
                }
            }
            return topLeft && topRight && bottomLeft && bottomRight;
        }

        /// <summary>
        /// Keeps points greedily in input order: a point survives only if it is at least
        /// minDistance from every point already kept. The cost is quadratic in the worst case.
        /// </summary>
        public static List<VectorF> Thin(this IEnumerable<VectorF> points, float minDistance) {
            // State vars
            float minSquared = minDistance * minDistance; // avoid double product instead of sqr()
            List<VectorF> result = new List<VectorF>();
            bool keep = true;

            // Check distances across whole collection
            foreach (VectorF p in points) {
                keep = true;
                foreach (VectorF q in result) {
                    float dx = p.X - q.X;
                    float dy = p.Y - q.Y;
                    // The test is strict, so a point exactly minDistance away is kept. With
                    // minDistance 2, (0,0),(1,1),(3,0) keeps (0,0) and (3,0), because (1,1) is at
                    // squared distance 2 < 4. A minDistance of 0 keeps everything.
                    if ((dx * dx) + (dy * dy) < minSquared) {
                        keep = false;
                        break;
                    }
                }
                if (keep) result.Add(p);
            }
            return result;
        } 
    }
    public static class PointListExtensions {
        /// <summary>
        /// Sums bOp.w4C over each consecutive pair, so the list is an open polyline with no closing
        /// segment; fewer than two points give 0.
        /// </summary>
        public static double GetLength(this IList<qOi> points)
        {
            double r = 0;
            for (int i = 1; i < points.Count; i++)
            {
                r += bOp.w4C(points[i - 1], points[i]);
            }
            return r;
        }
        // https://math.stackexchange.com/questions/175896/finding-a-point-along-a-line-a-certain-distance-away-from-another-point [You can have either dx or dy be negative if you want to go in the opposite direction.]
        public static qOi GetPointAt(this IList<qOi> points, double distance, out float angle) {
            // Walks the segments, accumulating travelled, until the segment containing distance is
            // found.
            double travelled = 0;
            for (int i = 1; i < points.Count; i++)
            {
                qOi start = points[i - 1];
                qOi end = points[i];
                double segment = bOp.w4C(start, end);
                // The strict comparison means a distance equal to the full length never matches
                // and falls through to the default result at the end.
                if (travelled + segment > distance)
                {
                    double length = bOp.w4C(start, end);
                    // Linear interpolation within the segment. For (0,0),(10,0),(10,10) with
                    // segments of 10 each and distance 15, the second segment gives ratio 0.5 and
                    // the point (10,5). The coordinates are then truncated to int.
                    double ratio = (distance - travelled) / length;
                    double x = start.X + ((end.X - start.X) * ratio);
                    double y = start.Y + ((end.Y - start.Y) * ratio);
                    // The heading of the matched segment in degrees, from Math.Atan2, in the range
                    // -180 to 180; the example segment above gives 90.
                    angle = (float)(Math.Atan2(end.Y - start.Y, end.X - start.X) * 180 / Math.PI);
                    return new qOi((int)x, (int)y);
                }
                travelled += segment;
            }
            // Reached when the distance is not inside any segment or the list has fewer than two
            // points: the angle is 0 and the result is qOi.Q4R.
            angle = 0;
            return qOi.Q4R;
        }

        public static bool ContainsPoint(this IList<qOi> polygon, float x, float y) {
            bool inside = false;
            qOi left;
            qOi right;
            if(polygon.Count<3) return false;
            // Fix last node
            qOi previous = new qOi(polygon[polygon.Count-1].X, polygon[polygon.Count-1].Y);
            for(int i=0; i<polygon.Count; i++) {
                qOi current=new qOi(polygon[i].X, polygon[i].Y);
                if (current.X > previous.X) {
                    left = previous;
                    right = current;
                } else {
                    left = current;
                    right = previous;
                }
                // cast a ray to the right and count all intersections
                if ((current.X < x) == (x <= previous.X) && (y-left.Y)*(right.X-left.X) < (right.Y-(long)left.Y)*(x-left.X)) {
                    inside = !inside;
                }
                previous = current;
            }
            return inside;
        }

        public static dGN GetBounds(this IEnumerable<qOi> points) {
            // An empty input returns dGN.AQr.
            if (!points.Any()) return dGN.AQr;
            int minX = int.MaxValue;
            int maxX = int.MinValue;
            int minY = int.MaxValue;
            int maxY = int.MinValue;
            foreach (qOi v in points) {
                if (v.X < minX) minX = v.X;
                if (v.X > maxX) maxX = v.X;
                if (v.Y < minY) minY = v.Y;
                if (v.Y > maxY) maxY = v.Y;
            }
            return new dGN(minX, minY, maxX - minX, maxY - minY);
        }

        /// <summary>
        /// Returns a VectorF average of the int coordinates, so the result keeps fractions; an
        /// empty input gives NaN.
        /// </summary>
        public static VectorF GetCentroid(this IEnumerable<qOi> points) {
            VectorF sum = new VectorF();
            int count = 0;
            foreach (qOi p in points) {
                sum.X += p.X;
                sum.Y += p.Y;
                count += 1;
            }
            sum.X /= count;
            sum.Y /= count;
            return sum;
        }

        public static bool IsRectangle(this IEnumerable<qOi> points) {
            if (points.Count() != 4) return false;
            dGN bounds = points.GetBounds();
            bool topLeft = false;
            bool topRight = false;
            bool bottomLeft = false;
            bool bottomRight = false;
            foreach (qOi p in points) {
                if (bounds.P3g() == p.Y) {
                    if (bounds.X == p.X) topLeft = true;
                    if (bounds.r3i() == p.X) topRight = true;
                }
                if (bounds.M3I() == p.Y) {
                    if (bounds.X == p.X) bottomLeft = true;
                    if (bounds.r3i() == p.X) bottomRight = true;
                }
            }
            return topLeft && topRight && bottomLeft && bottomRight;
        }

        public static List<qOi> Thin(this IEnumerable<qOi> points, float minDistance) {
            // State vars
            float minSquared = minDistance * minDistance; // avoid double product instead of sqr()
            List<qOi> result = new List<qOi>();
            bool keep = true;

            // Check distances across whole collection
            foreach (qOi p in points) {
                keep = true;
                foreach (qOi q in result) {
                    int dx = p.X - q.X;
                    int dy = p.Y - q.Y;
                    // dx and dy are ints, so the squares are computed in integer arithmetic before
                    // the sum is compared with the float threshold.
                    if ((dx * dx) + (dy * dy) < minSquared) {
                        keep = false;
                        break;
                    }
                }
                if (keep) result.Add(p);
            }
            return result;
        } 
    }
}

namespace cq {
    /// <summary>
    /// A mutable value type. The setters change the copy they are called on, so changing a vector
    /// held in a list requires reading it, modifying it and writing it back.
    /// </summary>
    public struct VectorF {

    #region Fields (3) 
        private float x;

        private float y;

        /// <summary>
        /// Never assigned, so it holds the default (0,0); Rotate without a center uses it as the
        /// pivot.
        /// </summary>
        public static readonly VectorF Zero;
    #endregion Fields 

    #region Constructors (1) 
        public VectorF(float x, float y) {
            this.x=x;
            this.y=y;
        }
    #endregion Constructors 
        
        // Addition and subtraction of VectorF and HGE
        public static VectorF Add(VectorF point, HGE size) {
            // Offsets the point by size.Width on X and size.t1V() on Y; Subtract below applies the
            // same pairing with the signs reversed.
            return new VectorF {
                X=point.X + size.Width,
                Y=point.Y + size.t1V()
            };
        }
        public static VectorF Subtract(VectorF point, HGE size) {
            return new VectorF {
                X=point.X - size.Width,
                Y=point.Y - size.t1V()
            };
        }


        // Addition and subtraction of VectorF and QGw
        public static VectorF Add(VectorF point, QGw size) {
            // The same offset for QGw, whose Y component comes from Q1m().
            return new VectorF {
                X=point.X + size.Width,
                Y=point.Y + size.Q1m()
            };
        }
        public static VectorF Subtract(VectorF point, QGw size) {
            return new VectorF {
                X=point.X - size.Width,
                Y=point.Y - size.Q1m()
            };
        }

        public static VectorF operator +(VectorF a, HGE b) {
            return Add(a, b);
        }
        public static VectorF operator -(VectorF a, HGE b) {
            return Subtract(a, b);
        }
        public static VectorF operator +(VectorF a, QGw b) {
            return Add(a, b);
        }
        public static VectorF operator -(VectorF a, QGw b) {
            return Subtract(a, b);
        }

        public static bool operator ==(VectorF a, VectorF b) {
            // Exact float comparison: (0.1f+0.2f, 0) can differ from (0.3f, 0), and a NaN
            // coordinate makes a vector unequal to itself.
            return (a.X == b.X && a.Y == b.Y);
        }    
        public static bool operator !=(VectorF a, VectorF b) {
            return !(a.X == b.X && a.Y == b.Y);
        }
        public bool IsEmpty {
            // True only at exactly (0,0), the same value as Zero and default(VectorF).
            get { return (this.x == 0 && this.y == 0); }
        }

        public float X { 
            get { return this.x; } 
            set { 
                this.x=value; 
            } 
        }
        public float Y { 
            get { return this.y; } 
            set { 
                this.y=value; 
            } 
        }
        public override bool Equals(object obj) {
            if (!(obj is VectorF)) return false;
            // Delegates to == so that Equals and the operator always agree, including the NaN
            // case.
            return this == (VectorF)obj;
        }
        public override int GetHashCode() {
            // Truncates each coordinate and XORs them, so (1.2, 3.7) hashes to 1^3 = 2. Equal
            // vectors always hash alike, while nearby vectors often collide.
            return (int)x ^ (int)y; 
        }
        public override string ToString() {
            // Both coordinates are formatted with the current culture, so the decimal separator
            // follows the machine's settings and the text is not culture-neutral.
            return string.Format(QCu.rDrO(19558), x.ToString(CultureInfo.CurrentCulture), 
                                                                y.ToString(CultureInfo.CurrentCulture));
        }
    }


}
