/*
 * Converts latitude/longitude to Web Mercator plane coordinates and back, with both directions
 * scaled by the factor set in the constructor. LatLon2XY first clips the input into ValidGeoArea;
 * XY2LatLon inverts the formula and does no clipping.
 */
using System;
using LanraVia.Geo;

namespace LanraVia.Maps.Projection
{
    public class WebMercator : IMapProjection
    {
        private double _radius;
        
        /// <summary>
        /// The ±85.05112878 latitude limit is where Mercator output spans the same range as
        /// longitude, which makes the projected world square.
        /// </summary>
        public static LocationArea World
        {
            get 
            {
                // LocationArea(double north=90.0, double west=-180.0, double south=-90.0, double east=180.0)
                return new LocationArea(85.05112878, -180, -85.05112878, 180);
            }
        }

        public static LocationArea WorldProjected
        {
            get
            {
                // LocationArea(double north=90.0, double west=-180.0, double south=-90.0, double east=180.0)
                // the area of the projected world:
                return new LocationArea(20037508.342789244, -20037508.342789244, -20037508.342789244, 20037508.342789244);
            }
        }


        private LocationArea _valid_geo_area = World;
        public LocationArea ValidGeoArea
        {
            get => _valid_geo_area;
            set => _valid_geo_area = value;
        }


        private string _id = "WEB_MERCATOR";
        public string Id
        {
            get => _id;
            set => _id = value;
        }

        public WebMercator(double zoomlevel)
        {
            // Zoom 3 gives a scale of 8, so projected x and y each run from 0 to 8.
            _radius = Math.Pow(2.0, zoomlevel);
        }

        public WebMercator()
        {
            _radius = 6378137.0;
        }

        public void LatLon2XY(double lat, double lon, out double x, out double y)
        {
            // Clipping keeps latitude away from ±90, where tan and 1/cos diverge.
            HelperX.Clip(ref lat, ValidGeoArea.South, ValidGeoArea.North);
            HelperX.Clip(ref lon, ValidGeoArea.West, ValidGeoArea.East);

            double lat_rad = (lat * (Math.PI / 180.0));
            x = ((lon + 180) / 360.0) * _radius;
            // y is 0 at the northern limit, _radius at the southern one, and _radius/2 at the
            // equator.
            y = ((1.0 - (Math.Log(Math.Tan(lat_rad) + (1.0 / Math.Cos(lat_rad))) / Math.PI)) / 2.0) * _radius;
        }

        public Coordinate XY2LatLon(double x, double y)
        {
            // This reverses the y formula: y = 0 gives π, so the latitude is atan(sinh(π)) ≈
            // 85.0511.
            double buf00 = Math.PI - ((2.0 * Math.PI * y) / ( _radius));
            double buf01 = (x / (_radius)) * 360.0 - 180;

            return new Coordinate((Math.Atan(Math.Sinh(buf00)) * (180.0 / Math.PI)),//LAT
                                   buf01);//LON
        }


        private Units.eUnits _unit = Units.eUnits.CoordinateMeter;
        public Units.eUnits Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }
    }
}
