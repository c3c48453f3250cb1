/*
 * Holds the map-related user preferences as a plain object graph that Newtonsoft.Json writes and
 * reads, while members marked [JsonIgnore] stay out of the stored form. Nested classes group
 * session-restore data, show-in-map choices, elevation-model options and debug switches. Each
 * group is reached through an outer property. ShowInMap, Dem and TestDebug start with a default
 * instance, while LastSession starts null. Several methods build Eto.Forms controls that receive
 * this object together with a property name or path as a string, so those strings must stay in
 * step with the property names. Session.DefaultSession queries the MyData database and the main
 * screen size to build a starting session.
 */
using System;
using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;
using Imaging;
using Newtonsoft.Json;
using QvLoc.Resources;
using QvWpd;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Dems;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Maps;
using BelviVo.Settings.Controls;
using BelviVo.UI;
using BelviVo.UI.Xplorer;
using SylaNor.Maps;
using SylaNor.Maps.Dashboard;
using StyleTypes = LanraVia.Db.Style.DefaultStyles.StyleTypes;

namespace BelviVo.Settings
{
    public class MapSettings
    {
        /// <summary>
        /// Because TestDebug is [JsonIgnore], the debug switches are never written or read back, so
        /// every loaded settings object carries the defaults from TestDebugParameters.
        /// </summary>
        private TestDebugParameters _testDebug = new MapSettings.TestDebugParameters();
        [JsonIgnore]
        public TestDebugParameters TestDebug
        {
            get { return _testDebug; }
            set { _testDebug = value; }
        }


        private bool _textureQualityLinear = true;
        public bool TextureQualityLinear
        {
            get { return _textureQualityLinear; }
            set { _textureQualityLinear = value; }
        }

   

        private bool _textureLightShader = true;
        public bool TextureLightShader
        {
            get { return _textureLightShader; }
            set { _textureLightShader = value; }
        }


      

        /// <summary>
        /// Ignored as isn't used anymore...
        /// </summary>
        private int _textureSizeOld;
        /// <summary>
        /// With [JsonIgnore] this value is not restored from stored settings, so after loading it
        /// keeps the field default of zero. [Obsolete] makes any remaining use raise a compiler
        /// warning.
        /// </summary>
        [JsonIgnore]
		[Obsolete("dont use anymore")]
        public int TextureSizeOld
        {
            get { return _textureSizeOld; }
            set { _textureSizeOld = value; }
        }

        /// <summary>
        /// The setter stores any integer without clamping, so zero or negative values reach
        /// whatever reads this setting unchanged. The same holds for the other numeric settings in
        /// this class.
        /// </summary>
        private int _maxConcurrentTileJobs = 4;
        public int MaxConcurrentTileJobs
        {
            get { return _maxConcurrentTileJobs; }
            set { _maxConcurrentTileJobs = value; }
        }

        /// <summary>
        /// Defaults to 3. Like the neighbouring flags, it is persisted as-is with no validation.
        /// </summary>
        private int _multipassSamples = 3;
        public int MultipassSamples {
            get { return _multipassSamples; }
            set { _multipassSamples = value; }
        }

        private bool _useShader150 = true;
        public bool UseShader150
        {
            get { return _useShader150; }
            set { _useShader150 = value; }
        }



       

        private bool _qmvExpertEditMode;
        public bool QmvExpertEditMode {
            get { return _qmvExpertEditMode; }
            set { _qmvExpertEditMode = value; }
        }

        
      
        private bool _qmvRenderUmknown;
        public bool QmvRenderUmknown {
            get { return _qmvRenderUmknown; }
            set { _qmvRenderUmknown = value; }
        }


       
  

        /// <summary>
        /// Defaults to 1. The setter accepts any integer.
        /// </summary>
        private int _regionToCache = 1;
        public int RegionToCache {
            get { return _regionToCache; }
            set { _regionToCache = value; }
        }


        /// <summary>
        /// The default is taken from a localized resource string when the instance is constructed.
        /// A stored value replaces it on load.
        /// </summary>
        private string _defaultRenderThemeName = Resources7.Offline6;
        public string DefaultRenderThemeName {
            get { return _defaultRenderThemeName; }
            set { _defaultRenderThemeName = value; }
        }




        private DrawingEntityType _newDrawingType = DrawingEntityType.Polygon;
        public DrawingEntityType NewDrawingType
        {
            get { return _newDrawingType; }
            set { _newDrawingType = value; }
        }



        /// <summary>
        /// Defaults to 8 and is stored independently of Dem.MeshSegments, which has its own default
        /// of 8.
        /// </summary>
        private int _tileSegmentCount = 8;
        public int TileSegmentCount {
            get { return _tileSegmentCount; }
            set { _tileSegmentCount = value; }
        }


        /// <summary>
        /// This is the user part of the scale. RenderScaleFactor multiplies it by the screen DPI
        /// factor.
        /// </summary>
        private float _userScaleFactor = 1;
        public float UserScaleFactor
        {
            get { return this._userScaleFactor; }
            set { _userScaleFactor = value; }
        }

        /// <summary>
        /// Defaults to zero, which leaves levels unshifted by this setting.
        /// </summary>
        private int _levelOffset;
        public int LevelOffset {
            get { return _levelOffset; }
            set { _levelOffset = value; }
        }

        private bool _mouseCrosshair;
        public bool MouseCrosshair {
            get { return _mouseCrosshair; }
            set { _mouseCrosshair = value; }
        }


        /// <summary>
        /// Combination of scaling by user and the scaling by app
        /// </summary>
        [JsonIgnore]
		public float RenderScaleFactor
        {
            // Computed on every read and never stored. For example, a user factor of 1.5 on a
            // screen whose DPI factor is 2 gives a render scale of 3.0.
            get { return UserScaleFactor * EtoHelper.ScreenDpiFactor; }
        }





        /// <summary>
        /// Null until assigned. Unlike TestDebug, the dashboard objects are serialized with the
        /// rest of the settings.
        /// </summary>
        private MapWindowDashboard _mapDashbord;
        public MapWindowDashboard MapDashbord
        {
            get { return _mapDashbord; }
            set { _mapDashbord = value; }
        }


        private MapWindowDashboard _naviDashbord;
        public MapWindowDashboard NaviDashbord {
            get { return _naviDashbord; }
            set { _naviDashbord = value; }
        }






       
        /// <summary>
        /// Defaults to true. LastSession below starts null, so readers must handle a missing
        /// session.
        /// </summary>
        private bool _rememberSession = true;
        public bool RememberSession {
            get { return _rememberSession; }
            set { _rememberSession = value; }
        }

        private Session _lastSession;
        public Session LastSession {
            get { return _lastSession; }
            set { _lastSession = value; }
        }


        /// <summary>
        /// Snapshot of a project and its items that is stored with the settings so a session can be
        /// restored. Every field starts null until set.
        /// </summary>
        public class Session
        {
            private string _uid;
            public string Uid
            {
                get { return _uid; }
                set { _uid = value; }
            }



            private Project _project;
            public Project Project
            {
                get { return _project; }
                set { _project = value; }
            }


            private List<ProjectItem> _projectItems;
            public List<ProjectItem> ProjectItems
            {
                get { return _projectItems; }
                set { _projectItems = value; }
            }

            /// <summary>
            /// Builds a fresh Session, with a new database query, on every read. If the main screen
            /// is taller than 1200 units it looks up the "CENTERPOINT" mark, otherwise the
            /// start-place mark. For example, a 1080-high screen takes the second branch, and so
            /// does a screen of exactly 1200. The found object goes through "as MapItem", so an
            /// object of another type is passed on as null. The result has two items: the first
            /// carries the mark's UID string with Flags 2 and fixed coordinates (Lat 51.0, Lon
            /// 10.5, Alt 4233091.0), and the second is "auto" with Flags 1 at 0/0.
            /// </summary>
            public static Session DefaultSession
            {
                get
                {
                    ViewModel db = QvxApp.DatabaseFactory.StandardDb(DefaultDbs.DbType.MyData);

                    var screen = EtoHelper.MainScreen;
                    RectangleF sizeO = screen.Bounds;
                    object m;
                    if (sizeO.Height > 1200)
                        m = db.FindFirstMark("CENTERPOINT", EnumsConsts.eDatatypes.SQlitePoi, 0);
                    else
                        m = db.FindFirstMark("Pois.ePOI_Navi_Start_Place", EnumsConsts.eDatatypes.SQlitePoi, 0);


                    UID uid = UID.Create(new MapEx(m as MapItem, db));

                    return new Session()
                    {
                        Project = new Project() { Name = "LastSession" },
                        ProjectItems = new List<ProjectItem>()
                        {
                            new ProjectItem() { Source = uid.ToString(), Flags=2, Lat=51.0, Lon=10.5, Alt=4233091.0 },
                            new ProjectItem() { Source = "auto",          Flags=1, Lat=0.0, Lon=0.0 },
                        }
                    };
                }
            }


        }




      

        /// <summary>
        /// Starts with a default instance: InitialZoom is Extent, WhichWin is CurrentOverlay,
        /// ReplaceMainmap is true and Globe is false.
        /// </summary>
        private ShowInMapParameters _showInMap = new ShowInMapParameters();
        public ShowInMapParameters ShowInMap {
            get { return _showInMap; }
            set { _showInMap = value; }
        }

        /// <summary>
        /// Describes where and how content is shown on a map: which window, how to zoom, and
        /// whether to replace the main map. Besides the stored instance it offers shared preset
        /// instances and builders for the matching option controls.
        /// </summary>
        public class ShowInMapParameters
        {

	        /// <summary>
	        /// The values are fixed explicitly because Newtonsoft.Json stores enums as integers by
	        /// default. Renumbering them would change the meaning of saved settings.
	        /// </summary>
	        public enum WhichWinEnum
	        {
	            CurrentOverlay = 0,
	            New = 1
	        }

	        private WhichWinEnum _whichWin;
	        public WhichWinEnum WhichWin {
	            get { return _whichWin; }
	            set { _whichWin = value; }
	        }





	        /// <summary>
	        /// The explicit numbers keep stored integers stable in the same way as WhichWinEnum.
	        /// </summary>
	        public enum InitialZoomEnum
	        {
	            Firstpoint = 0,
	            Extent = 1,
	            Current = 2
	        }

	        private InitialZoomEnum _initialZoom = InitialZoomEnum.Extent;
	        public InitialZoomEnum InitialZoom {
	            get { return _initialZoom; }
	            set { _initialZoom = value; }
	        }









	        /// <summary>
	        /// These presets are static, shared and mutable, so a change made through one reference
	        /// is seen by every user of the preset. CloneSettings gives an independent copy. Static
	        /// fields are not serialized with the settings.
	        /// </summary>
	        public static ShowInMapParameters JustAddToMapFirstpoint;

	        public static ShowInMapParameters JustAddToMapExtent;

	        public static ShowInMapParameters JustAddToMapCurrent;

	        public static ShowInMapParameters OpenNewMainmap;

	        public static ShowInMapParameters ReplaceMainmapCurrent;

	        /// <summary>
	        /// Each preset sets all four properties explicitly because the ReplaceMainmap field
	        /// defaults to true. Only OpenNewMainmap and ReplaceMainmapCurrent replace the main
	        /// map. OpenNewMainmap is the only preset that targets a new window, zooming to the
	        /// extent. The three JustAddToMap presets add to the current overlay and differ only in
	        /// zoom: first point, extent or current view.
	        /// </summary>
	        static ShowInMapParameters()
	        {
	            JustAddToMapFirstpoint = new ShowInMapParameters
	            {
	                InitialZoom = InitialZoomEnum.Firstpoint,
	                WhichWin = WhichWinEnum.CurrentOverlay,
	                AlwaysAskParameter = false,
	                ReplaceMainmap=false
	            };

	            JustAddToMapExtent = new ShowInMapParameters
	            {
	                InitialZoom = InitialZoomEnum.Extent,
	                WhichWin = WhichWinEnum.CurrentOverlay,
	                AlwaysAskParameter = false,
	                ReplaceMainmap = false
	            };

	            JustAddToMapCurrent = new ShowInMapParameters
	            {
	                InitialZoom = InitialZoomEnum.Current,
	                WhichWin = WhichWinEnum.CurrentOverlay,
	                AlwaysAskParameter = false,
	                ReplaceMainmap = false
	            };

	            OpenNewMainmap = new ShowInMapParameters
	            {
	                InitialZoom = InitialZoomEnum.Extent,
	                WhichWin = WhichWinEnum.New,
	                AlwaysAskParameter = false,
	                ReplaceMainmap = true
	            };

	            ReplaceMainmapCurrent = new ShowInMapParameters
	            {
	                InitialZoom = InitialZoomEnum.Current,
	                WhichWin = WhichWinEnum.CurrentOverlay,
	                AlwaysAskParameter = false,
	                ReplaceMainmap = true
	            };
	        }




	        /// <summary>
	        /// Defaults to false, and every preset also sets it to false.
	        /// </summary>
	        private bool _alwaysAskParameter;
	        public bool AlwaysAskParameter {
	            get { return _alwaysAskParameter; }
	            set { _alwaysAskParameter = value; }
	        }


	        /// <summary>
	        /// The default is true, so a plain new instance replaces the main map unless told
	        /// otherwise.
	        /// </summary>
	        private bool _replaceMainmap=true;
	        public bool ReplaceMainmap {
	            get { return _replaceMainmap; }
	            set { _replaceMainmap = value; }
	        }


	        /// <summary>
	        /// Always returns Usual and has no backing field or setter. Newtonsoft.Json writes it
	        /// but has nothing to assign when reading it back.
	        /// </summary>
	        public Worldmodes OpenNewMapWorldmode
	        {
	            get
	            {
	                return Worldmodes.Usual;
	            }
	        }

	       



	        /// <summary>
	        /// Defaults to false. It is bound through the globe checkbox built in
	        /// BuildNewMapWindowOptions.
	        /// </summary>
	        private bool _globe;
	        public bool Globe {
	            get { return _globe; }
	            set { _globe = value; }
	        }






	        /// <summary>
	        /// Builds a group box for choosing between a new window and the current overlay, plus
	        /// checkboxes indented 16 pixels on the left. The callback f runs with the chosen
	        /// value. The globe checkbox is enabled only for New, and the replace checkbox only for
	        /// CurrentOverlay when isglobe is false. For example, with isglobe true and
	        /// CurrentOverlay chosen, both are disabled.
	        /// </summary>
	        public Eto.Forms.GroupBox BuildNewMapWindowOptions(bool isglobe = false)
	        {
	            var p = new Panel {Padding = new Padding(16, 0, 0, 0)};
	            p.Content = new BoolSettingControl(AppResources.SettingReplaceMainmap, this, "ReplaceMainmap", 0);
	            Panel ReplaceMainmapControl = p;


	            var p2 = new Panel { Padding = new Padding(16, 0, 0, 0) };
	            p2.Content = new BoolSettingControl(AppResources.SettingGlobe, this, "Globe", 0);
	            Panel OpenNewMapWorldmodeControl = p2;



	            Action<Object, Object> f = (s, v) =>
	            {
	                if (OpenNewMapWorldmodeControl != null)
	                    OpenNewMapWorldmodeControl.Enabled = ((WhichWinEnum)v == WhichWinEnum.New);

	                if (ReplaceMainmapControl != null)
	                    ReplaceMainmapControl.Enabled = !isglobe && (WhichWinEnum)v == WhichWinEnum.CurrentOverlay;
	            };

	            // When the license lacks MultiMapwindows, flags are passed in the same order as
	            // the values list (New gets false, CurrentOverlay gets true). With the feature
	            // present, null is passed instead.
	            List<Boolean> li = null;
	            if (!QvxApp.ActualVersion.HasFeature(LicenseFeature.MultiMapwindows))
	            {
	                li = new List<Boolean> {false, true};
	            }

	            var gb = new EnumSettingGroupboxControl<WhichWinEnum>(Resources7.r3403, this, "ShowInMap.WhichWin", 
                                                                           new List<WhichWinEnum> { WhichWinEnum.New, WhichWinEnum.CurrentOverlay },
                                                                           new List<String> {Resources7.r3405, AppResources.SettingCurrentMapwindow },
                                                                           li, 
                                                                           Eto.Forms.Orientation.Vertical,
                                                                           f); 



	            // This relies on EnumSettingGroupboxControl putting a StackLayout in its Content.
	            // Otherwise k is null and the Add call throws a NullReferenceException.
	            var k = gb.Content as StackLayout;
	            k.Items.Add(ReplaceMainmapControl);


	            return gb;
	        }



	        /// <summary>
	        /// Offers two zoom values, Current and Extent, bound to the ShowInMap.InitialZoom path.
	        /// It passes no per-option flags and no change callback.
	        /// </summary>
	        public Eto.Forms.GroupBox BuildInitialZoomOptions()
	        {
	        
	            return new EnumSettingGroupboxControl<InitialZoomEnum>(Resources.SettingInitialZoom, this, "ShowInMap.InitialZoom",
	                                                                           new List<InitialZoomEnum> { InitialZoomEnum.Current, InitialZoomEnum.Extent},
	                                                                           new List<String> {
	                                                                               AppResources.SettingInitialZoomCurrent, 
                                                                                   AppResources.SettingInitialZoomExtent,
	                                                                               AppResources.SettingInitialZoomStartpoint,
	                                                                           },
	                                                                           null,
	                                                                           Eto.Forms.Orientation.Vertical,
	                                                                           null
                                                                          );
	        }



	        /// <summary>
	        /// Same as BuildInitialZoomOptions but with Firstpoint as a third choice. Labels match
	        /// the values by position: Current, Extent, then start point.
	        /// </summary>
	        public Eto.Forms.GroupBox BuildInitialZoomOptionsWithStartpoint()
	        {

	            return new EnumSettingGroupboxControl<InitialZoomEnum>(Resources.SettingInitialZoom, this, "ShowInMap.InitialZoom",
	                                                                           new List<InitialZoomEnum> { InitialZoomEnum.Current, InitialZoomEnum.Extent, InitialZoomEnum.Firstpoint },
	                                                                           new List<String> {
	                                                                               AppResources.SettingInitialZoomCurrent, 
                                                                                   AppResources.SettingInitialZoomExtent,
	                                                                               AppResources.SettingInitialZoomStartpoint,
	                                                                           },
	                                                                           null,
	                                                                           Eto.Forms.Orientation.Vertical,
	                                                                           null
                                                                          );
	        }




	        /// <summary>
	        /// [JsonIgnore] keeps this area runtime-only. It is null on a freshly loaded instance.
	        /// </summary>
	        private LocationArea _mapDetalForNewMap;
	        [JsonIgnore]
	        public LocationArea MapDetalForNewMap
	        {
	            get { return _mapDetalForNewMap; }
	            set { _mapDetalForNewMap = value; }
	        }

	        /// <summary>
	        /// MemberwiseClone makes a shallow copy. Enum and bool fields are copied, but the
	        /// MapDetalForNewMap reference is shared with the source. It gives callers a private
	        /// copy of a shared preset.
	        /// </summary>
	        public ShowInMapParameters CloneSettings()
	        {
	           return this.MemberwiseClone() as ShowInMapParameters;
	        }
        }



        /// <summary>
        /// Starts with MeshSegments at 8 and ElevationFactorPercent at 100. Both are stored with
        /// the settings.
        /// </summary>
        private DemParamters _dem = new DemParamters();
        public DemParamters Dem {
            get { return _dem; }
            set { _dem = value; }
        }

        public class DemParamters
        {
            private int _meshSegments =  8;
            public int MeshSegments
            {
                get { return _meshSegments; }
                set { _meshSegments = value; }
            }


            private int _elevationFactorPercent = 100;
            public int ElevationFactorPercent {
                get { return _elevationFactorPercent; }
                set { _elevationFactorPercent = value; }
            }



            /// <summary>
            /// Builds two numeric steppers, one per row, bound by property name to MeshSegments and
            /// ElevationFactorPercent. The caller's f is attached to both, so it hears about either
            /// change. Both controls are always created, even when the module license check hides
            /// the group.
            /// </summary>
            public Eto.Forms.GroupBox BuildDemControls(Action<object, object> f)
            {
                var g1 = new NumericStepperSettingControl(QvLoc.Resources.Resources7.r2235, this, "MeshSegments", 4, 64, 0, 4, 0, 110, 60) {ValueChangedAction = f};
                var g2 = new NumericStepperSettingControl(QvLoc.Resources.Resources7.r2701, this, "ElevationFactorPercent", 10, 1000, 0, 10, 0, 110, 60) { ValueChangedAction = f };

                var gb = new Eto.Forms.GroupBox {
                                                    Text= Resources.SettingDemGroup,
                                                    Visible = ModuleLicenseChecker.IsModuleUsageAllowed(QvxApp.AccountManager.GetActiveSession()),
                                                    Content = StandardLayouts.CreateTableFromRows(new object[] { g1, g2 })
                                                };
                return gb;
            }
        }



        /// <summary>
        /// Debug and test switches that are never persisted, because the outer TestDebug property
        /// is [JsonIgnore]. AutoCreateTiles and UseInternalCaches default to true, and the rest
        /// default to false.
        /// </summary>
        public class TestDebugParameters
        {
            private bool _autoCreateTiles = true;
            public bool AutoCreateTiles
            {
                get { return _autoCreateTiles; }
                set { _autoCreateTiles = value; }
            }

            private bool _noLevelChange;
            public bool NoLevelChange
            {
                get { return _noLevelChange; }
                set { _noLevelChange = value; }
            }

            private bool _useInternalCaches = true;
            public bool UseInternalCaches
            {
                get { return _useInternalCaches; }
                set { _useInternalCaches = value; }
            }

            private bool _noRtreeChecks;
            public bool NoRtreeChecks
            {
                get { return _noRtreeChecks; }
                set { _noRtreeChecks = value; }
            }

            private bool _debugRects;
            public bool DebugRects
            {
                get { return _debugRects; }
                set { _debugRects = value; }
            }
        }






	    /// <summary>
	    /// Null until assigned. Keys are StyleTypes values, so each style type holds at most one
	    /// user style.
	    /// </summary>
	    private Dictionary<StyleTypes, IMarkStyle> _userStyles;
	    public Dictionary<StyleTypes, IMarkStyle> UserStyles {
	        get { return _userStyles; }
	        set { _userStyles = value; }
	    }


        /// <summary>
        /// Null until assigned. Newtonsoft.Json stores each tuple as an object with Item1, Item2
        /// and Item3 members.
        /// </summary>
        private List<Tuple<string, string, int>> _recentShown;
        public List<Tuple<string, string, int>> RecentShown
        {
            get { return _recentShown; }
            set { _recentShown = value;  }
        }


        /// <summary>
        /// Defaults to true, as does ZoomMarkAfterDrop below.
        /// </summary>
        private bool _zoomCentersCursor = true;
        public bool ZoomCentersCursor {
            get { return _zoomCentersCursor; }
            set { _zoomCentersCursor = value; }
        }


        private bool _zoomMarkAfterDrop = true;
	    public bool ZoomMarkAfterDrop
	    {
	        get { return this._zoomMarkAfterDrop; }
	        set { _zoomMarkAfterDrop = value; }
	    }

		
        /// <summary>
        /// Both project-manager flags below default to true.
        /// </summary>
        private bool _pm_treemode_datatype=true;
        public bool PMTreemodeDatatype {
            get { return this._pm_treemode_datatype; }
            set { _pm_treemode_datatype = value; }
        }


        private bool _pm_highlight_selected_inmap = true;
        public bool PMHighlightSelectedInMap {
            get { return this._pm_highlight_selected_inmap; }
            set { _pm_highlight_selected_inmap = value; }
        }





	    /// <summary>
	    /// Defaults to false, so the normal wheel direction applies unless the user flips it.
	    /// </summary>
	    private bool _reverseMouseWheelZoom;
	    public bool ReverseMouseWheelZoom
	    {
	        get { return _reverseMouseWheelZoom; }
	        set { _reverseMouseWheelZoom = value; }
	    }





	    /// <summary>
	    /// Starts as an empty string rather than null.
	    /// </summary>
	    private string _qmzKey = "";
	    public string QmzKey
	    {
	        get { return this._qmzKey; }
	        set { this._qmzKey = value; }
	    }


	    /// <summary>
	    /// Null until assigned, like LocalDems below, so readers must handle a missing list.
	    /// </summary>
	    private List<string> _dontShowLegendOnLoad;
        public List<string> DontShowLegendOnLoad
        {
            get { return _dontShowLegendOnLoad; }
            set { _dontShowLegendOnLoad = value; }
        }


	    private List<LocalDem> _localDems;
	    public List<LocalDem> LocalDems {
	        get { return _localDems; }
	        set { _localDems = value; }
	    }


        /// <summary>
        /// Remembers the last style type chosen in the picker for the lifetime of this instance. It
        /// starts at DrawingLine and is not stored.
        /// </summary>
        [JsonIgnore]
        private StyleTypes _choice = StyleTypes.DrawingLine;


	    /// <summary>
	    /// Builds a vertical stack in this order: hint label, style-type picker, an empty Label,
	    /// the panel holding the style editor, and the reset link. The local control variable is
	    /// shared by both handlers, and each one replaces the panel content with a newly created
	    /// style control.
	    /// </summary>
	    public Control BuildStylePickerSection()
	    {
            Control control = null;
            var panel = new Panel();
            var label = new Label { Text = AppResources.MarksDefaultHint };
            var picker = new EnumDropDown<StyleTypes>();

            var reset = new LinkButton();
            reset.Text = AppResources.MarksDefaultHint;
            // Only after the user confirms, this resets every user style and rebuilds the editor
            // for the current selection, so the panel shows the reset values.
            reset.Click += (s, e) =>
                {
                    if (Helper.ConfirmAction(Resources7.r2391, null, MessageBoxDefaultButton.OK))
                    {
                        DefaultStyles.ResetUserStyles();
                        control = StyleControl.CreateStyleControl(picker.SelectedValue);
                        panel.Content = control;
                    }
                
                };

            // The handler is attached before the initial selection is assigned, so that assignment
            // can fill the panel through it. Each change also updates _choice, so reopening the
            // section starts on the same style type.
            picker.SelectedValueChanged += (s, e) =>
                {
                    _choice = picker.SelectedValue;
                    control = StyleControl.CreateStyleControl(picker.SelectedValue);
                    panel.Content = control;
                };
            picker.SelectedValue = _choice;

	        return StandardLayouts.CreateVerticalStack(new object[] { label, picker, new Label(), panel, reset });
	    }


	    public Control BuildStyleOptionsSection()
	    {
	        new Panel();
	        new Label { Text = AppResources.MarksDefaultHint };
	        new OptionPicker<StyleTypes>("", 0, 0, 0);
	        return null;
	    }

}
}
