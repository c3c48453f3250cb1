using System;
using LanraVia.Geo;

namespace LanraVia.Db
{
    /// <summary>
    /// A point of a route, track or drawing, kept in its parent's point table in the order of Pos.
    /// </summary>
    public interface IMarkPoint : IMark
    {
        int Pos { get; set; }
        int IdParent { get; set; }
        double Lat { get; set; }
        double Lon { get; set; }
        double Alt { get; set; }
        double Depth { get; set; }
        double Course { get; set; }
        double Speed { get; set; }
        double TotalMeters { get; set; }
        double TotalSeconds { get; set; }
        Coordinate Coordinate { get; set; }
    }
}
