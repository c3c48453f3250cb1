/*
 * Plain holder for one map's bounds, pixel and tile sizes, projection name, elevation units, scale
 * factors and a coefficient table.
 */
using grid = SylaNor.Maps.Dems.Gmg;
using col2 = System.Collections.Generic;


namespace SylaNor.Maps.Dems.Gmg
{
    public class MapsInfo
    {
        public double north, south, west, east;
        public int iWidthPixels, iHeightPixels;
        public int iTileWidthPixels, iTileHeightPixels;
        public int iWidthInTiles, iHeightInTiles;
        public string szProjection;
        public int iElevationUnits;
        public double fTmScaleX, fTmScaleY;
        public double[,] afCoeff;

        public MapsInfo()
        {
            // The table is 10 rows by 4 columns; every other field starts at zero or null.
            afCoeff = new double[10, 4];
        }
    }
}
