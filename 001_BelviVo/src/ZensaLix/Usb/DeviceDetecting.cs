using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Management;
using System.Threading;
using System.Threading.Tasks;
using QvWpd;
using BelviVo;
using LanraVia;
using LanraVia.Diagnose;
using LanraVia.Gps;

namespace ZensaLix.Usb
{
    /// <summary>
    ///     This class handles the detection of USB devices connected to Windows Laptops/Tablets.
    /// </summary>
    public partial class DeviceDetecting : IDisposable
    {
        #region Private members
        private Timer _timer;
        private int _timerWait;
        private ManagementBaseObject _obj;
        private ManagementEventWatcher _deviceWatcher;
        private DeviceManager _manager;
        #endregion

        /// <summary>
        ///     Creates an instance of the DeviceDetecting.
        /// </summary>
        /// <param name="manager">The manager to notify about connections.</param>
        public DeviceDetecting(DeviceManager manager)
        {
            // Delay in milliseconds between the first volume event and the device list refresh.
            _timerWait = 2000;
            _manager = manager;
        }

        /// <summary>
        ///     Starts the Listener to detect changes about USB Devices.
        /// </summary>
        public void Listen()
        {
            // The watcher is created on a pool thread, so Dispose does nothing until this task has
            // assigned _deviceWatcher.
            Task.Run(() =>
            {
                _deviceWatcher = new ManagementEventWatcher();
                _deviceWatcher.Query = new WqlEventQuery("SELECT * FROM Win32_VolumeChangeEvent");
                _deviceWatcher.EventArrived += DeviceEvent;
                _deviceWatcher.Start();
            });
        }

        /// <summary>
        ///     Stops the listener
        /// </summary>
        public void Dispose()
        {
            if (_deviceWatcher == null) return;
            _deviceWatcher.Stop();
        }

        /// <summary>
        ///     Refreshes the device list stored by the Device manager.
        /// </summary>
        public async Task UpdateDeviceList()
        {
            _manager.NotifyBusy(true, null);
            try
            {
                var devices = GetDevices();
                await _manager.Find(devices);
            }
            finally
            {
                _manager.NotifyBusy(false, null);
            }
        }

        /// <summary>
        ///     The devices of this machine that a data provider may serve: removable drives, serial
        ///     ports, portable devices and Garmin USB units (through WMI, on Windows only), and the
        ///     location sensor.
        /// </summary>
        private List<IDevice> GetDevices()
        {
            var devices = new List<IDevice>();

            foreach (var drive in DriveInfo.GetDrives())
            {
                if (drive.DriveType == DriveType.Removable && drive.IsReady)
                    devices.Add(new PortableDevice { Source = drive.RootDirectory.FullName, Name = drive.Name, Devicetype = DeviceType.USB });
            }

            foreach (var port in SerialPort.GetPortNames())
                devices.Add(new PortableDevice { Source = port, Name = port, Devicetype = DeviceType.Com });

            try
            {
                using (var searcher = new ManagementObjectSearcher("SELECT DeviceID, Name, PNPClass FROM Win32_PnPEntity"))
                {
                    foreach (ManagementBaseObject entity in searcher.Get())
                    {
                        var id = entity["DeviceID"] as string ?? "";
                        var name = entity["Name"] as string ?? id;
                        // The name carries the device id, so the providers can match vendor and
                        // product ids as well as the name.
                        if (entity["PNPClass"] as string == "WPD")
                            devices.Add(new PortableDevice { Source = new QvWpd.PortableDevice(id), Name = name + " " + id, Devicetype = DeviceType.Portable });
                        else if (id.StartsWith(@"USB\VID_091E", StringComparison.OrdinalIgnoreCase))
                            devices.Add(new PortableDevice { Source = id, Name = name, Devicetype = DeviceType.GarXFace });
                    }
                }
            }
            catch (Exception ex)
            {
                QvxApp.Diagnose.AddEvent("GetDevices", EventType.Info, ex.Message, false);
            }

            devices.Add(new PortableDevice { Source = null, Name = LanraVia.Localization.AppResources.WindowsLocationService1, Devicetype = DeviceType.Sensor });
            return devices;
        }

        //Will call UpdateDeviceList after a specified amount of time.
        private async void UpdateDevicesTimerProc(object state)
        {
            QvxApp.Diagnose.AddEvent("UpdateDeviceListTimercallback_ERROR", EventType.Error, "Updating device list", false);
            try
            {
                await UpdateDeviceList();
            }
            catch (Exception ex)
            {
                QvxApp.Diagnose.AddEvent("UpdateDeviceListTimercallback_ERROR", EventType.Error, ex.Message, false);
            }

            // _timer is cleared only after the refresh completes, so events arriving during the
            // refresh are also dropped.
            if (_timer != null)
            {
                _timer.Dispose();
                _timer = null;
            }
        }

        private void DeviceEvent(object sender, EventArrivedEventArgs e)
        {
            _obj = (ManagementBaseObject)e.NewEvent;
            // Debounce: while a refresh is pending, further volume events are ignored, so a burst
            // of events inside the delay causes one refresh.
            if (_timer != null) return;

            // One-shot timer: it fires once after _timerWait ms and never repeats. Keeping it in
            // _timer marks a refresh as pending.
            _timer = new Timer(UpdateDevicesTimerProc, null, _timerWait, Timeout.Infinite);
        }
    }

    /// <summary>
    /// A class to hold a portable device, like Apple.
    /// </summary>
    internal class PortableDevice : IDevice
    {
        private object _source;
        private string _name;
        private DeviceType _type;

        #region Public properties

        public object Source
        {
            get { return _source; }
            set { _source = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public DeviceType Devicetype
        {
            get { return _type; }
            set { _type = value; }
        }

        #endregion

        public override string ToString()
        {
            var t = Devicetype;
            // Gives the enum member name, a colon and the name, e.g. "<type>: <Name>".
            return t.ToString() + ": " + Name;
        }
    }
}
