using LanraVia.Geo;
using LanraVia.Qmv;

namespace LanraVia.Db
{
    /// <summary>
    /// A point of interest of a map as a waypoint with its database (in search hits and map
    /// marks); a POI of a vector map keeps the map's POI in Tag.
    /// </summary>
    public class PoiMarkEx : WaypointEx
    {
        public PoiMarkEx(IMark mark, ViewModel viewmodel = null) : base(mark, viewmodel)
        {
        }

        public PoiMarkEx(Poi poi) : base(new PoiMark { Name = poi.Label, Info = poi.Info, Coordinate = new Coordinate(poi.Lat, poi.Lon), StyleId = poi.StyleId, Tag = poi })
        {
        }
    }
}
