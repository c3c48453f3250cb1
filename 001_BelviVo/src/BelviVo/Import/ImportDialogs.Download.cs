/*
 * Offers three entry points for bringing files into databases: downloading a device selection, a
 * dialog that downloads and imports, and an import of given file paths that then shows a details
 * dialog. Each method builds its own context object, and the download dialog's button handler
 * reads that context for its destination, refresh callback and controls. Messages go to the user
 * through Helper and the app's info dialogs.
 */
using Eto.Drawing;
using Eto.Forms;
using Imaging;
using LanraVia.Db;
using LanraVia.DragDrop;
using LanraVia.Files;
using LanraVia.Localization;
using QvLoc.Resources;
using BelviVo.UI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace BelviVo.Import
{
  public partial class ImportDialogs
  {

    public async static Task DownloadFile(Selection device)
    {
      var context = new DeviceImportContext();
      context.device = device;
      // Both a download-capable device and a viewmodel on its first marked item are required;
      // otherwise only an information message is shown.
      if (context.device.CanDownload == false || context.device.MarkExFirstItem.Viewmodel == null)
        { Helper.ShowMessage(AppResources.ErrorImportingEtc, MessageBoxType.Information);
          return;
        }

      // The tree selection below runs only when the paste with the Download action returns true.
      if (await QvxApp.CommandManager.PasteSelectionAsync(context.device, ImportDialogs.DefaultDest, DropAction.Download))
        {
          // The first database accepted by the context's IsNameUnused predicate is the one
          // selected in the explorer tree.
          var destvm = QvxApp.DatabaseFactory.AllDbs.Find(context.IsNameUnused);
          await QvxApp.XplorerManager.Active.TreeControl.SelectItemAsync(new UID() { Datatype = EnumsConsts.eDatatypes.DatabaseFolder, Path = destvm.Path }, null, false);
        }
    }


    public async static Task DownloadAndImportFile(Selection device, Selection destination, System.Action<Selection> refresh_action)
    {
      SyncButton button;
      string caption;
      string text;

      // The click handler gets its destination, refresh callback, progress control and result box
      // from this context.
      var context = new ImportDialogContext();
      context.destination = destination;
      context.refresh_action = refresh_action;
      context.dialog = null;

      text = string.Format(AppResources.TextImportInto, AppResources.DatabasesText, context.destination.ToString());

      button = new SyncButton();
      button.Text = AppResources.ImportSelectFile;

      context.progress = new BelviVo.UI.ReportProgressControl(false, false, false);
      context.txtResults = new BelviVo.UI.TextBoxReadonly();

      Eto.Forms.TableLayout layout = new Eto.Forms.TableLayout
      {
        Padding = 6,
        Spacing = new Size(5, 5),
        Rows =
                    {
                          text
                          , new StackLayout {Items= { new StackLayoutItem(button, Eto.Forms.HorizontalAlignment.Left)} }
                          , context.progress
                          , context.txtResults.CreateRow()
                    }
      };

      // The handler must be attached before PerformClick below, or the automatic first click does
      // nothing.
      button.Click += context.OnImportRequested;

      caption = Resources7.r3200;
      context.dialog = new BelviVo.UI.DialogEx(caption, AppBaseConsts.NorvarelWindowIcon32, layout, AppResources.ImportFile);
      context.dialog.HideKeepOpen();
      // Clicking here starts the import before the modal is shown, and context.dialog is already
      // set for the handler to use.
      button.PerformClick();

      await context.dialog.ShowModalAsync();
    }

    /// <summary>
    /// Imports the files into the destination and shows the imported result.
    /// </summary>
    public async static Task ImportSaveDatabase(string[] files, Selection destination)
    {
      // let's save result
      try
      {
        // Only the destination's category datatype is allowed for the imported files.
        var rss = await ImportFilesAsync(files, new System.Collections.Generic.List<EnumsConsts.eDatatypes> { destination.CategorieDatatype }, null);
        // An empty result ends the method without any dialog.
        if (rss.Count <= 0)
          return;

        DefaultTables.AssignViewmodelAndCat(rss, destination);

        Action<Selection> action;
        // The refresh action is created once and cached in ImportHandlers.SelectionRefresh, so
        // later calls reuse it.
        if (ImportHandlers.SelectionRefresh == null)
        {
          action = ImportHandlers.SharedInstance.ProcessSelectionAsync;
          ImportHandlers.SelectionRefresh = action;
        }
        else
        {
          action = ImportHandlers.SelectionRefresh;
        }

        string messagebox_content = string.Format(AppResources.ImportSaveHint, rss.ToString(), destination.ToString());
        QvxApp.XplorerManager.InfoDialogs.ShowDetailsDialog(rss, action, messagebox_content, null, null, null, null);
      }
      catch (Exception fex)
      {
        // Any failure in importing or showing the dialog is reported here instead of being passed
        // to the caller.
        Helper.ShowException(fex, false, null);
      }
    }


  }

}
