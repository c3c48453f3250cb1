/*
 * Dispatches a paste of a source selection into a destination selection by kind: a cloud, FTP or
 * file destination starts an external send, while a cloud, FTP or file source that is not a GPS
 * device is downloaded into a folder. Waypoints pasted into a waypoint category are converted and
 * pasted again, and anything else is copied directly and then refreshed. A coordinator holds the
 * destination for the send and download callbacks.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Imaging;

using LanraVia;
using LanraVia.Db;
using LanraVia.DragDrop;

using BelviVo;

namespace BelviVo.UI
{
	public partial class CommandManager : ISelectionUpdater
	{
		public async Task<bool> PasteSelectionAsync(Selection sourceselection, Selection destselection, DropAction pasteaction)
		{
			// The callbacks handed to the dialogs are methods of this coordinator, so they reach
			// the destination through this field.
			DownloadCoordinator coordinator = new DownloadCoordinator();
			
			coordinator.destselection = destselection;

			try
			{
				if (coordinator.destselection.IsCloudOrFtpOrFile)
				{
					BelviVo.UI.Xplorer.Dialogs.ExternalData.StartSend(
						sourceselection, 
						coordinator.destselection.MarkExFirstItem.ExternalDataProvider(), 
						new Action(coordinator.ProcessSelectionAsync));
					
					return true;
				}

				if (sourceselection.IsCloudOrFtpOrFile && !sourceselection.IsGpsDevice)
				{
					// When the first destination item has no source path, files go to the
					// downloads directory.
					string folderPath = coordinator.destselection.MarkFirstItem.Source ?? QvxApp.DownloadsDir;
					
					BelviVo.UI.Xplorer.Dialogs.ExternalData.Download(
						sourceselection, 
						folderPath, 
						new Action<List<string>>(coordinator.ImportDownloadedFilesAsync));
					
					return true;
				}
				
				if (sourceselection.IsWaypoints && coordinator.destselection.CategorieDatatype == EnumsConsts.eDatatypes.waypoints)
				{
					Selection selwps = await MeltaLia.HelperPhotos.SelectionFromWps(
						sourceselection, new ReportProgressDelegate(QvxApp.MainWindow.ShowStatus));
					
					if (selwps != null && selwps.Count > 0)
					{
						// This call goes through the same dispatch again with the converted
						// selection, and its result is not used.
						await PasteSelectionAsync(selwps, coordinator.destselection, pasteaction);
					}
					
					// An empty or null conversion also ends here with true, having pasted nothing.
					return true;
				}
				
				await CopyPasteSelections.Paste(
					sourceselection, coordinator.destselection, pasteaction, -1, new ReportProgressDelegate(QvxApp.MainWindow.ShowStatus));
				
				await QvxApp.CommandManager.UpdateAfterPaste(coordinator.destselection, pasteaction, sourceselection);
				
				return true;
			}
			catch (Exception ex)
			{
				// Any exception from the branches above is shown to the user, and the paste
				// reports false.
				Helper.ShowException(ex, false, null);
				
				return false;
			}
		}

		async void OnPaste(object sender = null)
		{
			var sourceselection = CopyPasteSelections.SourceSelection;
				
			var destselection = Selection;
				
			await QvxApp.CommandManager.PasteSelectionAsync(sourceselection, destselection, CopyPasteSelections.PasteAction);
		}
	}
}
