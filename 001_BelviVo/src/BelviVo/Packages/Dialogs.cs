/*
 * Lets the user pick package files and imports them while a modal dialog shows progress and
 * results. If the picker returns null, nothing is shown. The import starts from the dialog's Shown
 * event and awaits each file in turn, reporting to the progress control. When at least one item
 * was imported, the app is refreshed and the first imported item is selected. A Finished report
 * then fills the read-only text box with the progress summary.
 */
using LanraVia;
using System;
using System.Text;
using System.Threading.Tasks;
using LanraVia.Localization;
using Eto.Forms;
using Eto.Drawing;
using BelviVo.Packages;
using System.Collections.Concurrent;
using System.Windows.Forms;
using BelviVo.UI;
using BelviVo.UI.Xplorer.Dialogs;
using LanraVia.Db;

namespace BelviVo.Packages
{
    public class Dialogs
    {
        public static async Task InstallPackageFilesAsync()
        {
            Eto.Forms.TableLayout layout;

            var files = OpenFileDialogEx.PickFiles(FileDialogPurpose.InstallPackage, AppResources.ImportSelectFile, string.Empty, QvxApp.MainWindow);

            if (files == null)
                return;

            var progress = new ReportProgressControl(false, false, false);
            var txtResults = new TextBoxReadonly();

            layout = new TableLayout() { Padding = 6, Spacing = new Size(5, 5) };
            layout.Rows.Add(progress);
            layout.Rows.Add(txtResults.CreateRow());

            DialogEx dialog = new DialogEx(AppResources.PackageInstallMenu, AppResources.PackageImport, layout, Imaging.StringResources.GetString(217376));

            // The work runs in the Shown handler, so the dialog is already visible while progress
            // is reported.
            System.Action importaction = async () =>
            {
                var importer = new PackageImporter();
                foreach (var file in files)
                {
                    await importer.ImportAsync(file, progress.ReportProgress, null, null, true);
                }
                // Refresh and selection are skipped when nothing was imported.
                if (!importer.Imported.IsEmpty)
                {
                    await QvxApp.CommandManager.UpdateAfterNew(importer.Imported, false);
                    await QvxApp.XplorerManager.SelectMarkAsync(importer.Imported.MarkExFirstItem);
                }
                // Summary is read only after this Finished report.
                progress.ReportProgress("", LanraVia.eReportStatus.Finished, 0);
                txtResults.Text = progress.Summary;
                dialog.SetCloseText();
            };
            dialog.Shown += (object sender, EventArgs e) =>
            {
                importaction();
            };

            dialog.Size = new Size(600, 450);
            dialog.AbortButton.Text = AppResources.CloseButton;
            dialog.HideKeepOpen();

            // Completes only once the modal dialog has closed.
            await dialog.ShowModalAsync();
        }
    }
}
