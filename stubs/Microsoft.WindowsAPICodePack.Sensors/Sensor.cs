// Stand-in for Microsoft.WindowsAPICodePack.Sensors (the Windows sensor API; not served): a
// sensor with its state. No sensor is ever found on this machine, so none is created here.
using System;

namespace Microsoft.WindowsAPICodePack.Sensors
{
    public enum SensorState
    {
        NotAvailable,
        Ready,
        Initializing,
        NoData,
        AccessDenied,
        Error,
    }

    public delegate void SensorEventHandler(Sensor sender, EventArgs e);

    /// <summary>A Windows sensor; the stand-in makes none, so its state stays NotAvailable.</summary>
    public abstract class Sensor
    {
        public string FriendlyName { get; protected set; } = "";

        public SensorState State { get; protected set; } = SensorState.NotAvailable;

        public event SensorEventHandler StateChanged;

        public event SensorEventHandler DataReportChanged;
    }
}
