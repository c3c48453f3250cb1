namespace ZensaLix.Usb
{
    /// <summary>
    /// A device found on this machine (a drive, a serial port, a portable device, a Garmin USB
    /// unit, the location sensor) that the data providers probe in turn.
    /// </summary>
    public interface IDevice
    {
        /// <summary>What the provider opens: the drive root or port name as text, or the portable device.</summary>
        object Source { get; }

        string Name { get; }

        DeviceType Devicetype { get; }
    }
}
