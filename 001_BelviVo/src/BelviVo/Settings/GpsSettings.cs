using System;
using System.Threading.Tasks;
using LanraVia.Db;

namespace BelviVo.Settings
{
    public enum MapOrientation
    {
        NorthUp,
        HeadingUpAlways,
        RouteUp
    }

    public enum MapCenter
    {
        CenterOnMap,
        CenterForwardOnMap
    }

    public class GpsSettings
    {
        public string CurrentGpsOnlineDeviceName { get; set; }
        public bool IgnoreWindowsLocationService { get; set; }
        public bool InstallDeviceWatcher { get; set; } = true;
        public bool LogNmea { get; set; }
        public string LocationSimulatorStart { get; set; }
        public bool AlwaysActivateTouchscreenmode { get; set; }

        public double LastLocLat { get; set; }
        public double LastLocLon { get; set; }
        public DateTime LastLocDate { get; set; }

        public bool AutoCenterLocation { get; set; } = true;
        public MapOrientation MapOrientation { get; set; }
        public MapCenter MapCenter { get; set; }

        public bool TracklogSaveInDb { get; set; } = true;
        public bool TracklogShowInMap { get; set; } = true;
        public bool NewTracklogEachDay { get; set; } = true;
        public string TracklogPrefix { get; set; }
        public int TracklogResolution { get; set; } = 50;

        public int MobNameMode { get; set; }
        public int MobNameNextNumber { get; set; } = 1;
        public string MobNameFormat { get; set; } = "000";

        /// <summary>
        /// Names a new waypoint by the MOB naming mode; the counter is not advanced here.
        /// </summary>
        public async Task SetWaypointNameAsync(IMark waypoint)
        {
            await DbHelper.SetNewWpName(waypoint, MobNameMode, MobNameNextNumber, MobNameFormat, QvxApp.Settings.Live.ShareMyID);
        }
    }
}
