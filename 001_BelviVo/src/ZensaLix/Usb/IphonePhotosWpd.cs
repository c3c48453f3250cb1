/*
 * Presents an iPhone attached as a Windows Portable Device as a data provider that imports photos
 * from its DCIM folder as marks and can send exported mark files back to the device.
 * CheckCapabilities connects, looks for a root folder under one of two labels that holds a DCIM
 * child, stores both folders, sets ImportGps and disconnects. Receive reconnects on a worker
 * thread, walks each DCIM subfolder into Photo objects and caches the resulting marks. Send
 * exports each mark to a temp file and passes the paths to WpdHelper with the stored root folder
 * id, so both rely on CheckCapabilities having found the folders first.
 */
using QvWpd;
using LanraVia;
using LanraVia.Export;
using LanraVia.Files;
using LanraVia.Db;
using LanraVia.Gps;
using BelviVo;
using BelviVo.Export;
using BelviVo.UI.Xplorer.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ZensaLix.Usb
{

    public class IphonePhotosWpd : IGpsDataProvider, IExternalDataProvider, IDisposable
    {
        private IDevice _device;
        private IFileOperations _fileOperations;
        private PortableDeviceFolder _rootFolder;
        private PortableDeviceFolder _dcimFolder;
        private QvWpd.PortableDevice _pdDevice;
        private List<IMarkEx> _marks;


        public IphonePhotosWpd(IDevice device, IFileOperations fileoperations)
        {
            _device = device;
            _fileOperations = fileoperations;
        }

        public void Dispose()
        {
        }

        public async Task<Capabilities> CheckCapabilities()
        {
            // Only portable devices whose name contains "iPhone" in any letter case are probed;
            // every other device gets the current Capabilities value back unchanged.
            if (_device.Devicetype == DeviceType.Portable)
                if (_device.Name.ContainsCaseInvariant("iPhone"))
                {
                    // Errors from connecting or probing are swallowed here, so a failed probe
                    // simply leaves Capabilities at its prior value.
                    try
                    {
                        _pdDevice = _device.Source as QvWpd.PortableDevice;

                        _pdDevice.Connect();

                        CheckIphone();
                    }
                    catch (Exception)
                    {

                    }
                    finally
                    {
                        // The connection is closed after probing; Receive and Send do not depend
                        // on it staying open.
                        _pdDevice.Disconnect();
                    }
                }
            return Capabilities;
        }

        void CheckIphone()
        {
            try
            {
                // Labels are tried in order and the first root that has a DCIM child wins; a root
                // without DCIM moves on to the next label.
                foreach (string label in new List<string> { "Apple iPhone", "Apple USB Devices" })
                {
                    _rootFolder = _pdDevice.FindObjects(null, label, 0) as PortableDeviceFolder;
                    if (_rootFolder != null)
                    {
                        _dcimFolder = _pdDevice.FindObjects(_rootFolder, "DCIM", 0) as PortableDeviceFolder;
                        if (_dcimFolder != null)
                        {
                            Capabilities = Capabilities.ImportGps;
                            Name = _pdDevice.FriendlyName;
                            return;
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                return;
            }
        }

        public event GpsStatusChangedDelegate OnGpsStatusChanged;

        public event GpsLocationChangedDelegate OnGpsLocationChanged;

        public event GpsRawDataDelegate OnRawData;

        /// <summary>
        /// Only CheckIphone assigns this, so it remains the default until an iPhone with DCIM has
        /// been found.
        /// </summary>
        public Capabilities Capabilities { get; private set; }

        public string Name { get; set; }

        public GpsDeviceLimits Limits { get; set; }

        public string Info { get; set; }

        /// <summary>
        /// Assignments are ignored; the value always comes from the device name.
        /// </summary>
        public string Source { get => _device.Name; set { } }

        public ViewModel DataAsTempViewmodel { get; set; }

        public bool GpsOnlineActive { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public string StatusText => throw new NotSupportedException();

        public async Task<List<IMarkEx>> Receive()
        {
            // After the first call the cached list is returned, so later changes on the device are
            // not picked up.
            if (_marks != null)
                return _marks;

            List<Photo> photos = new List<Photo>();

            await Task.Run(() => ReadPhotosFromDCIM(photos));

            // Each photo becomes exactly one mark, in enumeration order.
            _marks = photos.Select(p => DbHelper.NewMarkEx(p, null, null, null)).ToList();

            return _marks;
        }

        private void ReadPhotosFromDCIM(List<Photo> photos)
        {
            try
            {
                _pdDevice.Connect();

                // The folder objects are reused across calls, so their file lists are cleared
                // before FindObjects fills them again.
                _dcimFolder.Files.Clear();

                _pdDevice.FindObjects(_dcimFolder, null, 0);

                foreach (PortableDeviceFolder folder in _dcimFolder.Files)
                {
                    folder.Files.Clear();
                    _pdDevice.FindObjects(folder, null, 0);
                    foreach (PortableDeviceFile file in folder.Files)
                    {
                        // Device times are converted to UTC; a folder "A" and file "B.JPG" give
                        // the name "A" + separator + "B.JPG".
                        DateTime datetime = file.DateTime.ToUniversalTime();

                        Photo phot = new Photo()
                        {
                            Name = folder.Name + System.IO.Path.DirectorySeparatorChar + file.Filename,
                            Datetime = datetime,
                            SizeBytes = (long)file.SizeBytes,
                            DeviceSource = file
                        };

                        photos.Add(phot);
                    }
                }
            }
            catch (System.Exception )
            {
                // The rethrow passes the error to Receive, while the finally block still
                // disconnects.
                throw;
            }
            finally
            {
                _pdDevice.Disconnect();
            }
        }

        public async Task Send(List<IMarkEx> marks)
        {
            var mex = new MarksExportParameter
            {
                Format = QvxApp.Settings.MarksExportParameter.TomTomSendFormat,
                TomTomReducePoints = true
            };

            // One exporter serves all marks; mex.File is reassigned for each mark before its
            // Export call.
            IDbExportDestination seldest = DbExportWorker.CreateExporterFor(mex, null, null);

            List<string> addresses = new List<string>();

            // Export data to temp folder
            foreach (IMarkEx mark in marks)
            {
                Selection sel = new Selection(mark);

                // The temp file name comes from the selection's string form and is then adjusted
                // for the exporter's dialog purpose.
                mex.File = System.IO.Path.Combine(QvxApp.TempDir, sel.ToString());

                mex.File = SaveFileDialogEx.ResolveExportPath(mex.File, seldest.FileDialogPurpose);

                await seldest.Export(sel, null);

                addresses.Add(mex.File);
            }

            // All exported files are sent together in one call, into the root folder found by
            // CheckIphone.
            WpdHelper.Send(_pdDevice, _rootFolder.Id, addresses, true);
        }

        /// <summary>
        /// Removing, downloading and send parameter controls are not supported by this provider.
        /// </summary>
        public Task Remove(IMarkEx markex)
        {
            throw new NotSupportedException();
        }
        public Task<bool> Download(FileProperties file, string localpath)
        {
            throw new NotSupportedException();
        }

        public object SendParameterControl(Selection selection, ReportProgressDelegate progress)
        {
            throw new NotSupportedException();
        }

    }
}
