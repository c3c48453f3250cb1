/*
 * Simulates a GPS receiver with a small window where the user sets a start coordinate, a speed and
 * a course, and it raises OnGpsLocationChanged with the resulting positions. Positions are sent on
 * a button press, whenever speed or course changes, or once a second while "Continous" is checked.
 * Turning GpsOnlineActive on builds and shows the window on the UI thread. Turning it off closes
 * the window and disposes the timer. The field _pos holds the last position sent, and each timed
 * step moves forward from it by dead reckoning. The mark and file transfer members return nothing
 * useful or throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Eto.Forms;
using Imaging;
using LanraVia.Db;
using LanraVia.Files;
using LanraVia.Geo;
using LanraVia.Gps;
using BelviVo;
using BelviVo.Settings;
using BelviVo.UI;
using BelviVo.UI.Controls;
using ZensaLix.Usb;
using TextControl = Eto.Forms.TextControl;

namespace ZensaLix.Usb
{
    public class LocationSimulator : IGpsDataProvider, IExternalDataProvider, IDisposable
    {
        /// <summary>
        /// The single shared instance is created when the type initializes; the constructor opens
        /// no window, as that happens only through GpsOnlineActive.
        /// </summary>
        private static readonly LocationSimulator instance = new LocationSimulator();
        public static LocationSimulator Instance => instance;

        #region Eto stuff
        private bool _gpsOnlineActive;
        private string _status;
        FormEx _form;
        private System.Threading.Timer _timer;
        private Label _label;
        private LabelTextbox startposbox;
        private LabelTextbox newposbox;
        private LabelSlider speedbox;
        private CircleStepper coursebox;
        private Coordinate _pos;
        private CheckBox _fix;

        /// <summary>
        /// OnGpsStatusChanged is raised only when the text really changes, so setting the same
        /// status again sends no second notification.
        /// </summary>
        private string Status
        {
            get => _status;
            set
            {
                if (_status != value)
                {
                    _status = value;
                    OnGpsStatusChanged?.Invoke(_status);
                }
            }
        }

        private void CreateControl()
        {
            int width = 70;
            int width2 = 200;
            startposbox = new LabelTextbox("Start", QvxApp.Settings.Gps.LocationSimulatorStart, width, width2, false, true, "");
            // Clearing _pos makes the next OneLocation or timer tick parse the new start text
            // instead of continuing from the old track.
            startposbox.OnNewValue += (v) =>
            {
                QvxApp.Settings.Gps.LocationSimulatorStart = startposbox.Text;
                _pos = null;
                newposbox.Text = "";
            };
            newposbox = new LabelTextbox("Position", "", width, width2, writable: true);
            speedbox = new LabelSlider("Speed", 0, 0, 200, 20, false, false, width, width2, LabelSlider.ValueMode.None);
            speedbox.OnNewValue += (v) => OneLocation();
            coursebox = new CircleStepper("Course", 0, width: width, width2: 70);
            coursebox.OnNewValue += (v) => OneLocation();
            CheckBox cont = new CheckBox { Text = "Continous" };
            // When checked, the timer first fires after 1000 ms and then every 1000 ms; unchecking
            // disposes the current timer.
            cont.CheckedChanged += (s, e) =>
            {
                bool? check = cont.Checked;
                if (check.Value)
                    _timer = new System.Threading.Timer(ContinuiousLocation, null, 1000, 1000);
                else
                {
                    if (_timer != null)
                        _timer.Dispose();
                }
            };
            SyncButton but = new SyncButton();
            but.Text = "One";
            but.Click += (s, e) => OneLocation();
            _fix = new CheckBox() { Text = "Fix in Coordinates Reading",Checked = true};
            var layout = StandardLayouts.CreateVerticalStack(startposbox, newposbox, speedbox, coursebox, but, cont, _fix);
            _form = new FormEx("Location Simulator", layout, true, true);
            _form.Closing += (s, e) => { };
            _form.Show();
        }

        /// <summary>
        /// System.Threading.Timer calls this on a pool thread, so the step is marshalled to the UI
        /// thread because MoveLocation reads and writes Eto controls.
        /// </summary>
        private void ContinuiousLocation(object state)
        {
            Application.Instance.Invoke(() => MoveLocation());
        }

        private void MoveLocation()
        {
            // With no track yet, the first step only parses and sends the start position.
            if (_pos == null)
            {
                OneLocation();
                return;
            }
            int speed = speedbox.Value;
            double course = coursebox.Value;
            TimeSpan elapsed = DateTime.UtcNow - _pos.Datetime;
            double seconds = elapsed.TotalSeconds;
            // Speed is in km/h and dividing by 3.6 converts it to per-second units; for example,
            // 36 km/h with 2 s elapsed gives 36 / 3.6 * 2 = 20.
            double dist = speed / 3.6 * seconds;
            Coordinate next = Calculations.CalcPointDistCourse(_pos, dist, course);
            newposbox.Text = next.ToStringCoo();
            // The timestamp is set after the distance is computed, so the next tick measures its
            // elapsed time from this step.
            next.Datetime = DateTime.UtcNow;
            next.Course = course;
            next.Speed = speed;
            next.More.Fix = _fix.Checked.Value ? Fix.Fix2 : Fix.NoFix;
            // Copying the event to a local means an unsubscribe between the null check and the
            // call cannot leave a null delegate to invoke.
            var handler = OnGpsLocationChanged;
            if (handler != null)
                handler(next);
            _pos = next;
        }

        /// <summary>
        /// Sends the current position without moving it, after refreshing its time, course, speed
        /// and fix from the controls.
        /// </summary>
        private void OneLocation()
        {
            if (_pos == null)
            {
                _pos = new Coordinate();
                Coordinatesystems.TryParse(startposbox.Text, ref _pos);
                newposbox.Text = _pos.ToStringCoo();
            }
            // Coordinate is a reference type, so this changes the same object that earlier
            // handlers received.
            _pos.Datetime = DateTime.UtcNow;
            _pos.Course = coursebox.Value;
            _pos.Speed = speedbox.Value;
            _pos.More.Fix = _fix.Checked.Value ? Fix.Fix2 : Fix.NoFix;
            var handler = OnGpsLocationChanged;
            if (handler == null) return;
            handler(_pos);
        }

        private void UnloadControl()
        {
            _form.Close();
            if (_timer != null)
                _timer.Dispose();
        }
        #endregion

        public event GpsStatusChangedDelegate OnGpsStatusChanged;

        public event GpsLocationChangedDelegate OnGpsLocationChanged;

        public event GpsRawDataDelegate OnRawData;

        /// <summary>
        /// The provider advertises only that it generates positions.
        /// </summary>
        private Capabilities _caps = Capabilities.None | Capabilities.GeneratesPosition;

        public Capabilities Capabilities
        {
            get { return _caps; }
            private set { _caps = value; }
        }

        public GpsDeviceLimits Limits { get; set; }

        public bool GpsOnlineActive
        {
            get => _gpsOnlineActive;
            set
            {
                if (_gpsOnlineActive != value)
                {
                    _gpsOnlineActive = value;
                    if (_gpsOnlineActive)
                    {
                        // Building and closing the window must run on the UI thread; the status is
                        // updated afterwards, which raises OnGpsStatusChanged.
                        Application.Instance.Invoke(() => CreateControl());
                        Status = "Active";
                    }
                    else
                    {
                        Application.Instance.Invoke(() => UnloadControl());
                        Status = "Off";
                    }
                }
            }
        }

        public string Source { get; set; } = "LocationSimulator";

        public string Name { get; set; } = "LocationSimulator";

        /// <summary>
        /// Info and StatusText both mirror the status string, and their setters ignore any value
        /// assigned.
        /// </summary>
        public string Info { get => _status; set { } }

        public string StatusText { get => _status; set{ } }

        public object SendParameterControl(Selection selection, LanraVia.ReportProgressDelegate progress)
        {
            return null;
        }

        public ViewModel DataAsTempViewmodel { get; set; }

        /// <summary>
        /// Nothing is awaited here, so the task finishes at once with the fixed flags.
        /// </summary>
        public async Task<Capabilities> CheckCapabilities()
        {
            return Capabilities;
        }

        /// <summary>
        /// The simulator holds no marks, so Receive always returns an empty list.
        /// </summary>
        public async Task<List<IMarkEx>> Receive()
        {
            return new List<IMarkEx>();
        }
        /// <summary>
        /// Sending, removing and downloading are not offered by this provider and throw
        /// NotSupportedException.
        /// </summary>
        public Task Send(List<IMarkEx> marks)
        {
            throw new NotSupportedException();
        }

        public Task Remove(IMarkEx markex)
        {
            throw new NotSupportedException();
        }

        public Task<bool> Download(FileProperties file, string localpath)
        {
            throw new NotSupportedException();
        }


        /// <summary>
        /// Dispose does nothing; the window and timer are released only by setting GpsOnlineActive
        /// to false.
        /// </summary>
        public void Dispose()
        {
        }
    }

}
