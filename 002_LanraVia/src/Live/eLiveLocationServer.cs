namespace LanraVia.Live
{
    /// <summary>
    /// The live location services; a shared waypoint's Source starts with the name of its service.
    /// </summary>
    public enum eLiveLocationServer
    {
        QV_TrackingGateway,
        GPS_Server,
        InReach,
        Flightradar24,
        Spot,
        FindRelaxing,
        FindRelaxing2,
        Park4Night,
        Camping_aires_fr
    }
}
