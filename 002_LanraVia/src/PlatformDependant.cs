using System;
using System.Collections.Generic;
using LanraVia.Db;
using LanraVia.Navi;
using LanraVia.Portal;

namespace LanraVia
{
    /// <summary>
    /// What the host program tells the portable code about itself at start: the platform, the
    /// application, its folders and the engines it brings.
    /// </summary>
    public static class PlatformDependant
    {
        public enum OS
        {
            Win,
            OsWin,
            Windows,
            WindowsUwpXF,
            Android,
            OSX,
            _WP8
        }

        public enum HostApp
        {
            QvxGui,
            Windows
        }

        public delegate INavi NaviQmrCreateDelegate(Route route, List<RouteWaypoint> rwps, string qmrfile);

        public delegate INavi NaviCreateDelegate(object route, List<RouteWaypoint> rwps);

        public static OS OS_Platform { get; set; }
        public static HostApp Host { get; set; }
        public static string AppNameShort { get; set; }
        public static string ApplicationTitle { get; set; }
        public static string AppDataRootFolder { get; set; }
        public static string WikiBase { get; set; }
        public static bool WriteableDbs { get; set; }
        public static bool Offline { get; set; }
        public static bool IsAdminTesting { get; set; }

        public static bool IsAndroid => OS_Platform == OS.Android;

        /// <summary>
        /// No iOS host exists among the platforms.
        /// </summary>
        public static bool IsIOS => false;

        public static bool IsQvX => Host == HostApp.QvxGui;

        public static bool IsQVM { get; set; }
        public static bool IsQv7 { get; set; }
        public static bool IsERX { get; set; }
        public static bool IsLanraVia { get; set; }

        public static NaviQmrCreateDelegate CreateQmrNavi { get; set; }
        public static NaviCreateDelegate CreateTelogisNavi { get; set; }
        public static NaviCreateDelegate CreateHereNavi { get; set; }
        public static Func<IOnlinePortal> CreateHereGeocoder { get; set; }
    }
}
