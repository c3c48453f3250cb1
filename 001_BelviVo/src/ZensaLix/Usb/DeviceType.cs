namespace ZensaLix.Usb
{
    /// <summary>
    /// How a device is reached, and so which data providers probe it.
    /// </summary>
    public enum DeviceType
    {
        /// <summary>A drive (USB mass storage); Source is its root folder.</summary>
        USB,

        /// <summary>A serial port; Source is "COMx" or "COMx,baud,delay".</summary>
        Com,

        /// <summary>A portable device (MTP); Source is the QvWpd.PortableDevice.</summary>
        Portable,

        /// <summary>A Garmin unit on its own USB protocol; Source is the device name.</summary>
        GarXFace,

        /// <summary>The location sensor of Windows.</summary>
        Sensor
    }
}
