using System;
using System.IO;
using LanraVia.Db;
using LanraVia.Maps.Projection;
using Xunit;

namespace LanraVia.Tests
{
    public class ProjectionTests
    {
        static string TempImage()
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, "map.jpg");
        }

        [Fact]
        public void WebMercatorPlacesPositionsOnTheTileGridAndBack()
        {
            var mercator = new WebMercator(0);
            mercator.LatLon2XY(0, 0, out double x, out double y);
            Assert.Equal(0.5, x, 9);
            Assert.Equal(0.5, y, 9);
            mercator.LatLon2XY(48.137, 11.575, out x, out y);
            var back = mercator.XY2LatLon(x, y);
            Assert.Equal(48.137, back.Latitude, 6);
            Assert.Equal(11.575, back.Longitude, 6);
            // north lies above (smaller y) in screen order
            mercator.LatLon2XY(60, 11.575, out _, out double ynorth);
            Assert.True(ynorth < y);
        }

        [Fact]
        public void WorldFileCalibratesADegreeImage()
        {
            var image = TempImage();
            File.WriteAllText(Path.ChangeExtension(image, ".jgw"), "0.001\n0\n0\n-0.001\n10\n50\n");
            var map = new MapItem { Url = image };
            var cal = map.Calibration;
            cal.PixelWidth = 1000;
            cal.PixelHeight = 500;
            map.Calibration = cal;

            Worldfile.ApplyCalPointsFromWorldfile(map);

            Assert.True(map.Calibration.CalPointsAreLatLon);
            Assert.Equal(4, map.Calibration.CalibrationPoints.Count);
            Assert.Equal(50, map.AreaNorth, 6);
            Assert.Equal(49.5, map.AreaSouth, 6);
            Assert.Equal(10, map.AreaWest, 6);
            Assert.Equal(11, map.AreaEast, 6);
        }

        [Fact]
        public void AMapImageIsUsableBeforeItsCalibrationIsRead()
        {
            Assert.False(new MapItem { Url = TempImage() }.Qv7CantUse);
        }

        [Fact]
        public void PrjFileGivesTheProjectionOfItsRoot()
        {
            var image = TempImage();
            var map = new MapItem { Url = image };
            PrjReader.ApplyProjFromPrjFile(map);   // no .prj: nothing changes
            Assert.NotEqual(CalMode.Proj4, map.Calibration.CalMode);

            // the definition stands after its WKT key
            File.WriteAllText(Path.ChangeExtension(image, ".prj"),
                "PRJ[WKT[PROJCS[\"UTM 32\",GEOGCS[\"WGS84\"],PARAMETER[\"scale_factor\",0.9996],PARAMETER[\"longitude_of_center\",9],PARAMETER[\"false_easting\",500000]]]]");
            PrjReader.ApplyProjFromPrjFile(map);
            Assert.Equal(CalMode.Proj4, map.Calibration.CalMode);
            Assert.StartsWith("+proj=tmerc +k=0.9996 +lon_0=9 +x_0=500000", map.Calibration.ProjParams);

            // an ordinary file: the root first, the meridian and origin under their usual keys
            var plain = new MapItem { Url = TempImage() };
            File.WriteAllText(Path.ChangeExtension(plain.Url, ".prj"),
                "PROJCS[\"UTM 32\",GEOGCS[\"WGS84\"],PARAMETER[\"latitude_of_origin\",0],PARAMETER[\"central_meridian\",9],PARAMETER[\"scale_factor\",0.9996]]");
            PrjReader.ApplyProjFromPrjFile(plain);
            Assert.StartsWith("+proj=tmerc +k=0.9996 +lat_0=0 +lon_0=9", plain.Calibration.ProjParams);

            var geographic = new MapItem { Url = TempImage() };
            File.WriteAllText(Path.ChangeExtension(geographic.Url, ".prj"), "PRJ[WKT[GEOGCS[\"GCS_WGS_1984\",DATUM[\"WGS84\"]]]]");
            PrjReader.ApplyProjFromPrjFile(geographic);
            Assert.StartsWith("+proj=longlat +datum=WGS84", geographic.Calibration.ProjParams);

            // a file with that format's own names of datum, spheroid and parameters
            var esri = new MapItem { Url = TempImage() };
            File.WriteAllText(Path.ChangeExtension(esri.Url, ".prj"), "PROJCS[\"WGS_1984_UTM_Zone_32S\",GEOGCS[\"GCS_WGS_1984\",DATUM[\"D_WGS_1984\",SPHEROID[\"WGS_1984\",6378137.0,298.257223563]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Degree\",0.0174532925199433]],PROJECTION[\"Transverse_Mercator\"],PARAMETER[\"False_Easting\",500000.0],PARAMETER[\"False_Northing\",10000000.0],PARAMETER[\"Central_Meridian\",9.0],PARAMETER[\"Scale_Factor\",0.9996],PARAMETER[\"Latitude_Of_Origin\",0.0],UNIT[\"Meter\",1.0]]");
            PrjReader.ApplyProjFromPrjFile(esri);
            Assert.StartsWith("+proj=tmerc +k=0.9996 +lat_0=0.0 +lon_0=9.0 +x_0=500000.0 +y_0=10000000.0 +datum=WGS84", esri.Calibration.ProjParams);

            var other = new MapItem { Url = TempImage() };
            // a datum the projection library does not know leaves the calibration as it was
            File.WriteAllText(Path.ChangeExtension(other.Url, ".prj"), "GEOGCS[\"GCS_ETRS_1989\",DATUM[\"D_ETRS_1989\"]]");
            PrjReader.ApplyProjFromPrjFile(other);
            Assert.NotEqual(CalMode.Proj4, other.Calibration.CalMode);
            File.WriteAllText(Path.ChangeExtension(other.Url, ".prj"), "PRJ[WKT[VERTCS[\"Height\"]]]");
            PrjReader.ApplyProjFromPrjFile(other);
            Assert.NotEqual(CalMode.Proj4, other.Calibration.CalMode);
        }

        [Fact]
        public void GridOnAnotherDatumConvertsBothWays()
        {
            // Gauss-Krueger zone 3 on the Potsdam datum (legacy records)
            var grid = new GeoGrid("GK3#GK#tmerc##1#9#0#3500000#0#####Gauss-Krueger 3#0#0", "Potsdam#6377397.155#299.1528128#606#23#413#Germany");
            Assert.Contains("+towgs84=606,23,413", grid.ProjParams);
            Assert.Contains("+lon_0=9 ", grid.ProjParams);

            var proj = new Proj4(new CalibrationInfo { CalMode = CalMode.Proj4, ProjParams = grid.ProjParams });
            proj.LatLon2XY(48.0, 9.0, out double x, out double y);
            Assert.InRange(x, 3499900, 3500100);     // on the central meridian
            Assert.InRange(y, 5310000, 5330000);
            var back = proj.XY2LatLon(x, y);
            Assert.Equal(48.0, back.Latitude, 5);
            Assert.Equal(9.0, back.Longitude, 5);
        }
    }
}
