using Eto.Forms;
using Eto.Drawing;
using System;
using System.Windows;
using Itinero;
using Microsoft.WindowsAPICodePack.Sensors;
using LanraVia.Db;
using LanraVia.Localization;
using LanraVia.Maps;
using LanraVia.Maps.Projection;
using BelviVo.UI.Controls;
using Splitter = Eto.Forms.Splitter;

namespace BelviVo.UI.Xplorer
{
	/// <summary>Control wich displays all details of currently selected object in explorer.</summary>
	public partial class DetailsControl : Panel
	{
		/// <summary>Save to database if necessary.</summary>
		async void Save()
		{
			if (!_save)
				return;
			// Cleared before any work so a re-entrant or repeated call while this save is awaiting
			// does not save a second time.
			_save = false;
			try
			{
				SaveChanges2(out WhatsChanging whatsChanging);
				// Only one undo entry is added per edit; when the selection already holds an undo
				// point, the change is recorded in that entry.
				if (!_selection.HasUndoPoint)
				{
					((UndoManager)QvxApp.UndoManager).RecordSelectionChange(_selection, whatsChanging, _actionAfterSave);
				}
				_selection.Save(whatsChanging == WhatsChanging.Datum);
				await QvxApp.CommandManager.UpdateAfterChange(_selection, this, whatsChanging);
			}
			catch (Exception ex)
			{
				// Stays false after a failure so the broken save is not retried and cannot raise
				// the same error again.
				_save = false; // prevent cyclic once again error. It is already broken
				UpdateFromSelection(true, false);
				Helper.ShowException(ex, false, null);
			}
			finally
			{
				// Runs on success and failure alike, so the dirty state always follows the
				// selection.
				MarkDirty(_selection.Dirty);
			}
		}

		/// <summary>
		/// Async void: exceptions from the refresh are not observed by any caller.
		/// </summary>
		async void BeginRefreshDetails()
		{
			await RefreshDetailsAsync();
		}
	}
}
