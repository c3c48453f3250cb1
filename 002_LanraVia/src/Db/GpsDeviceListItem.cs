namespace LanraVia.Db
{
    /// <summary>
    /// The entry of the explorer that lists the GPS devices.
    /// </summary>
    public class GpsDeviceListItem : GpsDevice
    {
    }
}
