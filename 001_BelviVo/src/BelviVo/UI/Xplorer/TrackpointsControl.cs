/*
 * Shows the points of the currently selected track as a flat list in a tab whose content is built
 * lazily. CreateContent builds the list with the track-position columns, and Refresh fills it from
 * the details control's selection. Refresh runs when the tab first loads, or when the tab is
 * selected while NeedRefresh is set. A points-changed flag is reported through SaveChanges, and
 * mouse-down selections in the list are passed on to the command manager.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Db;

namespace BelviVo.UI.Xplorer
{
	public class TrackpointsControl : LazyTabPage, IDetails, IPresenterExtra
	{
		#region Presenter

		private ListPresenter _stations;
		private TrackEx _trackex;

		#endregion


		#region implement IDetails

		private DetailsControl _details;

		public TrackpointsControl(DetailsControl details)
		{
			_details = details;
			Text = LanraVia.Localization.AppResources.TextPoints;
			// The content is built only when the tab loads, so _stations stays null until then,
			// which CheckSelectionAfterMouseDown guards against.
			CreateContentFunc = CreateContent;
		}

		List<Command> IDetails.ToolbarCommands => new List<Command>();

		public void SaveChanges(ref WhatsChanging whatsChanging)
		{
			// whatsChanging is only overwritten when points changed, so the caller's existing
			// value otherwise survives.
			if (_pointsChanged)
				whatsChanging = WhatsChanging.Trackpoints;
		}

		#endregion


		bool _pointsChanged;

		void OnPointsChanged()
		{
			_pointsChanged = true;
			_details.UpdateFromSelection(true, true);
		}

		void OnTextChanged(TextControl textControl)
		{
			_details.UpdateFromSelection(true, true);
		}

		#region Initialization

		Control CreateContent()
		{
			_stations = new ListPresenter(SelectionCreator.TrackPoint, this, null, true, false, false, null, null) { ShowHeader = true, SetCursorOnDoubleClick = true };

			foreach (var gridColumn in ListColumns.GetGridColumns(EnumsConsts.eDatatypes.eTrackPos))
				_stations.Columns.Add(gridColumn);

			TableLayout data = new TableLayout { Padding = 6, Spacing = new Size(3, 3) };


			data.Rows.Add(_stations);

			return data;
		}


		#endregion


		#region Selection

		async Task<bool> IPresenterExtra.ProcessSelectionChanged(Selection selection)
		{
			return false;
		}


		internal override bool CheckSelectionAfterMouseDown()
		{
			if (_stations != null && _stations.HasFocus)
			{
				// Each selected row's MarkEx becomes part of the new selection, applied under
				// SelectionCreator.Track.
				Selection selection = new Selection(_stations.SelectedItems.Select(i => (IMarkEx)(i as ListPresenterItem).MarkEx));
				QvxApp.CommandManager.ApplySelectionState(selection, null, SelectionCreator.Track);
				return true;
			}
			return false;
		}


		void IPresenterExtra.GotFocus()
		{
		}

		#endregion

		void IPresenterExtra.ContextmenuOpening(MenuItemCollection contextmenu, ListPresenterItem selectedPresenterItem)
		{
			if (selectedPresenterItem == null)
				return;

			contextmenu.Add(QvxApp.CommandManager.ShowInMapCommand.CreateMenuItem());

			contextmenu.Add(new SeparatorMenuItem());
			contextmenu.Add(QvxApp.CommandManager.CopyCommand.CreateMenuItem());
			contextmenu.Add(new SeparatorMenuItem());
			contextmenu.Add(QvxApp.CommandManager.DeleteCommand.CreateMenuItem());
		}

		bool IPresenterExtra.ProcessDoubleClick()
		{
			return false;
		}

		public void Refresh()
		{
			// Before LazyLoad runs, _stations does not exist yet, so nothing is built and
			// NeedRefresh is left as it is.
			if (NeedLazyLoad)
				return;

			NeedRefresh = false;

			var theGridStore = new TreeGridItemCollection();
			// Only the first selected item is shown, cast to TrackEx; a track with segments of 3
			// and 2 points gives 5 rows, with no segment boundary kept.
			_trackex = (TrackEx)_details._selection.MarkExFirstItem;
			foreach (var segment in _trackex.Track)
			{
				foreach (var mark in segment)
				{
					var theRow = new ListPresenterItem(new TrackpointEx((Trackpoint)mark, _trackex));
					theGridStore.Add(theRow);
				}
			}

			this._stations.DataStore = theGridStore;
		}

		internal override void TabSelected()
		{
			base.TabSelected();

			// The list is rebuilt on selection only when it was flagged stale.
			if (!NeedRefresh)
				return;

			Refresh();
		}

		internal override void LazyLoad()
		{
			base.LazyLoad();

			// Refresh must follow base.LazyLoad, which creates the list it fills.
			Refresh();
		}
	}
}
