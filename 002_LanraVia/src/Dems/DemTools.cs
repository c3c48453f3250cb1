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

        public static string LastError()
        {
            return BingElevation.LastError;
        }
    }
}
