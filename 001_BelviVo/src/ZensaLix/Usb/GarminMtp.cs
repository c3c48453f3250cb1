using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Db;
using LanraVia.Files;
using LanraVia.Gps;
using QvWpd;
using System.IO;

namespace ZensaLix.Usb
{
  /// <summary>
  /// Presents a Garmin device reached over MTP as a GPS data provider; the GPS members forward to
  /// _gps, which only CheckCapabilities assigns, and only when the device's DeviceXml file is
  /// found.
  /// </summary>
  public class GarminMtp : IGpsDataProvider, IExternalDataProvider, IDisposable
  {

    private IDevice _device;

    public GarminMtp(IDevice device, IFileOperations fileoperations)
    {
      _device = device;
      _fileOperations = fileoperations;
    }

    QvWpd.PortableDevice _pdDevice;
    IFileOperations _fileOperations;
    IGpsDataProvider _gps;

    public void Dispose()
    {
    }

    public event GpsStatusChangedDelegate OnGpsStatusChanged;
    public event GpsLocationChangedDelegate OnGpsLocationChanged;
    public event GpsRawDataDelegate OnRawData;
    public string Name { get; set; }
    public GpsDeviceLimits Limits { get; set; }
    public LanraVia.Db.Capabilities Capabilities { get; private set; }
    public string Info { get; set; }
    /// <summary>
    /// The setter discards its value, so Source always reflects Name, which CheckZumo fills from
    /// the device XML.
    /// </summary>
    public string Source { get { return Name; } set { } }
    public bool GpsOnlineActive { get; set; }
    public string StatusText{ get { return null; } }
    public ViewModel DataAsTempViewmodel { get { return _gps.DataAsTempViewmodel; } set { _gps.DataAsTempViewmodel = value;  } }

    public async Task<List<IMarkEx>> Receive()
    {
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


    /// <summary>
    /// Connects to the portable device, probes it, then disconnects in finally; any exception is
    /// swallowed, so a failed probe leaves Capabilities as it was before the call.
    /// </summary>
    public async Task<Capabilities> CheckCapabilities()
    {
      // Only portable devices are probed; for any other type Capabilities is returned unchanged.
      if (_device.Devicetype == DeviceType.Portable)
        try
        {
          _pdDevice = _device.Source as QvWpd.PortableDevice;
          _pdDevice.Connect();
          CheckZumo();
        }
        catch (Exception)
        {
        }
        finally
        {
          _pdDevice.Disconnect();
        }
      return Capabilities;
    }

    void CheckZumo()
    {
      // The first entry under the device root names the storage, for example the internal storage,
      // that is searched below.
      string locrtName = null;

      var drive = _pdDevice.GetRoot();
      if (drive != null)
      {
        var device = drive.Files.FirstOrDefault();
        if (device != null)
          locrtName = device.Name;
      }

      if (string.IsNullOrEmpty(locrtName))
        return;

      // The list holds one path, so each continue ends the search and leaves the properties and
      // _gps unchanged.
      foreach (var devpath in new List<string> { locrtName })
      {
        // Walks storage, then the Garmin folder, then the DeviceXml file; a missing level skips
        // this path.
        var storage = _pdDevice.FindObjects(null, devpath, 0) as PortableDeviceFolder;
        if (storage == null)
          continue;

        var folder = _pdDevice.FindObjects(storage, "Garmin", 0) as PortableDeviceFolder;
        if (folder == null)
          continue;

        var deviceXml = _pdDevice.FindObjects(folder, "DeviceXml", 0) as PortableDeviceFile;
        if (deviceXml == null)
          continue;

        // The file is downloaded into the temp folder and read back from there under the name
        // DeviceXml.
        var localTempPath = Path.GetTempPath();
        var filepath = Path.Combine(localTempPath, "DeviceXml");
        if (!_pdDevice.DownloadFile(deviceXml, localTempPath, null))
          continue;


        // Limits, Name and Capabilities all come from the parsed XML, so they stay together with
        // the GarminGpx built from the same object.
        var xml = new GarminDeviceXml(File.ReadAllText(filepath), "");
        this.Limits = xml.Limits;
        this.Name = xml.Name;
        this.Capabilities = xml.Capabilities;

        // now implement IGpsDataProvider for it.
        _gps = new GarminGpx(_device, xml, new MtpFileOperations(_pdDevice, storage));
        break;
      }
    }



    public async Task<bool> Download(FileProperties file, string localpath)
    {
      return await _gps.Download(file, localpath);
    }

    public object SendParameterControl(Selection selection, ReportProgressDelegate progress)
    {
      return _gps.SendParameterControl(selection, progress);
    }
  }
}
