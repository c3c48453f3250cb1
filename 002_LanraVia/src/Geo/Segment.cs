using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LanraVia.Db;

namespace LanraVia.Geo
{
    /// <summary>
    /// A run of points of a track, route or drawing. RouteWP is the route point a route segment
    /// leads to. As a blob (Route.Navitrack, DrawingEntity.Points) it holds per point latitude,
    /// longitude, altitude and time.
    /// </summary>
    public class Segment : List<IMarkPoint>
    {
        public Segment()
        {
        }

        public Segment(IEnumerable<IMarkPoint> points) : base(points)
        {
        }

        public Segment(IEnumerable<Coordinate> coordinates)
        {
            foreach (var c in coordinates)
                Add(new Trackpoint { Coordinate = c });
        }

        /// <summary>Reads the points written by ToBlob; a damaged blob gives the points read so far.</summary>
        public Segment(byte[] blob)
        {
            if (blob == null) return;
            using (var r = new BinaryReader(new MemoryStream(blob)))
            {
                try
                {
                    int count = r.ReadInt32();
                    for (int i = 0; i < count; i++)
                    {
                        var p = new Trackpoint { Lat = r.ReadDouble(), Lon = r.ReadDouble(), Alt = r.ReadDouble() };
                        p.Datetime = new DateTime(r.ReadInt64(), DateTimeKind.Utc);
                        Add(p);
                    }
                }
                catch (EndOfStreamException) { }
            }
        }

        public RouteWaypoint RouteWP { get; set; }

        public byte[] ToBlob()
        {
            using (var ms = new MemoryStream())
            using (var w = new BinaryWriter(ms))
            {
                w.Write(Count);
                foreach (var p in this)
                {
                    w.Write(p.Lat);
                    w.Write(p.Lon);
                    w.Write(p.Alt);
                    w.Write(p.Datetime.Ticks);
                }
                w.Flush();
                return ms.ToArray();
            }
        }

        public LocationArea BoundingBox
        {
            get
            {
                var area = new LocationArea();
                foreach (var p in this)
                    area.Join(p.Coordinate);
                return area;
            }
        }

        /// <summary>Shifts every point by the given degrees.</summary>
        public void Move(double latdif, double londif)
        {
            foreach (var p in this)
            {
                p.Lat += latdif;
                p.Lon += londif;
            }
        }
    }
}
