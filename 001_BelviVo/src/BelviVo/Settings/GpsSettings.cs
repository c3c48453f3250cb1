using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Localization;
using BelviVo.Settings.Controls;
using BelviVo.UI;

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

        public StackLayout BuildTracklogLayout()
        {
            return StandardLayouts.CreateVerticalStack(
                new BoolSettingControl(AppResources.SaveTracklog, this, nameof(TracklogSaveInDb)),
                new BoolSettingControl(AppResources.TextShowInMap, this, nameof(TracklogShowInMap)),
                new NumericStepperSettingControl(AppResources.TracklogResolution, this, nameof(TracklogResolution), 1, 1000));
        }

        public StackLayout BuildMapLayout()
        {
            return StandardLayouts.CreateVerticalStack(
                new BoolSettingControl(AppResources.SettingsAutoCenter, this, nameof(AutoCenterLocation)),
                new PickerSettingControl<MapOrientation>(AppResources.TextOrientation, this, nameof(MapOrientation),
                    new List<MapOrientation> { MapOrientation.NorthUp, MapOrientation.HeadingUpAlways, MapOrientation.RouteUp }, null),
                new PickerSettingControl<MapCenter>(AppResources.TextCenter, this, nameof(MapCenter),
                    new List<MapCenter> { MapCenter.CenterOnMap, MapCenter.CenterForwardOnMap }, null));
        }

        public StackLayout BuildPortLayout()
        {
            return StandardLayouts.CreateVerticalStack(
                new BoolSettingControl(AppResources.WindowsLocationService1, this, nameof(IgnoreWindowsLocationService)),
                new BoolSettingControl(AppResources.SettingsGpsLogNmea, this, nameof(LogNmea)),
                new BoolSettingControl(AppResources.TouchscreenToolbar, this, nameof(AlwaysActivateTouchscreenmode)));
        }

        public StackLayout BuildNumberingLayout()
        {
            return StandardLayouts.CreateVerticalStack(
                new NumericSettingControl<string>(AppResources.TextName, this, nameof(MobNameFormat)),
                new NumericStepperSettingControl(AppResources.MOB, this, nameof(MobNameNextNumber), 0, int.MaxValue));
        }

        /// <summary>
        /// Names a new waypoint by the MOB naming mode; the counter is not advanced here.
        /// </summary>
        public async Task SetWaypointNameAsync(IMark waypoint)
        {
            await DbHelper.SetNewWpName(waypoint, MobNameMode, MobNameNextNumber, MobNameFormat, QvxApp.Settings.Live.ShareMyID);
        }
    }
}
