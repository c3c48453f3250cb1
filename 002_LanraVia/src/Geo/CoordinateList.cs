/*
 * A list type for coordinates, plus a helper that densifies a track so that no gap between
 * consecutive points exceeds a given distance.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using LanraVia.Db;


namespace LanraVia.Geo
{
    public class CoordinateList : List<Coordinate>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CoordinateList()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Coordinate> CreateListMaxdist(List<Coordinate> points, double maxdist_meter)
        {
            var lst = new List<Coordinate>();

            for (int i = 0; i < points.Count; i++)
            {
                // The first point is kept as is; an empty input returns an empty list.
                if (i == 0)
                {
                    lst.Add(points[0]);
                    continue;
                }

                double distance_meter = Calculations.CalcDistanceMeter(points[i - 1], points[i]);
                if (distance_meter > maxdist_meter)
                {
                    // E.g. 250 m with maxdist 100 gives steps 2, splitting the leg into thirds of
                    // about 83 m. Inserted points have altitude 0.
                    int steps = (int)System.Math.Floor(distance_meter / maxdist_meter);
                    double diff_lat = (points[i].Latitude - points[i - 1].Latitude) / (steps + 1);
                    double diff_lon = (points[i].Longitude - points[i - 1].Longitude) / (steps + 1);

                    for (int j = 1; j <= steps; j++)
                    {
                        lst.Add(new Coordinate(points[i - 1].Latitude + j * diff_lat, points[i - 1].Longitude + j * diff_lon));
                    }

                }
                // The original point always follows its inserted points, so order and endpoints
                // are kept.
                lst.Add(points[i]);

            }
            return lst;
        }
    }
}
