/*
 * Hosts a track details view for planning a new track. Activating the panel creates a fresh track
 * with this panel as its planner and shows it in the details view. Added points are recorded for
 * undo, then appended. Deactivating resets the view, prepares the track, unlinks the planner and
 * clears it. Both paths then switch the active map's magnet and planner drawing.
 */
using Eto.Forms;
using System;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Db;
using LanraVia.Maps;
using BelviVo.UI;
using BelviVo.UI.Maps;
using SylaNor.Maps;
using LanraVia.Localization;
using SylaNor.Maps.World.Draw;
using BelviVo;

namespace BelviVo.Planning
{
	public class TrackPlanningControl : TableLayout, IControl, ITourPlanner
	{
		#region Variables

		/// <summary>
		/// Backing store for Instance.
		/// </summary>
		static TrackPlanningControl _instance { get; set; }
		UI.Xplorer.DetailsControl _details;
		IMarkEx _markEx;
		int _uniqueId = DbExtensions.NewNextID;
		string _title;
		int _order;
		readonly UID content;
		#endregion Variables

		#region Properties

		/// <summary>
		/// Creates the panel on first read and reuses it afterwards.
		/// </summary>
		public static TrackPlanningControl Instance => _instance ?? (_instance = new TrackPlanningControl());

		public IMarkEx MarkEx
		{
			get => _markEx;
			private set => _markEx = value;
		}

		#endregion Properties

		#region Construction

		public TrackPlanningControl()
		{
			_details = (UI.Xplorer.DetailsControl)QvxApp.XplorerManager.InfoDialogs.CreateDetails(AppResources.PlanNewTrack);
			// The single row scales in height, so the details view fills the layout.
			Rows.Add(new TableRow((TableCell)_details) { ScaleHeight = true });
		}

		#endregion Construction

		#region IControl Members

		public string AddCommandText => AppResources.AddToTrack;
		public string AddCommandIcon => "";

		/// <summary>
		/// The change is recorded before the point is added. Undo then restores the earlier points,
		/// rebinds MarkEx to the restored track and runs the caller's callback. The int.MaxValue
		/// index places the point at the end.
		/// </summary>
		public async Task AddPoint(IMarkPoint point, Action<Selection> afterundoaction, ReportProgressDelegate processMonitor)
		{
			QvxApp.UndoManager.RecordChange(MarkEx, WhatsChanging.Points, s =>
			{
				MarkEx = s.MarkExFirstItem as TrackEx;
				afterundoaction?.Invoke(s);
			});
			(MarkEx as IMarkWithPointsEx).AddPoint(point, int.MaxValue);
		}

		public async Task SetActive(bool active)
		{
			if (active)
			{
				MarkEx = new TrackEx(new Track { Name = AppResources.TextNewTrack }, null) { TourPlanner = this };
				var selection = await TourPlanning.LoadSelectionAsync(MarkEx);
				await _details.ShowDetails(selection, typeof(BelviVo.UI.Xplorer.TrackDetailsControl));
			}
			else
			{
				// On deactivation, the planner link is dropped only after the track is prepared,
				// then MarkEx is cleared.
				await _details.InitializeAsync();
				await TourPlanning.PrepareMarkAsync(MarkEx);
				(MarkEx as IMarkWithPointsEx).TourPlanner = null;
				MarkEx = null;
			}
			// A missing map, map control or draw manager leaves drawManager null, so the planner
			// toggle is skipped.
			var mapControl = QvxApp.MapsManager.ActiveInstance?._mapControlQvm3.PerformCommand(MapHelpers.Commands.GetIMapControlLanravia1) as IMapControlQvx1;
			var drawManager = (DrawManager)mapControl?.DrawInMap;
			drawManager?.ApplyMagnetAndPlanner(active, this);
		}

		public int UniqueId { get => _uniqueId; private set => _uniqueId = value; }
		public string Title { get => _title; set => _title = value; }
		public int Order { get => _order; set => _order = value; }
		public UID Content => content;

		/// <summary>
		/// Close, ActiveChanged and SetFocus do nothing, and Init returns an already-completed
		/// task.
		/// </summary>
		public void Close()
		{
		}

		public void ActiveChanged(bool active)
		{
		}

		public Task Init(UID uid)
		{
			return Task.CompletedTask;
		}

		public void SetFocus()
		{
		}

		#endregion IControl Members


		#region Subroutines
		#endregion Subroutines
	}
}
