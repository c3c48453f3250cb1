/*
 * Keeps a bounded, oldest-first history of snapshots of selected marks and exposes one toolbar
 * command that undoes the newest one. Callers record a snapshot before changing a selection.
 * RecordSelectionChange picks the kind of undo step from what is changing and stores clones, or
 * the selection itself for deletions. OnUndoClicked takes the newest entry, applies the matching
 * restore step, runs the entry's callback, removes the entry and refreshes the command's enabled
 * state.
 */
using Eto;
using Eto.Forms;
using LanraVia.Db;
using BelviVo.UI.Maps;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Imaging;
using BelviVo.UI.Icons;



namespace BelviVo.UI
{
	public class UndoManager
	{
		/// <summary>
		/// Kind of step that OnUndoClicked applies when the entry is undone. RecordSelectionChange
		/// chooses it from the WhatsChanging value.
		/// </summary>
		private enum UndoAction
		{
			Delete = 0,
			RestoreInfo = 1,
			RestoreGeometry = 2,
			SaveAsNew = 3,
			SaveAsNewAndShowInMap = 4,
			UnmarkDelete = 5,
		}

		/// <summary>
		/// One history entry: the marks to restore, how to restore them and an optional callback
		/// run after the undo.
		/// </summary>
		private class PreviousState
		{
			public Selection Selection
			{
				get; set;
			}

			public UndoAction UndoAction
			{
				get; set;
			}

			public WhatsChanging WhatsChanging
			{
				get; set;
			}

			public Action<Selection> AfterUndoAction
			{
				get; set;
			}

			/// <summary>
			/// Joins the change kind, a looked-up separator string and the selection's text into a
			/// label.
			/// </summary>
			public string Name
			{
				get
				{
					var what = default(WhatsChanging);

					what = WhatsChanging;

					return what.ToString() + (string)UndoManager.LookupString(588) + Selection.ToString();
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public PreviousState(UndoAction undoAction, WhatsChanging whatsChanging, Action<Selection> afterUndoAction)
			{
				// Starts empty so the recording code can add clones to it; the Delete branch
				// replaces it with the live selection.
				Selection = new Selection();
				UndoAction = undoAction;
				WhatsChanging = whatsChanging;
				AfterUndoAction = afterUndoAction;
			}
		}

		/// <summary>
		/// Ordered oldest first; the newest entry is at the end and is the one undone.
		/// </summary>
		private List<PreviousState> _prev;

		private int _maxItems;

		public StatusButtonEx UndoCommand;

		/// <summary>
		/// Keeps at most maxItems undo entries.
		/// </summary>
		public UndoManager(int maxItems)
		{
			_maxItems = maxItems;
			_prev = new List<PreviousState>();
			InitializeUndoCommand();
		}

		public bool CanUndo
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _prev.Count > 0;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RecordChange(IMarkEx mark, WhatsChanging whatsChanging, Action<Selection> afterUndoActionAction = null)
		{
			RecordSelectionChange(new Selection(mark), whatsChanging, afterUndoActionAction);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeUndoCommand()
		{
			// The Ctrl+Z command starts disabled and is enabled only after something has been
			// recorded.
			var command = new StatusButtonEx(OnUndoClicked) { Text = (string)LookupString(30148) };
			command.Shortcut = CommandManager.ControlKey | Keys.Z;
			command.Image = (Eto.Drawing.Image)IconFactory.GetToolbarBitmap(LookupString(30160), 0, 2);
			command.ToolbarGroup = (string)LookupString(29726);
			command.Enabled = false;
			command.Allowed = LicenseFeature.WriteableDbs;
			UndoCommand = command;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RecordSelectionChange(Selection selection, WhatsChanging whatsChanging, Action<Selection> afterUndoAction = null)
		{
			// Database, folder, connection and new-mark selections are never recorded, so they
			// leave the history and the command unchanged.
			if (selection.IsDbs || selection.IsFolders || selection.IsConnection || selection.IsNewMark)
			{
				return;
			}

			// This is set before the change kind is checked, so it is set even when no branch
			// below adds an entry.
			selection.HasUndoPoint = true;

			var state = default(PreviousState);

			if (whatsChanging == WhatsChanging.Info)
			{
				state = new PreviousState(UndoAction.RestoreInfo, whatsChanging, afterUndoAction);
				foreach (var mark in selection)
				{
					// Info changes are captured with FullCloneFromDb, a copy of the mark as read
					// from the database; the other kinds clone the in-memory mark.
					state.Selection.Add(mark.FullCloneFromDb());
				}

				_prev.Add(state);
			}
			else if (whatsChanging == WhatsChanging.Delete)
			{
				state = new PreviousState(UndoAction.Delete, whatsChanging, afterUndoAction);
				// The live selection is stored here, not a copy.
				state.Selection = selection;

				_prev.Add(state);
			}
			else if (whatsChanging == WhatsChanging.Parent || whatsChanging == WhatsChanging.ParentDb)
			{
				// Parent keeps just SaveAsNew; ParentDb also shows the restored marks on the map
				// after saving.
				var undoAction = (whatsChanging == WhatsChanging.Parent ? UndoAction.SaveAsNew : UndoAction.SaveAsNewAndShowInMap);

				state = new PreviousState(undoAction, whatsChanging, afterUndoAction);

				foreach (var mark in selection)
				{
					state.Selection.Add(mark.FullClone());
				}

				_prev.Add(state);
			}
			else if (whatsChanging == WhatsChanging.UnmarkDelete)
			{
				state = new PreviousState(UndoAction.UnmarkDelete, whatsChanging, afterUndoAction);

				foreach (var mark in selection)
				{
					state.Selection.Add(mark.FullClone());
				}

				_prev.Add(state);
			}
			else if (whatsChanging == WhatsChanging.Geometry)
			{
				state = new PreviousState(UndoAction.RestoreGeometry, whatsChanging, afterUndoAction);
				foreach (var mark in selection)
				{
					// Geometry needs the points as well, so it uses FullCloneWithPoints.
					state.Selection.Add(mark.FullCloneWithPoints());
				}

				_prev.Add(state);
			}

			// Drops the oldest entries beyond the limit: with maxItems 3, recording a fourth
			// change removes the first one.
			while (_prev.Count > _maxItems)
			{
				_prev.RemoveAt(0);
			}

			// Recording may run off the UI thread, so the button state is set through Eto's
			// Invoke.
			Eto.Forms.Application.Instance.Invoke<bool>(() => UndoCommand.Enabled = CanUndo);
		}

		/// <summary>
		/// Records the selection's geometry for undo, then runs the named operation on the mark's
		/// points ("markremovedupes" drops each point that lies where the point before it lies),
		/// saves the mark when asked and updates the views.
		/// </summary>
		public async Task DoUndoableGpxOp(IMark mark, string operation, Selection selection, bool save)
		{
			// The undo point is recorded before the checks below, so it is kept even when the
			// operation is not applied.
			RecordSelectionChange(selection, WhatsChanging.Geometry);
			var markex = selection.Find(m => m.Mark == mark);
			if (markex == null || operation != "markremovedupes" || markex.Track == null)
				return;
			foreach (var segment in markex.Track)
			{
				// Walks backwards so RemoveAt never shifts an index not yet visited. For points A,
				// A, B, index 2 (B against A) is kept and index 1 (A against A) is removed, giving
				// A, B.
				for (int i = segment.Count - 1; i > 0; i--)
				{
					var a = segment[i].Coordinate;
					var b = segment[i - 1].Coordinate;
					if (a != null && b != null && a.Latitude == b.Latitude && a.Longitude == b.Longitude)
						segment.RemoveAt(i);
				}
			}
			if (save)
				await markex.Save(true);
			await QvxApp.CommandManager.UpdateAfterChange(selection, null, WhatsChanging.Geometry);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private async void OnUndoClicked(object sender, EventArgs e)
		{
			var state = _prev.LastOrDefault();

			// Disabled while the awaited steps run.
			UndoCommand.Enabled = false;

			var selection = state.Selection;

			var undoAction = state.UndoAction;

			switch (undoAction)
			{
				case UndoAction.Delete:
					selection.Delete(default(DeleteMode), null);
					await QvxApp.CommandManager.UpdateAfterDelete(selection);
					break;

				case UndoAction.RestoreInfo:
					await selection.Save(false);
					await QvxApp.CommandManager.UpdateAfterChange(selection, null, WhatsChanging.Info);
					break;

				case UndoAction.RestoreGeometry:
					// A basic database mark that is still new is refreshed but not saved.
					if (!selection.IsBasicDatabaseMarkNew)
					{
						await selection.Save(true);
					}
					await QvxApp.CommandManager.UpdateAfterChange(selection, null, WhatsChanging.Geometry);
					break;

				case UndoAction.SaveAsNew:
				case UndoAction.SaveAsNewAndShowInMap:
					selection.ForEach(x =>
					{
						// Clearing each Id lets the clones be saved again and reported through
						// UpdateAfterNew as new marks.
						x.Mark.Id = 0;
					});

					await selection.Save(true);

					await QvxApp.CommandManager.UpdateAfterNew(selection, false);

					if (undoAction == UndoAction.SaveAsNewAndShowInMap)
					{
						QvxApp.MapsManager.Active.ShowSelectionInMap(selection, BelviVo.Settings.MapSettings.ShowInMapParameters.JustAddToMapCurrent);
					}
					break;

				case UndoAction.UnmarkDelete:
					selection.Restore();
					await QvxApp.CommandManager.UpdateAfterNew(selection, false);
					break;
			}

			var afterChange = state.AfterUndoAction;

			if (afterChange != null)
			{
				afterChange(selection);
			}

			// The entry is removed only after its step and callback have finished.
			_prev.Remove(state);

			UndoCommand.Enabled = CanUndo;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object LookupString(int id)
		{
			return StringResources.GetString(id);
		}
	}
}
