/*
 * Adapts a Garmin watch exposed as a portable (MTP) device to the GPS provider interface.
 * CheckCapabilities connects, finds a description file under a fixed folder on the device's first
 * storage entry, parses it and builds an inner GarminGpx provider over MTP file operations. All
 * data members then delegate to that inner provider, so CheckCapabilities must succeed before
 * Receive, Send, Remove, Download, SendParameterControl or DataAsTempViewmodel are used.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using LanraVia;
using LanraVia.Db;
using LanraVia.Files;
using LanraVia.Gps;
using QvWpd;
using Imaging;

namespace ZensaLix.Usb
{
	public class GarminFenix6 : IGpsDataProvider
    {
		public event GpsStatusChangedDelegate OnGpsStatusChanged;
		public event GpsLocationChangedDelegate OnGpsLocationChanged;
		public event GpsRawDataDelegate OnRawData;

	    private IDevice _device;
	    private IFileOperations _fileOperations;
	    private QvWpd.PortableDevice _pdDevice;
	    /// <summary>
	    /// Inner provider that does the real work; only CheckFenix assigns it, so it stays null
	    /// until a probe finds and parses the description file.
	    /// </summary>
	    private IGpsDataProvider _gps;

	    public string Name { get; set; }

	    public GpsDeviceLimits Limits { get; set; }

	    public Capabilities Capabilities { get; private set; }

	    public string Info { get; set; }
	    /// <summary>
	    /// Source always reports Name, and assignments to it are discarded.
	    /// </summary>
	    public string Source
	    {
		    get => Name;
		    set { }
	    }

	    public bool GpsOnlineActive { get; set; }
	    public string StatusText { get; }

	    public ViewModel DataAsTempViewmodel
	    {
		    // The cast throws if the inner provider holds an object that is not a ViewModel.
		    get => (ViewModel)_gps.DataAsTempViewmodel;
		    set => _gps.DataAsTempViewmodel = value;
	    }

        public GarminFenix6(IDevice device, IFileOperations fileoperations)
        {
            _device = device;
            _fileOperations = fileoperations;
        }

        public void Dispose()
        {
        }

        public async Task<Capabilities> CheckCapabilities()
        {
            // Probing runs only for a portable device; otherwise the Capabilities from an
            // earlier probe are returned, or null if there was none.
            if (_device.Devicetype == DeviceType.Portable)
            {
	            try
		        {
		            // A Source that is not a PortableDevice gives null here; Connect then throws,
		            // the empty catch swallows it, and the finally skips Disconnect.
		            _pdDevice = _device.Source as QvWpd.PortableDevice;
		            _pdDevice.Connect();

		            CheckFenix();
		        }

		        catch (Exception)
		        {
		        }
		        finally
		        {
					// Disconnect runs whether or not the probe succeeded.
					if (_pdDevice!=null)
						_pdDevice.Disconnect();
		        }
            }

	        return Capabilities;
        }

	    void CheckFenix()
	    {

		    string path = string.Empty;

		    // The storage name is taken from the first entry in the root's Files; a missing root
		    // or an empty name ends the probe with Capabilities unchanged.
		    var root = _pdDevice.GetRoot();
		    if (root != null)
		    {
			    var file = root.Files.FirstOrDefault();
			    if (file != null)
				    path = file.Name;
		    }
		    if (string.IsNullOrEmpty(path))
			    return;

		    // Each lookup searches inside the folder found by the previous step, and any miss
		    // returns early.
		    var root2 = _pdDevice.FindObjects(null, path, 0) as PortableDeviceFolder;
		    if (root2 == null)
			    return;

		    var folderGarmin = _pdDevice.FindObjects(root2, StringResources.aJl2(9792), 0) as PortableDeviceFolder;
		    if (folderGarmin == null)
			    return;

		    var fileDeviceXml = _pdDevice.FindObjects(folderGarmin, StringResources.aJl2(9808), 0) as PortableDeviceFile;
		    if (fileDeviceXml == null)
			    return;

		    var tempfilepath = Path.GetTempPath();
		    if (!_pdDevice.DownloadFile(fileDeviceXml, tempfilepath, null))
			    return;

		    // The downloaded copy is read back from the temp directory under the same name used to
		    // locate it on the device.
		    var filedevicexml = Path.Combine(tempfilepath, StringResources.aJl2(9808));

		    var devicexml = new GarminDeviceXml(File.ReadAllText(filedevicexml), string.Empty);

		    // ich will hier GarminGpx
		    _gps = new GarminGpx(_device, devicexml, new MtpFileOperations(_pdDevice, root2));

	        // Capabilities, Name and Limits are set only after the inner provider exists.
	        Capabilities = devicexml.Capabilities;

		    Name = devicexml.Name;
		    Limits = devicexml.Limits;
	    }

	    public async Task<List<IMarkEx>> Receive()
	    {
		    // Pass-through with no error handling of its own; a failure in the inner provider
		    // reaches the caller.
		    return await _gps.Receive();
	    }

	    public async Task Send(List<IMarkEx> marks)
	    {
		    await _gps.Send(marks);
	    }

	    public async Task Remove(IMarkEx markex)
	    {
		    await _gps.Remove(markex);
	    }

	    public async Task<bool> Download(FileProperties file, string localpath)
	    {
		    var b = await _gps.Download(file, localpath);
		    return b;
	    }

	    public object SendParameterControl(Selection selection, ReportProgressDelegate progress)
	    {
		    return _gps.SendParameterControl(selection, progress);
	    }
    }
}
