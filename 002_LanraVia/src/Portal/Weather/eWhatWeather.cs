using System;

namespace LanraVia.Portal.Weather
{
    /// <summary>
    /// What a weather mark shows (Parameter.What).
    /// </summary>
    [Flags]
    public enum eWhatWeather
    {
        IconRain = 1,
        IconWind = 2,
        TextRain = 4,
        TextWind = 8,
        UnitMS = 16
    }
}
