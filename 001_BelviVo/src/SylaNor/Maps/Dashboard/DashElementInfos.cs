using System;

namespace SylaNor.Maps.Dashboard
{
    /// <summary>
    /// The values a dashboard panel shows; a panel keeps a combination of them.
    /// </summary>
    [Flags]
    public enum DashElementInfos : long
    {
        None = 0,
        Coordinates = 1L << 0,
        Elevation = 1L << 1,
        ElevationOnline = 1L << 2,
        DistMouseCursor = 1L << 3,
        DistLocationCursor = 1L << 4,
        AddresseOnline = 1L << 5,
        TimeZoneOnline = 1L << 6,
        RoadsurfaceOnline = 1L << 7,
        MagneticVariation = 1L << 8,
        GpsSpeed = 1L << 9,
        GpsCourse = 1L << 10,
        GpsAlt = 1L << 11,
        GpsTime = 1L << 12,
        GpsHorizontalAccuracy = 1L << 13,
        GpsVerticalAccuracy = 1L << 14,
        GpsSatellites = 1L << 15,
        GpsOkFix = 1L << 16,
        InstructionText = 1L << 17,
        InstructionIcon = 1L << 18,
        InstructionArrow = 1L << 19,
        InstructionSpeech = 1L << 20,
        DistTimeToDest = 1L << 21,
        Info123 = 1L << 22,
        Trip = 1L << 23,
        Level = 1L << 24,
        Fps = 1L << 25,
        ViewAngles = 1L << 26,
        CamZ = 1L << 27,
    }
}
