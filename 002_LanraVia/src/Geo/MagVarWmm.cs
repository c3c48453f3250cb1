using System;
using LanraVia.Files;

namespace LanraVia.Geo
{
    /// <summary>
    /// Magnetic variation (declination) from the World Magnetic Model, here its first degree (the
    /// tilted dipole of epoch 2020).
    /// </summary>
    public class MagVarWmm
    {
        const double G10 = -29404.5;
        const double G11 = -1450.7;
        const double H11 = 4652.9;

        readonly IFileOperations _fileOperations;

        public MagVarWmm(IFileOperations fileOperations)
        {
            _fileOperations = fileOperations;
        }

        /// <summary>
        /// The declination in degrees at a position, east positive.
        /// </summary>
        public double SGMagVar(double latitude, double longitude)
        {
            double theta = (90.0 - latitude) * Math.PI / 180.0;
            double phi = longitude * Math.PI / 180.0;
            double north = -G10 * Math.Sin(theta) + (G11 * Math.Cos(phi) + H11 * Math.Sin(phi)) * Math.Cos(theta);
            double east = G11 * Math.Sin(phi) - H11 * Math.Cos(phi);
            return Math.Atan2(east, north) * 180.0 / Math.PI;
        }
    }
}
