using LanraVia.Geo;

namespace LanraVia.Gps
{
    /// <summary>A data provider tells what it is doing (connected, searching, lost...).</summary>
    public delegate void GpsStatusChangedDelegate(string text);

    /// <summary>A data provider has a new position.</summary>
    public delegate void GpsLocationChangedDelegate(Coordinate coord);

    /// <summary>A data provider received raw data (an NMEA line, for example).</summary>
    public delegate void GpsRawDataDelegate(string text);
}
