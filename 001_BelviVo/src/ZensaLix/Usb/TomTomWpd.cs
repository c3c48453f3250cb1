/*
 * Detects a portable device whose name contains a given USB id and sends marks to it as exported
 * files. CheckCapabilities connects, searches for a "Databases" then a "Movescount" folder, and on
 * the first match keeps that folder, takes the device's friendly name and reports
 * Capabilities.Additional. Send exports each mark to a file in the temp directory, using the
 * format chosen through SendParameterControl, then hands all the file paths to WpdHelper. Send
 * depends on _pdDevice and _rootFolder, which only CheckCapabilities assigns.
 */
using QvWpd;
using LanraVia;
using LanraVia.Db;
using LanraVia.Export;
using LanraVia.Files;
using LanraVia.Gps;
using BelviVo;
using BelviVo.Export;
using BelviVo.UI;
using BelviVo.UI.Xplorer.Dialogs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection.Emit;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;

namespace ZensaLix.Usb
{
    public class TomTomWpd : IGpsDataProvider, IExternalDataProvider, IDisposable
    {
        IDevice _device;
        IFileOperations _fileOperations;

        /// <summary>
        /// Set by CheckTomTom to the first searched folder that exists; it is the target folder in
        /// Send.
        /// </summary>
        PortableDeviceFolder _rootFolder;
        QvWpd.PortableDevice _pdDevice;

        public TomTomWpd(IDevice device, IFileOperations fileoperations)
        {
            _device = device;
            _fileOperations = fileoperations;
        }
        public void Dispose()
        {

        }

        public event GpsStatusChangedDelegate OnGpsStatusChanged;

        public event GpsLocationChangedDelegate OnGpsLocationChanged;

        public event GpsRawDataDelegate OnRawData;

        public Capabilities Capabilities { get; private set; }
        public string Name { get; set; }
        public GpsDeviceLimits Limits { get; set; }
        public string Info { get; set; }

        public string Source { get => _device.Name; set { } }

        public ViewModel DataAsTempViewmodel { get; set; }

        public bool GpsOnlineActive { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public string StatusText => throw new NotSupportedException();

        public async Task<Capabilities> CheckCapabilities()
        {
            // Non-portable devices get the current Capabilities back unchanged.
            if (_device.Devicetype != DeviceType.Portable)
                return Capabilities;

            if (_device.Name.ContainsCaseInvariant("VID_04CE&PID_A7DE"))
            {
                try
                {
                    // An exception while connecting or searching is caught and ignored, so
                    // Capabilities keeps its earlier value.
                    _pdDevice = _device.Source as QvWpd.PortableDevice;
                    _pdDevice.Connect();
                    CheckTomTom();
                }
                catch (Exception)
                {

                }
                finally
                {
                    // The device is disconnected after every check, whether or not a folder was
                    // found.
                    _pdDevice.Disconnect();
                }
            }

            return Capabilities;
        }

        void CheckTomTom()
        {
            // "Databases" is tried first and the loop returns on the first folder found, so
            // "Movescount" is used only when "Databases" is missing.
            foreach (var subdir in new List<string>() { "Databases", "Movescount" })
            {
                _rootFolder = _pdDevice.FindObjects(null, subdir, 0) as PortableDeviceFolder;

                if (_rootFolder == null)
                    continue;

                Name = _pdDevice.FriendlyName;
                Capabilities = Capabilities.Additional;
                return;
            }
        }

        public async Task<List<IMarkEx>> Receive()
        {
            var l = new List<IMarkEx>();

            await Task.Run(async () =>
            {
            });

            Helper.Todo(GetType().ToString() + ": Receive");

            return l;
        }

        public async Task Send(List<IMarkEx> marks)
        {
            var exportparam = new MarksExportParameter
            {
                Format = QvxApp.Settings.MarksExportParameter.TomTomSendFormat,
            };

            // Point reduction is switched on for every send, whatever the stored settings say.
            exportparam.TomTomReducePoints = true;

            // The same exportparam object is handed to the exporter here, and only its File is
            // changed for each mark before that mark's Export call.
            var destination = DbExportWorker.CreateExporterFor(exportparam, null, null);

            var l = new List<string>();

            foreach (var m in marks)
            {
                var selection = new Selection(m);

                exportparam.File = Path.Combine(QvxApp.TempDir, selection.ToString());

                // ResolveExportPath may adjust the temp path for the exporter's file purpose, and
                // the resolved path is the one collected for upload.
                exportparam.File = SaveFileDialogEx.ResolveExportPath(exportparam.File,
                    destination.FileDialogPurpose);

                await destination.Export(selection, null);

                l.Add(exportparam.File);
            }

            // All exported files go to the folder found by CheckCapabilities in a single call.
            WpdHelper.Send(_pdDevice, _rootFolder.Id, l, true);
        }

        public object SendParameterControl(Selection selection, ReportProgressDelegate progress)
        {
            var formatPicker = new OptionPicker<MarksExportFormat>("Format");
            formatPicker.Values = new List<MarksExportFormat>() { MarksExportFormat.Gpx, MarksExportFormat.TomtomDive };
            // Each change in the picker is written straight into the stored settings, which Send
            // reads as its export format.
            formatPicker.OnNewValue += value =>
            {
                QvxApp.Settings.MarksExportParameter.TomTomSendFormat = formatPicker.SelectedItem;
            };
            // Preselects the stored format, and the choices are limited to Gpx and TomtomDive.
            formatPicker.SelectedItem = QvxApp.Settings.MarksExportParameter.TomTomSendFormat;
            return StandardLayouts.CreateVerticalStack(new object[] { formatPicker });
        }

        public Task Remove(IMarkEx markex)
        {
            throw new NotSupportedException();
        }

        public Task<bool> Download(FileProperties file, string localpath)
        {
            throw new NotSupportedException();
        }
    }
}
