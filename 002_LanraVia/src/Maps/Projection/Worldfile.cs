using LanraVia.Db;
using LanraVia.Geo;
using System.Collections.Generic;
using System.IO;

namespace LanraVia.Maps.Projection
{
    /// <summary>
    /// Georeference of a raster image as stored in a world file.
    /// </summary>
    public class Worldfile
    {
        // World File Contents
        // Scale in X Direction
        // Rotation Y-Axis
        // Rotation X-Axis
        // Scale in Y Direction (typically negative)
        // Pixel X-coordinate of Upper-Left center of pixel
        // Pixel Y-coordinate of Upper-Left center of pixel

        public double ScaleX { get; set; }
        public double RotX { get; set; }
        public double RotY { get; set; }
        public double ScaleY { get; set; }
        public double OriginX { get; set; }
        public double OriginY { get; set; }


        /// <summary>
        /// A zero origin on either axis counts as invalid, so an image georeferenced exactly at 0
        /// on an axis is rejected.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return ScaleX != 0.0 && ScaleY != 0.0 && OriginX != 0.0 && OriginY != 0.0;
            }
        }


        public Worldfile( double originx, double originy )
        {
           
            ScaleX = 1.0;
            ScaleY = -1.0;
            OriginX = originx;
            OriginY = originy;
        }




        /// <summary>
        /// Reads the content of a world file.
        /// A Worldfile consists of the following values in the specified order:
        /// A - pixel size in the x-direction in map units/pixel
        /// B - rotation about y-axis
        /// C - rotation about x-axis
        /// D - pixel size in the y-direction in map units, almost always negative
        /// E - x-coordinate of the center of the upper left pixel
        /// F - y-coordinate of the center of the upper left pixel
        /// </summary>
        public Worldfile( string file_content )
        {
         
            // Anything other than exactly six numbers leaves every property at 0, which IsValid
            // then reports as invalid.
            var a = Coordinatesystems.ParseNumbers( file_content );
            if ( a.Count == 6 )
            {
                ScaleX = a[0];
                RotX = a[1];
                RotY = a[2];
                ScaleY = a[3]; // should be negative
                OriginX = a[4];
                OriginY = a[5];
            }
        }

        /// <summary>
        /// Does nothing when no world file sits next to the image.
        /// </summary>
        public static void ApplyCalPointsFromWorldfile( MapItem map )
        {
            string wfile = ComputeFilename( map.Url );
            if( File.Exists( wfile ))
            {
               
                ApplyCalPointsFromWorldfile( map, wfile );
            }
        }

        /// <summary>
        /// Reads the world file and sets four calibration points in a 
        /// specific order on the map.
        /// </summary>
        /// <param name="map"></param>
        /// <param name="wfile"></param>
        public static void ApplyCalPointsFromWorldfile( MapItem map, string wfile )
        {
            Worldfile wf = new Worldfile(File.ReadAllText(wfile));
            if (wf.IsValid)
            {
                var cal = map.Calibration;
                int w = cal.PixelWidth;
                int h = cal.PixelHeight;
                // Fill the Calibration Points with valid points.
                // Get the original points from the worldfile.
                // Calibration needs four points.
                double origin_x_lat = wf.OriginY;
                // Origin Y is taken as latitude and origin X as longitude, so the points are built
                // lat-first.
                double origin_y_lon = wf.OriginX;
                // Opposite corner: with OriginY 50, ScaleY -0.001 and h 1000, the bottom edge is
                // at 49.
                double origin_x_lat_end = (wf.OriginY + (wf.ScaleY * h));
                double origin_y_lon_end = (wf.OriginX + (wf.ScaleX * w));
                // Order is top-left, top-right, bottom-left, bottom-right, paired with pixel
                // corners (0,0), (w,0), (0,h), (w,h).
                cal.CalibrationPoints = new List<CalibrationInfo.CalibrationPoint>()
                {
                    CalibrationInfo.CalibrationPoint.Create(origin_x_lat ,origin_y_lon ,0,0),
                    CalibrationInfo.CalibrationPoint.Create(origin_x_lat ,origin_y_lon_end ,w,0),

                    CalibrationInfo.CalibrationPoint.Create(origin_x_lat_end ,origin_y_lon ,0,h),
                    CalibrationInfo.CalibrationPoint.Create(origin_x_lat_end ,origin_y_lon_end ,w, h)
                };
                // Span test on the corner values: latitude span at most 180 and longitude span at
                // most 360.
                cal.CalPointsAreLatLon = ((origin_x_lat - origin_x_lat_end) <= 180)
                     && ((origin_y_lon_end - origin_y_lon) <= 360);
                // The map area is recomputed from the new points before the calibration is stored
                // back.
                cal.ComputeMapArea(map);
                map.Calibration = cal;
            }
            
        }

        public static string ComputeFilename( string imagefilename )
        {
            string p_path = Path.GetDirectoryName( imagefilename );
            string fn_no_ext = Path.GetFileNameWithoutExtension( imagefilename );
            string fn_ext = Path.GetExtension( imagefilename );
            string p_file;
            // A three-letter extension keeps its first and last letter plus "w", e.g. ".tif"
            // becomes ".tfw"; any other extension length appends ".wld" to the full name.
            if (fn_ext.Length == 4)
            {
                p_file = Path.Combine(p_path, fn_no_ext + "." + fn_ext[1] + fn_ext[3] + "w");
            }
            else
            {
                p_file = imagefilename + ".wld"; // We can't see the file
            }

            return p_file;
        }


        /// <summary>
        /// Six values, one per line with CRLF, in world-file order A to F; an invalid file writes
        /// an empty string.
        /// </summary>
        public string GetContentToWrite()
        {
            if( IsValid )
            {
                return string.Format( "{0}\r\n{1}\r\n{2}\r\n{3}\r\n{4}\r\n{5}",
                              Units.FormatDouble7US( ScaleX ),
                              Units.FormatDouble7US( RotX ),
                              Units.FormatDouble7US( RotY ),
                              Units.FormatDouble7US( ScaleY ),
                              Units.FormatDouble7US( OriginX ),
                              Units.FormatDouble7US( OriginY ) );
            }
            return string.Empty;
        }



        public Worldfile( List<CalibrationInfo.CalibrationPoint> cal_points )
        {
            
        }






    }
}
