using LanraVia.Geo;

namespace LanraVia.Navi
{
    /// <summary>
    /// Follows a computed route: each new position updates the navigation status.
    /// </summary>
    public interface IDirections
    {
        void NewLocation(Coordinate newlocation);
    }
}
