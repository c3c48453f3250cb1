namespace ZensaLix.Usb
{
    /// <summary>
    /// How many points a GPS device takes in a route: in all, and shaping points between two
    /// via points (0: no shaping points).
    /// </summary>
    public class GpsDeviceLimits
    {
        public int MaxRoutePts { get; set; }

        public int MaxShapingPtsBetweenVias { get; set; }

        public override string ToString()
        {
            return MaxRoutePts.ToString() + " / " + MaxShapingPtsBetweenVias.ToString();
        }
    }
}
