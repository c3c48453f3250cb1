using System;
using System.Collections.Generic;
using LanraVia.Geo;
using LanraVia.Maps.Projection;

namespace Qv7.Declares
{
    /// <summary>
    /// The calibration of a map as the older version saved it (the map's ".bin" file): its points,
    /// datum, projection mode and grid, name, info, scale and area.
    /// </summary>
    [Serializable]
    public class CalibrationInfo
    {
        public string Name;
        public Header header;
        public List<CalibrationPoint> c;
        public Datum mapdatum;
        public string proj_mode;
        public string projparams;
        public Grid mapgrid;
        public double scale_map;
        public LocationArea area;

        [Serializable]
        public class Header
        {
            public string info;
        }

        /// <summary>The datum as the older version's datum record ('#'-separated).</summary>
        [Serializable]
        public class Datum
        {
            public string datum7;

            public GeoDatum ToQvxGeoDatum() => new GeoDatum(datum7);
        }

        /// <summary>The grid: an EPSG number, or else the older version's grid and datum records.</summary>
        [Serializable]
        public class Grid
        {
            public int epsg_no;
            public string grid7;
            public string datum7;

            public GeoGrid ToQvxGeoGrid() => new GeoGrid(grid7, datum7);
        }
    }
}
