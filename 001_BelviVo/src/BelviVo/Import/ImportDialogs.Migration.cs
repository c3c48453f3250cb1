/*
 * Builds and shows a modal dialog for importing data from a folder, and offers a separate entry
 * point that goes through DownloadAndImportFile instead. ImportFromFolder creates an
 * ImportDialogView and stores the folder label, the checkboxes, the progress control and the
 * results box in its fields. It then chooses the layout from the license and wires the view's own
 * handlers to the buttons. Last, it reports the dialog as shown and creates and displays the
 * DialogEx.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Threading.Tasks;
using OpenTK.Graphics.OpenGL;
using Imaging;
using Eto.Drawing;
using Eto.Forms;
using QvLoc;
using LanraVia;
using LanraVia.Localization;
using BelviVo.Search;
using BelviVo.UI;
using QvxWin;
using Icon = Eto.Drawing.Icon;

namespace BelviVo.Import
{
  public partial class ImportDialogs
  {
    /// <summary>
    /// Passes null as the first argument, with the class's DefaultDest and RefreshAction, and
    /// finishes when that download and import finishes.
    /// </summary>
    public async static Task DoMigration()
    {
      await DownloadAndImportFile(null, DefaultDest, RefreshAction);
    }

    public async static Task ImportFromFolder()
    {
      var dlg = new ImportDialogView();
      // The dialog stays null until the DialogEx is created near the end, after every control and
      // handler has been set up.
      dlg.dialog = null;
      var migrateText1 = AppResources.Migrate1;
      var migrateText2 = AppResources.Migrate2;
      dlg.startfolder = "";

      var btnFolder = new SyncButton { Text = AppResources.ChooseFolder + StringResources.aJl2(32) };
      dlg.lblFolder = new Label { Text = dlg.startfolder };
      var btnSearch = new SyncButton { Text = AppResources.TextSearch };
      var lblStatus = new Label { Text = "" };

      // The list holds nine checkboxes and only the last one starts checked. The layouts below
      // pick them by index, so changing their order changes which options appear.
      dlg.chkAll = new List<CheckBox>
      {
        new CheckBox { Text = StringResources.aJl2(219278), Tag = StringResources.aJl2(219318) },
        new CheckBox { Text = StringResources.aJl2(219336), Tag = StringResources.aJl2(23128) },
        new CheckBox { Text = StringResources.aJl2(219370), Tag = StringResources.aJl2(219416) },
        new CheckBox { Text = StringResources.aJl2(219430), Tag = StringResources.aJl2(219440) },
        new CheckBox { Text = StringResources.aJl2(219454), Tag = StringResources.aJl2(219464) },
        new CheckBox { Text = StringResources.aJl2(219478), Tag = StringResources.aJl2(219502) },
        new CheckBox { Text = StringResources.aJl2(219516), Tag = StringResources.aJl2(219526) },
        new CheckBox { Text = StringResources.aJl2(219540), Tag = StringResources.aJl2(219564) },
        new CheckBox { Text = StringResources.aJl2(12518), Tag = StringResources.aJl2(219578), Checked = true },
      };

      dlg.chkSelectAll = new CheckBox { Text = AppResources.SelectAll };
      dlg.chkSelectAll.CheckedChanged += dlg.OnSelectAllChanged;
      dlg.progress = new ReportProgressControl(false, false, false);
      dlg.txtResults = new TextBoxReadonly();

      StackLayout content = null;
      // Without the ImportOther feature, only checkboxes 0, 1 and 8 are laid out. The other six
      // remain in chkAll unchecked but are never shown.
      if (QvxApp.ActualVersion.HasFeature(LicenseFeature.ImportOther))
      {
        content = StandardLayouts.CreateVerticalStack(new object[]
        {
          new Label { Text = migrateText2 },
          StandardLayouts.CreateSpacedStack(btnFolder, dlg.lblFolder),
          StandardLayouts.CreateHorizontalStack(new object[] { dlg.chkAll[0], dlg.chkAll[1] }),
          StandardLayouts.CreateHorizontalStack(new object[] { dlg.chkAll[2], dlg.chkAll[3], dlg.chkAll[4] }),
          StandardLayouts.CreateHorizontalStack(new object[] { dlg.chkAll[5], dlg.chkAll[6], dlg.chkAll[7] }),
          StandardLayouts.CreateHorizontalStack(new object[] { dlg.chkAll[8], dlg.chkSelectAll }),
          StandardLayouts.CreateSpacedStack(btnSearch, lblStatus),
          dlg.progress,
          new StackLayoutItem(dlg.txtResults, HorizontalAlignment.Stretch, true),
        });
      }
      else
      {
        content = StandardLayouts.CreateVerticalStack(new object[]
        {
          new Label { Text = migrateText2 },
          StandardLayouts.CreateSpacedStack(btnFolder, dlg.lblFolder),
          StandardLayouts.CreateHorizontalStack(new object[] { dlg.chkAll[0], dlg.chkAll[1] }),
          StandardLayouts.CreateHorizontalStack(new object[] { dlg.chkAll[8] }),
          StandardLayouts.CreateSpacedStack(btnSearch, lblStatus),
          dlg.progress,
          new StackLayoutItem(dlg.txtResults, HorizontalAlignment.Stretch, true),
        });
      }

      // The file list is created here, before the dialog is shown, so it exists before the user
      // can click a button.
      btnFolder.Click += dlg.OnBrowseClicked;
      dlg._files = new List<string>();
      btnSearch.Click += dlg.OnImportClicked;
      Action onClosing = dlg.OnDialogClosing;

      UsageStatisticsReporter.SendUsageReport(UsageStatisticsReporter.UsageEventKind.DialogShown, StringResources.aJl2(219592), 0, "");

      var title = AppResources.MigrateFrom;
      // The view's closing handler is passed to the dialog constructor as a delegate.
      dlg.dialog = new DialogEx(title, migrateText1, content, StringResources.aJl2(219610), onClosing, true, true, true);
      dlg.dialog.Size = new Size(500, 550);
      dlg.dialog.DefaultButton.Text = AppResources.StartImport;
      // ShowKeepOpen is called before the modal show is awaited, so ImportFromFolder completes
      // only when that awaited show completes.
      dlg.dialog.ShowKeepOpen();
      await dlg.dialog.ShowModalAsync();
    }
  }
}
