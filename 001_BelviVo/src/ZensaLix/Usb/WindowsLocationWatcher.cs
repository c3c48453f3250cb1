/*
 * Wraps the Windows GeoCoordinateWatcher as a GPS data provider for one device. CheckCapabilities
 * probes a sensor device with a short-lived watcher and records the capability and permission
 * state in Status and Name. Setting GpsOnlineActive to true starts a long-lived watcher and
 * subscribes to its events, and setting it to false unsubscribes and stops it. Each position
 * update becomes a Coordinate whose speed, course and fix kind are derived partly from the
 * previous position, and is then raised through OnGpsLocationChanged. The mark transfer members
 * return empty results or throw NotSupportedException.
 */
using LanraVia.Db;
using LanraVia.Files;
using LanraVia.Geo;
using LanraVia.Gps;
using LanraVia;
using System;
using System.Collections.Generic;
using System.Device.Location;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace ZensaLix.Usb
{
  public class WindowsLocationWatcher : IGpsDataProvider
  {
    private IDevice _device;
    /// <summary>
    /// Streaming watcher kept across GpsOnlineActive toggles; it is separate from the temporary
    /// watcher that CheckSensor creates and stops.
    /// </summary>
    GeoCoordinateWatcher _watcher;

    public WindowsLocationWatcher(IDevice device)
    {
      _device = device;
      // Assigns the backing field directly, so construction raises no status event and writes no
      // log line.
      _status = "initializing...";
      Name = LanraVia.Localization.AppResources.WindowsLocationService1;
    }

    public void Dispose()
    {
    }

    public async Task<Capabilities> CheckCapabilities()
    {
      // Only sensor devices are probed; for other device types Capabilities keeps whatever value
      // it already has.
      if (_device.Devicetype == DeviceType.Sensor)
      {
        await CheckSensor();
      }

      return Capabilities;
    }

    public event GpsStatusChangedDelegate OnGpsStatusChanged;

    public event GpsLocationChangedDelegate OnGpsLocationChanged;

    public event GpsRawDataDelegate OnRawData;

    public Capabilities Capabilities { get; private set; }

    public GpsDeviceLimits Limits { get; set; }

    public string Name { get; set; }

    /// <summary>
    /// Info and StatusText both expose the current status text, and their setters discard the
    /// value.
    /// </summary>
    public string Info
    {
      get { return _status; }
      set { }
    }

    public string StatusText
    {
      get { return _status; }
      set { }
    }

    public string Source
    {
      get { return _device.Name; }
      set { }
    }

    public ViewModel DataAsTempViewmodel { get; set; }

    public async Task<List<IMarkEx>> Receive()
    {
      List<IMarkEx> marks = new List<IMarkEx>();
      return marks;
    }

    public Task Send(List<IMarkEx> marks)
    {
      return null;
    }

    public object SendParameterControl(Selection selection, ReportProgressDelegate progress)
    {
      return null;
    }

    public Task Remove(IMarkEx markex)
    {
      throw new NotSupportedException();
    }

    public Task<bool> Download(FileProperties file, string localpath)
    {
      throw new NotSupportedException();
    }

    private async Task CheckSensor()
    {
      await CheckSensor(GeoPositionAccuracy.High);
    }

    private bool _gpsOnlineActive = false;

    public bool GpsOnlineActive
    {
      get { return _gpsOnlineActive; }
      set
      {
        // Returning on an unchanged value keeps a repeated true from subscribing the handlers a
        // second time.
        if (_gpsOnlineActive == value) return;

        _gpsOnlineActive = value;

        if (_gpsOnlineActive)
        {
          if (_watcher == null)
          {
            // Use the default constructor to represent all sources. 
            // Use the overloaded constructor to specify only high accuracy data or to filter by a minimum distance between location updates.
            _watcher = new GeoCoordinateWatcher(GeoPositionAccuracy.High);
          }

          _watcher.MovementThreshold = 2; // mindestens 2 m bewegt oder Richtung geändert
          // Beginning data retrieval is asynchronous and does not block the calling thread. 
          // Use the default value for suppressing the permission prompt. 
          _watcher.Start(false);
          // Handlers are attached on every activation and detached on deactivation, so toggling on
          // and off does not stack subscriptions.
          _watcher.StatusChanged += _watcher_StatusChanged;
          _watcher.PositionChanged += _watcher_PositionChanged;
          Status = "active";
        }
        else
        {
          if (_watcher != null)
          {
            Status = "not active";
            _watcher.StatusChanged -= _watcher_StatusChanged;
            _watcher.PositionChanged -= _watcher_PositionChanged;
            _watcher.Stop();
          }

        }

      }
    }

    /// <summary>
    /// Starts a watcher with the given accuracy, waits up to five seconds, and returns true only if
    /// it started; Capabilities is set only in that case.
    /// </summary>
    private async Task<bool> CheckSensor(GeoPositionAccuracy accuracy)
    {
      GeoCoordinateWatcher watcher = null;
      bool result = false;
      // Name is reset first so that a permission suffix from an earlier probe is not appended
      // twice.
      Name = LanraVia.Localization.AppResources.WindowsLocationService1;
      try
      {
        // Use the default constructor to represent all sources. 
        // Use the overloaded constructor to specify only high accuracy data or to filter by a minimum distance between location updates.
        watcher = new GeoCoordinateWatcher(accuracy);

        if (watcher.TryStart(false, TimeSpan.FromSeconds(5.0)))
        {
          Capabilities = Capabilities.TrackPoint;

          // Denied and any other non-granted permission append a suffix to Name; Granted leaves
          // Name unchanged.
          if (watcher.Permission == GeoPositionPermission.Denied)
          {
            Status = LanraVia.Localization.AppResources.WinLocationPermissionHint;
            Name = LanraVia.Localization.AppResources.WindowsLocationService1 + $" {LanraVia.Localization.AppResources.WinLocationPermission}...";
          }
          else if (watcher.Permission == GeoPositionPermission.Granted)
          {
            Status = "WindowsLocationService: Granted";
          }
          else
          {
            Status = "WindowsLocationService: " + watcher.Permission;
            Name = LanraVia.Localization.AppResources.WindowsLocationService1 + " " + Status + "...";
          }

          BelviVo.QvxApp.Diagnose.AddEvent("WindowsLocationService", LanraVia.Diagnose.EventType.Info, Status, false);
          result = true;
        }
      }
      catch (Exception ex)
      {
        // A failed probe is only recorded in diagnostics; the result stays false.
        BelviVo.QvxApp.Diagnose.AddEvent("WindowsLocationService", LanraVia.Diagnose.EventType.Exception, ex.Message, false);
      }
      finally
      {
        if (watcher != null)
        {
          // The probe watcher is stopped whether the start succeeded, timed out or threw.
          watcher.Stop();
        }
      }

      return result;

    }

    private void _watcher_StatusChanged(object sender, GeoPositionStatusChangedEventArgs e)
    {
      GeoPositionStatus status = e.Status;
      Status = status.ToString();
    }

    string _status;
    private string Status
    {
      get { return _status; }
      set
      {

        // Equal values are ignored, so a fix kind that repeats on every update raises no event and
        // writes no log line.
        if (_status == value) return;
        _status = value;

        // The handler is copied to a local so that an unsubscription between the null check and
        // the call cannot cause a null invocation.
        var handler = OnGpsStatusChanged;
        if (handler != null)
        {
          handler(_status);
        }

        Log(null, String.Concat("Status: ", _status), true);
      }
    }

    LanraVia.Geo.Coordinate _lastPos = null;

    private void _watcher_PositionChanged(object sender, GeoPositionChangedEventArgs<GeoCoordinate> e)
    {
      // Passing the event args makes Log replace the empty line with the formatted position
      // fields.
      Log(e, "");
      GeoCoordinate c = e.Position.Location;
      Coordinate pos = new Coordinate(c.Latitude, c.Longitude, c.Altitude, 0, 0, e.Position.Timestamp.DateTime, c.HorizontalAccuracy, c.VerticalAccuracy, 0);
      // On the first update the previous position is the current one, so any derived speed or
      // course is computed against the same point.
      if (_lastPos == null) _lastPos = pos;
      // Speed arrives in m/s and is stored in km/h; for example, 5 m/s times 3.6 gives 18 km/h.
      if (Double.IsNaN(c.Speed))
        pos.Speed = Calculations.CalSpeedMeterSec(_lastPos, pos, 0) * 3.6; // m/s -> km/h
      else
        pos.Speed = c.Speed * 3.6; // m/s -> km/h

      // A course that is NaN, exactly 0, or outside -400..400 is replaced by the bearing from the
      // previous position.
      if (Double.IsNaN(c.Course) || c.Course == 0.0 || !HelperX.IsBetween(c.Course, -400, 400))
        pos.Course = Calculations.CalcCourse(_lastPos, pos);
      else
        pos.Course = c.Course;

      // A latitude or longitude of exactly zero is treated the same as an unknown location.
      if (c.IsUnknown || c.Latitude == 0 || c.Longitude == 0)
      {
        pos.More.Fix = Fix.None;
      }
      else
      {
        // For example, 30 m gives ThreeDimensional and 80 m gives Autonomous; a NaN accuracy fails
        // the comparison and also gives Autonomous.
        if (c.HorizontalAccuracy < 50)
        {
          pos.More.Fix = Fix.ThreeDimensional; // jedenfalls nicht Fix.TwoDimensional, sonst wird Höhe nicht gespeichert
        }
        else
        {
          pos.More.Fix = Fix.Autonomous;
        }
      }

      // The previous position is updated before the event is raised, so the next update derives
      // its speed and course from this one.
      _lastPos = pos;
      Status = pos.More.Fix.ToString();

      var handler = OnGpsLocationChanged;
      if (handler != null) handler(pos);

    }

    private BelviVo.Logging _logging = null;

    /// <summary>
    /// Writes only when the LogNmea setting is on; the logger is created on first use, and any
    /// exception is swallowed so that logging cannot break position or status handling.
    /// </summary>
    private void Log(GeoPositionChangedEventArgs<GeoCoordinate> e, string line, bool flushcache = false)
    {
      try
      {
        if (BelviVo.QvxApp.Settings.Gps.LogNmea)

        {
          if (e != null)
          {
            GeoCoordinate c = e.Position.Location;
            line = $"{c.Latitude};{c.Longitude};{c.Altitude};{e.Position.Timestamp.DateTime};{c.HorizontalAccuracy};{c.VerticalAccuracy};{c.Speed};{c.Course}";
          }
          if (_logging == null)
          {
            _logging = new BelviVo.Logging("WindowsLocationServiceLog", 50);
          }
          // Each line is prefixed with the local time and a comma ahead of the semicolon-separated
          // fields.
          _logging.Write(DateTime.Now.ToLongTimeString() + "," + line, flushcache);
        }
      }
      catch (Exception)
      {
        // Exception ignnoriert
      }

    }
  }
}
