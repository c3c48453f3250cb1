// Stand-in for Proj4CSharp's entry class (Proj4CSharp is not served): makes projections from proj4
// strings or EPSG names, and splits proj4 strings into their parameters.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Proj4CSharp
{
    public static class Proj4CSharp
    {
        public const double DEG_TO_RAD = Math.PI / 180.0;
        public const double RAD_TO_DEG = 180.0 / Math.PI;

        public const string MessageManualparameters = "Further parameters:";
        public const string MesssageProjectionError = "Projection error: ";

        /// <summary>Why the last call of ProjectionFactory returned null.</summary>
        public static string ProjectionFactoryError { get; private set; }

        /// <summary>The projection of a proj4 string ("+proj=utm +zone=32 +ellps=WGS84"), or null if it cannot be made.</summary>
        public static IProjection ProjectionFactory(string projparams)
        {
            try
            {
                var projection = new Projection(projparams);
                ProjectionFactoryError = null;
                return projection;
            }
            catch (Exception ex)
            {
                ProjectionFactoryError = ex.Message;
                return null;
            }
        }

        /// <summary>The projection of a name "EPSG:25832", or null if the code is not known here.</summary>
        public static IProjection ProjectionFactoryFromName(string name)
        {
            string projparams = Epsg.Lookup(name);
            return projparams == null ? null : ProjectionFactory(projparams);
        }

        /// <summary>
        /// The parameters of a proj4 string by name, in their order, without the plus signs:
        /// "+proj=utm +zone=32 +no_defs" gives proj=utm, zone=32, no_defs="".
        /// </summary>
        public static Dictionary<string, string> SplitParametersValues(string projparams)
        {
            var result = new Dictionary<string, string>();
            if (string.IsNullOrWhiteSpace(projparams))
                return result;
            foreach (string part in projparams.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string p = part.TrimStart('+');
                if (p.Length == 0)
                    continue;
                int eq = p.IndexOf('=');
                string key = eq < 0 ? p : p.Substring(0, eq);
                result[key] = eq < 0 ? "" : p.Substring(eq + 1);
            }
            return result;
        }

        internal static double Number(string text)
        {
            return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
