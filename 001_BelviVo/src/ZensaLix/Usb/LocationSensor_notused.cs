/*
 * Adapts a device to the GPS and external-data provider interfaces, with the sensor probe as the
 * part that does real work. CheckCapabilities checks the wrapped device's type and, for a sensor,
 * passes its Source to CheckSensor. CheckSensor sets Name and Capabilities from the sensor's state
 * and attaches the report and state handlers. Name, Info, Limits and DataAsTempViewmodel are plain
 * stored values, while Source and CheckCapabilities read _device, which must be set before either
 * is used.
 */
using Microsoft.WindowsAPICodePack.Sensors;
using LanraVia;
using LanraVia.Db;
using LanraVia.Files;
using LanraVia.Gps;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading.Tasks;

namespace ZensaLix.Usb
{
    public class LocationSensor_notused: IGpsDataProvider, IExternalDataProvider, IDisposable
    {
        /// <summary>
        /// Wrapped device; its type decides whether CheckCapabilities probes anything, and its Name
        /// backs Source.
        /// </summary>
        private IDevice _device;

        private ViewModel _dataAsTempViewmodel;
        /// <summary>
        /// Changed only by CheckSensor, so it keeps its earlier value until a sensor is found
        /// usable.
        /// </summary>
        private Capabilities _capabilities;
        private GpsDeviceLimits _limits;
        private string _name;
        private string _info;

        #region IGpsDataProvider Events and Properties

        public event GpsStatusChangedDelegate OnGpsStatusChanged;

        public event GpsLocationChangedDelegate OnGpsLocationChanged;

        public event GpsRawDataDelegate OnRawData;

        public Capabilities Capabilities
        {
            get
            {
                return _capabilities;
            }

            private set
            {
                _capabilities = value;
            }
        }

        public GpsDeviceLimits Limits
        {
            get
            {
                return _limits;
            }

            set
            {
                _limits = value;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                _name = value;
            }
        }

        public string Info
        {
            get
            {
                return _info;
            }

            set
            {
                _info = value;
            }
        }


        #endregion

        public async Task<Capabilities> CheckCapabilities()
        {
            // Only sensor devices are probed; for any other type the current Capabilities are
            // returned unchanged.
            if (_device.Devicetype == DeviceType.Sensor)
            {
                _ = _device.Source;
                // If Source is not a Sensor the cast yields null; CheckSensor then throws on
                // reading State, its catch absorbs that, and Name and Capabilities stay as they
                // were.
                var t = CheckSensor(_device.Source as Sensor);
                await t;
            }
            // Reads the property after the awaited probe, so callers get the probe's result for a
            // usable sensor and the earlier value in every other case.
            return Capabilities;
        }

        public string Source
        {
            get
            {
                return _device.Name;
            }
            set
            {
            }
        }

        public object SendParameterControl(Selection selection, ReportProgressDelegate progress)
        {
            return null;
        }

        #region IExternalDataProvider Members

        public ViewModel DataAsTempViewmodel
        {
            get
            {
                return _dataAsTempViewmodel;
            }
            set
            {
                _dataAsTempViewmodel = value;
            }
        }

        #endregion

        #region IGpsDataProvider Members

        public bool GpsOnlineActive { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public string StatusText => throw new NotImplementedException();



        #endregion





        /// <summary>
        /// Contains no await, so it completes synchronously before CheckCapabilities continues.
        /// Ready, NoData and Initializing count as usable; any other state only rewrites Name, e.g.
        /// FriendlyName "GPS" in state AccessDenied gives "GPSconfig. error:AccessDenied (Sensor)".
        /// </summary>
        private async Task CheckSensor(Sensor sensor)
        {
            // Any exception is absorbed, so a failure partway through keeps whatever was already
            // assigned and nothing reaches the caller.
            try
            {
                if (sensor.State == SensorState.Ready || sensor.State == SensorState.NoData || sensor.State == SensorState.Initializing)
                {
                    Name = sensor.FriendlyName + "(Sensor)";
                    Capabilities = Capabilities.ReceiveRemote;
                    // Each successful probe adds another subscription to both events, so calling
                    // CheckCapabilities repeatedly attaches the handlers again.
                    sensor.DataReportChanged += Sensor_DataReportChanged;
                    sensor.StateChanged += Sensor_StateChanged;
                }
                else
                { 
                Name = sensor.FriendlyName + "config. error:"+ sensor.State.ToString() + " (Sensor)";
                }
            }
            catch (Exception)
            {
            }
        }



        private void Sensor_StateChanged(Sensor sender, EventArgs e)
        {
        }

        void Sensor_DataReportChanged(Sensor sender, EventArgs e)
        {

        }


        private void ClosePort(object state)
        {
            try
            {
                (state as SerialPort).Close();
            }
            catch (Exception)
            {
            }
        }

        
        #region IDisposable Members

        public void Dispose()
        {
            throw new NotImplementedException();
        }

        #endregion

        public Task Remove(IMarkEx markex)
        {
            throw new NotImplementedException();
        }

        public Task<bool> Download(FileProperties file, string localpath)
        {
            throw new NotImplementedException();
        }

        public Task<List<IMarkEx>> Receive()
        {
            throw new NotImplementedException();
        }

        public Task Send(List<IMarkEx> marks)
        {
            throw new NotImplementedException();
        }
    }
}
