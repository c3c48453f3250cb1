/*
 * Builds and shows the modal settings dialog, with a tree of settings pages on the left and the
 * selected page in a scroll area on the right. ShowSettingsAsync picks the starting page id,
 * constructs MainSettings and calls SaveAllSettings when the dialog closes. The constructor
 * creates one SettingsTreeGridItem per page. Each item holds a factory from a small page class
 * that keeps the shared Settings object, so a page's controls are built only when it is first
 * selected and are then cached in the item. SettingsNavigator swaps the shown control and writes
 * the chosen id back into the settings. Change handlers live on the PageHandlers singleton, whose
 * delegates are cached in static fields and reused across dialog openings.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Eto.Forms;
using Eto.Drawing;

using AppResources = LanraVia.Localization.AppResources;
using StringResources = Imaging.StringResources;
using SyncButton = Imaging.SyncButton;
using AppInfo = Imaging.AppInfo;
using MapWindowDashboard = SylaNor.Maps.Dashboard.MapWindowDashboard;
using Imaging;


namespace BelviVo.UI
{
	public partial class MainSettings : Panel
	{
		/// <summary>
		/// Opens the dialog and completes when it closes. Each call builds a new MainSettings, so
		/// all pages are built afresh every time; only the starting page id carries over, through
		/// Settings.SettingsControlTab. Example: the last page shown was Navi (500) and inittab is
		/// Default, so the dialog opens on Navi; with InitTab.Search it opens on the page with id
		/// 400.
		/// </summary>
		internal static async Task ShowSettingsAsync(InitTab inittab = InitTab.Default)
		{
			// Starts on the page shown last time. Only InitTab.Search overrides this, and its
			// numeric value 400, the search page's id, is then used as the id.
			int tab = QvxApp.Settings.SettingsControlTab;
			if (inittab == InitTab.Search)
			{
				tab = (int)inittab;
			}
			// Passes the app-wide settings object, so every page edits it in place. NaviPage's
			// routing control reads QvxApp.Settings.Navi directly, and that matches settings.Navi
			// only because this object is passed here.
			MainSettings mainSettings = new MainSettings(QvxApp.Settings, tab);
			string caption = AppResources.MainSettingsPageTitle;
			string message = AppResources.MainSettingsPageTitle;
			DialogEx dialog = new DialogEx(caption, message, mainSettings, StringResources.aJl2(222228))
			{
				Size = new Size(600, 570)
			};
			dialog.Resizable = true;
			dialog.HideKeepOpen();
			dialog.AbortButton.Text = AppResources.CloseButton;
			((Window)dialog).Closing += OnDialogClosing;
			await dialog.ShowModalAsync();
		}

		/// <summary>
		/// Attached to Closing, so SaveAllSettings runs on every close that raises Closing,
		/// whichever way the dialog is dismissed. Pages change the settings object in place, and
		/// this is where the save call happens.
		/// </summary>
		private static void OnDialogClosing(object sender, CancelEventArgs e)
		{
			QvxApp.SaveAllSettings(false);
		}

		/// <summary>
		/// The pages in a tree on the left and the selected page on the right. The page with the
		/// id tab is selected first; each selection is stored as the settings' tab.
		/// </summary>
		public MainSettings(BelviVo.Settings.Settings settings, int tab)
		{
			// The navigator holds the tree, the scroll area and the item list for the selection
			// handler. Its settings is the same object the pages edit, so the remembered tab is
			// stored alongside them.
			var navigator = new SettingsNavigator { settings = settings };
			// Tree order is the order of this list, not of the ids: for example, PhotoDb has id
			// 160 but is ninth. Ids are not unique. Search and SearchHistory both use 400, and
			// Toolbar and Map both use 700. FindItemById returns the earlier item, so a stored 400
			// opens Search and a stored 700 opens Toolbar.
			navigator.allsettings = new TreeGridItemCollection
			{
				CreateGeneralItem(settings), CreateUnitsItem(settings), CreateDatabaseItem(settings), CreateMarksItem(settings),
				CreateRenderMapItem(settings), CreateRenderThemeItem(settings), CreateSearchItem(settings),
				CreateNaviItem(settings), CreatePhotoDbItem(settings), CreateGpsItem(settings), CreateToolbarItem(settings),
				CreateMapItem(settings), CreateDashboardItem(settings), CreateSearchHistoryItem(settings)
			};
			// A single text column bound to Name, with the header hidden; the tree keeps a width
			// of 160.
			navigator.tree = new TreeGridView { DataStore = navigator.allsettings, ShowHeader = false, Width = 160 };
			navigator.tree.Columns.Add(new GridColumn { DataCell = new TextBoxCell { Binding = Binding.Property<SettingsTreeGridItem, string>(i => i.Name) } });
			navigator.scroll = new Scrollable { Border = BorderType.None };
			// The handler is attached before the initial selection is set, so that selection goes
			// through the same OnSelectionChanged path as a click.
			navigator.tree.SelectedItemChanged += navigator.OnSelectionChanged;
			navigator.tree.SelectedItem = navigator.FindItemById(tab);
			// The second argument to TableCell makes the scroll area take up extra width when the
			// window is resized, while the tree keeps its width.
			Content = new TableLayout(new TableRow(navigator.tree, new TableCell(navigator.scroll, true)));
		}

		/// <summary>
		/// Each Create*Item method pairs a page object that holds settings with that page's factory
		/// method. Nothing is built until the item is selected, and the page object stays alive as
		/// the delegate's target.
		/// </summary>
		private SettingsTreeGridItem CreateGeneralItem(BelviVo.Settings.Settings settings)
		{
			GeneralPage page = new GeneralPage();
			page.settings = settings;
			return new SettingsTreeGridItem(new Func<Control>(page.CreateGeneralControls), AppResources.TextGeneral, 100);
		}

		private SettingsTreeGridItem CreateUnitsItem(BelviVo.Settings.Settings settings)
		{
			UnitsPage page = new UnitsPage();
			page.settings = settings;
			return new SettingsTreeGridItem(new Func<Control>(page.CreateUnitsControls), AppResources.SettingUnits, 150);
		}

		private SettingsTreeGridItem CreateDatabaseItem(BelviVo.Settings.Settings settings)
		{
			// The first call stores a delegate to the PageHandlers.Instance method in the static
			// field. Later calls, including those from later dialogs, reuse the same delegate. The
			// page it builds holds a single label.
			Func<Control> create = PageHandlers.GeneralPageCache ?? (PageHandlers.GeneralPageCache = PageHandlers.Instance.CreateGeneralControl);
			return new SettingsTreeGridItem(create, AppResources.DatabaseText, 200);
		}

		private SettingsTreeGridItem CreateMarksItem(BelviVo.Settings.Settings settings)
		{
			MarksPage page = new MarksPage();
			page.settings = settings;
			return new SettingsTreeGridItem(new Func<Control>(page.CreateMarksControls), AppResources.MarksDefault, 300);
		}

		private SettingsTreeGridItem CreateRenderMapItem(BelviVo.Settings.Settings settings)
		{
			// Same caching pattern, through UnitsPageCache. The factory builds a new
			// RenderMapSettings layout each time it runs, which is once per tree item.
			Func<Control> create = PageHandlers.UnitsPageCache ?? (PageHandlers.UnitsPageCache = PageHandlers.Instance.CreateRenderMapControl);
			return new SettingsTreeGridItem(create, StringResources.aJl2(30864), 350);
		}

		/// <summary>
		/// This factory returns null, so the item's SettingsControl stays null and selecting it
		/// would leave the scroll area empty. Its id 360 is also the render theme item's id.
		/// </summary>
		private SettingsTreeGridItem CreateAdminDebugItem(BelviVo.Settings.Settings settings)
		{
			Func<Control> create = PageHandlers.MarksPageCache ?? (PageHandlers.MarksPageCache = PageHandlers.Instance.CreateAdminDebugControl);
			return new SettingsTreeGridItem(create, StringResources.aJl2(31410), 360);
		}

		/// <summary>
		/// The MapsPage, titled with the render theme text and given id 360.
		/// </summary>
		private SettingsTreeGridItem CreateRenderThemeItem(BelviVo.Settings.Settings settings)
		{
			MapsPage page = new MapsPage();
			page.settings = settings;
			return new SettingsTreeGridItem(new Func<Control>(page.CreateMapsControls), AppResources.TextRendertheme, 360);
		}

		private SettingsTreeGridItem CreateSearchItem(BelviVo.Settings.Settings settings)
		{
			SearchPage page = new SearchPage();
			page.settings = settings;
			return new SettingsTreeGridItem(new Func<Control>(page.CreateSearchControls), AppResources.TextSearch, 400);
		}

		private SettingsTreeGridItem CreateNaviItem(BelviVo.Settings.Settings settings)
		{
			NaviPage page = new NaviPage();
			page.settings = settings;
			return new SettingsTreeGridItem(new Func<Control>(page.CreateNaviControls), AppResources.NaviPageTitle, 500);
		}

		private SettingsTreeGridItem CreatePhotoDbItem(BelviVo.Settings.Settings settings)
		{
			PhotoDbPage page = new PhotoDbPage();
			page.settings = settings;
			return new SettingsTreeGridItem(new Func<Control>(page.CreatePhotoDbControls), AppResources.TextDbPhotos, 160);
		}

		private SettingsTreeGridItem CreateGpsItem(BelviVo.Settings.Settings settings)
		{
			GpsPage page = new GpsPage();
			page.settings = settings;
			return new SettingsTreeGridItem(new Func<Control>(page.CreateGpsControls), StringResources.aJl2(31454), 600);
		}

		private SettingsTreeGridItem CreateToolbarItem(BelviVo.Settings.Settings settings)
		{
			ToolbarPage page = new ToolbarPage();
			page.settings = settings;
			return new SettingsTreeGridItem(new Func<Control>(page.CreateToolbarControls), AppResources.TextToolbar, 700);
		}

		private SettingsTreeGridItem CreateMapItem(BelviVo.Settings.Settings settings)
		{
			MapPage page = new MapPage();
			page.settings = settings;
			return new SettingsTreeGridItem(new Func<Control>(page.CreateMapControls), AppResources.MapPageTitle, 700);
		}

		private SettingsTreeGridItem CreateDashboardItem(BelviVo.Settings.Settings settings)
		{
			DashboardPage page = new DashboardPage();
			page.settings = settings;
			return new SettingsTreeGridItem(new Func<Control>(page.CreateDashboardControls), AppResources.Dashboard, 710);
		}

		private SettingsTreeGridItem CreateSearchHistoryItem(BelviVo.Settings.Settings settings)
		{
			SearchHistoryPage page = new SearchHistoryPage();
			page.settings = settings;
			// Same title and id as the search item; only the control factory differs. Selecting it
			// stores 400, which on the next opening resolves to the Search item.
			return new SettingsTreeGridItem(new Func<Control>(page.CreateSearchHistoryControls), AppResources.TextSearch, 400);
		}

		/// <summary>
		/// Tree node for one page, with a fixed name and id and a factory. The built control is
		/// kept as long as this item lives, which is one dialog.
		/// </summary>
		private class SettingsTreeGridItem : TreeGridItem
		{
			private readonly string _name;

			private readonly int _id;

			private Control _control;

			private Func<Control> _createControl;

			/// <summary>
			/// Name-only node: there is no factory and Id stays 0, so SettingsControl returns null.
			/// </summary>
			public SettingsTreeGridItem(string name)
			{
				_name = name;
			}

			public SettingsTreeGridItem(Func<Control> createsettingscontrol, string name, int id)
			{
				_id = id;
				_name = name;
				_createControl = createsettingscontrol;
			}

			public string Name
			{
				get
				{
					return _name;
				}
			}

			public int Id
			{
				get
				{
					return _id;
				}
			}

			/// <summary>
			/// Builds lazily and caches. The first read runs the factory, and later reads return
			/// the same control, so switching away and back keeps the page's control and its state.
			/// If the factory is null or returns null, _control stays null and the factory runs
			/// again on the next read.
			/// </summary>
			public Control SettingsControl
			{
				get
				{
					if (_control == null)
					{
						_control = _createControl?.Invoke();
					}
					return _control;
				}
			}
		}

		/// <summary>
		/// Singleton that supplies handler methods, plus static fields that cache delegates to
		/// them. Each field is filled on first use with ?? and kept for the rest of the process, so
		/// every page built later subscribes the same delegate instance.
		/// </summary>
		[Serializable]
		private sealed class PageHandlers
		{
			public static readonly PageHandlers Instance = new PageHandlers();

			public static Func<Control> GeneralPageCache;

			public static Func<Control> UnitsPageCache;

			public static Func<Control> MarksPageCache;

			public static EventHandler<EventArgs> ExpertModeChanged;

			public static EventHandler<EventArgs> DashboardChanged;

			public static Routing.ParameterChangedDelegate ParameterChanged;

			public static Action<object, object> SearchChanged;

			public static Action<object, object> MapViewChanged;

			public static Action<object, object> MapSettingsChanged;

			public static Action<object, object> MapZoomChanged;

			internal Control CreateGeneralControl()
			{
				Label label = new Label();
				label.Text = StringResources.aJl2(221166);
				return StandardLayouts.CreateTableFromRows(new object[] { label });
			}

			internal Control CreateRenderMapControl()
			{
				return (Control)new RenderMapSettings().BuildLayout();
			}

			internal Control CreateAdminDebugControl()
			{
				// The admin page (AdminDebugSettings, an override of the licensed edition) stays out
				// of the build, so this page has no content.
				return null;
			}

			/// <summary>
			/// Runs when the expert mode checkbox changes. It requests a redraw of all tiles, then
			/// resets the selection in the active explorer's details control. This needs
			/// QvxApp.XplorerManager to be the cast type and to have an Active control.
			/// </summary>
			internal void OnExpertModeChanged(object s, EventArgs e)
			{
				QvxApp.MapsManager.RequestRenderAll(SylaNor.Maps.World.eRenderLoopFlags.RedrawAllTiles);
				((AllControls<Xplorer.XplorerControlWithToolbar>)QvxApp.XplorerManager).Active.DetailsControl.ResetSelection();
			}

			/// <summary>
			/// Only requests a render pass with the QmvRefresh flag.
			/// </summary>
			internal void OnDashboardChanged(object s, EventArgs e)
			{
				QvxApp.MapsManager.RequestRenderAll(SylaNor.Maps.World.eRenderLoopFlags.QmvRefresh);
			}

			/// <summary>
			/// Applies the whole profile to QvxApp.Settings.Navi rather than to a settings
			/// object handed to a page.
			/// </summary>
			internal void OnParameterChanged(LanraVia.Navi.Profiles.Profile profile)
			{
				QvxApp.Settings.Navi.ApplyProfile(profile);
			}

			/// <summary>
			/// Wired to every toolbar checkbox in ToolbarPage, so each toggle refreshes all maps,
			/// closes all explorer controls and reapplies the main window's toolbar settings, in
			/// that order.
			/// </summary>
			internal void OnSearchChanged(object s, object v)
			{
				QvxApp.MapsManager.UpdateAllMaps();
				((Xplorer.XplorerManager)QvxApp.XplorerManager).CloseAllControls();
				((MainWindow)QvxApp.MainWindow).ApplyToolbarSettings();
			}

			internal void OnMapViewChanged(object s, object v)
			{
				QvxApp.MapsManager.RequestRenderAll(SylaNor.Maps.World.eRenderLoopFlags.MeshDirty);
			}

			internal void OnMapSettingsChanged(object s, object v)
			{
				QvxApp.MapsManager.RequestRenderAll(SylaNor.Maps.World.eRenderLoopFlags.DashSettingsChanged);
			}

			/// <summary>
			/// Shows only an information message: the restart prompt formatted with one resource
			/// string. No setting or view is changed here.
			/// </summary>
			internal void OnMapZoomChanged(object s, object v)
			{
				Helper.ShowMessage(string.Format(AppResources.PleaseRestartAppSetting, StringResources.aJl2(221178)), MessageBoxType.Information);
			}
		}

		private sealed class MapsPage
		{
			public BelviVo.Settings.Settings settings;

			/// <summary>
			/// Both checkboxes bind to settings.Maps under separate keys. Their CheckedChanged
			/// events go straight to the cached PageHandlers delegates, so each toggle requests a
			/// render at once.
			/// </summary>
			internal Control CreateMapsControls()
			{
				BelviVo.Settings.Controls.BoolSettingControl expertModeControl = new BelviVo.Settings.Controls.BoolSettingControl(AppResources.QmvExpertMode, settings.Maps, StringResources.aJl2(221220), 0);
				expertModeControl.Checkbox.CheckedChanged += PageHandlers.ExpertModeChanged ?? (PageHandlers.ExpertModeChanged = PageHandlers.Instance.OnExpertModeChanged);
				BelviVo.Settings.Controls.BoolSettingControl dashboardControl = new BelviVo.Settings.Controls.BoolSettingControl(StringResources.aJl2(221258), settings.Maps, StringResources.aJl2(221336), 0);
				dashboardControl.Checkbox.CheckedChanged += PageHandlers.DashboardChanged ?? (PageHandlers.DashboardChanged = PageHandlers.Instance.OnDashboardChanged);
				return StandardLayouts.CreateTableFromRows(new object[] { StandardLayouts.CreateTitledPanel(AppResources.TextRendertheme, 0), expertModeControl, dashboardControl, null });
			}
		}

		private sealed class SearchPage
		{
			public BelviVo.Settings.Settings settings;

			internal Control CreateSearchControls()
			{
				return StandardLayouts.CreateTableFromRows(new object[] { StandardLayouts.CreateTitledPanel(AppResources.FindOptions, 0), settings.Search.CreateAutoStartControl() });
			}
		}

		private sealed class NaviPage
		{
			public BelviVo.Settings.Settings settings;

			internal Control CreateNaviControls()
			{
				// Built on the global QvxApp.Settings.Navi, while the second layout below uses the
				// passed settings.Navi. The false argument's meaning lies with
				// RoutingParameterControl.
				Routing.RoutingParameterControl routingParameterControl = new Routing.RoutingParameterControl(QvxApp.Settings.Navi, false);
				// A profile picked here is applied through OnParameterChanged to
				// QvxApp.Settings.Navi.
				routingParameterControl.OnParameterChanged += PageHandlers.ParameterChanged ?? (PageHandlers.ParameterChanged = PageHandlers.Instance.OnParameterChanged);
				return StandardLayouts.CreateTableFromRows(new object[] { StandardLayouts.CreateTitledPanel(AppResources.NaviPageTitle, 0), routingParameterControl.BuildLayout(true), settings.Navi.BuildLayout() });
			}
		}

		private sealed class PhotoDbPage
		{
			public BelviVo.Settings.Settings settings;

			internal Control CreatePhotoDbControls()
			{
				return StandardLayouts.CreateTableFromRows(new object[] { StandardLayouts.CreateTitledPanel(AppResources.TextDbPhotos, 0), settings.PhotoSettings.CreateListThumbnailControls(0), null });
			}
		}

		private sealed class GpsPage
		{
			public BelviVo.Settings.Settings settings;

			/// <summary>
			/// Build order differs from display order. The page shows the tracklog, the map, the
			/// receiver port, and then numbering, each under its own titled panel. The three casts
			/// require those builders to return StackLayout instances.
			/// </summary>
			internal Control CreateGpsControls()
			{
				StackLayout tracklogLayout = (StackLayout)settings.Gps.BuildTracklogLayout();
				StackLayout portLayout = (StackLayout)settings.Gps.BuildPortLayout();
				StackLayout numberingLayout = settings.Gps.BuildNumberingLayout();
				StackLayout mapLayout = (StackLayout)settings.Gps.BuildMapLayout();
				return StandardLayouts.CreateTableFromRows(new object[]
				{
					StandardLayouts.CreateTitledPanel(StringResources.aJl2(221372), 0), tracklogLayout,
					StandardLayouts.CreateTitledPanel(AppResources.MapPageTitle, 0), mapLayout,
					StandardLayouts.CreateTitledPanel(AppResources.GpsReceiver, 0), portLayout,
					StandardLayouts.CreateTitledPanel(AppResources.TextNewWp, 0), numberingLayout
				});
			}
		}

		private sealed class ToolbarPage
		{
			public BelviVo.Settings.Settings settings;

			internal Control CreateToolbarControls()
			{
				// Fetched once, so every toggle on the page shares one action and one delegate.
				Action<object, object> valueChangedAction = PageHandlers.SearchChanged ?? (PageHandlers.SearchChanged = PageHandlers.Instance.OnSearchChanged);
				// The labels split the checkboxes into three groups. Every checkbox writes its key
				// into settings.Toolbars, and a change in any of them runs OnSearchChanged.
				return StandardLayouts.CreateTableFromRows(new object[]
				{
					StandardLayouts.CreateTitledPanel(AppResources.TextToolbar, 200),
					new Label
					{
						Text = StringResources.aJl2(221396)
					},
					new BelviVo.Settings.Controls.BoolSettingControl(AppResources.TextPlanning, settings.Toolbars, StringResources.aJl2(221430), 10)
					{
						ValueChangedAction = valueChangedAction
					},
					new BelviVo.Settings.Controls.BoolSettingControl(AppResources.MenuEdit, settings.Toolbars, StringResources.aJl2(221458), 10)
					{
						ValueChangedAction = valueChangedAction
					},
					new BelviVo.Settings.Controls.BoolSettingControl(AppResources.Navigate, settings.Toolbars, StringResources.aJl2(221478), 10)
					{
						ValueChangedAction = valueChangedAction
					},
					new BelviVo.Settings.Controls.BoolSettingControl(AppResources.MainSettingsPageTitle, settings.Toolbars, StringResources.aJl2(221506), 10)
					{
						ValueChangedAction = valueChangedAction
					},
					new BelviVo.Settings.Controls.BoolSettingControl(AppResources.TextWindow, settings.Toolbars, StringResources.aJl2(221534), 10)
					{
						ValueChangedAction = valueChangedAction
					},
					new BelviVo.Settings.Controls.BoolSettingControl(AppResources.TextSearch + StringResources.aJl2(221560), settings.Toolbars, StringResources.aJl2(221572), 10)
					{
						ValueChangedAction = valueChangedAction
					},
					new Label
					{
						Text = StringResources.aJl2(221600)
					},
					new BelviVo.Settings.Controls.BoolSettingControl(StringResources.aJl2(42270), settings.Toolbars, StringResources.aJl2(221620), 10)
					{
						ValueChangedAction = valueChangedAction
					},
					new Label
					{
						Text = StringResources.aJl2(221652)
					},
					new BelviVo.Settings.Controls.BoolSettingControl(AppResources.TextDbMaps, settings.Toolbars, StringResources.aJl2(221682), 10)
					{
						ValueChangedAction = valueChangedAction
					},
					new BelviVo.Settings.Controls.BoolSettingControl(StringResources.aJl2(220744), settings.Toolbars, StringResources.aJl2(221706), 10)
					{
						ValueChangedAction = valueChangedAction
					},
					new BelviVo.Settings.Controls.BoolSettingControl(AppResources.MenuEdit, settings.Toolbars, StringResources.aJl2(221724), 10)
					{
						ValueChangedAction = valueChangedAction
					},
					new BelviVo.Settings.Controls.BoolSettingControl(StringResources.aJl2(221742), settings.Toolbars, StringResources.aJl2(221768), 10)
					{
						ValueChangedAction = valueChangedAction
					},
					new BelviVo.Settings.Controls.BoolSettingControl(StringResources.aJl2(221814), settings.Toolbars, StringResources.aJl2(221834), 10)
					{
						ValueChangedAction = valueChangedAction
					},
					new Label()
				});
			}
		}

		private sealed class MapPage
		{
			public BelviVo.Settings.Settings settings;

			/// <summary>
			/// Builds the show-in-map section and the general map options. ShowInMapState keeps the
			/// two group boxes so that the always-ask checkbox can enable or disable them later.
			/// </summary>
			internal Control CreateMapControls()
			{
				ShowInMapState state = new ShowInMapState();
				state.page = this;
				state.zoomcontrol = (GroupBox)settings.Maps.ShowInMap.BuildInitialZoomOptionsWithStartpoint();
				state.wincontrol = settings.Maps.ShowInMap.BuildNewMapWindowOptions(false);
				Action<object, object> showInMapChanged = new Action<object, object>(state.OnShowInMapChanged);
				if (PageHandlers.MapViewChanged == null)
				{
					PageHandlers.MapViewChanged = PageHandlers.Instance.OnMapViewChanged;
				}
				Action<object, object> mapSettingsChanged = PageHandlers.MapSettingsChanged ?? (PageHandlers.MapSettingsChanged = PageHandlers.Instance.OnMapSettingsChanged);
				if (PageHandlers.MapZoomChanged == null)
				{
					PageHandlers.MapZoomChanged = PageHandlers.Instance.OnMapZoomChanged;
				}
				// Only this checkbox and the crosshair checkbox get change actions. The other
				// BoolSettingControls only write their own keys.
				BelviVo.Settings.Controls.BoolSettingControl alwaysAskControl = new BelviVo.Settings.Controls.BoolSettingControl(AppResources.MapSettingAlwaysAskParameter, settings.Maps.ShowInMap, StringResources.aJl2(221874), 0)
				{
					ValueChangedAction = showInMapChanged
				};
				BelviVo.Settings.Controls.BoolSettingControl rememberViewControl = new BelviVo.Settings.Controls.BoolSettingControl(AppResources.MapSettingRememberActivetMapView, settings.Maps, StringResources.aJl2(221914), 0);
				BelviVo.Settings.Controls.BoolSettingControl zoomCentersControl = new BelviVo.Settings.Controls.BoolSettingControl(AppResources.MapSettingZoomCentersCursor, settings.Maps, StringResources.aJl2(221948), 0);
				BelviVo.Settings.Controls.BoolSettingControl zoomMarkControl = new BelviVo.Settings.Controls.BoolSettingControl(AppResources.MapSettingZoomMarkAfterDrop, settings.Maps, StringResources.aJl2(221986), 0);
				BelviVo.Settings.Controls.BoolSettingControl reverseWheelControl = new BelviVo.Settings.Controls.BoolSettingControl(AppResources.MapSettingReverseMouseWheel, settings.Maps, StringResources.aJl2(222024), 0);
				BelviVo.Settings.Controls.BoolSettingControl crosshairControl = new BelviVo.Settings.Controls.BoolSettingControl(AppResources.CrosshairInMap, settings.Maps, StringResources.aJl2(222070), 0)
				{
					ValueChangedAction = mapSettingsChanged
				};
				BelviVo.Settings.Controls.NumericSettingControl<string> numericSettingControl = new BelviVo.Settings.Controls.NumericSettingControl<string>(StringResources.aJl2(222102), settings.Maps, StringResources.aJl2(222120), 0, 0, 0, false);
				// Runs the handler once by hand, so the group boxes start in the state that
				// matches the current AlwaysAskParameter. It must come after zoomcontrol and
				// wincontrol are assigned, or OnShowInMapChanged would dereference null.
				showInMapChanged.Invoke(null, null);
				return StandardLayouts.CreateTableFromRows(new object[]
				{
					StandardLayouts.CreateTitledPanel(AppResources.TextShowInMap + StringResources.aJl2(222136), 0),
					alwaysAskControl,
					StandardLayouts.CreateHorizontalStack(new object[] { state.zoomcontrol, state.wincontrol, VerticalAlignment.Stretch }),
					StandardLayouts.CreateTitledPanel(AppResources.TextGeneral, 0),
					rememberViewControl,
					zoomCentersControl,
					zoomMarkControl,
					reverseWheelControl,
					crosshairControl,
					numericSettingControl
				});
			}
		}

		/// <summary>
		/// Closure state for MapPage: the two group boxes to toggle, and the page whose settings
		/// supply the flag.
		/// </summary>
		private sealed class ShowInMapState
		{
			public GroupBox zoomcontrol;
			public GroupBox wincontrol;
			public MapPage page;

			/// <summary>
			/// Both boxes are enabled exactly when AlwaysAskParameter is false. Example: ticking
			/// always-ask sets the parameter to true, and both boxes become disabled; unticking
			/// enables them again.
			/// </summary>
			internal void OnShowInMapChanged(object s, object v)
			{
				zoomcontrol.Enabled = !page.settings.Maps.ShowInMap.AlwaysAskParameter;
				wincontrol.Enabled = !page.settings.Maps.ShowInMap.AlwaysAskParameter;
			}
		}

		private sealed class DashboardPage
		{
			public BelviVo.Settings.Settings settings;

			/// <summary>
			/// If either dashboard setting is null, for example after a reset, it is first set to
			/// the matching default. This way CreateMapSettings and CreateNaviSettings always
			/// receive a non-null value.
			/// </summary>
			internal Control CreateDashboardControls()
			{
				DashboardResetState state = new DashboardResetState();
				state.page = this;
				if (settings.Maps.MapDashbord == null)
				{
					settings.Maps.MapDashbord = MapWindowDashboard._defaultMapDashboard;
				}
				if (settings.Maps.NaviDashbord == null)
				{
					settings.Maps.NaviDashbord = MapWindowDashboard._defaultNaviDashboard;
				}
				Panel mapPanel = new Panel
				{
					Content = (Control)MapWindowDashboard.CreateMapSettings(settings.Maps.MapDashbord)
				};
				Panel naviPanel = new Panel
				{
					Content = (Control)MapWindowDashboard.CreateNaviSettings(settings.Maps.NaviDashbord)
				};
				state.resetButton = new SyncButton
				{
					Text = AppResources.ResetDefaultValues
				};
				// The click handler lives on the state object, which carries the button for the
				// prompt text and the page for the settings.
				state.resetButton.Click += new EventHandler<EventArgs>(state.OnResetClicked);
				return StandardLayouts.CreateTableFromRows(new object[] { StandardLayouts.CreateTitledPanel(AppResources.Dashboard, 0), mapPanel, naviPanel, StandardLayouts.CreateSingleStack(state.resetButton) });
			}
		}

		private sealed class DashboardResetState
		{
			public SyncButton resetButton;
			public DashboardPage page;

			/// <summary>
			/// The confirmation text is the button label, a resource string and the restart prompt
			/// with an empty argument; on cancel nothing changes. On OK both dashboards become
			/// null. The panels already on screen keep their editors, and defaults are filled in
			/// only when CreateDashboardControls runs again, in a later dialog.
			/// </summary>
			internal void OnResetClicked(object s, EventArgs e)
			{
				if (!Helper.ConfirmAction(resetButton.Text + StringResources.aJl2(15008) + string.Format(AppResources.PleaseRestartAppSetting, ""), null, MessageBoxDefaultButton.OK))
				{
					return;
				}
				page.settings.Maps.MapDashbord = null;
				page.settings.Maps.NaviDashbord = null;
			}
		}

		private sealed class SearchHistoryPage
		{
			public BelviVo.Settings.Settings settings;

			/// <summary>
			/// Puts the radius control and the clear button side by side under the find options
			/// title.
			/// </summary>
			internal Control CreateSearchHistoryControls()
			{
				SyncButton clearButton = new SyncButton();
				clearButton.Text = StringResources.aJl2(222162);
				clearButton.Click += OnClearHistoryClicked;
				return StandardLayouts.CreateTableFromRows(new object[] { StandardLayouts.CreateTitledPanel(AppResources.FindOptions, 0), StandardLayouts.CreateHorizontalStack(new object[] { settings.Search.CreateRadiusControl(), clearButton }) });
			}

			/// <summary>
			/// The prompt defaults to Cancel, and only an explicit Ok clears
			/// settings.Search.SearchHistory. The clear happens at once, before the Closing handler
			/// calls SaveAllSettings.
			/// </summary>
			internal void OnClearHistoryClicked(object s, EventArgs e)
			{
				if (MessageBox.Show(StringResources.aJl2(222198), MessageBoxButtons.OKCancel, MessageBoxType.Question, MessageBoxDefaultButton.Cancel) != DialogResult.Ok)
				{
					return;
				}
				settings.Search.SearchHistory.Clear();
			}
		}

		/// <summary>
		/// Shared state between the constructor and the selection handler.
		/// </summary>
		private sealed class SettingsNavigator
		{
			public BelviVo.Settings.Settings settings;
			public TreeGridView tree;
			public Scrollable scroll;
			public TreeGridItemCollection allsettings;

			/// <summary>
			/// Ignores selections that are not a SettingsTreeGridItem, such as null when nothing is
			/// selected. Otherwise it shows the item's control, building it on first selection, and
			/// records the item's Id so the next ShowSettingsAsync with InitTab.Default starts on
			/// this page.
			/// </summary>
			internal void OnSelectionChanged(object a, EventArgs b)
			{
				SettingsTreeGridItem settingsTreeGridItem = tree.SelectedItem as SettingsTreeGridItem;
				if (settingsTreeGridItem == null)
				{
					return;
				}
				scroll.Content = settingsTreeGridItem.SettingsControl;
				settings.SettingsControlTab = settingsTreeGridItem.Id;
			}

			/// <summary>
			/// Searches the top level, then one level of children, in list order, and returns the
			/// first match. A matching child gets its parent expanded so it is visible. With no
			/// match, such as a stored id of 0 or 999, it falls back to the first item, General
			/// (100). First would throw on an empty list, but the constructor always supplies
			/// fourteen items.
			/// </summary>
			internal SettingsTreeGridItem FindItemById(int id)
			{
				foreach (SettingsTreeGridItem item in allsettings)
				{
					if (item.Id == id)
					{
						return item;
					}
					foreach (SettingsTreeGridItem child in item.Children)
					{
						if (child.Id == id)
						{
							item.Expanded = true;
							return child;
						}
					}
				}
				return (SettingsTreeGridItem)allsettings.First();
			}
		}

		private sealed class GeneralPage
		{
			public BelviVo.Settings.Settings settings;

			/// <summary>
			/// The same label and field widths go to both the toolbar layout and the culture
			/// selector, so their labels and fields line up inside the app group. The page mixes
			/// the passed settings with the globals QvxApp.SettingsUser and QvxApp.NetDropManager.
			/// </summary>
			internal Control CreateGeneralControls()
			{
				int labelWidth = 140;
				int fieldWidth = 80;
				Control cultureControl = (Control)settings.General.CreateCultureSelector(labelWidth, fieldWidth);
				Control updateControl = (Control)settings.General.CreateUpdatePanel();
				GroupBox appGroup = new GroupBox();
				appGroup.Text = AppResources.AppUI;
				appGroup.Content = (Control)StandardLayouts.CreateVerticalStack(new object[] { settings.MainWindowLayout.CreateToolbarSettingsLayout(labelWidth, fieldWidth), cultureControl });
				Control backupControl = settings.XPlorer.CreateBackupPanel();
				Control cloudControl = (Control)QvxApp.SettingsUser.CreateCloudCredentialsGroup();
				Control appInfoControl = (Control)AppInfo.gdO();
				return StandardLayouts.CreateTableFromRows(new object[] { StandardLayouts.CreateTitledPanel(AppResources.TextGeneral, 0), appGroup, QvxApp.NetDropManager.SettingsControl, updateControl, backupControl, cloudControl, appInfoControl, null });
			}
		}

		private sealed class UnitsPage
		{
			public BelviVo.Settings.Settings settings;

			/// <summary>
			/// Wraps the units settings control under its title.
			/// </summary>
			internal Control CreateUnitsControls()
			{
				Control control = (Control)settings.Units.BuildSettingsControl();
				return StandardLayouts.CreateTableFromRows(new object[] { StandardLayouts.CreateTitledPanel(AppResources.SettingUnits, 0), control, null });
			}
		}

		private sealed class MarksPage
		{
			public BelviVo.Settings.Settings settings;

			/// <summary>
			/// Wraps the style picker from settings.Maps under the marks title.
			/// </summary>
			internal Control CreateMarksControls()
			{
				Control control = (Control)settings.Maps.BuildStylePickerSection();
				return StandardLayouts.CreateTableFromRows(new object[] { StandardLayouts.CreateTitledPanel(AppResources.MarksDefault, 0), control, null });
			}
		}

		/// <summary>
		/// Start page for ShowSettingsAsync. Search's value is a page id. Default's 0 is never used
		/// as an id; it only keeps the stored tab.
		/// </summary>
		public enum InitTab
		{
			Default = 0,
			Search = 400,
		}
	}
}
