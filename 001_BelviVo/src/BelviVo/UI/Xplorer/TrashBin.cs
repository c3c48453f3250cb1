/*
 * Shows deleted items in a modal dialog built around a search control preset to the deleted-items
 * search, and offers restore, delete and empty-trash commands through its context menu. The latest
 * selection, received through ProcessSelectionChanged, enables restore and delete, while each
 * finished search enables emptying when it found results. Each command shows a busy status, runs
 * its database work through Task.Run and re-runs the search on success so the list reflects the
 * change. InitializeAsync has to run first because it creates the commands and the search control
 * that the other members use.
 */
using LanraVia;
using LanraVia.Db;
using LanraVia.Localization;
using BelviVo.Search;
using System;
using System.Threading.Tasks;
using EDM = Eto.Drawing;
using ETO = Eto.Forms;

namespace BelviVo.UI.Xplorer
{
	public class Trashbin : IPresenterExtra
	{
		MultiSearchControl _search;
		ETO.Command _restoreCommand;
		ETO.Command _deleteCommand;
		ETO.Command _emptyTrashCommand;

		Selection _selection;

		public async Task InitializeAsync()
		{
			// Commands must exist before the search control is created, since OnSearchFinished and
			// ProcessSelectionChanged set their Enabled flags.
			BuildCommands();

			var sp = LanraVia.Search.SearchParameter.DeletedItems;
			var control = this._search = new MultiSearchControl(sp, false, null, this);

			this._search.OnSearchFinished += OnSearchFinished;

			var caption = AppResources.TextTrashbin;
			var title = (string)sp.Hint;
			var dlg = new DialogEx(caption, title, control, LanraVia.Localization.AppResources.DialogCaptionBrowse) { Size = new EDM::Size(500, 400) };
			dlg.HideKeepOpen();
			dlg.AbortButton.Text = LanraVia.Localization.AppResources.CloseButton;
			dlg.Closing += (o, e) =>
			{
			};

			// Awaiting the modal dialog keeps InitializeAsync pending until the user closes the
			// trash view.
			await dlg.ShowModalAsync();
		}

		void BuildCommands()
		{
			{
				// All three commands start disabled, and later search results and selections
				// decide when they are enabled.
				_emptyTrashCommand = new ETO::Command(EmptyTrashCommand_Executed)
				{
					MenuText = AppResources.TextErase,
				};
				_emptyTrashCommand.Enabled = false;
			}
			{
				_restoreCommand = new ETO::Command(RestoreCommand_Executed)
				{
					MenuText = AppResources.TextRestore,
				};
				_restoreCommand.Enabled = false;
			}
			{
				_deleteCommand = new ETO::Command(DeleteCommand_Executed)
				{
					MenuText = AppResources.TextDelete,
				};
				_deleteCommand.Enabled = false;
			}
		}

		private void OnSearchFinished(object sender, LanraVia.Portal.SearchResults result)
		{
			// A null result counts as no results, so emptying stays disabled.
			_emptyTrashCommand.Enabled = result?.HasResult ?? false;
		}

		async void RestoreCommand_Executed(object sender, EventArgs e)
		{
			_search._status.ReportProgress($"{AppResources.TextRestore}: {_selection}", eReportStatus.Busy);
			try
			{
				// The restore runs off the UI thread, and the refresh and update steps only follow
				// if it completes without throwing.
				await Task.Run(() => RestoreSelection());
				_search.TriggerSearch();

				// Each mark is passed to the command manager on its own as a single-item
				// selection, one await at a time.
				foreach (var mark in _selection)
				{
					await QvxApp.CommandManager.UpdateAfterNew(new Selection(mark), false);
				}
			}
			catch (Exception ex)
			{
				Helper.ShowException(ex, false, null);
			}
			// The status reset sits after the catch, so it runs whether the restore succeeded or
			// threw.
			_search._status.ReportProgress("", eReportStatus.Ready); //clear status
		}

		void RestoreSelection()
		{
			_selection.Restore();
		}

		async void DeleteCommand_Executed(object sender, EventArgs e)
		{
			// Declining the confirmation returns before any status or control state changes.
			if (Helper.AskYesNo($"{AppResources.TextDelete}: {_selection}", null, ETO::MessageBoxDefaultButton.Yes) == false)
				return;

			_search._status.ReportProgress($"{AppResources.TextDelete}: {_selection}", eReportStatus.Busy);
			// The search control stays disabled during deletion, and the finally block re-enables
			// it even when deletion throws.
			_search.Enabled = false;
			try
			{
				await DeleteSelectionAsync(_selection);
				_search.Enabled = true;
				_search.TriggerSearch();
			}
			catch (Exception ex)
			{
				Helper.ShowException(ex, false, null);
			}
			finally
			{
				_search.Enabled = true;
				_search._status.ReportProgress("", eReportStatus.Ready); //clear status
			}
		}

		async void EmptyTrashCommand_Executed(object sender, EventArgs e)
		{
			// Emptying targets every mark in the current search results, not the user's selection.
			var sel = new Selection(_search._results.Marks);

			var confirm = string.Format(AppResources.TextComfirmDeleteMultiple, sel.Count);
			if (Helper.AskYesNo(confirm, null, ETO::MessageBoxDefaultButton.Yes) == false)
				return;

			_search._status.ReportProgress($"{AppResources.TextDelete}: {sel}", eReportStatus.Busy);
			_search.Enabled = false;
			try
			{
				await DeleteSelectionAsync(sel);
				_search.Enabled = true;
				_search.TriggerSearch();
			}
			catch (Exception ex)
			{
				Helper.ShowException(ex, false, null);
			}
			finally
			{
				_search.Enabled = true;
				_search._status.ReportProgress("", eReportStatus.Ready); //clear status
			}
		}

		public void ContextmenuOpening(ETO::MenuItemCollection collection, ListPresenterItem item)
		{
			// The menu is rebuilt on every opening from the same commands, so the items reflect
			// each command's current Enabled state.
			collection.Clear();

			collection.Add(_restoreCommand.CreateMenuItem());
			collection.Add(_deleteCommand.CreateMenuItem());
			collection.Add(new ETO::SeparatorMenuItem());
			collection.Add(_emptyTrashCommand.CreateMenuItem());
		}

		public async Task<bool> ProcessSelectionChanged(Selection selection)
		{
			_selection = selection;

			// Restore and delete are enabled exactly when the selection is non-empty.
			_restoreCommand.Enabled = !_selection.IsEmpty;
			_deleteCommand.Enabled = _restoreCommand.Enabled;

			return true;
		}

		async Task DeleteSelectionAsync(Selection sel)
		{
			await Task.Run(() =>
			{
				// When Delete returns false, vacuuming is skipped; otherwise the vacuum setting
				// decides whether it runs.
				if (!sel.Delete(DeleteMode.Default, null))
					return;

				if (!QvxApp.Settings.XPlorer.VacuumAfterEmptyTrash)
					return;

				_search._status.ReportProgress("Vacuum database", eReportStatus.Busy);
				// The vacuum runs once for each distinct view model's connection.
				foreach (var viewmodel in sel.DistinctViewmodels)
				{
					viewmodel.GetConenction().VacuumDb();
				}
			});
		}

		public bool ProcessDoubleClick()
		{
			return true;
		}

		public void GotFocus()
		{
		}
	}
}
