/*
 * Exposes the app's persisted settings as typed properties over a key-value store that a derived
 * class supplies through the abstract AddOrUpdateValue and GetValueOrDefault overloads. Almost
 * every property uses its own name, via nameof, as the storage key and passes a fixed default that
 * is returned while that key is absent. Enums are stored as int. Complex values such as truck
 * defaults, user styles, credentials and personal data are packed into a single string first:
 * JSON, an encoded password field, or zipped Base64. A few getters filter or rewrite what they
 * read, so a stored value and the value returned can differ.
 */
using LanraVia.Crypt.Zip;
using LanraVia.Db;
using static LanraVia.Db.Sorting;
using LanraVia.Db.Style;
using LanraVia.Declares.Clouds;
using LanraVia.Declares.CompassControl;
using LanraVia.Geo;
using static LanraVia.Geo.Units;
using LanraVia.Navi.Profiles;
using LanraVia.NetDrop;
using LanraVia.Portal;
using LanraVia.Portal.Weather;
using LanraVia.User;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using static LanraVia.Declares.Map;


namespace LanraVia
{
    /// <summary>
    /// Application settings
    /// https://developer.xamarin.com/guides/xamarin-forms/application-fundamentals/settings/#Example
    /// </summary>

    #region interface
    /// <summary>
    /// Interface for Settings
    /// </summary>
    public abstract class AppSettings
    {
        /// <summary>
        /// Default Location
        /// </summary>
        Coordinate MapCenterDefault = new Coordinate(50, 11);
        /// <summary>
        /// Unset cursor and last-known-location keys read back as Coordinate.Empty, not as a real
        /// position, so callers can tell "never saved" apart from a saved point.
        /// </summary>
        Coordinate CursorLocationDefault = Coordinate.Empty;
        Coordinate MyLastLocationDefault = Coordinate.Empty;
        /// <summary>
        /// This default is public and static, so other code can read it or change it. A change
        /// affects the GpsActive getter of every instance whose key is still unset.
        /// </summary>
        public static bool GpsActiveDefault = true;
        public static bool GpsNewTracklogEachDayDefault = true;
        /// <summary>
        /// The three export defaults are plain ints passed straight to GetValueOrDefault. Changing
        /// them alters the result only for keys that have never been written.
        /// </summary>
        int ExportFlagsDefault = 33;
        int ExportDestDefault = 1;
        int ExportFormatDefault = 0;
        /// <summary>
        /// The DateTime defaults are fixed constants rather than the current time, so an unset
        /// timestamp reads the same on every call and stays far in the past.
        /// </summary>
        DateTime ShareLastReportDefault = new DateTime(2000, 1, 1);
        DateTime UpdateLastCheckDefault = new DateTime(2000, 1, 1);
        DateTime PowerExtExpireDefault = new DateTime(2000, 1, 1);
        /// <summary>
        /// The single DropSettings instance returned by NetDropSettings. Each read refreshes its
        /// fields from storage and hands out this same object, so every caller shares it.
        /// </summary>
        DropSettings _netDrop = new DropSettings();


        /// <summary>
        /// Storage primitives that a derived class implements, one overload per stored type. Each
        /// property picks its overload through the static type of its value or default argument.
        /// </summary>
        public abstract void AddOrUpdateValue(string key, string value);
        public abstract void AddOrUpdateValue(string key, int value);
        public abstract void AddOrUpdateValue(string key, bool value);
        public abstract void AddOrUpdateValue(string key, float value);
        public abstract void AddOrUpdateValue(string key, double value);
        public abstract void AddOrUpdateValue(string key, DateTime value);
        public abstract void AddOrUpdateValue(string key, Coordinate value);
        /// <summary>
        /// Implementations return defaultValue when the key is missing, and the default is not
        /// written back. If a property is renamed, nameof yields a new key, so values saved under
        /// the old name are no longer found and the default is returned instead.
        /// </summary>
        public abstract string GetValueOrDefault(string key, string defaultValue);
        public abstract int GetValueOrDefault(string key, int defaultValue);
        public abstract bool GetValueOrDefault(string key, bool defaultValue);
        public abstract float GetValueOrDefault(string key, float defaultValue);
        public abstract double GetValueOrDefault(string key, double defaultValue);
        public abstract DateTime GetValueOrDefault(string key, DateTime defaultValue);
        public abstract Coordinate GetValueOrDefault(string key, Coordinate defaultValue);


        /// <summary>
        /// Recordlist
        /// </summary>
        public bool InfoInRecordlist
        {
            // The pattern used throughout: the getter reads under nameof(Property) with an inline
            // default, and the setter writes under the same key. Editing the inline default
            // changes behaviour only for users who never set the value.
            get => GetValueOrDefault(nameof(InfoInRecordlist), true);
            set => AddOrUpdateValue(nameof(InfoInRecordlist), value);
        }

        public bool LightTheme
        {
            get => GetValueOrDefault(nameof(LightTheme), true);
            set => AddOrUpdateValue(nameof(LightTheme), value);
        }

        public bool NoPowerSave
        {
            get => GetValueOrDefault(nameof(NoPowerSave), true);
            set => AddOrUpdateValue(nameof(NoPowerSave), value);
        }

        /// <summary>
        /// Map
        /// </summary>
        public float MapZoomlevel { get => GetValueOrDefault(nameof(MapZoomlevel), 4f); set => AddOrUpdateValue(nameof(MapZoomlevel), value); }
        /// <summary>
        /// An unset key reads as an empty string, not null. Callers test for "" to detect that
        /// nothing has been saved.
        /// </summary>
        public string GlobalMapDbKey { get => GetValueOrDefault(nameof(GlobalMapDbKey), ""); set => AddOrUpdateValue(nameof(GlobalMapDbKey), value); } //""
        /// <summary>
        /// Falls back to the MapCenterDefault field when nothing has been stored; that field is set
        /// in its initializer.
        /// </summary>
        public Coordinate MapCenter { get => GetValueOrDefault(nameof(MapCenter), MapCenterDefault); set => AddOrUpdateValue(nameof(MapCenter), value); }//{50,11}
        public Coordinate CursorLocation { get => GetValueOrDefault(nameof(CursorLocation), CursorLocationDefault); set => AddOrUpdateValue(nameof(CursorLocation), value); }
        public Coordinate MyLastLocation { get => GetValueOrDefault(nameof(MyLastLocation), MyLastLocationDefault); set => AddOrUpdateValue(nameof(MyLastLocation), value); }
        /// <summary>
        /// Tokens are stored under "Token." plus the caller's key, which keeps them apart from the
        /// property-name keys. For example, key "abc" is stored as "Token.abc". A missing token
        /// reads as string.Empty.
        /// </summary>
        public string GetSimpleAuthToken(string key) => GetValueOrDefault("Token." + key, string.Empty);
        public void SetSimpleAuthToken(string key, string value) => AddOrUpdateValue("Token." + key, value);


        /// <summary>
        /// These two properties read their fallbacks from the public static defaults declared
        /// above, instead of from inline literals.
        /// </summary>
        public bool GpsActive { get => GetValueOrDefault(nameof(GpsActive), GpsActiveDefault); set => AddOrUpdateValue(nameof(GpsActive), value); }// true
        public bool GpsNewTracklogEachDay { get => GetValueOrDefault(nameof(GpsNewTracklogEachDay), GpsNewTracklogEachDayDefault); set => AddOrUpdateValue(nameof(GpsNewTracklogEachDay), value); }// true

        public bool TileDownloadNeedWifi
        {
            get => GetValueOrDefault(nameof(TileDownloadNeedWifi), false);
            set => AddOrUpdateValue(nameof(TileDownloadNeedWifi), value);
        }

        public bool MapSettingQmvLineinfo
        {
            get => GetValueOrDefault(nameof(MapSettingQmvLineinfo), true);
            set => AddOrUpdateValue(nameof(MapSettingQmvLineinfo), value);
        }

        public bool MapSettingDebugInfo
        {
            get => GetValueOrDefault(nameof(MapSettingDebugInfo), false);
            set => AddOrUpdateValue(nameof(MapSettingDebugInfo), value);
        }

        public bool MapSettingCenterLocation
        {
            get => GetValueOrDefault(nameof(MapSettingCenterLocation), true);
            set => AddOrUpdateValue(nameof(MapSettingCenterLocation), value);
        }

        public bool AllowGpsBackground
        {
            get => GetValueOrDefault(nameof(AllowGpsBackground), false);
            set => AddOrUpdateValue(nameof(AllowGpsBackground), value);
        }

        public string LastBottomMenu
        {
            get => GetValueOrDefault(nameof(LastBottomMenu), "");
            set => AddOrUpdateValue(nameof(LastBottomMenu), value);
        }

        public bool TracklogActive
        {
            get => GetValueOrDefault(nameof(TracklogActive), true);
            set => AddOrUpdateValue(nameof(TracklogActive), value);
        }

        public eMapMode MapCartographicMode
        {
            // The enum goes through the int overload in both directions. The cast is unchecked, so
            // a stored int that matches no eMapMode member is returned as that raw value.
            get => (eMapMode)GetValueOrDefault(nameof(MapCartographicMode), (int)eMapMode.Hybrid);
            set => AddOrUpdateValue(nameof(MapCartographicMode), (int)value);
        }

        public bool MapSettingColormodeDark
        {
            get => GetValueOrDefault(nameof(MapSettingColormodeDark), false);
            set => AddOrUpdateValue(nameof(MapSettingColormodeDark), value);
        }

        public bool MapSettingsCursorAddress
        {
            get => GetValueOrDefault(nameof(MapSettingsCursorAddress), true);
            set => AddOrUpdateValue(nameof(MapSettingsCursorAddress), value);
        }

        public bool MapSettingsCursorElevation
        {
            get => GetValueOrDefault(nameof(MapSettingsCursorElevation), true);
            set => AddOrUpdateValue(nameof(MapSettingsCursorElevation), value);
        }

        public bool MapSettingsDisplayCenterCoords
        {
            get => GetValueOrDefault(nameof(MapSettingsDisplayCenterCoords), false);
            set => AddOrUpdateValue(nameof(MapSettingsDisplayCenterCoords), value);
        }

        public bool MapDisplayLandmarks
        {
            get => GetValueOrDefault(nameof(MapDisplayLandmarks), false);
            set => AddOrUpdateValue(nameof(MapDisplayLandmarks), value);
        }

        public bool MapDisplayTraffic
        {
            get => GetValueOrDefault(nameof(MapDisplayTraffic), false);
            set => AddOrUpdateValue(nameof(MapDisplayTraffic), value);
        }

        public bool MapDisplayPedestrian
        {
            get => GetValueOrDefault(nameof(MapDisplayPedestrian), false);
            set => AddOrUpdateValue(nameof(MapDisplayPedestrian), value);
        }

        public bool MapSettingPitch60
        {
            get => GetValueOrDefault(nameof(MapSettingPitch60), false);
            set => AddOrUpdateValue(nameof(MapSettingPitch60), value);
        }

        public bool MapSettingHeadingUp
        {
            get => GetValueOrDefault(nameof(MapSettingHeadingUp), false);
            set => AddOrUpdateValue(nameof(MapSettingHeadingUp), value);
        }

        public bool MapSettingAutohideButtons
        {
            get => GetValueOrDefault(nameof(MapSettingAutohideButtons), true);
            set => AddOrUpdateValue(nameof(MapSettingAutohideButtons), value);
        }

        public bool MapSettingAnimation
        {
            get => GetValueOrDefault(nameof(MapSettingAnimation), true);
            set => AddOrUpdateValue(nameof(MapSettingAnimation), value);
        }

        public bool MapSettingZoomCentersCursor
        {
            get => GetValueOrDefault(nameof(MapSettingZoomCentersCursor), true);
            set => AddOrUpdateValue(nameof(MapSettingZoomCentersCursor), value);
        }

        public bool AllowLocation
        {
            // Defaults to false, so a fresh install reads location as not allowed until something
            // stores true.
            get => GetValueOrDefault(nameof(AllowLocation), false);
            set => AddOrUpdateValue(nameof(AllowLocation), value);
        }

        public bool DebugMockLocations
        {
            get => GetValueOrDefault(nameof(DebugMockLocations), false);
            set => AddOrUpdateValue(nameof(DebugMockLocations), value);
        }

        public bool MapChooserBing
        {
            get => GetValueOrDefault(nameof(MapChooserBing), true);
            set => AddOrUpdateValue(nameof(MapChooserBing), value);
        }

        public bool MapChooserOverlay
        {
            get => GetValueOrDefault(nameof(MapChooserOverlay), true);
            set => AddOrUpdateValue(nameof(MapChooserOverlay), value);
        }

        public string MapOverlayUrl
        {
            get => GetValueOrDefault(nameof(MapOverlayUrl), "");
            set => AddOrUpdateValue(nameof(MapOverlayUrl), value);
        }

        public bool SaveWpGetAddress
        {
            get => GetValueOrDefault(nameof(SaveWpGetAddress), true);
            set => AddOrUpdateValue(nameof(SaveWpGetAddress), value);
        }

        public bool SaveWpCursor
        {
            get => GetValueOrDefault(nameof(SaveWpCursor), true);
            set => AddOrUpdateValue(nameof(SaveWpCursor), value);
        }

        public bool StatusBarVisible
        {
            get => GetValueOrDefault(nameof(StatusBarVisible), true);
            set => AddOrUpdateValue(nameof(StatusBarVisible), value);
        }

        public bool CursorInfoVisible
        {
            get => GetValueOrDefault(nameof(CursorInfoVisible), true);
            set => AddOrUpdateValue(nameof(CursorInfoVisible), value);
        }

        public bool NaviInfoVisible
        {
            get => GetValueOrDefault(nameof(NaviInfoVisible), false);
            set => AddOrUpdateValue(nameof(NaviInfoVisible), value);
        }

        public bool SearchInfoVisible
        {
            get => GetValueOrDefault(nameof(SearchInfoVisible), false);
            set => AddOrUpdateValue(nameof(SearchInfoVisible), value);
        }

        public string SearchLast
        {
            get => GetValueOrDefault(nameof(SearchLast), "");
            set => AddOrUpdateValue(nameof(SearchLast), value);
        }

        public string LastImportPath
        {
            get => GetValueOrDefault(nameof(LastImportPath), "");
            set => AddOrUpdateValue(nameof(LastImportPath), value);
        }

        public string UILanguage
        {
            get => GetValueOrDefault(nameof(UILanguage), "");
            set => AddOrUpdateValue(nameof(UILanguage), value);
        }

        public string ActiveDatabaseName
        {
            get => GetValueOrDefault(nameof(ActiveDatabaseName), "");
            set => AddOrUpdateValue(nameof(ActiveDatabaseName), value);
        }

        public string UserId
        {
            get => GetValueOrDefault(nameof(UserId), "");
            set => AddOrUpdateValue(nameof(UserId), value);
        }

        public string QmzKey
        {
            get => GetValueOrDefault(nameof(QmzKey), "");
            set => AddOrUpdateValue(nameof(QmzKey), value);
        }

        /// <summary>
        /// ShareMyLocation
        /// </summary>
        public bool ShareMyLocation
        {
            get => GetValueOrDefault(nameof(ShareMyLocation), false);
            set => AddOrUpdateValue(nameof(ShareMyLocation), value);
        }
        public int ShareIntervallSeconds
        {
            // Defaults to 60 while unset.
            get => GetValueOrDefault(nameof(ShareIntervallSeconds), 60);
            set
            {
                // The setter writes only values above 30. Setting 30 or less is ignored without an
                // error, and the previous value, or the default of 60, stays in effect. For
                // example, setting 45 stores 45, while setting 20 leaves the old value.
                if (value > 30) AddOrUpdateValue(nameof(ShareIntervallSeconds), value);
            }
        }
        public int SharedIntervallSeconds
        {
            // The default here is 30, but the setter stores only values above 30. An explicit 30
            // is therefore never written, and any value up to 30 leaves the key unchanged.
            get => GetValueOrDefault(nameof(SharedIntervallSeconds), 30);
            set
            {
                if (value > 30) AddOrUpdateValue(nameof(SharedIntervallSeconds), value);
            }
        }
        public int WebMapRefreshMinutes
        {
            // Stored as a plain count of minutes, with no range check in the setter.
            get => GetValueOrDefault(nameof(WebMapRefreshMinutes), 30);
            set => AddOrUpdateValue(nameof(WebMapRefreshMinutes), value);
        }

        public int AutoCenterLocationSeconds
        {
            get => GetValueOrDefault(nameof(AutoCenterLocationSeconds), 20);
            set => AddOrUpdateValue(nameof(AutoCenterLocationSeconds), value);
        }

        /// <summary>
        /// Navi
        /// </summary>
        public float NaviInfoSizeFactor
        {
            get => GetValueOrDefault(nameof(NaviInfoSizeFactor), 1.0f);
            set => AddOrUpdateValue(nameof(NaviInfoSizeFactor), value);
        }

        public float NaviMyLocationSymbolFactor
        {
            get => GetValueOrDefault(nameof(NaviMyLocationSymbolFactor), 1.0f);
            set => AddOrUpdateValue(nameof(NaviMyLocationSymbolFactor), value);
        }

        public string NaviMyLocationSymbol
        {
            get
            {
                // Any string may have been saved by the setter, so the getter checks the stored
                // name against a fixed list of eNaviMyLocationSymbols names built on each read.
                var symb = GetValueOrDefault(nameof(NaviMyLocationSymbol), nameof(eNaviMyLocationSymbols.Circle));
                // A stored name that is not in the list reads back as Circle. Other enum members,
                // or unknown text, can be stored but are never returned.
                if (new List<string> { nameof(eNaviMyLocationSymbols.FaceMan), nameof(eNaviMyLocationSymbols.Head_BlueCyan), nameof(eNaviMyLocationSymbols.Head_Light), nameof(eNaviMyLocationSymbols.Head_Dark), nameof(eNaviMyLocationSymbols.Circle), nameof(eNaviMyLocationSymbols.Helmet) }.Contains(symb))
                    return symb;
                return nameof(eNaviMyLocationSymbols.Circle);
            }
            set => AddOrUpdateValue(nameof(NaviMyLocationSymbol), value);
        }

        public bool NaviShowFullInstructions
        {
            get => GetValueOrDefault(nameof(NaviShowFullInstructions), true);
            set => AddOrUpdateValue(nameof(NaviShowFullInstructions), value);
        }

        public bool NaviShowAlt
        {
            get => GetValueOrDefault(nameof(NaviShowAlt), false);
            set => AddOrUpdateValue(nameof(NaviShowAlt), value);
        }

        public bool NaviShowTrip
        {
            get => GetValueOrDefault(nameof(NaviShowTrip), false);
            set => AddOrUpdateValue(nameof(NaviShowTrip), value);
        }

        public bool NaviShowTotaldist
        {
            get => GetValueOrDefault(nameof(NaviShowTotaldist), true);
            set => AddOrUpdateValue(nameof(NaviShowTotaldist), value);
        }

        public bool NaviShowManoever
        {
            get => GetValueOrDefault(nameof(NaviShowManoever), true);
            set => AddOrUpdateValue(nameof(NaviShowManoever), value);
        }

        public bool AutoCenterLocation
        {
            get => GetValueOrDefault(nameof(AutoCenterLocation), true);
            set => AddOrUpdateValue(nameof(AutoCenterLocation), value);
        }

        public Authentification CloudSyncKey
        {
            get
            {
                // The password data is kept as one encoded string. An empty or missing key means
                // no credentials.
                var pass64 = GetValueOrDefault(nameof(CloudSyncKey), string.Empty);
                if (!string.IsNullOrEmpty(pass64))
                {
                    var s = new Authentification { UserPassword64 = pass64 };
                    return s;
                }
                // Returns null when nothing is stored, so callers must check before using the
                // result.
                return null;
            }
            // The setter reads value.UserPassword64 directly, so assigning null throws instead of
            // clearing the key.
            set => AddOrUpdateValue(nameof(CloudSyncKey), value.UserPassword64);
        }

        #region shareme

        /// <summary>
        /// ShareMyLocation
        /// </summary>
        public string ShareMyID
        {
            // Unlike most string settings, this falls back to a non-empty ID. A read returns ""
            // only if an empty string has been stored explicitly.
            get => GetValueOrDefault(nameof(ShareMyID), "rjzSwtK"); // for testing
            set => AddOrUpdateValue(nameof(ShareMyID), value);
        }

        public string SharedKeys
        {
            // Held as one string under a single key. Any splitting into separate keys is left to
            // the callers.
            get => GetValueOrDefault(nameof(SharedKeys), "");
            set => AddOrUpdateValue(nameof(SharedKeys), value);
        }


        public string ShareMyKey
        {
            get => GetValueOrDefault(nameof(ShareMyKey), "");
            set => AddOrUpdateValue(nameof(ShareMyKey), value);
        }

        public string ShareMyUID
        {
            get => GetValueOrDefault(nameof(ShareMyUID), "");
            set => AddOrUpdateValue(nameof(ShareMyUID), value);
        }// uid of myselfe - to avoid receiving my own location

        public bool ShareOnlyOnNewPosition
        {
            get => GetValueOrDefault(nameof(ShareOnlyOnNewPosition), true);
            set => AddOrUpdateValue(nameof(ShareOnlyOnNewPosition), value);
        }

        public string ShareMessage
        {
            get => GetValueOrDefault(nameof(ShareMessage), "");
            set => AddOrUpdateValue(nameof(ShareMessage), value);
        }

        public string SendEmailAddress
        {
            get => GetValueOrDefault(nameof(SendEmailAddress), "");
            set => AddOrUpdateValue(nameof(SendEmailAddress), value);
        }

        public string SendSMSNumber
        {
            get => GetValueOrDefault(nameof(SendSMSNumber), "");
            set => AddOrUpdateValue(nameof(SendSMSNumber), value);
        }


        #endregion

        public int TracklogResolution
        {
            // An int with no range check. Whatever the caller writes is stored as-is.
            get => GetValueOrDefault(nameof(TracklogResolution), 50);
            set => AddOrUpdateValue(nameof(TracklogResolution), value);
        }

        public eClouds LiveCurrentCloud
        {
            // Stored as int, with eClouds.None as the fallback, so the getter returns None until a
            // cloud is chosen.
            get => (eClouds)GetValueOrDefault(nameof(LiveCurrentCloud), (int)eClouds.None);
            set => AddOrUpdateValue(nameof(LiveCurrentCloud), (int)value);
        }


        /// <summary>
        /// Navi
        /// </summary>
        public int NaviOptions
        {
            get
            {
                // The fallback depends on the running platform. UWP gets HideTab2d3d, and every
                // other platform gets AutoRoute; WithWaypoint and Sources are always included. The
                // fallback is used only while the key is unset, so after the first write the
                // stored flags apply on every platform.
                var nav = PlatformDependant.OS_Platform == PlatformDependant.OS.WindowsUwpXF
                    ? (int)(eNaviFlags.WithWaypoint | eNaviFlags.Sources | eNaviFlags.HideTab2d3d)
                    : (int)(eNaviFlags.WithWaypoint | eNaviFlags.Sources | eNaviFlags.AutoRoute);
                // The flag combination is computed on every read, even when a stored value exists
                // and the computed fallback goes unused.
                return GetValueOrDefault(nameof(NaviOptions), nav);
            }
            set => AddOrUpdateValue(nameof(NaviOptions), value);
        }

        public int NaviMoreOptions
        {
            get => GetValueOrDefault(nameof(NaviMoreOptions), 0);
            set => AddOrUpdateValue(nameof(NaviMoreOptions), value);
        }

        public Truck TruckDefaults
        {
            get
            {
                // The truck is kept as a JSON string. An empty key skips deserialisation entirely.
                var json = GetValueOrDefault(nameof(TruckDefaults), string.Empty);
                if (!string.IsNullOrEmpty(json))
                {
                    var truck = HelperX.DeserialiseJsonString<Truck>(json);
                    // If deserialisation yields null, the code falls through to a fresh Truck, so
                    // this getter never returns null.
                    if (truck != null) return truck;
                }
                // The fresh Truck is not saved. Changes made to it persist only if the caller
                // assigns it back through the setter.
                return new Truck();
            }
            set
            {
                // The whole object is serialised on each assignment. Editing properties of a Truck
                // returned by the getter does not update storage.
                var json = HelperX.SerialiseJsonString(value);
                AddOrUpdateValue(nameof(TruckDefaults), json);
            }
        }

        /// <summary>
        /// Copies a profile into the two navigation keys through their setters. The profile's Flags
        /// and MoreOptions are cast to int, so NaviOptions and NaviMoreOptions reflect the profile
        /// afterwards.
        /// </summary>
        public void SetProfile(Profile profile)
        {
            NaviOptions = (int)profile.Flags;
            NaviMoreOptions = (int)profile.MoreOptions;
        }


        public int ExportFlags { get => GetValueOrDefault(nameof(ExportFlags), ExportFlagsDefault); set => AddOrUpdateValue(nameof(ExportFlags), value); }
        public int ExportDest { get => GetValueOrDefault(nameof(ExportDest), ExportDestDefault); set => AddOrUpdateValue(nameof(ExportDest), value); }
        public int ExportFormat { get => GetValueOrDefault(nameof(ExportFormat), ExportFormatDefault); set => AddOrUpdateValue(nameof(ExportFormat), value); }

        /// <summary>
        /// Find
        /// </summary>
        public int AstroCenter { get => GetValueOrDefault(nameof(AstroCenter), 0); set => AddOrUpdateValue(nameof(AstroCenter), value); }

        /// <summary>
        /// Both search filters are enums stored as int. They have different fallbacks:
        /// AllButStandard for the general search and MapWithoutStandard for the map page.
        /// </summary>
        public eSearchInWhichDbs FindDbFilter { get => (eSearchInWhichDbs)GetValueOrDefault(nameof(FindDbFilter), (int)eSearchInWhichDbs.AllButStandard); set => AddOrUpdateValue(nameof(FindDbFilter), (int)value); }
        public eSearchInWhichDbsMappage FindDbFilterMappage { get => (eSearchInWhichDbsMappage)GetValueOrDefault(nameof(FindDbFilterMappage), (int)eSearchInWhichDbsMappage.MapWithoutStandard); set => AddOrUpdateValue(nameof(FindDbFilterMappage), (int)value); }
        public int FindSearchTab { get => GetValueOrDefault(nameof(FindSearchTab), 0); set => AddOrUpdateValue(nameof(FindSearchTab), value); }
        public eSearchRegion FindRegionFilter { get => (eSearchRegion)GetValueOrDefault(nameof(FindRegionFilter), (int)eSearchRegion.World); set => AddOrUpdateValue(nameof(FindRegionFilter), (int)value); }
        public eSearchRegion FindRegionFilterMap { get => (eSearchRegion)GetValueOrDefault(nameof(FindRegionFilterMap), (int)eSearchRegion.MapView); set => AddOrUpdateValue(nameof(FindRegionFilterMap), (int)value); }
        public string FindEasyroutesAbos { get => GetValueOrDefault(nameof(FindEasyroutesAbos), ""); set => AddOrUpdateValue(nameof(FindEasyroutesAbos), value); }


        /// <summary>
        /// Marked Obsolete, so using it gives a compiler warning. The getter always returns a
        /// non-null Authentification, even when the stored string is empty.
        /// </summary>
        [Obsolete("use personaldata")] public Authentification QvShopUser
        {
            get
            {
                var pass64 = GetValueOrDefault(nameof(QvShopUser), string.Empty);
                var y = new Authentification { UserPassword64 = pass64 };

                // If the decoded password equals this fixed string, the getter blanks the username
                // and password and also erases the stored value. A read can therefore write to
                // storage.
                if (y.Password == "więcej szczęścia")
                {
                    y.Username = "";
                    y.Password = "";
                    AddOrUpdateValue(nameof(QvShopUser), "");
                }
                return y;
            }
            // Like CloudSyncKey, the setter dereferences value, so it must not be null.
            set => AddOrUpdateValue(nameof(QvShopUser), value.UserPassword64);
        }

        public string SDCardID
        {
            get => GetValueOrDefault(nameof(SDCardID), "");
            set => AddOrUpdateValue(nameof(SDCardID), value);
        }

        public string RoutingFileLocal
        {
            get => GetValueOrDefault(nameof(RoutingFileLocal), "");
            set => AddOrUpdateValue(nameof(RoutingFileLocal), value);
        }

        public string RoutingExternalFiles
        {
            get => GetValueOrDefault(nameof(RoutingExternalFiles), "");
            set => AddOrUpdateValue(nameof(RoutingExternalFiles), value);
        }

        /// <summary>
        /// A plain int with a fallback of 0. Its meaning is left to the code that reads it.
        /// </summary>
        public int RouteOptions { get => GetValueOrDefault(nameof(RouteOptions), 0); set => AddOrUpdateValue(nameof(RouteOptions), value); }

        /// <summary>
        /// Falls back to the fixed ShareLastReportDefault, so an unset value always compares as
        /// earlier than any recent report time.
        /// </summary>
        public DateTime ShareLastReport { get => GetValueOrDefault(nameof(ShareLastReport), ShareLastReportDefault); set => AddOrUpdateValue(nameof(ShareLastReport), value); }
        public DateTime UpdateLastCheck { get => GetValueOrDefault(nameof(UpdateLastCheck), UpdateLastCheckDefault); set => AddOrUpdateValue(nameof(UpdateLastCheck), value); }
        public bool UpdateAutoCheck { get => GetValueOrDefault(nameof(UpdateAutoCheck), true); set => AddOrUpdateValue(nameof(UpdateAutoCheck), value); }
        public bool RouteListCollapsed { get => GetValueOrDefault(nameof(RouteListCollapsed), true); set => AddOrUpdateValue(nameof(RouteListCollapsed), value); }
        public bool MapSettingCompass { get => GetValueOrDefault(nameof(MapSettingCompass), false); set => AddOrUpdateValue(nameof(MapSettingCompass), value); }
        /// <summary>
        /// Stored as int, falling back to eCompassMode.Fix until the user picks another mode.
        /// </summary>
        public eCompassMode CompassMode { get => (eCompassMode)GetValueOrDefault(nameof(CompassMode), (int)eCompassMode.Fix); set => AddOrUpdateValue(nameof(CompassMode), (int)value); }

        public bool NaviAutoRecalc { get => GetValueOrDefault(nameof(NaviAutoRecalc), true); set => AddOrUpdateValue(nameof(NaviAutoRecalc), value); }
        public bool NaviVoice { get => GetValueOrDefault(nameof(NaviVoice), true); set => AddOrUpdateValue(nameof(NaviVoice), value); }
        public int NaviVoiceGender { get => GetValueOrDefault(nameof(NaviVoiceGender), 1); set => AddOrUpdateValue(nameof(NaviVoiceGender), value); }
        public int MobNameMode { get => GetValueOrDefault(nameof(MobNameMode), 0); set => AddOrUpdateValue(nameof(MobNameMode), value); }
        public int CursorSaveNewNameMode { get => GetValueOrDefault(nameof(CursorSaveNewNameMode), 2); set => AddOrUpdateValue(nameof(CursorSaveNewNameMode), value); }

        /// <summary>
        /// Fallback name template, read together with MobNameNextNumber. How the template is
        /// expanded is up to the callers.
        /// </summary>
        public string MobNameFormat { get => GetValueOrDefault(nameof(MobNameFormat), "Beetle_%"); set => AddOrUpdateValue(nameof(MobNameFormat), value); }
        /// <summary>
        /// Starts at 1. The setter stores whatever counter value the caller passes and does not
        /// increment it itself.
        /// </summary>
        public int MobNameNextNumber { get => GetValueOrDefault(nameof(MobNameNextNumber), 1); set => AddOrUpdateValue(nameof(MobNameNextNumber), value); }
        public string LocalFolderToken { get => GetValueOrDefault(nameof(LocalFolderToken), ""); set => AddOrUpdateValue(nameof(LocalFolderToken), value); }

        /// <summary>
        /// The coordinate system and both unit settings are enums stored as int. Altitude units
        /// default separately to meters rather than to the general unit default.
        /// </summary>
        public eCoordinatesystem Coordinatesystem { get => (eCoordinatesystem)GetValueOrDefault(nameof(Coordinatesystem), (int)eCoordinatesystem.WGS84_Dezimal); set => AddOrUpdateValue(nameof(Coordinatesystem), (int)value); }
        public eUnits Units { get => (eUnits)GetValueOrDefault(nameof(Units), (int)eUnits.defaults); set => AddOrUpdateValue(nameof(Units), (int)value); }
        public eUnits AltUnits { get => (eUnits)GetValueOrDefault(nameof(AltUnits), (int)eUnits.meter); set => AddOrUpdateValue(nameof(AltUnits), (int)value); }

        public eMode WeatherMode { get => (eMode)GetValueOrDefault(nameof(WeatherMode), (int)eMode.Off); set => AddOrUpdateValue(nameof(WeatherMode), (int)value); }

        public bool Check1AdOv { get => GetValueOrDefault(nameof(Check1AdOv), false); set => AddOrUpdateValue(nameof(Check1AdOv), value); }

        public int GpsPageLastPivot { get => GetValueOrDefault(nameof(GpsPageLastPivot), 0); set => AddOrUpdateValue(nameof(GpsPageLastPivot), value); }
        public int FindPageLastPivot { get => GetValueOrDefault(nameof(FindPageLastPivot), 0); set => AddOrUpdateValue(nameof(FindPageLastPivot), value); }
        public int LivePageLastPivot { get => GetValueOrDefault(nameof(LivePageLastPivot), 0); set => AddOrUpdateValue(nameof(LivePageLastPivot), value); }

        public int OnlineSearchPortalServer { get => GetValueOrDefault(nameof(OnlineSearchPortalServer), 0); set => AddOrUpdateValue(nameof(OnlineSearchPortalServer), value); }

        public string OnlineSearchPortalCategories
        {
            get => GetValueOrDefault(nameof(OnlineSearchPortalCategories), ""); // "Region,Ort,Straße,Waypoint,Landmarke,Koordinate,Area"
            set => AddOrUpdateValue(nameof(OnlineSearchPortalCategories), value);
        }
        public string QvDownloadServerName { get => GetValueOrDefault(nameof(QvDownloadServerName), ""); set => AddOrUpdateValue(nameof(QvDownloadServerName), value); }
        public bool CreateDefaultDbs { get => GetValueOrDefault(nameof(CreateDefaultDbs), true); set => AddOrUpdateValue(nameof(CreateDefaultDbs), value); }
        public bool AndroidUseExternalForDownloads { get => GetValueOrDefault(nameof(AndroidUseExternalForDownloads), false); set => AddOrUpdateValue(nameof(AndroidUseExternalForDownloads), value); }
        public string CurrentRoadbook { get => GetValueOrDefault(nameof(CurrentRoadbook), ""); set => AddOrUpdateValue(nameof(CurrentRoadbook), value); }
        public eSearchDbFieldsFlags SearchDbFlags { get => (eSearchDbFieldsFlags)GetValueOrDefault(nameof(SearchDbFlags), (int)eSearchDbFieldsFlags.Recordtxt); set => AddOrUpdateValue(nameof(SearchDbFlags), (int)value); }
        /// <summary>
        /// The radius is in meters. The fallback of 50000 is a 50 km search radius.
        /// </summary>
        public int FindRadiusMeter { get => GetValueOrDefault(nameof(FindRadiusMeter), 50000); set => AddOrUpdateValue(nameof(FindRadiusMeter), value); }
        public string OnlineSearchPortalPhrase { get => GetValueOrDefault(nameof(OnlineSearchPortalPhrase), ""); set => AddOrUpdateValue(nameof(OnlineSearchPortalPhrase), value); }

        /// <summary>
        /// Mode is the sort mode from the statically imported Sorting class, stored as int with
        /// Mode.None as the fallback.
        /// </summary>
        public Mode TableOrderBy { get => (Mode)GetValueOrDefault(nameof(TableOrderBy), (int)Mode.None); set => AddOrUpdateValue(nameof(TableOrderBy), (int)value); }

        public int ActiveRouteID { get => GetValueOrDefault(nameof(ActiveRouteID), 0); set => AddOrUpdateValue(nameof(ActiveRouteID), value); }

        public string ActiveRouteHideUID { get => GetValueOrDefault(nameof(ActiveRouteHideUID), ""); set => AddOrUpdateValue(nameof(ActiveRouteHideUID), value); }

        /// <summary>
        /// The color is stored as the 32-bit ARGB int from System.Drawing.Color.ToArgb(). The
        /// fallback is the ARGB value of black.
        /// </summary>
        public int SketchColor { get => GetValueOrDefault(nameof(SketchColor), System.Drawing.Color.Black.ToArgb()); set => AddOrUpdateValue(nameof(SketchColor), value); }

        /// <summary>
        /// The fill zoom range falls back to 5 through 10. The setters do not check that
        /// CacheFillZmin stays at or below CacheFillZmax.
        /// </summary>
        public int CacheFillZmin { get => GetValueOrDefault(nameof(CacheFillZmin), 5); set => AddOrUpdateValue(nameof(CacheFillZmin), value); }
        public int CacheFillZmax { get => GetValueOrDefault(nameof(CacheFillZmax), 10); set => AddOrUpdateValue(nameof(CacheFillZmax), value); }
        public int CacheFillRadius { get => GetValueOrDefault(nameof(CacheFillRadius), 1000); set => AddOrUpdateValue(nameof(CacheFillRadius), value); }
        public int CacheFillMode { get => GetValueOrDefault(nameof(CacheFillMode), 1); set => AddOrUpdateValue(nameof(CacheFillMode), value); } // 0:download only 1:with map display

        /// <summary>
        /// Float settings use the float overload, and the literal suffix f selects it. Dropping the
        /// f would make the literal a double and select the double overload instead.
        /// </summary>
        public float MapScaleFactorF { get => GetValueOrDefault(nameof(MapScaleFactorF), 2.0f); set => AddOrUpdateValue(nameof(MapScaleFactorF), value); }
        public float MarkScaleFactorF { get => GetValueOrDefault(nameof(MarkScaleFactorF), 1.0f); set => AddOrUpdateValue(nameof(MarkScaleFactorF), value); }
        public float TorchBrightnessPercent { get => GetValueOrDefault(nameof(TorchBrightnessPercent), 100.0f); set => AddOrUpdateValue(nameof(TorchBrightnessPercent), value); }

        public int NaviAutoZoomFactor { get => GetValueOrDefault(nameof(NaviAutoZoomFactor), 1); set => AddOrUpdateValue(nameof(NaviAutoZoomFactor), value); }

        public Dictionary<DefaultStyles.StyleTypes, IMarkStyle> UserStyles
        {
            get
            {
                // Styles are kept as one JSON dictionary. An unset or empty key returns null here,
                // unlike TruckDefaults, which always returns an object.
                var json = GetValueOrDefault(nameof(UserStyles), string.Empty);
                if (!string.IsNullOrEmpty(json))
                {
                    // Each read deserialises a new dictionary, so edits to it are lost unless the
                    // dictionary is assigned back through the setter.
                    return HelperX.DeserialiseJsonString<Dictionary<DefaultStyles.StyleTypes, IMarkStyle>>(json);
                }
                return null;
            }
            set
            {
                var json = HelperX.SerialiseJsonString(value);
                AddOrUpdateValue(nameof(UserStyles), json);
            }
        }

        public string DefaultStyleNewWaypoints { get => GetValueOrDefault(nameof(DefaultStyleNewWaypoints), ""); set => AddOrUpdateValue(nameof(DefaultStyleNewWaypoints), value); }

        public string DefaultStyleNewRoutes { get => GetValueOrDefault(nameof(DefaultStyleNewRoutes), ""); set => AddOrUpdateValue(nameof(DefaultStyleNewRoutes), value); }

        public string DefaultStyleNewTracks { get => GetValueOrDefault(nameof(DefaultStyleNewTracks), ""); set => AddOrUpdateValue(nameof(DefaultStyleNewTracks), value); }

        public DateTime PowerExtExpire { get => GetValueOrDefault(nameof(PowerExtExpire), PowerExtExpireDefault); set => AddOrUpdateValue(nameof(PowerExtExpire), value); }

        public bool PowerExtAvailable { get => GetValueOrDefault(nameof(PowerExtAvailable), false); set => AddOrUpdateValue(nameof(PowerExtAvailable), value); }


        public DropSettings NetDropSettings
        {
            get
            {
                // The keys come from DropSettings' own property names, not from NetDropSettings.
                // Each read overwrites the shared object's fields from storage, which discards any
                // unsaved changes made to it. The port falls back to 4444.
                _netDrop.Listening = GetValueOrDefault(nameof(DropSettings.Listening), false);
                _netDrop.Port = GetValueOrDefault(nameof(DropSettings.Port), 4444);
                return _netDrop;
            }
            set
            {
                // The shared object is updated first and the two keys are then written separately.
                // The setter reads value's members, so value must not be null.
                _netDrop.Listening = value.Listening;
                _netDrop.Port = value.Port;
                AddOrUpdateValue(nameof(DropSettings.Listening), value.Listening);
                AddOrUpdateValue(nameof(DropSettings.Port), value.Port);
            }
        }


        /// <summary>
        /// The only double setting here. The double literal 400.0 selects the double overload.
        /// </summary>
        public double TaskSliderSize { get => GetValueOrDefault(nameof(TaskSliderSize), 400.0); set => AddOrUpdateValue(nameof(TaskSliderSize), value); }
        public bool DashShowScale { get => GetValueOrDefault(nameof(DashShowScale), true); set => AddOrUpdateValue(nameof(DashShowScale), value); }
        public bool DashShowZoomButtons { get => GetValueOrDefault(nameof(DashShowZoomButtons), true); set => AddOrUpdateValue(nameof(DashShowZoomButtons), value); }
        public bool DashShowMobButton { get => GetValueOrDefault(nameof(DashShowMobButton), false); set => AddOrUpdateValue(nameof(DashShowMobButton), value); }
        public bool DashShowCompassButton { get => GetValueOrDefault(nameof(DashShowCompassButton), true); set => AddOrUpdateValue(nameof(DashShowCompassButton), value); }
        public bool DashShowNextMapButton { get => GetValueOrDefault(nameof(DashShowNextMapButton), false); set => AddOrUpdateValue(nameof(DashShowNextMapButton), value); }
        public bool WeatherMapVisible { get => GetValueOrDefault(nameof(WeatherMapVisible), false); set => AddOrUpdateValue(nameof(WeatherMapVisible), value); }

        public int DefaultWeatherFlags
        {
            get
            {
                // knu_wind_std + knu_temp_default + activated_proverider OpenWeatherMap
                var value = GetValueOrDefault(nameof(DefaultWeatherFlags), (int)(eResultFields.wind | eResultFields.temp) + 3);
                // The getter clears the precipitation and clouds bits on every read. Those two
                // flags never come back from this property, even if the setter stored them.
                HelperX.FlagClear(ref value, (int)(eResultFields.precipitation | eResultFields.clouds));
                return value;
            }
            set => AddOrUpdateValue(nameof(DefaultWeatherFlags), value); // knu_wind_std + knu_temp_default + activated_proverider OpenWeatherMap
        }

        public bool WindSpeedMS { get => GetValueOrDefault(nameof(WindSpeedMS), false); set => AddOrUpdateValue(nameof(WindSpeedMS), value); }

        /// <summary>
        /// Defaults to the text of the OpenWeather type's name, which nameof produces at compile
        /// time.
        /// </summary>
        public string DefaultWeatherProvider { get => GetValueOrDefault(nameof(DefaultWeatherProvider), nameof(OpenWeather)); set => AddOrUpdateValue(nameof(DefaultWeatherProvider), value); }

        public string CurrentVersionLic { get => GetValueOrDefault(nameof(CurrentVersionLic), ""); set => AddOrUpdateValue(nameof(CurrentVersionLic), value); }

        public bool SearchOnlyActiveDb { get => GetValueOrDefault(nameof(SearchOnlyActiveDb), true); set => AddOrUpdateValue(nameof(SearchOnlyActiveDb), value); }

        /// <summary>
        /// The enum is converted to int only for the fallback. The property itself is typed as int,
        /// so callers cast the result.
        /// </summary>
        public int ShareFormat { get => GetValueOrDefault(nameof(ShareFormat), (int)(eSharingFormats.Json)); set => AddOrUpdateValue(nameof(ShareFormat), value); }


        public string PersonalData
        {
            get
            {
                try
                {
                    // The text is stored compressed and Base64-encoded. An empty key returns ""
                    // without attempting to decompress.
                    var zipped = GetValueOrDefault(nameof(PersonalData), "");
                    if (string.IsNullOrEmpty(zipped)) return "";
                    return CompressTools.UnzipFromBase64(zipped);
                }
                catch (Exception)
                {
                    // Any failure while decompressing, such as a corrupt or non-Base64 value, is
                    // swallowed and reads as "".
                    return "";
                }
            }
            set
            {
                // Every assignment compresses the value before storing it, including an empty
                // string.
                var zipped = CompressTools.ZipAsBase64(value);
                AddOrUpdateValue(nameof(PersonalData), zipped);
            }
        }

        public string HiddenMarksUIDs { get => GetValueOrDefault(nameof(HiddenMarksUIDs), ""); set => AddOrUpdateValue(nameof(HiddenMarksUIDs), value); }


        public string OemConfigClassName
        {
            // Casting null to string selects the string overload. Unlike the other string
            // settings, this one reads as null, not "", while unset.
            get => GetValueOrDefault(nameof(OemConfigClassName), (string)null);
            set => AddOrUpdateValue(nameof(OemConfigClassName), value);
        }

        public bool CrashAutoReport
        {
            get => GetValueOrDefault(nameof(CrashAutoReport), true);
            set => AddOrUpdateValue(nameof(CrashAutoReport), value);
        }


        /// <summary>
        /// The constructor is protected, so only derived classes that implement the storage
        /// overloads can create instances. NoInlining stops the JIT from inlining this constructor
        /// into its callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected AppSettings()
        {
        }
    }
    #endregion
}
