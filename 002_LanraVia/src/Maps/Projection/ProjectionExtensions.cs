/*
 * Helper methods on IMapProjection for comparing projections and for carrying bounding areas
 * between geographic and projected coordinates. Areas are converted with the projection's own
 * LatLon2XY and XY2LatLon, using the north-west and south-east corners. ProjectedArea8 is the
 * exception: it samples eight points along the edges. ToProjected gives the same result as
 * ProjectedArea.
 */
using LanraVia.Geo;
using static LanraVia.Geo.Units;
using LanraVia.Tiles;
using System;
using System.Runtime.CompilerServices;

namespace LanraVia.Maps.Projection
{
    public static class ProjectionExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsSame(this IMapProjection projection, IMapProjection other)
        {
            if (other == null) return false;
            // Two projections count as the same when they are equal or share a set id; a null other
            // never matches.
            if (projection.Equals(other)) return true;
            // A projection without an Id never matches by id, even against another without one;
            // otherwise the ids must be equal as strings.
            if (projection.Id == null || projection.Id != other.Id) return false;
            return true;
        }

        /// <summary>
        /// Only the north-west and south-east corners are projected, straight into the area's
        /// fields: (North, West) fills West and North, and (South, East) fills East and South. The
        /// result carries the projection's Unit, and ToWgs reads the same two corners back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LocationArea ProjectedArea(this IMapProjection projection, LocationArea geoarea)
        {
            LocationArea area = new LocationArea() { Unit = projection.Unit };
            projection.LatLon2XY(geoarea.North, geoarea.West, out area.West, out area.North);
            projection.LatLon2XY(geoarea.South, geoarea.East, out area.East, out area.South);
            return area;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LocationArea ProjectedArea8(this IMapProjection projection, LocationArea geoarea)
        {
            // Projects the four corners and the four edge midpoints, but not the centre itself,
            // and hands each result to Join as (y, x). Unlike ProjectedArea, the area's Unit is
            // not set.
            LocationArea area = new LocationArea();
            var center = geoarea.Center;
            double x, y;
            projection.LatLon2XY(geoarea.North, geoarea.West, out x, out y);
            area.Join(y, x);
            projection.LatLon2XY(geoarea.North, center.Longitude, out x, out y);
            area.Join(y, x);
            projection.LatLon2XY(geoarea.North, geoarea.East, out x, out y);
            area.Join(y, x);

            projection.LatLon2XY(center.Latitude, geoarea.West, out x, out y);
            area.Join(y, x);
            projection.LatLon2XY(center.Latitude, geoarea.East, out x, out y);
            area.Join(y, x);

            projection.LatLon2XY(geoarea.South, geoarea.West, out x, out y);
            area.Join(y, x);
            projection.LatLon2XY(geoarea.South, center.Longitude, out x, out y);
            area.Join(y, x);
            projection.LatLon2XY(geoarea.South, geoarea.East, out x, out y);
            area.Join(y, x);
            return area;
        }

        /// <summary>
        /// An area already in WGS84 units is returned as the same instance. Otherwise the top-left
        /// (West, North) and bottom-right (East, South) corners are converted back, and Level is
        /// derived from the new area's width via TileLevel.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LocationArea ToWgs(this IMapProjection projection, LocationArea projectedarea)
        {
            if (projectedarea.Unit == eUnits.CoordinateWgs84)
            {
                return projectedarea;
            }
            Coordinate topleft = projection.XY2LatLon(projectedarea.West, projectedarea.North);
            Coordinate bottomright = projection.XY2LatLon(projectedarea.East, projectedarea.South);
            var area = new LocationArea(topleft, bottomright);
            area.Level = TileLevel.GetTileLevel(area.Width);
            return area;
        }
        /// <summary>
        /// Same result as ProjectedArea, including its two-corner sampling.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LocationArea ToProjected(this IMapProjection projection, LocationArea geoarea)
        {
            return projection.ProjectedArea(geoarea);
        }


    }
}
