using LanraVia.Geo;
using LanraVia.Qmv;

namespace LanraVia.Db
{
    /// <summary>
    /// A waypoint made only to show an info (a traffic message, a POI) with the style it is drawn
    /// in; it is not stored.
    /// </summary>
    public class InfoWaypointEx : WaypointEx
    {
        public InfoWaypointEx(Coordinate coordinate, string name, string info, SingleStyle style)
            : base(new Waypoint { Name = name, Info = info })
        {
            if (coordinate != null)
                ((Waypoint)Mark).Coordinate = coordinate;
            Style = style;
        }

        public SingleStyle Style { get; }
    }
}
