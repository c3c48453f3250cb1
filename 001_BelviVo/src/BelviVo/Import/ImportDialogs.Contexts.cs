/*
 * Nested helper classes hold the state that the import dialogs' callbacks need. One collects files
 * that match a filter from the owner's start folder into the owner's file list and reports how
 * many it found. Two match file names by extension, ignoring case. One compares view models with
 * the first item of a device selection. The last runs when an import is requested: it picks files,
 * copies them into the destination folder, reports the outcome, refreshes, and then updates the
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Eto.Forms;
using Eto.Drawing;

using LanraVia;
using LanraVia.Db;
using LanraVia.Files;
using LanraVia.Localization;

using BelviVo.Database;
using BelviVo.UI;
using BelviVo.UI.Xplorer;
using BelviVo.UI.Xplorer.Dialogs;

using Font = Eto.Drawing.Font;


namespace BelviVo.Import
{
	public partial class ImportDialogs
	{
		private sealed class CheckedItemWorker
		{
			public string filter;
			public string label;
			public ImportDialogView Owner;

			internal void ImportFiles()
			{
				// Errors from listing or mapping paths are reported with error status instead of
				// being thrown, and in that case nothing is added to the owner's list.
				try
				{
					List<FileProperties> found = QvxApp.FileOperations.GetFiles( Owner.startfolder, filter, false, true );
					List<string> files = found.Select<FileProperties, string>( ImportHandlers.SharedInstance.GetFilePath ).ToList();

					// Files are appended, so calls for several filters add up in one list, and
					// duplicates stay in it.
					Owner._files.AddRange( files );
					Owner.progress.ReportProgress( label + Imaging.StringResources.aJl2( 211676 ) + files.Count.ToString(), eReportStatus.Info );
				}
				catch( Exception e )
				{
					Owner.progress.ReportProgress( e.Message, eReportStatus.Error );
				}
			}
		}

		private sealed class ExtensionFilter
		{
			public string Extension;

			internal bool MatchesExtension( string f )
			{
				return LanraVia.Extensions.EndsWithCaseInvariant( f, Extension );
			}
		}

		private sealed class ExtensionPredicate
		{
			public string Extension;

			internal bool MatchesExtension( string f )
			{
				return LanraVia.Extensions.EndsWithCaseInvariant( f, Extension );
			}
		}

		private sealed class DeviceImportContext
		{
			public Selection device;

			/// <summary>
			/// This returns true only when the name equals that of the selection's first item and
			/// the model is not temporary.
			/// </summary>
			internal bool IsNameUnused( ViewModel d )
			{
				if( d.Name != device.MarkExFirstItem.Viewmodel.Name )
					return false;

				return !d.IsTemp;
			}
		}

		private sealed class ImportDialogContext
		{
			public ReportProgressControl progress;
			public DialogEx dialog;
			public Selection destination;
			public Action<Selection> refresh_action;
			public TextBoxReadonly txtResults;

			internal async void OnImportRequested( object s1, EventArgs b1 )
			{
				progress.ReportProgress( "", eReportStatus.Progress );

				List<string> sources = OpenFileDialogEx.PickFiles( FileDialogPurpose.ImportDbs, AppResources.ImportSelectFile, "", dialog );
				// A null list ends the handler before the summary is cleared.
				if( sources == null )
					return;

				progress.Summary = "";

				ImportManager im = new ImportManager( new ReportProgressDelegate( progress.ReportProgress ) );

				var folder = destination.MarkFirstItem as FolderItem;
				String target_path = folder.Source;

				int results = await im.CopyFilesAsync( sources, target_path );

				// The success message and refresh happen only when the count is above zero, but
				// the progress is still reset and the dialog still updated.
				if( results > 0 )
				{
					progress.ReportProgress( string.Format( AppResources.ImportSuccessful, DbHelper.CountRecords( EnumsConsts.eDatatypes.MarkExV2, results ) ), eReportStatus.Success );
					refresh_action( destination );
				}

				progress.ReportProgress( "", eReportStatus.Progress );

				// The summary was cleared before copying, so the box shows only what was reported
				// since then.
				txtResults.Text = progress.Summary;

				dialog.SetCloseText();
			}
		}
	}
}
