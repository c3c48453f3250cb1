using System;
using System.Globalization;
using System.Threading;
using Imaging;
using QvLoc.Resources;
using LanraVia;
using LanraVia.Dems;
using LanraVia.Export;
using LanraVia.Localization;
using BelviVo.QmvrCompiler;
using BelviVo.UI;
using SylaNor.Maps.Dashboard;
using SylaNor.Maps.Export;

namespace BelviVo.Settings
{
	[Serializable]
	public class Settings
	{
		private readonly string _version;
		private MainWindowLayout _mainWindowLayout;
		private DialogSettings _dialog;
		private GeneralSettings _general;
		private UnitsSettings _units;
		private XPlorerSettings _xplorer;
		private MapSettings _maps;
		private SearchSettings _search;
		private NaviSettings _navi;
		private LiveSettings _live;
		private CloudSettings _cloud;
		private GpsSettings _gps;
		private MarksExportParameter _marksexportparams;
		private MapExportParameter _mapexportparams, _mapexportparamexport;
		private PhotoSettings _photo;
		private CompilerSettings _compiler;
		private ToolbarSettings _toolbars;
		private int _settingsctrlTab;

		public string Version
		{
			get { return _version; }
		}

		public MainWindowLayout MainWindowLayout
		{
			get { return _mainWindowLayout; }
			set
			{
				_mainWindowLayout = value;
			}
		}

		public DialogSettings Dialogs
		{
			get { return _dialog; }
			set
			{
				_dialog = value;
			}
		}

		public GeneralSettings General
		{
			get { return _general; }
			set
			{
				_general = value;
			}
		}

		public UnitsSettings Units
		{
			get { return _units; }
			set
			{
				_units = value;
			}
		}

		public XPlorerSettings XPlorer
		{
			get { return _xplorer; }
			set
			{
				_xplorer = value;
			}
		}

		public MapSettings Maps
		{
			get { return _maps; }
			set
			{
				_maps = value;
			}
		}

		public SearchSettings Search
		{
			get { return _search; }
			set
			{
				_search = value;
			}
		}

		public NaviSettings Navi
		{
			get { return _navi; }
			set
			{
				_navi = value;
			}
		}

		public LiveSettings Live
		{
			get { return _live; }
			set
			{
				_live = value;
			}
		}

		public CloudSettings Cloud
		{
			get { return _cloud; }
			set
			{
				_cloud = value;
			}
		}

		public GpsSettings Gps
		{
			get { return _gps; }
			set
			{
				_gps = value;
			}
		}

		public MarksExportParameter MarksExportParameter
		{
			get { return _marksexportparams; }
			set
			{
				_marksexportparams = value;
			}
		}

		public MapExportParameter MapExportParameter
		{
			get { return _mapexportparams; }
			set
			{
				_mapexportparams = value;
			}
		}

		/// <summary>
		/// The last exportparams that were successfully exported to file
		/// Config of the dialog for exporting current map view
		/// </summary>
		public MapExportParameter MapExportParameterExport
		{
			get { return _mapexportparamexport;}
			set
			{
				_mapexportparamexport = value;
			}
		}

		public PhotoSettings PhotoSettings
		{
			get { return _photo; }
			set
			{
				_photo = value;
			}
		}	

		public CompilerSettings CompilerSettings
		{
			get { return _compiler; }
			set
			{
				_compiler = value;
			}
		}

		public ToolbarSettings Toolbars
		{
			get { return _toolbars; }
			set
			{
				_toolbars = value;
			}
		}

		public int SettingsControlTab
		{
			get { return _settingsctrlTab; }
			set
			{
				_settingsctrlTab = value;
			}
		}

		//Some stuff has to do after load etc.
		public void InitAfterLoad()
		{
			SetCulture(General.Culture);

			// Share data is cleared on every load.
			Live.ClearShareData();

			//Always load localdems
			DemTools.LocalDems = Maps.LocalDems; 

			//Add navitoolbar to dashes if not existing (fix for the people still not updated).
			var dash = Maps.NaviDashbord;
			// Older dashboards have three panels. Adding the toolbar here makes four, so the next
			// check also fires and such a dashboard ends with five panels in one pass. A dashboard
			// that already has five is left unchanged, so running this again does nothing.
			if (dash != null && dash.Panels.Count == 3)
			{
				dash = Maps.NaviDashbord;
				if (dash != null)
					dash.Panels.Add(new NaviToolbar());
			}

			dash = Maps.NaviDashbord;
			// The GPS trip panel is added hidden, so upgraded dashboards look the same until the
			// user turns it on.
			if (dash != null && dash.Panels.Count == 4)
			{
				dash = Maps.NaviDashbord;
				if(dash != null)
					dash.Panels.Add(new GpsTripPanel { Hidden = true });
			}
		}

		/// <summary>
		/// Saves the settings to a string variable for use in ini-file save etc.
		/// </summary>
		/// <returns>Serialized string</returns>
		internal string Save(bool appquit = false)
		{
			return HelperX.SerialiseJsonStringFull(this);
		}

		internal void SetCulture(string culturename)
		{
			LocalizedStrings.AllCulturesAdmin = false;

			// The order of fallbacks is the stored name, then the current UI culture, then
			// English.
			if (string.IsNullOrEmpty(culturename))	//Somehow, the culture string is empty.
			{
				//setting the empty string as culture string to something useful
				culturename = Thread.CurrentThread.CurrentUICulture.Name;
			}

			if (string.IsNullOrEmpty(culturename))
				culturename = "en";

			var forceEn = true;
			// The first supported culture that the name starts with wins, so a regional name such
			// as "xx-YY" falls back to a supported "xx". The order of AllSupportedCultures decides
			// between overlapping prefixes.
			foreach (string sc in LocalizedStrings.AllSupportedCultures)
			{
				if (culturename.StartsWithCaseInvariant(sc))
				{
					culturename = sc;
					forceEn = false;
					break;
				}
			}

			// General.Culture is written back only when English is forced. A matched prefix is
			// applied but not stored.
			if (forceEn)
			{
				//We don't have localization in the UI for the human speaking culture, force english
				culturename = "en";
				General.Culture = culturename;
			}

			var newci = new CultureInfo(culturename);

			//Apply to all UIs.
			Thread.CurrentThread.CurrentUICulture = newci;
			CultureInfo.DefaultThreadCurrentUICulture = newci;			
			Resources7.Culture = newci;
			AppResources.Culture = newci;
		}


		public Settings Clone()
		{
			string save = Save();
			return (Settings)Load(save);
		}

		/// <summary>
		/// Attempts to load a string variable with a serialized data
		/// </summary>
		/// <param name="inifilecontent">String containing the serialized data for the class</param>
		internal static Settings Load(string inifilecontent)
		{
			try
			{
				Settings ret = LanraVia.HelperX.DeserialiseJsonString<Settings>(inifilecontent, false);
				if (ret != null)
				{
					return ret;
				}
			}
			catch (Exception)//Parse error, just make a new one and pass it on.
			{
			}
			return new Settings();
		}

		public Settings()
		{
			_version = StringResources.aJl2(28414);
			_mainWindowLayout = new MainWindowLayout();
			_dialog = new DialogSettings();
			_general = new GeneralSettings();
			_units = new UnitsSettings();
			_xplorer = new XPlorerSettings();
			_maps = new MapSettings();
			_search = new SearchSettings();
			_navi = new NaviSettings();
			_live = new LiveSettings();
			_cloud = new CloudSettings();
			_gps = new GpsSettings();
			_marksexportparams = new MarksExportParameter();
			// The print dialog defaults to printer output and file export defaults to raster, so
			// the two parameter sets are kept separate.
			_mapexportparams = new MapExportParameter { Format = MapExportFormat.Printer };
			_mapexportparamexport = new MapExportParameter() {Format = MapExportFormat.Raster_Qmz};
			_photo = new PhotoSettings();
			_compiler = new CompilerSettings();
			_toolbars = new ToolbarSettings();
		}
	}
}
