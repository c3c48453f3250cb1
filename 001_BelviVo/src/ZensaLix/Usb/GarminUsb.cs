/*
 * Connects the application to a Garmin GPS unit over USB for two jobs: one-off transfers of
 * waypoints, routes and track logs in either direction, and a live position feed. Every operation
 * goes through OpenGarmin, which opens a single shared connection when needed, and CloseGarmin,
 * which tears it down. Transfers run on a worker thread and briefly pause the live feed if it is
 * running, then either resume it or close the connection. The live feed is a background loop that
 * polls position data once a second and raises events on the UI thread. CheckCapabilities must run
 * first, because every transfer tests the Capabilities flags it fills in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Eto.Forms;
using GarXface.Devices;
using LanraVia;
using LanraVia.Db;
using LanraVia.Files;
using LanraVia.Db.Style;
using LanraVia.Geo;
using LanraVia.Gps;
using BelviVo;

namespace ZensaLix.Usb
{
    /// <summary>
    /// Capabilities starts with no flags set, so Receive and Send do nothing until
    /// CheckCapabilities has probed the unit.
    /// </summary>
    public class GarminUsb : IGpsDataProvider, IExternalDataProvider, IDisposable
    {
        //IGpsDataProvider
        public event GpsStatusChangedDelegate OnGpsStatusChanged;
        public event GpsLocationChangedDelegate OnGpsLocationChanged;
        public event GpsRawDataDelegate OnRawData;
        public Capabilities Capabilities { get; private set; }
        /// <summary>
        /// Supplies the USB source string used to open the connection, and the name reported as
        /// Source.
        /// </summary>
        private IDevice _device;
        /// <summary>
        /// Copied from the product data during probing; the name fixes later read its data type
        /// numbers.
        /// </summary>
        private GarXface.ProtocolCapabilities _protocolCapabilities;
        /// <summary>
        /// Non-null only while a connection exists; OpenGarmin and CloseGarmin create and clear it
        /// together with _usb.
        /// </summary>
        private GarXface.Gps _garmin;
        private GpsUsbDevice _usb;
        /// <summary>
        /// The polling loop and the transfer methods read this flag from other threads.
        /// </summary>
        private bool _gpsOnlineActive;
        /// <summary>
        /// Makes the polling loop skip its reads while a transfer has switched position data off on
        /// the shared connection.
        /// </summary>
        private bool _paused;
        /// <summary>
        /// Holds the last course computed while moving, so a stationary fix keeps pointing the same
        /// way.
        /// </summary>
        private double _lastCourse;
        /// <summary>
        /// Incremented each time polling starts. A loop keeps running only while its own number
        /// matches, so an older loop ends once a newer one has begun.
        /// </summary>
        private int _pvtGeneration;
        /// <summary>
        /// The most recent polling task. The next task waits on it before it opens the device.
        /// </summary>
        private Task _pvtTask;


        public GpsDeviceLimits Limits { get; set; }

        public string Name { get; set; }

        public string Info { get; set; }

        public string Source { get { return _device.Name; } set { } }

        public object SendParameterControl(Selection selection, ReportProgressDelegate progress)
        {
            return null;
        }

        public GarminUsb(IDevice device)
        {
            _device = device;
        }

        public void Dispose()
        {
            // Turns the live feed off through the property. The running loop notices on its next
            // pass and closes the connection itself.
            GpsOnlineActive = false;
        }

        public ViewModel DataAsTempViewmodel { get; set; }

        public async Task<List<IMarkEx>> Receive()
        {
            var _marks = new List<IMarkEx>();
            // Runs the transfer on a worker thread because the device calls block.
            await Task.Run(() =>
            {
                try
                {
                    if (OpenGarmin())
                    {
                        // If the live feed shares this connection, it is paused and position data
                        // switched off so transfer traffic is not mixed with position packets.
                        if (_gpsOnlineActive)
                        {
                            _paused = true;
                            _garmin.PVTdataOn = false;
                        }

                        // Each kind of data is fetched only if probing found support for it, in
                        // the order waypoints, routes, tracks.
                        if ((Capabilities & Capabilities.ReceiveWaypoints) == Capabilities.ReceiveWaypoints)
                        {
                            _garmin.RxWaypoints();
                            foreach (GarXface.Waypoint wp in _garmin.Waypoints)
                                _marks.Add(ToQvxWaypoint(wp));
                        }

                        if ((Capabilities & Capabilities.ReceiveRoutes) == Capabilities.ReceiveRoutes)
                        {
                            _garmin.RxRoutes();
                            foreach (GarXface.Route rt in _garmin.Routes)
                                _marks.Add(ToQvxRoute(rt));
                        }

                        if ((Capabilities & Capabilities.ReceiveTracks) == Capabilities.ReceiveTracks)
                        {
                            _garmin.RxTrackLogs();
                            foreach (GarXface.TrackLog tr in _garmin.TrackLogs)
                                _marks.Add(ToQvxTrack(tr));
                        }

                        // Resumes the live feed on the same connection. Without an active feed the
                        // connection is closed, so each transfer opens a fresh one.
                        if (_gpsOnlineActive)
                        {
                            _paused = false;
                            _garmin.PVTdataOn = true;
                        }
                        else
                        {
                            CloseGarmin();
                        }
                    }
                }
                catch (Exception)
                {
                    // On failure the pause is lifted so the polling loop can carry on. The
                    // connection is closed only when no live feed still needs it, and the error is
                    // rethrown to the awaiting caller.
                    _paused = false;
                    if (!_gpsOnlineActive)
                        CloseGarmin();
                    throw;
                }
            });

            return _marks;
        }

        public async Task Send(List<IMarkEx> marks)
        {
            await Task.Run(() =>
            {
                try
                {
                    if (OpenGarmin())
                    {
                        if (_gpsOnlineActive)
                        {
                            _paused = true;
                            _garmin.PVTdataOn = false;
                        }

                        // Zuerst alle Waypoints
                        if ((Capabilities & Capabilities.SendWaypoints) == Capabilities.SendWaypoints)
                        {
                            foreach (IMarkEx wp in marks.Where(m => m.Datatype == EnumsConsts.eDatatypes.Waypoint))
                                _garmin.Waypoints.Add(ToGarminWaypoint(wp.Mark as Waypoint));

                            // A transmit call is made only when the collection actually holds
                            // items.
                            if (_garmin.Waypoints.Count > 0)
                            {
                                _garmin.TxWaypoints();
                            }
                        }


                        // Dann alle routen und RouteWaypoints an das GPS schicken
                        if ((Capabilities & Capabilities.SendRoutes) == Capabilities.SendRoutes)
                        {
                            foreach (IMarkEx rx in marks.Where(m => m.Datatype == EnumsConsts.eDatatypes.Route))
                                _garmin.Routes.Add(ToGarminRoute(rx as RouteEx));

                            if (_garmin.Routes.Count > 0)
                                _garmin.TxRoutes();
                        }

                        if ((Capabilities & Capabilities.SendTracks) == Capabilities.SendTracks)
                        {
                            foreach (IMarkEx tr in marks.Where(m => m.Datatype == EnumsConsts.eDatatypes.Track))
                                _garmin.TrackLogs.Add(ToGarminTrackLog(tr as TrackEx));

                            if (_garmin.TrackLogs.Count > 0)
                                _garmin.TxTrackLogs();
                        }

                        if (_gpsOnlineActive)
                        {
                            _paused = false;
                            _garmin.PVTdataOn = true;
                        }
                        else
                        {
                            CloseGarmin();
                        }
                    }
                }
                catch (Exception)
                {
                    _paused = false;
                    if (!_gpsOnlineActive)
                        CloseGarmin();
                    throw;
                }
            });
        }

        public bool GpsOnlineActive
        {
            get
            {
                return _gpsOnlineActive;
            }

            set
            {
                // Setting the same value again does nothing. A new polling task waits until an
                // earlier one has ended.
                if (_gpsOnlineActive == value)
                    return;

                _gpsOnlineActive = value;
                if (value)
                    RunPvt();
                else
                {
                    Status = Resources.STRING_GPS_TRACKING_STOPPED;
                }
            }
        }

        private string _status;

        public string StatusText { get { return _status; } }

        public Task Remove(IMarkEx markex)
        {
            throw new NotSupportedException();
        }

        public Task<bool> Download(FileProperties file, string localpath)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Raises OnGpsStatusChanged only when the text really changes. The event is marshalled to
        /// the UI thread through the Eto application, since the setter is called from worker
        /// threads.
        /// </summary>
        private string Status
        {
            get
            {
                return _status;
            }
            set
            {
                if (_status == value)
                    return;
                _status = value;
                Application.Instance.Invoke(() =>
                {
                    if (OnGpsStatusChanged != null)
                    {
                        OnGpsStatusChanged(_status);
                    }
                });
            }
        }

        /// <summary>
        /// Lazily creates the USB device and the Garmin object, then opens them. If any step
        /// throws, the partly built objects are released before rethrowing. The result is the open
        /// state of the connection, or false if none exists.
        /// </summary>
        private bool OpenGarmin()
        {
            if (_garmin == null)
            {
                try
                {
                    var source = _device.Source as string;
                    _usb = new GpsUsbDevice(source);
                    _garmin = new GarXface.Gps();
                    _garmin.Open(_usb);
                }
                catch (Exception)
                {
                    CloseGarmin();
                    throw;
                }
            }
            if (_garmin != null)
                return _garmin.IsOpen;
            return false;
        }

        /// <summary>
        /// Safe to call repeatedly. Each object is released and set to null, so the next OpenGarmin
        /// builds a new connection.
        /// </summary>
        private void CloseGarmin()
        {
            if (_garmin != null)
            {
                _garmin.Close();
                _garmin.Dispose();
                _garmin = null;
            }
            if (_usb != null)
            {
                _usb.Dispose();
                _usb = null;
            }
        }

        /// <summary>
        /// Probes the unit: it reads product data to fill Name and Info, then ORs in flags for each
        /// protocol the unit reports with a number above zero. Reading the unit ID is best effort,
        /// and its errors are ignored. Any other exception is swallowed too, so Capabilities keeps
        /// whatever flags were set before the failure.
        /// </summary>
        private async Task CheckGarminUsb()
        {
            await Task.Run(() =>
            {
                try
                {
                    if (OpenGarmin())
                    {
                        var productData = _garmin.ProductData;
                        Name = productData.Description;
                        try
                        {
                            _garmin.RxUnitID();
                        }
                        catch (Exception)
                        {
                        }
                        Info = String.Format(Resources.STRING_GARMIN_GPS_INFO,
                            productData.ProductID, productData.SwVersion.ToString(), _garmin.UnitID);
                        _protocolCapabilities = productData.ProtocolCapabilities;
                        if (_protocolCapabilities.RteProtocol > 0) // RTE
                        {
                            Capabilities |= Capabilities.ReceiveRoutes | Capabilities.SendRoutes;
                        }
                        if (_protocolCapabilities.TrkProtocol > 0) // TRX
                        {
                            Capabilities |= Capabilities.ReceiveTracks | Capabilities.SendTracks;
                        }
                        if (_protocolCapabilities.WptProtocol > 0) // WAYPOINTS
                        {
                            Capabilities |= Capabilities.ReceiveWaypoints | Capabilities.SendWaypoints;
                        }
                        if (_protocolCapabilities.PVTProtocol > 0)
                        {
                            Capabilities |= Capabilities.GpsDataProvider;
                        }

                        if (Name.ContainsCaseInvariant("garmin"))
                        {
                            Capabilities = 0;
                        }
                        // Probing always leaves the device closed; later operations reopen it.
                        CloseGarmin();
                    }
                }
                catch (Exception )
                {
                }
            });
        }

        /// <summary>
        /// Starts a polling task tagged with a new generation number. The task first waits for the
        /// previous one, so two loops never open or read the device at the same time.
        /// </summary>
        void RunPvt()
        {
            var generation = ++_pvtGeneration;
            var previous = _pvtTask;
            _pvtTask = Task.Run(() =>
            {
                try
                {
                    if (previous != null)
                        previous.Wait();
                    Status = Resources.STRING_INITIALIZING_GPS_DEVICE;
                    if (!OpenGarmin())
                        return;

                    _garmin.PVTdataOn = true;
                    Status = Resources.STRING_GPS_TRACKING_STARTED;

                    // Reads roughly once per second. The loop stops when the feed is switched off
                    // or a newer generation starts, and while paused it only sleeps.
                    while (_gpsOnlineActive && generation == _pvtGeneration)
                    {
                        Thread.Sleep(1000);
                        if (_paused)
                            continue;

                        // The latitude and longitude are converted from radians to degrees. The
                        // altitude passed on is the sum of Altitude and MslHeight, and the
                        // timestamp is built from week number days, time of week and leap seconds,
                        // then converted to UTC.
                        var pvt = _garmin.PVTdata;
                        var latNorth = pvt.Latitude;
                        var lonEast = pvt.Longitude;

                        var pos = new Coordinate(GarXface.Math.WGS84.radiansToDegrees(latNorth),
                            GarXface.Math.WGS84.radiansToDegrees(lonEast),
                            pvt.Altitude + pvt.MslHeight)  { Datetime = ((DateTime)GarXface.Math.UTC.GarminTimeToDateTime((uint)pvt.WeekNumberDays, pvt.TimeOfWeek, (uint)pvt.LeapSeconds)).ToUniversalTime() };
                        // Accuracy, fix type, status, speed and course are filled in only when the
                        // unit flags the data as valid. Otherwise the bare position is still sent
                        // on.
                        if (pvt.ValidData)
                        {
                            // Both error estimates are scaled by 0.3048, the factor from feet to
                            // metres.
                            pos.More.HorizontalAccuracy = pvt.EpeHorizontalOnly*0.3048;
                            pos.More.VerticalAccuracy = pvt.EpeVerticalOnly*0.3048;

                            // Maps fix type numbers 0 to 5 onto the Fix values. Any other number
                            // leaves Fix at its default.
                            switch ((int)pvt.FixType)
                            {
                                case 0:
                                    pos.More.Fix = Fix.Unusable;
                                    break;
                                case 1:
                                    pos.More.Fix = Fix.NoFix;
                                    break;
                                case 2:
                                    pos.More.Fix = Fix.Fix2d;
                                    break;
                                case 3:
                                    pos.More.Fix = Fix.Fix3d;
                                    break;
                                case 4:
                                    pos.More.Fix = Fix.Fix2dDiff;
                                    break;
                                case 5:
                                    pos.More.Fix = Fix.Fix3dDiff;
                                    break;
                            }

                            Status = pos.More.Fix.ToString();

                            var ve = pvt.VelocityEast;
                            var vn = pvt.VelocityNorth;

                            // Ground speed is the length of the east/north velocity vector times
                            // 3.6, converting metres per second to kilometres per hour. For
                            // example, ve = 3 and vn = 4 give 5 m/s, which is 18 km/h.
                            pos.Speed = Math.Sqrt(Math.Pow(ve, 2) + Math.Pow(vn, 2)) * 3.6;
                            // At 1 km/h or less, speed is set to zero and the previous course is
                            // kept, so the heading does not jump about while standing still.
                            if (pos.Speed <= 1)
                            {
                                pos.Speed = 0;
                                pos.Course = _lastCourse;
                            }
                            else
                            {
                                // The course is a compass bearing clockwise from north. For ve = 1
                                // and vn = 1, atan(1) is 45°, so 90 − 45 = 45 (north-east). For ve
                                // = −1 and vn = 1, atan(−1) is −45°, so 270 + 45 = 315
                                // (north-west). Pure north or south motion is handled separately
                                // to avoid dividing by zero.
                                if (ve > 0)
                                {
                                    pos.Course = 90 - 180 / Math.PI * Math.Atan(vn / ve);
                                }
                                else if (ve < 0)
                                {
                                    pos.Course = 270 - 180 / Math.PI * Math.Atan(vn / ve);
                                }
                                else
                                {
                                    if (vn < 0)
                                        pos.Course = 180;
                                    else
                                        pos.Course = 0;
                                }
                                _lastCourse = pos.Course;
                            }
                        }

                        // Location events are raised on the UI thread, like the status events.
                        Application.Instance.Invoke(() =>
                        {
                            if (OnGpsLocationChanged != null)
                                OnGpsLocationChanged(pos);
                        });
                    }

                    // A normal exit switches position data off and closes the device.
                    _garmin.PVTdataOn = false;
                    CloseGarmin();
                    Status = Resources.STRING_GPS_TRACKING_STOPPED;
                }
                catch (Exception ex)
                {
                    // An error turns the feed flag off only if this loop is still the current
                    // generation. A failure in a loop already replaced does not stop its
                    // successor.
                    if (generation == _pvtGeneration)
                        _gpsOnlineActive = false;
                    CloseGarmin();
                    Status = ex.Message;
                }
            });

        }

        /// <summary>
        /// Units whose waypoint data type number is below 110 get upper-case names; for example,
        /// "Home" becomes "HOME". Units with higher numbers keep the text as it is.
        /// </summary>
        private string FixNameWP(string name)
        {
            if (_protocolCapabilities.WptDataType < 110)
                return name.ToUpper();
            return name;
        }
        /// <summary>
        /// The same rule applies to route comments, with a threshold of 300 on the route data type
        /// number.
        /// </summary>
        private string FixNameRT(string name)
        {
            if (_protocolCapabilities.RteDataType < 300)
                return name.ToUpper();
            return name;

        }
        /// <summary>
        /// Coordinates are converted from degrees to semicircles. The symbol is looked up in the
        /// Garmin symbol set. Route waypoints get class 132 and all others −1.
        /// </summary>
        private GarXface.Waypoint ToGarminWaypoint(IMark wp)
        {
            var coordinate = (wp as IMarkPoint).Coordinate;
            GarXface.Waypoint waypoint = new GarXface.Waypoint
            {
                Identifier = FixNameWP(wp.Name),
                Comment = FixNameWP(wp.Info),
                Altitude = (float)coordinate.Altitude,
                Depth = 0,
                ProxDistance = 0,
                Latitude = GarXface.Math.WGS84.degreesToSemicircles(coordinate.Latitude),
                Longitude = GarXface.Math.WGS84.degreesToSemicircles(coordinate.Longitude),
                Symbol = QvxApp.StyleFactory.GarminSymbolSet.MarkstyleToId((wp as IMarkStyle).Symbol),
                DisplayOption = 3,
                WptClass = (short)((wp is RouteWaypoint) ? 132 : -1)
            };
            return waypoint;
        }

        private GarXface.Route ToGarminRoute(RouteEx rtx)
        {
            short number;
            var route = new GarXface.Route { Comment = FixNameRT(rtx.Mark.Name) };
            // A route name that parses as a short also becomes the route number; for example, "12"
            // gives Number 12. A name like "Home" leaves Number at its default.
            if (short.TryParse(rtx.Mark.Name, out number))
                route.Number = number;
            foreach (RouteWaypoint wp in rtx.RWPs)
            {
                route.Waypoints.Add(ToGarminWaypoint(wp));
            }
            return route;
        }

        private GarXface.TrackLog ToGarminTrackLog(TrackEx trx)
        {
            var track = new GarXface.TrackLog
            {
                Identifier = trx.Mark.Name,
                Color = GarminHelper.TrackColorToGarminIdx(trx.Mark as IMarkStyle)
            };

            // Points are read by index and converted one by one. The new-track flag carries over
            // segment breaks.
            for (int i = 0; i < trx.Track.CountPoints; i++)
            {
                var trkpt = trx.Track.GetPoint(i) as Trackpoint;

                track.Trackpoints.Add(ToGarminTrackpoint(trkpt));
            }
            return track;
        }

        private GarXface.Trackpoint ToGarminTrackpoint(Trackpoint trp)
        {
            var p = new GarXface.Trackpoint();
            p.Altitude = (float)trp.Alt;
            p.DateTime = GarXface.Math.UTC.DateTimeToGarminTime(trp.Datetime);
            p.Latitude = GarXface.Math.WGS84.degreesToSemicircles(trp.Lat);
            p.Longitude = GarXface.Math.WGS84.degreesToSemicircles(trp.Lon);
            p.IsNewTrack = trp.Fp;
            return p;
        }

        /// <summary>
        /// The name is trimmed of padding, and the coordinates are converted from semicircles to
        /// degrees.
        /// </summary>
        private WaypointEx ToQvxWaypoint(GarXface.Waypoint wp)
        {
            var queryWp = new Waypoint
            {
                Name = wp.Identifier.Trim(),
                Lat = GarXface.Math.WGS84.semicirclesToDegrees(wp.Latitude),
                Lon = GarXface.Math.WGS84.semicirclesToDegrees(wp.Longitude),
                Info = wp.Comment
            };
            queryWp.Symbol = QvxApp.StyleFactory.GarminSymbolSet.IdToMarkstyle(wp.Symbol);

            queryWp.Flagstyle = 1;

            // Depth or altitude with a magnitude of 1e8 or more is treated as not set, and the
            // field keeps its default.
            if (Math.Abs(wp.Depth) < 1e+08)
                queryWp.Depth = wp.Depth;

            if(Math.Abs(wp.Altitude) < 1e+08)
                queryWp.Alt = wp.Altitude;

            // A comment that parses as a date and time also becomes the waypoint's timestamp.
            DateTime datetime;
            if (DateTime.TryParse(wp.Comment, out datetime))
                queryWp.Datetime = datetime;

            return new WaypointEx(queryWp, null);
        }
        private RouteWaypoint ToQvxRouteWaypoint(GarXface.Waypoint wp)
        {
            // Builds a normal waypoint first and then converts it, so route points get the same
            // name, coordinate and symbol handling.
            return (ToQvxWaypoint(wp).Mark as Waypoint).ToRwp;
        }

        private RouteEx ToQvxRoute(GarXface.Route rt)
        {
            // The route takes its name from the Garmin route comment, not from the route number.
            var track = new Route { Name = rt.Comment };
            track.SetDefaultStyle(false);
            var rtx = new RouteEx(track, null);

            foreach (GarXface.Waypoint wp in rt.Waypoints)
            {
                rtx.RWPs.Add(ToQvxRouteWaypoint(wp));
            }

            return rtx;
        }

        private Trackpoint ToQvxTrackpoint(GarXface.Trackpoint trp)
        {
            var qvtrp = new Trackpoint
            {
                Lat = GarXface.Math.WGS84.semicirclesToDegrees(trp.Latitude),
                Lon = GarXface.Math.WGS84.semicirclesToDegrees(trp.Longitude),
                Fp = trp.IsNewTrack
            };
            // A time value of zero is treated as missing, and Datetime is left unset.
            if (trp.DateTime > 0)
                qvtrp.Datetime = ((DateTime)GarXface.Math.UTC.GarminTimeToDateTime(trp.DateTime)).ToUniversalTime();

            if (Math.Abs(trp.Depth) < 1e+08)
                qvtrp.Depth = trp.Depth;

            if (Math.Abs(trp.Altitude) < 1e+08)
                qvtrp.Alt = trp.Altitude;

            return qvtrp;
        }

        private TrackEx ToQvxTrack(GarXface.TrackLog tr)
        {
            var track = new Track { Name = tr.Identifier };
            track.SetDefaultStyle(false);

            // The track colour is mapped from the Garmin colour index; the default style is
            // applied first.
            track.Color1 = GarminHelper.TrackColorFromGarminIdx(tr.Color);
            var trx = new TrackEx(track, null);
            foreach (GarXface.Trackpoint trp in tr.Trackpoints)
            {
                trx.Track.AddPoint(ToQvxTrackpoint(trp));
            }
            return trx;
        }

        /// <summary>
        /// The explicit interface implementation forwards to the public Dispose, so both paths stop
        /// the live feed in the same way.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose();
        }

        public async Task<Capabilities> CheckCapabilities()
        {
            // Only Garmin USB units are probed. Other types return the current Capabilities unchanged.
            switch (_device.Devicetype)
            {
                case DeviceType.GarXFace:
                    await CheckGarminUsb();
                    break;
            }

            return Capabilities;
        }
    }
}
