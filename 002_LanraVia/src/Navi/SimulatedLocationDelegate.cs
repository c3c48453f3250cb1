using LanraVia.Geo;

namespace LanraVia.Navi
{
    /// <summary>
    /// A position made by the simulator; null when the simulator stops.
    /// </summary>
    public delegate void SimulatedLocationDelegate(Coordinate location);
}
