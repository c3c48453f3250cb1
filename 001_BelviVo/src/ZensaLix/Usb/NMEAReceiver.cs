/*
 * Probes a serial port for NMEA sentences and, while online GPS is on, turns them into position
 * and status events. CheckCapabilities probes COM devices only: CheckNmea opens the port and looks
 * for one NMEA line, and a hit sets Name and Capabilities. Setting GpsOnlineActive to true starts
 * a background worker that opens the same port and passes its stream to ReadNmea. ReadNmea keeps
 * reading while the flag stays set. GGA sentences write altitude and fix into the shared _pos, and
 * valid RMC sentences build the coordinate that is raised. ParsePortBaud splits the port string on
 * all three paths, including CheckNoDoubleCom.
 */
using LanraVia;
using LanraVia.Db;
using LanraVia.Files;
using LanraVia.Geo;
using LanraVia.Gps;
using BelviVo;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Device.Location;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;

namespace ZensaLix.Usb
{
    /// <summary>
    /// Gps via USB/Bluetooth
    /// </summary>
    public partial class NMEAReceiver : IGpsDataProvider
    {
        #region IGpsDataProvider members

        /// <summary>
        /// Its Source (read as a string) holds the port text, and its Name is used for display and
        /// for Source below.
        /// </summary>
        private IDevice _device=null;

        public NMEAReceiver(IDevice device)
        {
            _device = device;
        }


        public event GpsStatusChangedDelegate OnGpsStatusChanged;
        public event GpsLocationChangedDelegate OnGpsLocationChanged;



        public event GpsRawDataDelegate OnRawData;


        public async Task<Capabilities> CheckCapabilities()
        {
            // Other device types are not probed, so the result stays None unless an earlier probe
            // set Gps.
            if (_device.Devicetype == DeviceType.Com)
            {
                await CheckNmea(_device.Source as string);
            }
            return Capabilities;
        }



        public Capabilities Capabilities { get; private set; } = Capabilities.None;

        public GpsDeviceLimits Limits { get; set; }

        public string Name { get; set; }
        public string Info { get; set; }

        /// <summary>
        /// This returns the device name, not the port text, and the setter discards its value.
        /// </summary>
        public string Source { get { return _device.Name; } set { } }


        /// <summary>
        /// Via dbox/Send
        /// </summary>
        public object SendParameterControl(Selection selection, ReportProgressDelegate progress)
        {
            return null;
        }

        /// <summary>
        /// Via dbox/Receive
        /// </summary>
        public async Task<List<IMarkEx>> Receive() { 
            // Returns a completed task whose result is null.
            return null;
        }
        public Task Send(List<IMarkEx> marks)
        {
            throw new NotSupportedException();
        }


        private bool _gpsOnlineActive=false;
        /// <summary>
        /// track online gps for onlinegps:=1
        /// </summary>
        public bool GpsOnlineActive { 
            get { return _gpsOnlineActive; } 
            set { 
                // This guard stops a second loop from starting when true is set again. Setting
                // false ends ReadNmea before its next read and reports Offline.
                if (_gpsOnlineActive == value)
                    return;
                _gpsOnlineActive = value;
                if(_gpsOnlineActive)
                    RunNmeaLoop();
                else Status = "Offline";
            }
        }


        private string _status;
        private string Status
        {
            get { return _status; }
            set {
                // Handlers run only on a real change. The delegate is copied to a local before the
                // null check.
                if (_status != value)
                {
                    _status = value;
                    var changed = OnGpsStatusChanged;
                    if (changed == null)
                        return;
                    changed(_status);
                }
            }
        }


        Task CheckNmea(string portname)
        {
            return Task.Run(() =>
            {
                try
                {
                    string comport;
                    int combaud;
                    int delay;
                    ParsePortBaud(portname, out comport, out combaud, out delay);

                    using (var serial = new SerialPort(comport, combaud))
                    {
                        // A read that takes longer than one second throws, which ends the whole
                        // probe through the catch below.
                        serial.ReadTimeout = 1000;

                        Log("CHECK NMEA " + portname);
                        serial.Open();

                        // This runs at most nine times. With the default delay of 250 ms, the
                        // probe waits up to 2.25 s when no data arrives.
                        for (int tries = 1; tries < 10; tries++)
                        {
                            Thread.Sleep(delay);

                            if(serial.BytesToRead>0)
                            {
                                string line = serial.ReadLine();
                                Log(line);
                                if (NMEA.IsNmea(line))
                                {
                                    Name = "Plugin " + _device.Name + ":";
                                    Capabilities = LanraVia.Db.Capabilities.Gps;
                                    break;
                                }
                            }
                        }

                        // Name is set only on a hit, so "no" is logged unless this or an earlier
                        // probe matched.
                        Log(string.IsNullOrEmpty(Name) ? "no" : Name);
                        Log("CHECK NMEA DONE " + portname, true);
                        serial.Close();
                    }
                }
                catch (Exception ex)
                {
                    Log("CHECK NMEA " + portname + " Err:" + ex.Message, true);
                }
            });
        }

        private static void ParsePortBaud(string portname, out string comport, out int combaud, out int delay)
        {
            string[] s;

            // The default delay is 250 ms. It is replaced only when a third part is present.
            delay = 250;

            // For example, "COM3,9600,500" gives COM3, 9600 and 500, and "COM3,9600" gives COM3,
            // 9600 and 250. Plain "COM3" or null falls through to baud 4800. A baud that does not
            // parse becomes 0.
            if (portname != null && portname.Contains(","))
            {
                // format COMx,baud,delay
                s = portname.Split(',');
                if (s.Length >= 2)
                {
                    comport = s[0];
                    int.TryParse(s[1], out combaud);                // 4800
                    // The delay is read only with exactly three parts. A text that does not parse
                    // sets the delay to 0.
                    if (s.Length == 3)
                        int.TryParse(s[2], out delay);                  // port connect delay
                    return;
                }
            }

            comport = portname;
            combaud = 4800;
        }



        /// <summary>
        /// Called if online gps is on. Starts async loop
        /// </summary>
        private async void RunNmeaLoop()
        {
            // The worker catches its own exceptions, so nothing escapes this async void method.
            await Task.Run(new Action(NmeaLoopWorker));
        }

        /// <summary>
        /// Opens the port of the device and reads its sentences until online gps is switched off or
        /// the port fails; the failure becomes the status.
        /// </summary>
        private void NmeaLoopWorker()
        {
            string comport;
            int combaud;
            int delay;
            ParsePortBaud(_device.Source as string, out comport, out combaud, out delay);
            try
            {
                using (var serial = new SerialPort(comport, combaud))
                {
                    serial.Open();
                    // Waits the configured delay after opening and before the first read.
                    Thread.Sleep(delay);
                    // Returns when the flag is cleared or the stream ends. The port is then closed
                    // by the using block.
                    ReadNmea(new StreamReader(serial.BaseStream, Encoding.ASCII));
                    serial.Close();
                }
            }
            catch (Exception ex)
            {
                Log("NMEA LOOP " + comport + " Err:" + ex.Message, true);
                // The error text becomes the status and is raised through OnGpsStatusChanged.
                Status = ex.Message;
            }
        }

        /// <summary>
        /// Holds the altitude and fix from GGA, and after a valid RMC the last raised position. It
        /// is kept across loop runs.
        /// </summary>
        Coordinate _pos;

        /// <summary>
        /// Reads NMEA lines while online gps is on: each line goes to OnRawData; GGA gives altitude
        /// and fix, RMC time, speed and course, and with a valid RMC the position goes to
        /// OnGpsLocationChanged.
        /// </summary>
        internal void ReadNmea(TextReader reader)
        {
            string line;
            // The flag is tested before each ReadLine, so switching off takes effect only after a
            // blocking read returns.
            while (_gpsOnlineActive && (line = reader.ReadLine()) != null)
            {
                Log(line);
                // Every line reaches OnRawData, including lines that are not NMEA.
                OnRawData?.Invoke(line);
                if (!NMEA.IsNmea(line))
                    continue;
                // Drops the checksum after '*' and splits the fields. For
                // "$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M", f[0]="$GPGGA" gives
                // "GGA", f[6]=1 and f[9]=545.4. Any two-letter talker prefix matches.
                string[] f = line.Trim().Split('*')[0].Split(',');
                string type = f[0].Length >= 6 ? f[0].Substring(3, 3) : "";
                if (type == "GGA" && f.Length > 9)
                {
                    if (_pos == null)
                        _pos = new Coordinate();
                    int quality;
                    int.TryParse(f[6], out quality);
                    // Quality 0, or a value that does not parse, gives NoFix. Quality 2 gives
                    // Fix3dDiff, and any other value gives Fix3d.
                    _pos.More.Fix = quality == 0 ? Fix.NoFix : quality == 2 ? Fix.Fix3dDiff : Fix.Fix3d;
                    _pos.Altitude = ParseDouble(f[9]);
                }
                else if (type == "RMC" && f.Length > 9)
                {
                    // Any status other than "A" reports NoFix and skips the line. No position is
                    // raised and _pos is unchanged.
                    if (f[2] != "A")
                    {
                        Status = Fix.NoFix.ToString();
                        continue;
                    }
                    // f[3] and f[4] hold the latitude and its hemisphere. f[5] and f[6] hold the
                    // longitude and its hemisphere.
                    var pos = new Coordinate(ParseDegrees(f[3], f[4] == "S"), ParseDegrees(f[5], f[6] == "W"));
                    // Without an earlier GGA, the fix is assumed to be Fix2d and the altitude is
                    // left unset.
                    if (_pos != null)
                    {
                        pos.Altitude = _pos.Altitude;
                        pos.More.Fix = _pos.More.Fix;
                    }
                    else
                        pos.More.Fix = Fix.Fix2d;
                    // For example, 10 knots times 1.852 gives 18.52 km/h.
                    pos.Speed = ParseDouble(f[7]) * 1.852; // knots -> km/h
                    pos.Course = ParseDouble(f[8]);
                    DateTime time;
                    // Joins the date field ddMMyy with the time field without its fraction and
                    // reads the result as UTC. If parsing fails, Datetime keeps the value the new
                    // Coordinate started with.
                    if (DateTime.TryParseExact(f[9] + f[1].Split('.')[0], "ddMMyyHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out time))
                        pos.Datetime = time;
                    // Later GGA sentences write into this object, and the next RMC copies their
                    // altitude and fix.
                    _pos = pos;
                    Status = pos.More.Fix.ToString();
                    OnGpsLocationChanged?.Invoke(pos);
                }
            }
        }

        static double ParseDouble(string text)
        {
            double value;
            // Invariant culture makes '.' the decimal point. Empty or bad text yields 0.
            double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            return value;
        }

        /// <summary>NMEA degrees and minutes (ddmm.mmmm, dddmm.mmmm) in degrees.</summary>
        static double ParseDegrees(string text, bool negative)
        {
            double v = ParseDouble(text);
            // For example, "4807.038" gives 48 + 7.038/60 = 48.1173 degrees. The hundreds are the
            // degrees and the rest are minutes.
            double degrees = Math.Floor(v / 100) + (v % 100) / 60;
            return negative ? -degrees : degrees;
        }
        #endregion

        #region ui binds

        public ViewModel DataAsTempViewmodel { get; set; }
        /// <summary>
        /// Returns the last status without raising an event.
        /// </summary>
        public string StatusText { get { return _status; } }

        #endregion

        #region logging

        Logging _logging;
        private void Log(string line, bool flushcache = false)
        {
            // Logging runs only when the setting is on. The Logging object is created on first
            // use.
            if (QvxApp.Settings.Gps.LogNmea == false)
                return;

            if (_logging == null)
                _logging = new Logging("NMEA-Receiver.txt", 50);

            // flushcache is true only for the end of a probe and for errors.
            _logging.Write(DateTime.Now.ToLongTimeString() + "\t" + line, flushcache);
        }
        #endregion
        public Task Remove(IMarkEx markex)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Does nothing, so a running loop is not stopped by disposal.
        /// </summary>
        public void Dispose()
        {
        }


        public Task<bool> Download(FileProperties file, string localpath)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Check if there is a nmea based gps module already added
        /// </summary>
        public static bool CheckNoDoubleCom(List<IGpsDataProvider> providers, IGpsDataProvider provider)
        {
            // track double com nmea, contradicting devices
            if (provider is NMEAReceiver)
            {
                string comport;
                int combaud, delay;
                // For example, a Source of "COM3,9600" gives "COM3". Providers that are not
                // NMEAReceiver always pass.
                ParsePortBaud(provider.Source, out comport,out combaud,out delay);
                // Returns false when any listed provider's Source contains the port text, as
                // matched by ContainsCaseInvariant.
                if(providers.Find(p => p.Source.ContainsCaseInvariant(comport)) != null)
                    return false;
            }
            return true;
        }
    }
}
