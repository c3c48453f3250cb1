/*
 * Deletes marks, folders, databases and files, either directly or through an interactive path with
 * confirmation. DeleteMarksAsync and DeleteObjectAsync wrap their input in a Selection, delete it
 * with the given mode and then await the command manager's post-delete update.
 * DeleteSelectionAsync asks the user first and refuses while the active track log is selected. It
 * offers to trash related map and photo files, then hands the selection to the first matching
 * specialised deleter. Anything left is recorded for undo and moved to the trash on a background
 * thread, the GUI is refreshed through the caller's callback, and the status bar is always cleared
 * at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Eto.Drawing;
using Eto.Forms;

using BelviVo.Gps;

using LanraVia;
using LanraVia.Localization;
using LanraVia.Db;
using LanraVia.Geo;
using SylaNor.Maps.Source;
using Imaging;

namespace BelviVo.UI.Xplorer.Dialogs
  {
  public class Delete
    {
    /// <summary>
    /// An empty selection counts as success and Delete is never called. When Selection.Delete
    /// returns false, no update runs and false is returned.
    /// </summary>
    public static async Task<bool> DeleteMarksAsync(List<IMarkEx> markex, DeleteMode deletemode)
      {
      var selection = new Selection(markex);
      if (selection.IsEmpty)
        return true;

      if (selection.Delete(deletemode, null))
        {
        await QvxApp.CommandManager.UpdateAfterDelete(selection);  // wichtig dass awaited wird
        return true;
        }

      return false;
      }

    public static async Task<bool> DeleteObjectAsync(object markex, DeleteMode deletemode)
      {
      // The argument is cast to IMarkEx, so any other type throws InvalidCastException. There is
      // no empty check here.
      var selection = new Selection((IMarkEx)markex);
      if (selection.Delete(deletemode, null))
        {
        await QvxApp.CommandManager.UpdateAfterDelete(selection);
        return true;
        }

      return false;
      }


    public static async Task DeleteSelectionAsync(object o, object refresh_action)
      {
      // Both arguments arrive as object and are cast, so wrong types throw before any dialog
      // appears.
      Selection selection = (Selection)o;
      Action refresh_gui = (Action)refresh_action;

      var tracklog = QvxApp.MyLocationManager;
      // While the live track log is recording and selected, only an information message is shown
      // and nothing is deleted.
      if (tracklog.IsActive && selection.Any(m => (object)m == QvxApp.MyLocationManager.TrackLog))
        {
        Helper.ShowMessage(StringResources.GetString(225636) + Environment.NewLine + Environment.NewLine + selection.ToString(), MessageBoxType.Information);
        return;
        }

      string message, does_delete;
      // Cloud, FTP and file items get the no-undo warning. Folders and databases get the trash
      // notice appended, and other database items get neither.
      if (selection.IsCloudOrFtpOrFile)
        message = string.Format(AppResources.MessageDeleteItems, selection.ToString()) + Environment.NewLine + Environment.NewLine + AppResources.MessageNoUndo;
      else
        {
        does_delete = (selection.IsFolders || selection.IsDbs) ? AppResources.MessageUndoTrash : "";
        message = string.Format(AppResources.MessageDeleteItemsFromDb, selection.ToString()) + Environment.NewLine + Environment.NewLine + does_delete;
        }

      string caption = AppResources.AppBarDeleteButtonText;
      // New marks skip the confirmation question.
      if (!selection.IsNewMark && !Helper.AskYesNo(message, caption, MessageBoxDefaultButton.Yes))
        return;

      try
        {
        QvxApp.MainWindow.ShowStatus(AppResources.TextDelete + AppResources.CommaSpace + selection.ToString(), eReportStatus.ready, 0);

        // Cancel in the related-files dialog aborts the whole deletion, and the finally block
        // still clears the status.
        if (!ConfirmDeleteRelatedFiles(selection))
          return;

        // Branch order matters because the first match returns. Storage kind is tested first, then
        // folders or databases, then datatype. The mybecher, image and 16777216 branches return
        // without calling refresh_gui.
        if (selection.IsCloudOrFtpOrFile)
          {
          foreach (var markex in selection)
            await (markex.Mark as FileItem).ExternalDataProvider.Remove(markex);

          refresh_gui.Invoke();
          return;
          }

        if (selection.IsFolders || selection.IsDbs)
          {
          QvxApp.DatabaseFactory.DeleteDbs(selection);
          refresh_gui.Invoke();
          return;
          }

        if (selection.Datatype == EnumsConsts.eDatatypes.mybecher)
          {
          await QvxApp.CommandManager.DeleteMyBecherAsync(selection);
          return;
          }

        if (selection.Datatype == EnumsConsts.eDatatypes.image)
          {
          QvxApp.CommandManager.DeleteImages(selection);
          return;
          }

        if ((int)selection.Datatype == 16777216)
          {
          CommandManager cm = QvxApp.CommandManager;
          cm.DeleteRouteAndTrackAsync(selection);
          return;
          }

        await Task.Run(() =>
          {
          QvxApp.MainWindow.ShowStatus(AppResources.TextDelete + StringResources.GetString(32), eReportStatus.ready, 0);
          // Undo is recorded before deletion so the record still sees the items.
          QvxApp.UndoManager.RecordSelectionChange(selection, WhatsChanging.Delete, null);
          selection.Delete(DeleteMode.ToTrashBin, QvxApp.FileOperations);
          });

        // The track log can only be reached here when it was not active, and it is closed after
        // its deletion.
        if (selection.Any(m => (object)m == QvxApp.MyLocationManager.TrackLog))
          QvxApp.MyLocationManager.CloseTrackLog();

        refresh_gui.Invoke();
        }
      catch (Exception ex)
        {
        // Exceptions from any branch are shown, not rethrown, so the task completes normally.
        Helper.ShowException(ex, false, null);
        }
      finally
        {
        QvxApp.MainWindow.ShowStatus("", eReportStatus.done, 0);
        }
      }

    /// <summary>
    /// Collects map files and photo paths. Returns false only on Cancel, and true to let deletion
    /// of the marks continue.
    /// </summary>
    private static bool ConfirmDeleteRelatedFiles(object o)
      {
      var markex = (List<IMarkEx>)o;
      string asked_delete;
      long size;
      List<string> symbol_list = new List<string>();
      foreach (var N in markex)
        {
        if (N is MapEx)
          symbol_list.AddRange(MapSourceFactory.GetMapFiles(N));
        else
          if (N is PhotoEx)
          symbol_list.Add(((Photo)N.Mark).PathFile);
        }

      if (symbol_list.Count == 0)
        return true;

      // Sizes are summed over all collected files, not only the listed ones.
      size = symbol_list.Sum(f => QvxApp.FileOperations.GetSize(f));
      // At most 10 paths are listed. For example, 13 files give 10 lines plus one line reporting 3
      // more.
      asked_delete = string.Join(Environment.NewLine, symbol_list.Take(10));
      if (symbol_list.Count > 10)
        HelperX.AddLine(ref asked_delete, string.Format(AppResources.AskMoreFiles, symbol_list.Count - 10));

      if (string.IsNullOrEmpty(asked_delete))
        return true;

      DialogResult result = Helper.ShowChoice(string.Format(AppResources.AskDeleteRelatedMapfiles, Units.FormatSizeMem(size)) + AppResources.Colon + asked_delete,
        null, MessageBoxDefaultButton.No);
      // Yes trashes every collected file, while any other non-cancel answer keeps the files but
      // still continues.
      if (result == DialogResult.Cancel)
        return false;
      if (result != DialogResult.Yes)
        return true;

      foreach (string s in symbol_list)
        QvxApp.FileOperations.DeleteToTrashbin(s);

      return true;
      }

    }
  }
