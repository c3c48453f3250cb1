using System.Threading.Tasks;
using LanraVia.Geo;

namespace LanraVia.Portal.Weather
{
    /// <summary>
    /// A weather or tides service that answers with forecasts for a place.
    /// </summary>
    public interface IWeather
    {
        Task<RequestedWeather> GetWeather(Coordinate location, eMode mode, bool windspeedms);
    }
}
