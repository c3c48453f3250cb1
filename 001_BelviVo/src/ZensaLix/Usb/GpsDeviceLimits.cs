namespace ZensaLix.Usb
{
    /// <summary>
    /// What a GPS device takes in a route: the most route points, and the most shaping points
    /// between two via points (0: none, the device routes between the via points itself).
    /// </summary>
    public class GpsDeviceLimits
    {
        public int MaxRoutePts { get; set; }

        public int MaxShapingPtsBetweenVias { get; set; }
    }
}
