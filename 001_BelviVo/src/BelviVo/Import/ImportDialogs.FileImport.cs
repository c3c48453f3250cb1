/*
 * Opens the import dialogs and sends the chosen files to import routines defined elsewhere in the
 * class. ImportElementsDialog fills an ImportDialogState and shows a modal progress dialog; the
 * import starts when that dialog's Shown event fires, and the collected Selection is returned once
 * the dialog closes. The other entry points pick files, or choose a path from the destination's
 * shape, and pass them on.
 */
using LanraVia;
using LanraVia.Db;
using BelviVo.UI;
using BelviVo.UI.Xplorer.Dialogs;
using LanraVia.Localization;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Eto.Forms;
using System.Windows.Media.TextFormatting;
using System.Linq;
using static BelviVo.UI.StandardLayouts;
using static LanraVia.Db.EnumsConsts;

namespace BelviVo.Import
{
    public partial class ImportDialogs
    {

        public static async Task<Selection> ImportElementsDialog(string[] files, List<eDatatypes> datatypes, Selection createdbindestfolder)
        {
            ImportDialogState importdialog = new ImportDialogState();
            importdialog.files = files;
            importdialog.datatypes = datatypes;
            importdialog.createdbindestfolder = createdbindestfolder;


            // The dialog holds just a progress control above a read-only result box, and its only
            // button is Cancel.
            importdialog.progress = new ReportProgressControl(false, true, false);
            importdialog.labelresult = new TextBoxReadonly();
            TableLayout layout = CreateTableFromRows(importdialog.progress, importdialog.labelresult);
            string title = AppResources.Import + ": " + AppResources.TextFiles;
            importdialog.dialog = new DialogEx(AppResources.Importing,
                title, layout, AppResources.Cancel);
            importdialog.dialog.HideKeepOpen();
            // Hooking Shown means the import starts only once the dialog is on screen, never
            // before ShowModalAsync runs.
            importdialog.dialog.Shown += importdialog.OnImportRequested;
            importdialog.importaction = importdialog.RunImport;

            // The Selection is created before the dialog opens, and that same object is returned
            // after the modal await ends.
            importdialog.newmarks = new Selection();

			// await dialog to be canceled
			await importdialog.dialog.ShowModalAsync();
            return importdialog.newmarks;
        }

        public static async Task ImportDialog(Selection destination)
        {
            eDatatypes datacat = destination.CategorieDatatype;
            FileDialogPurpose purpose = FileDialogChoices.GetPurposeForDatatype(datacat);
            var files = OpenFileDialogEx.PickFiles(purpose, AppResources.ImportSelectFile,"",QvxApp.MainWindow);
            // A null result from the picker skips the import.
            if (files != null)
                await SetFilesAndDestinationAsync(files.ToArray(), destination);
        }

        public static async Task ImportDataDialog(Selection destination)
        {
            if (destination != null)
            { 
                // A single folder is checked first, then a single category; a null destination or
                // any other kind of selection does nothing.
                if (destination.IsSingleFolder)
                    await DownloadAndImportFile(null, destination, RefreshAction);
                else if (destination.IsSingleCategorie)
                    await ImportDialog(destination);
            }
        }

        public static async Task ImportGpsDataDialog()
        {
            var files = OpenFileDialogEx.PickFiles(FileDialogPurpose.ImportGpsData, AppResources.ImportSelectFile,"",QvxApp.MainWindow);
            if (files != null)
            {
                // Every picked file is imported as Tracksingle into DefaultDest, and the refresh
                // runs only after the import task completes.
                await ImportFilesAsync(files.ToArray(), new List<eDatatypes>() { eDatatypes.Tracksingle }, DefaultDest);
                RefreshAction(DefaultDest);
            }
        }

    }
}
