/*
 * Supplies the application's fixed settings through the IAppConfiguration interface: product
 * editions, the standard database list, map layers, routing profiles, download locations and a
 * list of earlier setups. The constructor calls Initialize first, then fills the readonly fields
 * and, as its last step, stores itself in a static field that IsInstanceNull and GetInstance read.
 * Getters for fields the constructor never sets return the type default, null or false. Maps is
 * built on first read and cached, while the list-valued properties further down build a new list
 * on every read. The static helpers near the end are thin wrappers that take and return object and
 * cast to the library types they forward to.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanraVia.Db;
using static LanraVia.Db.DefaultDbs;
using LanraVia.Localization;
using LanraVia.Navi;
using LanraVia.Navi.Profiles;
using LanraVia.Packages;
using static LanraVia.Packages.QvFiles;
using LanraVia.Portal;
using LanraVia.Search;
using LanraVia.User;
using BelviVo.UI.Map;
// ReSharper disable once CheckNamespace
using BelviVo;
using Imaging;
using Db = LanraVia.Db;

namespace BelviVo.Oem
{
    /// <summary>
    /// Implements IAppConfiguration, mostly by returning values fixed in the constructor or built
    /// on demand inside the getters.
    /// </summary>
    internal class AppConfiguration : IAppConfiguration
    {
        /// <summary>
        /// Edition returned by None; it is kept apart from allQvxVersions and is not one of its
        /// entries.
        /// </summary>
        private readonly IProductEdition none;
        /// <summary>
        /// Six editions in constructor order, with Basic first and Custom last; AllQvxVersions
        /// returns this same list object, so any change a caller makes is seen by every later
        /// reader.
        /// </summary>
        private readonly List<IProductEdition> allQvxVersions;
        private readonly string updateXml;
        private readonly string updateTxt;
        private readonly string wikiBase;
        private readonly bool allowDemo;
        private readonly bool showControlsNotAllowed;
        private readonly bool fullAccountDialog;
        private readonly string icon;
        private readonly string rootFolder;
        private readonly string impressum;
        private readonly string appName;
        private readonly string shopName;
        private readonly string shopRenewalCoupon;
        /// <summary>
        /// Default database types, five entries; StandardDbs hands out this list itself, not a
        /// copy.
        /// </summary>
        private readonly List<DbType> standardDbs;
        /// <summary>
        /// Copied once from a StandardEdition, so it holds that edition's value whichever edition
        /// is active later.
        /// </summary>
        private readonly int maxCountDbs;
        /// <summary>
        /// Not readonly because the Maps getter fills it on first read; it stays null until then.
        /// </summary>
        private List<IMarkEx> maps;
        private readonly SearchParameter defaultSearchParameter;
        /// <summary>
        /// Edition returned by TrialVersion, created once in the constructor.
        /// </summary>
        private readonly IProductEdition trialVersion;

        /// <summary>
        /// The editions start with the one that has no capabilities (only Basic); a licence read
        /// later replaces it through ModuleCatalog.FromLicense.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AppConfiguration()
        {
            // Runs before any edition or list is created, so whatever Bootstrap.HvQyAz prepares is
            // already in place when the edition constructors below run.
            Initialize();
            none = new BasicEdition2();
            trialVersion = new TrialVersion();
            // The order here is the order callers see when they walk or index AllQvxVersions.
            allQvxVersions = new List<IProductEdition> { new BasicEdition(), new StandardEdition(), new ProEdition(), new PremiumEdition(), new LimitedEdition(), new CustomEdition() };
            // nameof is resolved at compile time to the text BelviVo, and rootFolder reuses that
            // same value.
            appName = nameof(BelviVo);
            rootFolder = appName;
            standardDbs = new List<DbType> { DbType.MyData, DbType.GpsOnline, DbType.SharedLocations, DbType.OnlineMapsPois, DbType.MyMaps };
            // This StandardEdition is a separate object from the one in allQvxVersions; it is
            // built only so its MaxCountDbs can be read.
            maxCountDbs = new StandardEdition().MaxCountDbs;
            defaultSearchParameter = new SearchParameter();
            // Set last, so GetInstance sees an object only after all fields above are assigned;
            // building a second AppConfiguration replaces the stored one.
            instance = this;
        }

        public IProductEdition TrialVersion => trialVersion;

        /// <summary>
        /// No trial key is configured; callers get null.
        /// </summary>
        public string TrialKey => null;

        public string Homepage => null;

        /// <summary>
        /// Each read allocates a new empty array, so the result is never null and has length zero.
        /// </summary>
        public string[] ShopProductIds => new string[0];

        public IProductEdition None => none;

        public List<IProductEdition> AllQvxVersions => allQvxVersions;

        public string UpdateXml => updateXml;

        public string UpdateTxt => updateTxt;

        public string WikiBase => wikiBase;

        public bool AllowDemo => allowDemo;

        public bool ShowControlsNotAllowed => showControlsNotAllowed;

        public bool FullAccountDialog => fullAccountDialog;

        public string Icon => icon;

        public string RootFolder => rootFolder;

        public string Impressum => impressum;

        public string AppName => appName;

        public string ShopName => shopName;

        /// <summary>
        /// Builds a display string from resource texts: a non-empty argument is appended to the
        /// resource text for 17168. A null or empty argument yields the text for 44704 followed by
        /// one of two further resource texts, picked by LocalizedStrings.IsGerman.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string Localize(string a)
        {
            if (!string.IsNullOrEmpty(a))
            {
                return StringResources.aJl2(17168) + a;
            }
            else
            {
                return StringResources.aJl2(44704) + (LanraVia.Localization.LocalizedStrings.IsGerman ? StringResources.aJl2(44796) : StringResources.aJl2(44768));
            }
        }

        /// <summary>
        /// Puts ShopName into the AccountWelcome format text; because shopName is never assigned
        /// here, it is formatted as empty text.
        /// </summary>
        public string ShopWelcome => string.Format((string) LanraVia.Localization.AppResources.AccountWelcome, (object) this.ShopName);

        public string ShopRenewalCoupon => shopRenewalCoupon;

        /// <summary>
        /// Adds nothing, so the menu collection passed in is left exactly as it was.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BuildMenu(Eto.Forms.MenuItemCollection a)
        {
        }

        public List<DbType> StandardDbs => standardDbs;

        public int MaxCountDbs => maxCountDbs;

        /// <summary>
        /// Hands all three arguments to OnlineMapsPoisQv.CheckCreateContent, so whatever that call
        /// writes to c is what the caller gets back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResolveText(ViewModel a, bool b, out string c)
        {
            OnlineMapsPoisQv.CheckCreateContent(a, b, out c);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public QvFiles.Server GetPackageServer(Authentification a)
        {
            // Takes the server from MyQvShopMapsServer and applies the caller's authentication to
            // it before returning it, so callers receive a server already carrying credentials a.
            QvFiles.Server b = QvShopCommercialMaps.MyQvShopMapsServer;
            QvShopCommercialMaps.SetAuthentification64(b, a);
            return b;
        }

        /// <summary>
        /// The cast requires AccountManager to be a LicenseManager at runtime; any other type
        /// throws InvalidCastException when this property is read.
        /// </summary>
        public string GetTourenPortalUser => ((LicenseManager)QvxApp.AccountManager).GetUserPassword((eSearchWhere)5);

        /// <summary>
        /// Static so it can run before any instance exists; the constructor calls it as its first
        /// step.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Initialize()
        {
            Bootstrap.HvQyAz();
        }

        public List<IMarkEx> Maps
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Built only while maps is null; every later read returns the same cached list, so
                // changes a caller makes to it persist.
                if (maps == null)
                {
                    AppConfiguration owner = this;
                    // The first four entries, at indexes 0 to 3, are map marks looked up by key
                    // from MoreLayer.
                    var layers = new List<IMarkEx>
                    {
                        MoreLayer.GetMapMark("audioWeather"), // Weather
                        MoreLayer.GetMapMark("audioRadarIcons"), // Marker
                        MoreLayer.GetMapMark("audioCongestion"), // Congestions
                        MoreLayer.GetMapMark("audioCapture")  // Capture
                    };
                    var target = layers;
                    // Index 4 is a terrain drawing on layer 10001 with a legend image attached;
                    // the unchecked cast lets a flag value with the top bit set fit into an int.
                    var drawingEx = new DrawingEx(
                        new Drawing()
                        {
                            Name = "rsource://terrain:de/Gelaeende320.png.QvDraw", // Terrain
                            Info = "overviewTxtTerrain",
                            Source = "querview://app.img/radar_DEM.png",
                            Layer = 10001,
                            Flags = unchecked((int)0x80000050),
                        }, null)
                    { LegendFile = "masterlegend.png", };
                    target.Add(drawingEx);
                    // Index 5 is deliberately null, so code that walks Maps has to allow null
                    // entries.
                    layers.Add(null);
                    layers.Add(MoreLayer.GetMapMark("audioHandMarker")); // HandMarker
                    // Index 7 takes its name from an enum value's ToString. If that value matches
                    // no single named member, ToString returns a flag combination or the number as
                    // text instead. Its layer 0x2711 equals 10001, the same layer as the terrain
                    // drawing.
                    layers.Add(new DrawingEx(new Drawing()
                    {
                        Name = unchecked((EnumsConsts.InternalLayer)0x80400000).ToString(),
                        Flags = unchecked((int)0x80400010),
                        Layer = 0x2711,
                    }, null));
                    // owner is this object, so the finished list is cached in the instance's own
                    // field; the list ends with eight entries.
                    owner.maps = layers;
                }
                return maps;
            }
        }

        /// <summary>
        /// Returns the resource text as object, so callers have to cast it back to string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetString(int a)
        {
            return StringResources.aJl2(a);
        }

        /// <summary>
        /// Passes the token to TypeResolver.bvQyaC and returns its type handle unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static RuntimeTypeHandle ResolveTypeHandle(int token)
        {
            return TypeResolver.bvQyaC(token);
        }

        /// <summary>
        /// Turns a handle from ResolveTypeHandle into a Type through the framework call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Type GetTypeFromHandle(RuntimeTypeHandle a)
        {
            return Type.GetTypeFromHandle(a);
        }

        /// <summary>
        /// Enum.GetValues returns an Array of the enum's values, here typed as object; a Type that
        /// is not an enum throws ArgumentException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetEnumValues(Type a)
        {
            return Enum.GetValues(a);
        }

        /// <summary>
        /// c must be a string or null; any other object throws InvalidCastException before
        /// NaviGraphhopper.SetApiKey is reached.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetGraphhopperApiKey(NaviGraphhopper.eApiKey a, bool b, object c)
        {
            NaviGraphhopper.SetApiKey(a, b, (string)c);
        }

        /// <summary>
        /// Same casting rule as the Graphhopper setter: a must be a string or null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetBingApiKey(object a, bool b)
        {
            NaviBing.SetApiKey((string)a, b);
        }

        /// <summary>
        /// Written only by the constructor; stays null until the first AppConfiguration is built.
        /// </summary>
        private static AppConfiguration instance;
        /// <summary>
        /// Lets callers check for a null instance before they call GetInstance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsInstanceNull()
        {
            return instance == null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static AppConfiguration GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Casts first, so a non-string argument throws rather than returning false; null and the
        /// empty string both give true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsEmptyString(object a)
        {
            return string.IsNullOrEmpty((string)a);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsGerman()
        {
            return LocalizedStrings.IsGerman;
        }

        /// <summary>
        /// string.Concat treats a null argument as empty, so ConcatStrings(null, "x") returns "x".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatStrings(object a, object b)
        {
            return string.Concat((string)a, (string)b);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetAccountWelcome()
        {
            return AppResources.AccountWelcome;
        }

        /// <summary>
        /// Formats one argument into a, the same way ShopWelcome does.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatString(object a, object b)
        {
            return string.Format((string)a, b);
        }

        /// <summary>
        /// The same authentication step GetPackageServer performs, but for callers that hold the
        /// server and credentials only as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetShopAuthentication(object a, object b)
        {
            QvShopCommercialMaps.SetAuthentification64((QvFiles.Server)a, (Authentification)b);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetAccountManager()
        {
            return QvxApp.AccountManager;
        }

        /// <summary>
        /// A new list of eight profiles is built on every read, so callers may change it without
        /// affecting later reads.
        /// </summary>
        public List<Profile> RoutingProfiles => new List<Profile>()
        {
           new Profile((OptionFlags)16),
           new Profile((OptionFlags)2097152),
           new Profile((OptionFlags)2),
           new Profile((OptionFlags)16384),
           new Profile((OptionFlags)32),
           new Profile((OptionFlags)67108864),
           new Profile((OptionFlags)4),
           new Profile((OptionFlags)4194304)
        };

        /// <summary>
        /// Five profiles, each also present in RoutingProfiles; the three flag values missing here
        /// are 2, 16384 and 32.
        /// </summary>
        public List<Profile> RoutingProfilesNoSubscription => new List<Profile>()
        {
           new Profile((OptionFlags)16),
           new Profile((OptionFlags)2097152),
           new Profile((OptionFlags)67108864),
           new Profile((OptionFlags)4),
           new Profile((OptionFlags)4194304)
        };

        /// <summary>
        /// Empty, so no UI element is hidden by this configuration; a fresh list is returned on
        /// each read.
        /// </summary>
        public List<string> UIElementsNotVisible => new List<string>()
        {
        };

        /// <summary>
        /// A new Profile is created on each read from a single combined flag value.
        /// </summary>
        public LanraVia.Navi.Profiles.Profile DefaultRoutingProfile => new LanraVia.Navi.Profiles.Profile((LanraVia.Navi.Profiles.OptionFlags) 4194944);
        /// <summary>
        /// Unlike the profile properties, this returns the one SearchParameter made in the
        /// constructor, so changes to it are shared by every caller.
        /// </summary>
        public SearchParameter DefaultSearchParameter => defaultSearchParameter;

        /// <summary>
        /// Each of these four link properties fetches its resource text again on every read;
        /// nothing is cached.
        /// </summary>
        public string InstallDownloadPath => (string)StringResources.aJl2(45600);

        public string InstallerMac => StringResources.aJl2(45680);

        public string InstallerWin => StringResources.aJl2(45724);

        public string PrivacyLink => (string)StringResources.aJl2(45764);

        /// <summary>
        /// A new list is built on every read, in ascending Version order, and each entry takes its
        /// Download from its own resource number.
        /// </summary>
        public List<ReleaseInfo> AllPreviousSetups => new List<ReleaseInfo>() {
            new ReleaseInfo() { Version = new Version(1, 0, 7, 13), Date = new DateTime(2020, 06, 26), Download = StringResources.aJl2(45842)},
            new ReleaseInfo() { Version = new Version(1, 0, 7, 14), Date = new DateTime(2020, 08, 18), Download = StringResources.aJl2(45864)},
            new ReleaseInfo() { Version = new Version(1, 0, 7, 15), Date = new DateTime(2020, 08, 19), Download = StringResources.aJl2(45886)},
            new ReleaseInfo() { Version = new Version(1, 0, 7, 16), Date = new DateTime(2020, 08, 24), Download = StringResources.aJl2(45908)},
            new ReleaseInfo() { Version = new Version(1, 0, 7, 17), Date = new DateTime(2020, 08, 28), Download = StringResources.aJl2(45930)},
            new ReleaseInfo() { Version = new Version(1, 0, 7, 18), Date = new DateTime(2020, 08, 31), Download = StringResources.aJl2(45952)},
            new ReleaseInfo() { Version = new Version(1, 0, 7, 20), Date = new DateTime(2020, 09, 11), Download = StringResources.aJl2(45974)},
            new ReleaseInfo() { Version = new Version(1, 0, 7, 21), Date = new DateTime(2020, 09, 15), Download = StringResources.aJl2(45996)},
            new ReleaseInfo() { Version = new Version(1, 0, 7, 22), Date = new DateTime(2020, 10, 30), Download = StringResources.aJl2(46018)},
            new ReleaseInfo() { Version = new Version(1, 0, 7, 23), Date = new DateTime(2020, 11, 08), Download = StringResources.aJl2(46040)},
            new ReleaseInfo() { Version = new Version(1, 0, 7, 24), Date = new DateTime(2020, 11, 21), Download = StringResources.aJl2(46062)},
            new ReleaseInfo() { Version = new Version(1, 0, 7, 25), Date = new DateTime(2020, 11, 22), Download = StringResources.aJl2(46084)},
            new ReleaseInfo() { Version = new Version(1, 0, 7, 26), Date = new DateTime(2020, 11, 30), Download = StringResources.aJl2(46106)},
            new ReleaseInfo() { Version = new Version(1, 0, 7, 27), Date = new DateTime(2020, 01, 12), Download = StringResources.aJl2(46128)},
            new ReleaseInfo() { Version = new Version(1, 0, 7, 28), Date = new DateTime(2020, 02, 12), Download = StringResources.aJl2(46150)},
            new ReleaseInfo() { Version = new Version(1, 0, 7, 29), Date = new DateTime(2020, 05, 12), Download = StringResources.aJl2(46172)},
            new ReleaseInfo() { Version = new Version(1, 0, 8, 2), Date = new DateTime(2020, 07, 12), Download = StringResources.aJl2(46194)},
            new ReleaseInfo() { Version = new Version(1, 0, 8, 3), Date = new DateTime(2020, 12, 17), Download = StringResources.aJl2(46216)},
            new ReleaseInfo() { Version = new Version(1, 0, 8, 4), Date = new DateTime(2020, 12, 22), Download = StringResources.aJl2(46238)},
            new ReleaseInfo() { Version = new Version(1, 0, 8, 5), Date = new DateTime(2020, 12, 26), Download = StringResources.aJl2(46260)},
            new ReleaseInfo() { Version = new Version(1, 0, 8, 6), Date = new DateTime(2021, 01, 15), Download = StringResources.aJl2(46282)},
            new ReleaseInfo() { Version = new Version(1, 0, 8, 7), Date = new DateTime(2021, 01, 17), Download = StringResources.aJl2(46304)},
            new ReleaseInfo() { Version = new Version(1, 0, 9, 0), Date = new DateTime(2021, 01, 26), Download = StringResources.aJl2(46326)},
            new ReleaseInfo() { Version = new Version(1, 0, 9, 1), Date = new DateTime(2021, 01, 27), Download = StringResources.aJl2(46348)},
            new ReleaseInfo() { Version = new Version(1, 0, 9, 2), Date = new DateTime(2021, 01, 28), Download = StringResources.aJl2(46370)},
            new ReleaseInfo() { Version = new Version(1, 0, 9, 3), Date = new DateTime(2021, 01, 29), Download = StringResources.aJl2(46392)},
            new ReleaseInfo() { Version = new Version(1, 0, 9, 4), Date = new DateTime(2021, 01, 30), Download = StringResources.aJl2(46414)},
            new ReleaseInfo() { Version = new Version(1, 0, 9, 5), Date = new DateTime(2021, 02, 04), Download = StringResources.aJl2(46436)},
            new ReleaseInfo() { Version = new Version(1, 0, 9, 6), Date = new DateTime(2021, 02, 05), Download = StringResources.aJl2(46458)},
            new ReleaseInfo() { Version = new Version(1, 0, 9, 7), Date = new DateTime(2021, 02, 12), Download = StringResources.aJl2(46480)},
            new ReleaseInfo() { Version = new Version(1, 0, 9, 8), Date = new DateTime(2021, 02, 18), Download = StringResources.aJl2(46502)},
            new ReleaseInfo() { Version = new Version(1, 0, 9, 9), Date = new DateTime(2021, 03, 03), Download = StringResources.aJl2(46524)},
            new ReleaseInfo() { Version = new Version(1, 0, 9, 10), Date = new DateTime(2021, 03, 12), Download = StringResources.aJl2(46546)},
            new ReleaseInfo() { Version = new Version(1, 0, 9, 11), Date = new DateTime(2021, 03, 17), Download = StringResources.aJl2(46568)},
            new ReleaseInfo() { Version = new Version(1, 0, 9, 12), Date = new DateTime(2021, 05, 03), Download = StringResources.aJl2(46590)},
            new ReleaseInfo() { Version = new Version(1, 0, 9, 14), Date = new DateTime(2021, 05, 08), Download = StringResources.aJl2(46612)},
            new ReleaseInfo() { Version = new Version(1, 0, 9, 15), Date = new DateTime(2021, 05, 10), Download = StringResources.aJl2(46634)},
            new ReleaseInfo() { Version = new Version(1, 0, 9, 16), Date = new DateTime(2021, 05, 16), Download = StringResources.aJl2(46656)},
            new ReleaseInfo() { Version = new Version(1, 0, 9, 17), Date = new DateTime(2021, 05, 17), Download = StringResources.aJl2(46678)},
            new ReleaseInfo() { Version = new Version(1, 0, 9, 18), Date = new DateTime(2021, 05, 18), Download = StringResources.aJl2(46700)},
            new ReleaseInfo() { Version = new Version(1, 0, 9, 19), Date = new DateTime(2021, 05, 26), Download = StringResources.aJl2(46722)},
            new ReleaseInfo() { Version = new Version(1, 0, 10, 1), Date = new DateTime(2021, 05, 31), Download = StringResources.aJl2(46744)},
            new ReleaseInfo() { Version = new Version(1, 0, 10, 2), Date = new DateTime(2021, 06, 01), Download = StringResources.aJl2(46766)},
            new ReleaseInfo() { Version = new Version(1, 0, 10, 3), Date = new DateTime(2021, 06, 04), Download = StringResources.aJl2(46788)},
            new ReleaseInfo() { Version = new Version(1, 0, 10, 4), Date = new DateTime(2021, 07, 26), Download = StringResources.aJl2(46810)},
            new ReleaseInfo() { Version = new Version(1, 0, 10, 5), Date = new DateTime(2021, 08, 21), Download = StringResources.aJl2(46832)},
            new ReleaseInfo() { Version = new Version(1, 0, 11, 0), Date = new DateTime(2021, 11, 11), Download = StringResources.aJl2(46854)},
            new ReleaseInfo() { Version = new Version(1, 0, 11, 1), Date = new DateTime(2021, 11, 13), Download = StringResources.aJl2(46876)},
            new ReleaseInfo() { Version = new Version(1, 0, 11, 2), Date = new DateTime(2021, 11, 14), Download = StringResources.aJl2(46898)},
            new ReleaseInfo() { Version = new Version(1, 0, 11, 3), Date = new DateTime(2021, 11, 18), Download = StringResources.aJl2(46920)},
            new ReleaseInfo() { Version = new Version(1, 0, 12, 0), Date = new DateTime(2021, 11, 18), Download = StringResources.aJl2(46942)},
            new ReleaseInfo() { Version = new Version(1, 0, 13, 0), Date = new DateTime(2022, 04, 15), Download = StringResources.aJl2(46964)},
            new ReleaseInfo() { Version = new Version(1, 0, 13, 1), Date = new DateTime(2022, 04, 16), Download = StringResources.aJl2(46986)},
            new ReleaseInfo() { Version = new Version(1, 0, 14, 1), Date = new DateTime(2022, 04, 21), Download = StringResources.aJl2(47008)},
            new ReleaseInfo() { Version = new Version(1, 0, 14, 2), Date = new DateTime(2022, 04, 26), Download = StringResources.aJl2(47030)},
            new ReleaseInfo() { Version = new Version(1, 0, 15, 0), Date = new DateTime(2022, 05, 02), Download = StringResources.aJl2(47052)},
            new ReleaseInfo() { Version = new Version(1, 0, 15, 3), Date = new DateTime(2022, 06, 18), Download = StringResources.aJl2(47074)},
            new ReleaseInfo() { Version = new Version(1, 0, 17, 1), Date = new DateTime(2022, 06, 21), Download = StringResources.aJl2(47096)},
            new ReleaseInfo() { Version = new Version(1, 0, 18, 0), Date = new DateTime(2022, 08, 25), Download = StringResources.aJl2(47118)},
            new ReleaseInfo() { Version = new Version(1, 0, 20, 1), Date = new DateTime(2022, 10, 27), Download = StringResources.aJl2(47140)},
            new ReleaseInfo() { Version = new Version(1, 0, 21, 0), Date = new DateTime(2022, 11, 02), Download = StringResources.aJl2(47162)},
            new ReleaseInfo() { Version = new Version(1, 0, 21, 1), Date = new DateTime(2022, 11, 15), Download = StringResources.aJl2(47184)},
            new ReleaseInfo() { Version = new Version(1, 0, 22, 0), Date = new DateTime(2023, 02, 09), Download = StringResources.aJl2(47206)},
            new ReleaseInfo() { Version = new Version(1, 0, 24, 0), Date = new DateTime(2023, 03, 09), Download = StringResources.aJl2(47228)},
            new ReleaseInfo() { Version = new Version(1, 0, 25, 0), Date = new DateTime(2023, 04, 25), Download = StringResources.aJl2(47250)},
            new ReleaseInfo() { Version = new Version(1, 0, 25, 1), Date = new DateTime(2023, 04, 26), Download = StringResources.aJl2(47272)},
            new ReleaseInfo() { Version = new Version(1, 0, 26, 0), Date = new DateTime(2023, 06, 05), Download = StringResources.aJl2(47294)},
            new ReleaseInfo() { Version = new Version(1, 0, 27, 0), Date = new DateTime(2023, 06, 15), Download = StringResources.aJl2(47316)},
            new ReleaseInfo() { Version = new Version(1, 0, 27, 1), Date = new DateTime(2023, 12, 12), Download = StringResources.aJl2(47338)},
            new ReleaseInfo() { Version = new Version(1, 0, 28, 0), Date = new DateTime(2023, 12, 13), Download = StringResources.aJl2(47360)},
            new ReleaseInfo() { Version = new Version(1, 0, 29, 0), Date = new DateTime(2024, 01, 29), Download = StringResources.aJl2(47382)},
            new ReleaseInfo() { Version = new Version(1, 0, 30, 0), Date = new DateTime(2024, 02, 14), Download = StringResources.aJl2(47404)},
            new ReleaseInfo() { Version = new Version(1, 0, 31, 0), Date = new DateTime(2024, 02, 24), Download = StringResources.aJl2(47426)},
            new ReleaseInfo() { Version = new Version(1, 0, 33, 0), Date = new DateTime(2024, 03, 15), Download = StringResources.aJl2(47448)},
        };
    }
}
