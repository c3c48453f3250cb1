using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Dems.Gmg;
using LanraVia.Geo;

namespace LanraVia.Dems
{
    /// <summary>
    /// Elevations from the active local elevation model, or else from the online service.
    /// </summary>
    public static class DemTools
    {
        /// <summary>
        /// The elevation models the user has on disk (kept in the settings).
        /// </summary>
        public static List<LocalDem> LocalDems { get; set; }

        public static LocalDem ActiveDem => LocalDems?.FirstOrDefault(d => d.Active);

        /// <summary>
        /// Makes the given model the only active one; null leaves only the online service.
        /// </summary>
        public static void SetActive(LocalDem dem)
        {
            if (LocalDems == null) return;
            foreach (var d in LocalDems)
            {
                d.Active = d == dem;
            }
        }

        public static bool IsDem(string path)
        {
            return !string.IsNullOrEmpty(path) && Path.GetExtension(path).Equals(".gmg", StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsDem(IMark mark)
        {
            return mark is MapItem map && IsDem(map.Url);
        }

        public static IDemReader CreateDemReader(string path)
        {
            if (!IsDem(path))
            {
                throw new NotSupportedException("Not an elevation model: " + path);
            }
            return new DemGMG(path);
        }

        /// <summary>
        /// The elevation at a point; valid is false where the model has none.
        /// </summary>
        public static double GetSingleAlt(double lat, double lon, IDemReader reader, out bool valid)
        {
            float alt = reader.GetAlt(lat, lon);
            valid = alt != reader.NO_ELEVATION_VALUE;
            return valid ? alt : 0;
        }

        /// <summary>
        /// Sets the altitude of the coordinate; true when one was found.
        /// </summary>
        public static async Task<bool> GetElevation(Coordinate coordinate)
        {
            var reader = ActiveDem?.Reader;
            if (reader != null)
            {
                double alt = GetSingleAlt(coordinate.Latitude, coordinate.Longitude, reader, out bool valid);
                if (valid) coordinate.Altitude = alt;
                return valid;
            }
            return await BingElevation.GetElevation(coordinate);
        }

        /// <summary>
        /// The elevations of a grid of countx by county cells over the area, row by row from north
        /// to south, each row from west to east (cell centers evenly spaced in degrees).
        /// </summary>
        public static float[] CalcElevations(LocationArea area, double countx, double county, IDemReader reader)
        {
            return CalcGrid(area, (int)countx, (int)county, reader, i => area.North - (i + 0.5) * area.Height / (int)county);
        }

        /// <summary>
        /// As CalcElevations, with the rows evenly spaced on the Web Mercator map instead.
        /// </summary>
        public static float[] CalcElevationsMercator(LocationArea area, double countx, double county, IDemReader reader)
        {
            var mercator = new Maps.Projection.WebMercator(0);
            mercator.LatLon2XY(area.North, area.West, out _, out double ynorth);
            mercator.LatLon2XY(area.South, area.West, out _, out double ysouth);
            return CalcGrid(area, (int)countx, (int)county, reader, i => mercator.XY2LatLon(0, ynorth + (i + 0.5) * (ysouth - ynorth) / (int)county).Latitude);
        }

        static float[] CalcGrid(LocationArea area, int nx, int ny, IDemReader reader, Func<int, double> rowlat)
        {
            var lat = new float[nx * ny];
            var lon = new float[nx * ny];
            var alt = new float[nx * ny];
            for (int i = 0; i < ny; i++)
            {
                float la = (float)rowlat(i);
                for (int j = 0; j < nx; j++)
                {
                    lat[i * nx + j] = la;
                    lon[i * nx + j] = (float)(area.West + (j + 0.5) * area.Width / nx);
                }
            }
            reader.GetAlt(lat, lon, ref alt);
            return alt;
        }

        /// <summary>
        /// Sets the altitudes of the coordinates; true when every one was found.
        /// </summary>
        public static async Task<bool> GetElevations(Coordinate[] coordinates)
        {
            bool all = true;
            foreach (var c in coordinates)
            {
                all &= await GetElevation(c);
            }
            return all;
        }

        /// <summary>
        /// Sets the altitudes of the points of the segments; true when every one was found.
        /// </summary>
        public static async Task<bool> GetElevations(Segments segments)
        {
            bool all = true;
            foreach (var segment in segments)
            {
                foreach (var p in segment)
                {
                    var c = p.Coordinate;
                    if (await GetElevation(c)) p.Alt = c.Altitude;
                    else all = false;
                }
            }
            return all;
        }

        /// <summary>
        /// Looks up the altitude of a point that has none (0).
        /// </summary>
        public static async Task GetElevationIfZero(IMark mark)
        {
            if (mark is IMarkPoint p && p.Alt == 0)
            {
                var c = p.Coordinate;
                if (await GetElevation(c)) p.Alt = c.Altitude;
            }
        }

        public static async Task GetElevationIfZero(Coordinate coordinate)
        {
            if (coordinate != null && coordinate.Altitude == 0)
            {
                await GetElevation(coordinate);
            }
        }

        public static string LastError()
        {
            return BingElevation.LastError;
        }
    }
}
