// Hidden resource texts: the resources are not in the sources, so each key returns its own name.
namespace ZensaLix
{
    internal static class Resources
    {
        internal static string STRING_GARMIN_GPS_INFO => nameof(STRING_GARMIN_GPS_INFO);
        internal static string STRING_GPS_TRACKING_STARTED => nameof(STRING_GPS_TRACKING_STARTED);
        internal static string STRING_GPS_TRACKING_STOPPED => nameof(STRING_GPS_TRACKING_STOPPED);
        internal static string STRING_INITIALIZING_GPS_DEVICE => nameof(STRING_INITIALIZING_GPS_DEVICE);
    }
}
