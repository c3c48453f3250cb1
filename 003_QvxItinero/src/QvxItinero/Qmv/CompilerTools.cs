/*
 * Opens a land-polygon shapefile at a fixed path, Unix-style when the flag is set and
 * Windows-style otherwise, and calls DumpFeatures with a count of 10.
 */
using QvShape;
using LanraVia.Geo;

namespace QvxItinero.Qmv
{
    public class CompilerTools
    {
        public static void TestShp(bool osx)
        {
            Reader reader;

            if (osx)
                reader = new Reader(@"/Users/devuser/QVX_Data/Renderthemes/QmvCompilerRtTm/land_polygons/simplified_land_polygons.shp");
            else
                reader = new Reader(@"d:\QVX_Data\Renderthemes\QmvCompilerRtTm\land_polygons\simplified_land_polygons.shp");
            reader.DumpFeatures(10);
        }

    }
}
