/*
 * Builds and runs the waypoint panel of a route details view. BuildLayout puts together a tools
 * expander, a station list and, for roundtrip planners, a roundtrip setup panel, and adds them as
 * rows of the given table layout. SetSelection reads expStations, which BuildLayout creates, so
 * BuildLayout must run first. The tool buttons and list handlers read the _selection that
 * SetSelection stores. Every point edit (renumber, revert, optimize, drop, delete, roundtrip
 * create) rebuilds the list and calls NotifyPointsChanged. That sets a flag and asks the owning
 * RouteControl to reload, and ConsumePointsChanged reads and clears the flag.
 */
using Eto.Drawing;
using Eto.Forms;
using Imaging;
using LanraVia;
using LanraVia.Db;
using LanraVia.DragDrop;
using LanraVia.Navi.Profiles;
using BelviVo.Planning;
using BelviVo.UI.Xplorer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BelviVo.UI.Routing
	{
	/// <summary>
	/// Acts as both the drag-drop target and the context-menu provider for the station list it
	/// creates, which is why it is passed to ListPresenter as "this, this".
	/// </summary>
	public class RouteWpsControl : IDragDrop, IPresenterExtra
		{
		private ListPresenter	_stations;
		private ExpanderEx		expStations	= null;
		private ExpanderEx		expTools	= null;
		private ExpanderEx		expRoundtrip;
		/// <summary>
		/// Set by NotifyPointsChanged and cleared only by ConsumePointsChanged, so a caller sees
		/// each batch of point edits once.
		/// </summary>
		private bool			_pointsChanged;

		private Selection		_selection			= null;
		private RouteControl	_routeControl;
		/// <summary>
		/// True when the planner of the details' first route is a RouteRoundtripControl. It picks
		/// the list header and the panel layout, and it limits the list to the first point.
		/// </summary>
		private	bool			_roundTrip			= false;


		public RouteWpsControl(RouteControl ac)
			{
			_routeControl = ac;
			}


		/// <summary>
		/// Returns false without doing anything when the list lacks focus. Otherwise it hands the
		/// selected waypoints to the command manager as a points selection and returns true.
		/// </summary>
		internal bool CopySelectedStations()
			{
			if (!_stations.HasFocus)
				return false;

			Selection selection = new Selection(_stations.SelectedItems.Select(i => (i as RwpTreeGridItem).MarkEx));
			if (selection != null && selection.Count >= 0)
				QvxApp.CommandManager.ApplySelectionState(selection, null, SelectionCreator.Points);
			return true;
			}


		public void BuildLayout(TableLayout t, Control contentControl)
			{
			// The planner found here decides the layout further down. A null planner puts the
			// stations inside a collapsible database expander instead of above the content.
			ITourPlanner tourPlanner = (_routeControl._details._selection.MarkExFirstItem as RouteEx).TourPlanner;
			_roundTrip = tourPlanner is RouteRoundtripControl;

			#region tools
			// One progress control serves both tool layouts, and the optimize button reports
			// progress to it.
			ReportProgressControl toolsstatus = new ReportProgressControl(false, false, false);
			Size buttonSize = new Size(160, 23);

			SyncButton btnRename = new SyncButton { Text = "Rename route", ToolTip = LanraVia.Localization.AppResources.RenameRouteHint, Size = buttonSize };
			btnRename.Click += BtnRename_Click;

			SyncButton btnRenumber = new SyncButton { Text = LanraVia.Localization.AppResources.RenumberPoints, ToolTip = LanraVia.Localization.AppResources.RenumberPointsHint };
			btnRenumber.Click += BtnRenumber_Click;

			SyncButton btnRevert = new SyncButton { Text = LanraVia.Localization.AppResources.RouteRevert, Size = buttonSize };
			btnRevert.Click += BtnRevert_Click;

			SyncButton btnOptimize = new SyncButton { Text = LanraVia.Localization.AppResources.RouteOptimize + " ...", ToolTip = LanraVia.Localization.AppResources.RouteOptimizeHint, Size = buttonSize };
			// Returns before any change if the route optimization feature or the module licenses
			// for a fastest-vehicle profile with the optimize option fail validation. The undo
			// step is recorded once for all routes, and each route is awaited in turn.
			btnOptimize.Click += async (s, e) =>
				{
				if (!QvxApp.AccountManager.ApplySearchTarget(LicenseFeature.RouteOptimization))
					return;

				Profile profile = new Profile(OptionFlags.VehicleFastest);
				profile.MoreOptions = MoreOptionFlags.OptionOptimize;
				List<ModuleLicense> modules = ModuleLicenseChecker.GetProfileModules(profile);
				if (!QvxApp.AccountManager.ValidateModules(modules))
					return;

				QvxApp.UndoManager.RecordSelectionChange(_selection, WhatsChanging.Points, null);
				foreach (RouteEx r in _selection)
					await r.OptimizeStationOrder(new ReportProgressDelegate(toolsstatus.ReportProgress));

				ReloadStations();
				NotifyPointsChanged();
				};

			SyncButton btnSaveTrack = new SyncButton { Text = LanraVia.Localization.AppResources.TextSaveTrack, Size = buttonSize };
			btnSaveTrack.Click += BtnSaveTrack_Click;

			SylaNor.Maps.Dems.GetElevationButton elevationonlineButton = new SylaNor.Maps.Dems.GetElevationButton();
			elevationonlineButton.OnGetElevationsClicked += async (s, e) =>
				{
				// Works on the details selection rather than _selection. The details are updated
				// from the selection only when the elevation fetch returns true, but the display
				// is refreshed either way.
				QvxApp.UndoManager.RecordSelectionChange(_routeControl._details._selection, WhatsChanging.Points, null);
				if (await elevationonlineButton.GetElevationsAsync(_routeControl._details._selection))
					_routeControl._details.UpdateFromSelection(true, true);
				_routeControl._details.InvokeRefreshDetails();
				};

			expTools = new ExpanderEx
				(
				LanraVia.Localization.AppResources.TextTools,
				false,
				true
				)
				{ Header = LanraVia.Localization.AppResources.TextTools };

			// Editions with the PlanningRtsEx feature get the full tool set. Others get only
			// revert and the status control.
			if (((IProductEdition)QvxApp.ActualVersion).HasFeature(LicenseFeature.PlanningRtsEx))
				expTools.Content = StandardLayouts.CreateVerticalStack
					(new object[]
						{
						StandardLayouts.CreateHorizontalStack(new object[] { btnRename, btnRenumber }),
						btnRevert,
						btnOptimize,
						elevationonlineButton,
						btnSaveTrack,
						toolsstatus,
						new Padding(0)
						});
			else
				expTools.Content = StandardLayouts.CreateVerticalStack(new object[] { btnRevert, toolsstatus, new Padding(0) });
			#endregion

			#region _stations
			// AdjustStationsHeight later resets the list size while keeping this width of 250.
			_stations = new ListPresenter
				(
				SelectionCreator.Points,
				this, this, true, true, true, null, null
				);
			_stations.Width = 250;
			_stations.ShowHeader = true;
			_stations.SetCursorOnDoubleClick = true;

			GridColumn c = PresenterExtensions.ImageTextIconNameColumn;
			c.HeaderText = _roundTrip ? LanraVia.Localization.AppResources.NaviStartpoint : LanraVia.Localization.AppResources.NaviStations;
			_stations.Columns.Add(c);

			Control stationsPanel = StandardLayouts.CreateVerticalStack(new object[] { _stations, null, new Padding(0) });
			#endregion

			#region roundtrip
			Control roundtripPanel = null;
			if (_roundTrip)
				{
				int digits = 0;
				// The stepper value is multiplied by 1000 when stored as TotalMeters on create, so
				// 25 becomes 25000.
				LabelNumericStepper numbDistance = new LabelNumericStepper(LanraVia.Localization.AppResources.TextLength + ": ", 100d, 1d, 1000d, 1d, digits, 0, "", 0, null);

				// Starts disabled and is enabled only while chkDirection is checked.
				CircleStepper direction = new CircleStepper("", 0d, digits, 70);
				direction.Enabled = false;
				direction.PrintCOurse = false;

				CheckBox chkDirection = new CheckBox { Text = LanraVia.Localization.AppResources.TextDirectionCardinal };
				chkDirection.CheckedChanged += (s, e) => direction.Enabled = chkDirection.Checked.Value;

				SyncButton button_roundtrip_create = new SyncButton { Text = LanraVia.Localization.AppResources.TextCreate };
				// Needs at least one point. The first point becomes the roundtrip start and
				// carries the length and course, and the route's list is replaced by that single
				// point. The reload is forced, which no other edit here does.
				button_roundtrip_create.Click += (s, e) =>
					{
					RouteEx r = _selection[0] as RouteEx;
					if (r.RWPs.Count == 0)
						Helper.ShowMessage(LanraVia.Localization.AppResources.RoundtripNoStart, MessageBoxType.Information);
					else
						{
						RouteWaypoint p = r.RWPs[0];
						p.IsStartpointRoundtrip = true;
						p.TotalMeters = (numbDistance.Value * 1000);
						// An unchecked box stores 0, so a chosen direction is stored one higher.
						// For example, 90 becomes 91, and direction 0 becomes 1, which keeps it
						// apart from "no direction".
						p.Course = (chkDirection.Checked.Value ? direction.Value + 1 : 0);

						r.RWPs = new List<RouteWaypoint> { p };
						NotifyPointsChanged(true);
						}
					};

				roundtripPanel = StandardLayouts.CreateVerticalStack
					(new object[]
						{
						stationsPanel,
						numbDistance,
						StandardLayouts.CreateHorizontalStack(new object[] { chkDirection, direction }),
						button_roundtrip_create,
						new Padding(0)
						});
				}
			#endregion

			// With a planner, the stations panel sits above the content and expStations is not
			// added. It is still created because SetSelection toggles it. Without a planner, the
			// content comes first, followed by the expander wrapping the stations.
			if (tourPlanner != null)
				{
				expStations = new ExpanderEx
					(
					LanraVia.Localization.AppResources.RouteWPs,
					true,
					true
					);
				t.Rows.Add(_roundTrip ? roundtripPanel : stationsPanel);
				t.Rows.Add(contentControl);
				}
			else
				{
				expStations = new ExpanderEx("RouteWpsDb", false, true);
				expStations.Header = new Label { Text = LanraVia.Localization.AppResources.TextDbRouteWPs };
				expStations.Content = stationsPanel;
				t.Rows.Add(contentControl);
				t.Rows.Add(expStations);
				}
			t.Rows.Add(expTools);
			}


		/// <summary>
		/// The flag is set before the reload is started, and the reload is not awaited.
		/// </summary>
		private void NotifyPointsChanged(bool force = false)
			{
			_pointsChanged = true;
			_routeControl.ReloadAsync(force);
			}

		public bool ConsumePointsChanged()
			{
			if (!_pointsChanged)
				return false;
			_pointsChanged = false;
			return true;
			}

		/// <summary>
		/// The station expander is enabled only for a single route and is collapsed otherwise. The
		/// list is then rebuilt for the new selection.
		/// </summary>
		public void SetSelection(Selection s)
			{
			_selection = s;
			expStations.Enabled = _selection.IsSingle;
			if (!expStations.Enabled)
				expStations.Expanded = false;
			ReloadStations();
			}

		/// <summary>
		/// For one route, the list shows only its relevant waypoints, each wrapped with its route,
		/// and roundtrip mode keeps just the first. For several routes, the presenter reloads on
		/// its own.
		/// </summary>
		private void ReloadStations()
			{
			if (_selection.IsSingle)
				{
				RouteEx routeex = _selection[0] as RouteEx;
				IEnumerable<RwpTreeGridItem> items = routeex.RWPs
					.Where(rwp => rwp.IsRelevant)
					.Select(r => new RwpTreeGridItem(new RouteWaypointEx(r, routeex)));
				if (_roundTrip)
					items = items.Take(1);
				_stations.DataStore = new TreeGridItemCollection(items);
				}
			else
				_stations.ReloadAll();
			AdjustStationsHeight();
			}

		/// <summary>
		/// Row height is clipped to 15..25. The height is rows times row height plus one extra row,
		/// clipped to 100..300. For example, 3 rows at 20 give 80, raised to 100, and 20 rows at 20
		/// give 420, cut to 300. A null store gives 0, which becomes 100.
		/// </summary>
		private void AdjustStationsHeight()
			{
			int rowHeight = _stations.RowHeight;
			HelperX.Clip(ref rowHeight, 15, 25);
			int height = _stations.DataStore != null ? _stations.DataStore.Count * rowHeight + rowHeight : 0;
			HelperX.Clip(ref height, 100, 300);
			_stations.Size = new Size(250, height);
			}


		#region events

		/// <summary>
		/// Names each route from its first and last point names, joined with " - " by AddToString.
		/// Routes whose first point has no name are skipped. Each renamed route is saved right
		/// away.
		/// </summary>
		void BtnRename_Click(object s, EventArgs e)
			{
			QvxApp.UndoManager.RecordSelectionChange(_selection, WhatsChanging.Name, null);
			foreach (RouteEx r in _selection)
				{
				string name = r.RWPs.FirstOrDefault()?.Name;
				if (string.IsNullOrEmpty(name))
					continue;
				string lastname = r.RWPs.LastOrDefault()?.Name;
				HelperX.AddToString(ref name, " - ", lastname);
				r.Mark.Name = name;
				r.Save(false);
				}
			_routeControl._details.InvokeRefreshDetails();
			QvxApp.CommandManager.UpdateAfterChange(_selection, null, WhatsChanging.Name);
			}

		/// <summary>
		/// Renumbers each route's points with a default Rename, after one undo step for the whole
		/// selection.
		/// </summary>
		void BtnRenumber_Click(object s, EventArgs e)
			{
			QvxApp.UndoManager.RecordSelectionChange(_selection, WhatsChanging.Points, null);
			foreach (RouteEx r in _selection)
				Rename.RenameSelection(r.RWPs, new Rename());
			ReloadStations();
			NotifyPointsChanged();
			}

		/// <summary>
		/// Restores the points of every selected route, then reloads the list and notifies the
		/// owner.
		/// </summary>
		void BtnRevert_Click(object s, EventArgs e)
			{
			foreach (RouteEx r in _selection)
				r.RevertPoints();
			ReloadStations();
			NotifyPointsChanged();
			}

		/// <summary>
		/// Converts the selected routes to a track. When the result is not empty, it assigns the
		/// default view model and category and opens the details dialog on the result.
		/// </summary>
		async void BtnSaveTrack_Click(object s, EventArgs e)
			{
			Selection selection = await LanraVia.Geo.TrackProzessor.ToTrack(_selection, int.MaxValue);
			if (selection.Count > 0)
				{
				DefaultTables.AssignDefaultViewmodelAndCat(selection);
				QvxApp.XplorerManager.InfoDialogs.ShowDetailsDialog(selection, null, null, null, null, null, null);
				}
			}
		#endregion

		/// <summary>
		/// Passed to the details dialog so that edits made there rebuild the list and notify the
		/// owner.
		/// </summary>
		void OnDetailsChanged(Selection s) { ReloadStations(); NotifyPointsChanged(); }
		/// <summary>
		/// Paste goes through the same drop path as a drag, using a copy action.
		/// </summary>
		void PasteMenuItem_Click(object s, EventArgs e) { ((IDragDrop)this).DropSelection(CopyPasteSelections.SourceSelection, null, DropAction.Copy, 99999); }


		bool IDragDrop.AllowInsert { get { return true; } }


		/// <summary>
		/// Checks the dragged or pasted marks against the first selected route only. It returns the
		/// intended action unchanged, or None.
		/// </summary>
		DropAction IDragDrop.DropAllowSelection(Selection s, IMarkEx dropTarget, DropAction intentionalDropAction)
			{
			RouteEx r = _selection[0] as RouteEx;
			return CopyPasteSelections.CanPaste(s, new Selection(r), intentionalDropAction) ? intentionalDropAction : DropAction.None;
			}

		/// <summary>
		/// The insert index advances only after a mark is inserted, so the dropped marks keep their
		/// order. For example, three marks dropped at 2 land at 2, 3 and 4. The list reloads only
		/// if something was added.
		/// </summary>
		async Task IDragDrop.DropSelection(Selection selection, IMarkEx dropTarget, DropAction dropaction, int insertindex)
			{
			RouteEx r = _selection[0] as RouteEx;
			int added = 0;
			foreach (IMarkEx d in selection)
				if (r.InsertOrMove(d.Mark, insertindex, dropaction == DropAction.Move, out bool success))
					{ added++; insertindex++; }
			if (added > 0)
				{ ReloadStations(); NotifyPointsChanged(); }
			}

		/// <summary>
		/// File drops are never accepted, and DropFiles does nothing.
		/// </summary>
		DropAction IDragDrop.DropAllowFiles(string[] paths, IMarkEx dropTarget)
			{
			return DropAction.None;
			}
		async Task IDragDrop.DropFiles(string[] paths, IMarkEx dropTarget)
			{
			}


		#region Context menu


		/// <summary>
		/// With an item under the cursor, the menu is cleared and rebuilt around the points
		/// selected when the menu opens. The paste item is always appended and is enabled only when
		/// the copied selection can go into the route.
		/// </summary>
		void IPresenterExtra.ContextmenuOpening(MenuItemCollection contextmenu, ListPresenterItem item)
			{
			if (item != null)
				{
				Selection selectedpoints = new Selection(_stations.SelectedItems.Select(i => (i as RwpTreeGridItem).MarkEx));

				ButtonMenuItem infoItem = new ButtonMenuItem
					{
					Text = "Details: " + LanraVia.Extensions.Ellipse(selectedpoints.ToString(), 40, false, true),
					Image = (Image)BelviVo.UI.Icons.IconFactory.GetToolbarBitmap("INFO", 0, 2),
					};
				infoItem.Click += (s, e) =>
					{
					QvxApp.XplorerManager.InfoDialogs.ShowDetailsDialog(selectedpoints, OnDetailsChanged, null, null, null, null, _routeControl._details);
					};

				ButtonMenuItem deleteItem = new ButtonMenuItem
					{
					Text = LanraVia.Localization.AppResources.AppBarDeleteButtonText,
					Image = (Image)BelviVo.UI.Icons.IconFactory.GetToolbarBitmap("DELETE", 0, 2),
					};
				deleteItem.Click += (s, e) =>
					{
					// Removes the captured points from the first selected route only.
					RouteEx r = _selection[0] as RouteEx;
					foreach (IMarkEx m in selectedpoints)
						r.RWPs.Remove(m.Mark as RouteWaypoint);
					ReloadStations();
					NotifyPointsChanged();
					};

				ButtonMenuItem zoomItem = new ButtonMenuItem
					{
					Text = LanraVia.Localization.AppResources.TextZoomInMap,
					Image = (Image)BelviVo.UI.Icons.IconFactory.GetToolbarBitmap("SEARCH", 0, 2),
					};
				zoomItem.Click += (s, e) =>
					{
					// Sets the active map's visible area to the selected points' bounding box.
					QvxApp.MapsManager.Active._mapControlQvm3.CurrentVisibleMapDetail = selectedpoints.BoundingBox;
					};

				ButtonMenuItem showItem = new ButtonMenuItem
					{
					Text = LanraVia.Localization.AppResources.TextShowInMap,
					Image = (Image)BelviVo.UI.Icons.IconFactory.GetToolbarBitmap("MAP", 0, 2),
					};
				showItem.Click += (s, e) =>
					{
					// Centers the active map on the start point of the selection.
					QvxApp.MapsManager.Active._mapControlQvm3.Center = selectedpoints.Startpoint;
					};

				contextmenu.Clear();
				contextmenu.Add(infoItem);
				contextmenu.Add(new SeparatorMenuItem());
				contextmenu.Add(showItem);
				contextmenu.Add(zoomItem);
				contextmenu.Add(new SeparatorMenuItem());
				contextmenu.Add(deleteItem);
				contextmenu.Add(new SeparatorMenuItem());
				}

			bool canPaste = ((IDragDrop)this).DropAllowSelection(CopyPasteSelections.SourceSelection, null, DropAction.Copy) == DropAction.Copy;
			ButtonMenuItem pasteItem = new ButtonMenuItem
				{
				Text = LanraVia.Localization.AppResources.AppBarPaste,
				Image = (Image)BelviVo.UI.Icons.IconFactory.GetToolbarBitmap("PASTE", 0, 2),
				Enabled = canPaste,
				};
			pasteItem.Click += PasteMenuItem_Click;
			contextmenu.Add(pasteItem);
			}
		#endregion

		void IPresenterExtra.GotFocus() { }
		/// <summary>
		/// Always returns false.
		/// </summary>
		bool IPresenterExtra.ProcessDoubleClick()
			{
			return false;
			}

		/// <summary>
		/// Selection changes are not handled here, and the method always returns false.
		/// </summary>
		async Task<bool> IPresenterExtra.ProcessSelectionChanged(Selection selection)
			{
			return false;
			}
		}
	}
