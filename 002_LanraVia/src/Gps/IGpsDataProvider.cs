using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Files;

namespace LanraVia.Gps
{
    /// <summary>
    /// A GPS receiver or device (serial NMEA, Garmin, phone, simulator): it reports positions and
    /// its state, and exchanges marks and files with the program.
    /// </summary>
    public interface IGpsDataProvider : IExternalDataProvider, IDisposable
    {
        string Info { get; }
        string Source { get; }

        /// <summary>True while the provider sends positions to the program.</summary>
        bool GpsOnlineActive { get; set; }

        /// <summary>The marks read from the device, kept in a temporary database.</summary>
        ViewModel DataAsTempViewmodel { get; set; }

        event GpsStatusChangedDelegate OnGpsStatusChanged;
        event GpsLocationChangedDelegate OnGpsLocationChanged;
        event GpsRawDataDelegate OnRawData;

        Task<Capabilities> CheckCapabilities();
        Task<bool> Download(FileProperties file, string localpath);
        object SendParameterControl(Selection selection, ReportProgressDelegate progress);
    }
}
