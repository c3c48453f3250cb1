// Stand-in for GeoLibTiffNet (a wrapper of the native libgeotiff; not served): reads the GeoTIFF
// tags of a file (tie point, pixel scale and geo keys) with BitMiracle.LibTiff.NET and gives the
// corner tie points and EPSG codes the raster map reader calibrates with.
using System;
using System.Collections.Generic;
using BitMiracle.LibTiff.Classic;

namespace GeoLibTiffNet
{
    public static class GeoLibTIFF
    {
        const TiffTag ModelPixelScale = (TiffTag)33550;
        const TiffTag ModelTiepoint = (TiffTag)33922;
        const TiffTag GeoKeyDirectory = (TiffTag)34735;

        /// <summary>
        /// Reads the georeference of a GeoTIFF of width x height pixels: tiePoints gets the four
        /// corners as [column, row, x, y]; latLon is true for geographic coordinates. The codes
        /// are the EPSG numbers of the geo keys (0 if absent); projParams is set for geographic
        /// WGS84. False with error set when the file holds no georeference.
        /// </summary>
        public static bool GetGeoInfos(string path, int width, int height, ref string projParams, ref List<List<double>> tiePoints, ref bool latLon,
            ref int epsgCode, ref int gcsCode, ref int datumCode, ref int ellipsoidCode, ref string error)
        {
            try
            {
                using (var tiff = Tiff.Open(path, "r"))
                {
                    if (tiff == null)
                    {
                        error = "Cannot open " + path;
                        return false;
                    }
                    var scale = Doubles(tiff, ModelPixelScale);
                    var tie = Doubles(tiff, ModelTiepoint);
                    if (scale == null || tie == null || scale.Length < 2 || tie.Length < 6)
                    {
                        error = "The file holds no GeoTIFF tie point and pixel scale";
                        return false;
                    }
                    // The tie point (column i, row j) lies at (x, y); rows run down, y runs up.
                    double x0 = tie[3] - tie[0] * scale[0];
                    double y0 = tie[4] + tie[1] * scale[1];
                    tiePoints = new List<List<double>>();
                    foreach (var corner in new[] { (0, 0), (width, 0), (0, height), (width, height) })
                        tiePoints.Add(new List<double> { corner.Item1, corner.Item2, x0 + corner.Item1 * scale[0], y0 - corner.Item2 * scale[1] });

                    var keys = GeoKeys(tiff);
                    keys.TryGetValue(1024, out int modelType);
                    keys.TryGetValue(3072, out epsgCode);
                    keys.TryGetValue(2048, out gcsCode);
                    keys.TryGetValue(2050, out datumCode);
                    keys.TryGetValue(2056, out ellipsoidCode);
                    latLon = modelType == 2;
                    if (latLon && (gcsCode == 4326 || gcsCode == 0))
                        projParams = "+proj=longlat +datum=WGS84 +no_defs";
                    return true;
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return false;
            }
        }

        static double[] Doubles(Tiff tiff, TiffTag tag)
        {
            var field = tiff.GetField(tag);
            return field == null || field.Length < 2 ? null : field[1].ToDoubleArray();
        }

        // The geo key directory: a header of four shorts, then four shorts a key (id, location,
        // count, value); keys stored in the directory itself (location 0) are the ones read here.
        static Dictionary<int, int> GeoKeys(Tiff tiff)
        {
            var keys = new Dictionary<int, int>();
            var field = tiff.GetField(GeoKeyDirectory);
            if (field == null || field.Length < 2)
                return keys;
            var d = field[1].ToShortArray();
            for (int i = 4; i + 3 < d.Length; i += 4)
                if (d[i + 1] == 0)
                    keys[(ushort)d[i]] = (ushort)d[i + 3];
            return keys;
        }
    }
}
