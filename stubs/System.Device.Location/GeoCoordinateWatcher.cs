// Stand-in for System.Device.Location (the .NET Framework location API, not served): the watcher
// finds no location sensor, so it never starts and never reports a position.
namespace System.Device.Location
{
    public enum GeoPositionAccuracy
    {
        Default,
        High,
    }

    public enum GeoPositionPermission
    {
        Unknown,
        Granted,
        Denied,
    }

    public enum GeoPositionStatus
    {
        Ready,
        Initializing,
        NoData,
        Disabled,
    }

    public class GeoCoordinate
    {
        public double Latitude { get; } = double.NaN;

        public double Longitude { get; } = double.NaN;

        public double Altitude { get; } = double.NaN;

        public double HorizontalAccuracy { get; } = double.NaN;

        public double VerticalAccuracy { get; } = double.NaN;

        public double Speed { get; } = double.NaN;

        public double Course { get; } = double.NaN;

        public bool IsUnknown => double.IsNaN(Latitude) || double.IsNaN(Longitude);
    }

    public class GeoPosition<T>
    {
        public T Location { get; }

        public DateTimeOffset Timestamp { get; }
    }

    public class GeoPositionChangedEventArgs<T> : EventArgs
    {
        public GeoPositionChangedEventArgs(GeoPosition<T> position)
        {
            Position = position;
        }

        public GeoPosition<T> Position { get; }
    }

    public class GeoPositionStatusChangedEventArgs : EventArgs
    {
        public GeoPositionStatusChangedEventArgs(GeoPositionStatus status)
        {
            Status = status;
        }

        public GeoPositionStatus Status { get; }
    }

    /// <summary>Watches the location sensor of the machine; there is none here.</summary>
    public class GeoCoordinateWatcher
    {
        public GeoCoordinateWatcher(GeoPositionAccuracy desiredAccuracy)
        {
        }

        public double MovementThreshold { get; set; }

        public GeoPositionPermission Permission => GeoPositionPermission.Unknown;

        public event EventHandler<GeoPositionStatusChangedEventArgs> StatusChanged;

        public event EventHandler<GeoPositionChangedEventArgs<GeoCoordinate>> PositionChanged;

        /// <summary>Starts watching; with no sensor nothing is ever reported.</summary>
        public void Start(bool suppressPermissionPrompt)
        {
        }

        /// <summary>Returns false: no location sensor is found within the timeout.</summary>
        public bool TryStart(bool suppressPermissionPrompt, TimeSpan timeout)
        {
            return false;
        }

        public void Stop()
        {
        }
    }
}
