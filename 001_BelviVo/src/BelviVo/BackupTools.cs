/*
 * Makes backup copies of selected files and zips database and home-folder files into a timestamped
 * archive, reporting progress through the main window status or a modal dialog. BackupDbs and
 * BackupSelectionAsync copy files on a worker task, log failures as diagnostic events, and clear
 * the status in a finally block. ShouldPromptBackup compares the stored LastBackup against the
 * configured day limit and, on Yes, opens ShowProgressDialog. That dialog runs BackupToZip2 once
 * shown, and BackupToZip2 updates LastBackup on success, which the next prompt check reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using QvLoc.Resources;
using LanraVia;
using LanraVia.Db;
using LanraVia.Diagnose;
using LanraVia.Files;
using LanraVia.Localization;
using BelviVo.UI;

namespace BelviVo
{
    internal class BackupTools
    {

        /// <summary>
        /// Copies each selected FileItem into HomeDir/TextBackup under a name with the current time
        /// added, so repeated backups of one file do not collide. Marks that are not FileItems, or
        /// that have an empty Source, are skipped.
        /// </summary>
        public static async Task BackupDbs(object selection)
        {
            // The cast runs before either try, so a non-Selection argument throws without the
            // status being started or cleared.
            var sel = (Selection)selection;
            // Declared outside the task so the success message can name the folder afterwards.
            string backupFolder = null;
            try
            {
                try
                {
                    QvxApp.MainWindow.ShowStatus(QvLoc.Resources.Resources.r216812 + sel.ToString(), eReportStatus.Start, 0);
                    backupFolder = Path.Combine(QvxApp.HomeDir, AppResources.TextBackup);
                    await Task.Run(async () =>
                    {
                        Helper.TryCreateDirectory(backupFolder, "");
                        string lastSource = null;
                        foreach (IMarkEx mark in sel)
                        {
                            var file = mark.Mark as FileItem;
                            // Reassigned on every pass, so a non-file mark cannot reuse the
                            // previous item's path.
                            lastSource = file != null ? file.Source : null;
                            if (!String.IsNullOrEmpty(lastSource))
                            {
                                string filename = Path.GetFileName(lastSource);
                                filename = HelperX.AddNowToFilename(filename);
                                var dest = Path.Combine(backupFolder, filename);
                                QvxApp.FileOperations.CopyFile(lastSource, dest, false, true);
                            }
                        }
                    });
                    // Reached only if the copy task finished without throwing; a failure goes to
                    // the catch, and no success message is shown.
                    Helper.ShowMessage(string.Concat(new string[]
                    {
                        QvLoc.Resources.Resources.r216812,
                        AppResources.TextSuccess,
                        QvLoc.Resources.Resources.r15008,
                        sel.ToString(),
                        QvLoc.Resources.Resources.r216830,
                        backupFolder
                    }), MessageBoxType.Information);
                }
                catch (Exception ex)
                {
                    QvxApp.Diagnose.AddEvent(QvLoc.Resources.Resources.r216844, EventType.Error, ex.Message, true);
                }
            }
            finally
            {
                // Runs after success or a logged failure, so the status bar never stays in the
                // started state.
                QvxApp.MainWindow.ShowStatus("", eReportStatus.Finish, 0);
            }
        }

        /// <summary>
        /// Same per-file copy as BackupDbs, but into DbRoot/backup, with CommandManager notified
        /// instead of a success message.
        /// </summary>
        public static async Task BackupSelectionAsync(object selection)
        {
            var selected = (Selection)selection;
            try
            {
                try
                {
                    QvxApp.MainWindow.ShowStatus(QvLoc.Resources.Resources.r216812 + selected.ToString(), eReportStatus.Start, 0);
                    await Task.Run(async () =>
                    {
                        string backupFolder = Path.Combine(QvxApp.DbRoot, "backup");
                        var folder = new FolderEx(
                        new FolderItem() { Source = backupFolder }, null
                        );
                        // A selection wrapping the backup folder, handed to UpdateAfterNew so the
                        // folder's listing can be updated.
                        var sel = new Selection(folder);

                        // The folder is created and announced with the false flag only when it is
                        // missing. Each copy is announced with true, so three copied files give
                        // three calls.
                        if (!Directory.Exists(backupFolder))
                        {
                            Helper.TryCreateDirectory(backupFolder, "");

                            await QvxApp.CommandManager.UpdateAfterNew(sel, false);
                        }

                        foreach (IMarkEx m in selected)
                        {
                            var fi = m.Mark as FileItem;
                            string sourceFile = fi != null ? fi.Source : null;
                            if (String.IsNullOrEmpty(sourceFile))
                                continue;
                            var destination = Path.GetFileName(sourceFile);
                            destination = HelperX.AddNowToFilename(destination);
                            destination = Path.Combine(backupFolder, destination);

                            QvxApp.FileOperations.CopyFile(sourceFile, destination, false, true);
                            await QvxApp.CommandManager.UpdateAfterNew(sel, true);
                        }
                    });
                }
                catch (Exception ex)
                {
                    QvxApp.Diagnose.AddEvent(QvLoc.Resources.Resources.r216844, EventType.Error, ex.Message, true);
                }
            }
            finally
            {
                QvxApp.MainWindow.ShowStatus("", eReportStatus.Finish, 0);
            }
        }

        private static bool Error { get; set; }

        /// <summary>
        /// b ends true only when the user cancels the prompt, or chooses Yes and the backup reports
        /// failure. Every early return leaves it false.
        /// </summary>
        public static void ShouldPromptBackup(out bool b)
        {
            b = false;
            var xplorer = (Settings.XPlorerSettings)QvxApp.Settings.XPlorer;
            if (xplorer.NoBackupWarning)
                return;
            // A limit below one day turns the warning off.
            if (xplorer.BackupWarningDays < 1)
                return;
            if (QvxApp.ShutDownNoQuestions)
                return;

            DateTime last = xplorer.LastBackup;
            // A year before 2000 counts as never set. Storing now starts the count, so with a
            // limit of 7 the first prompt comes more than 7 days later.
            if (last.Year < 2000)
            {
                xplorer.LastBackup = DateTime.Now;
                return;
            }
            var diff = DateTime.Now - xplorer.LastBackup;
            // Strictly greater: exactly 7.0 days with a limit of 7 does not prompt, but 7.5 does.
            if (diff.TotalDays > xplorer.BackupWarningDays)
            {
                last = xplorer.LastBackup;
                var text = string.Format(QvLoc.Resources.Resources7.r6180, last.ToShortDateString());
                DialogResult result = Helper.ShowChoice(text, "MessageBoxText", MessageBoxDefaultButton.Yes);

                // Any other answer leaves b false and LastBackup unchanged, so the prompt appears
                // again on the next check.
                if (result == DialogResult.Cancel)
                {
                    b = true;
                    return;
                }
                else if (result == DialogResult.Yes)
                {
                    // Passing true makes the dialog close itself once the archive is finished.
                    var q = ShowProgressDialog(true);
                    b = !q;
                    return;
                }
            }
        }

        /// <summary>
        /// Builds a dialog holding a progress control and a read-only results box. BackupToZip2
        /// runs when the dialog is shown, and the method returns that run's success flag after the
        /// modal dialog closes.
        /// </summary>
        public static bool ShowProgressDialog(bool autoclose)
        {
            bool ok = true;
            DialogEx dialog = null;
            var progress = new UI.ReportProgressControl(false, false, false);
            var txtResults = new UI.TextBoxReadonly();
            var table = new TableLayout() { Padding = 6, Spacing = new Size(5, 5) };

            dialog = new DialogEx(AppResources.TextProgress, AppResources.TextProgress + (autoclose ? " automatic" : ""), table, "Backup");

            table.Rows.Add(progress);

            table.Rows.Add(txtResults.CreateRow());

            dialog.AbortButton.Text = AppResources.CloseButton;
            dialog.HideKeepOpen();
            dialog.Owner = null;

            // Starting the backup from Shown means progress callbacks already have a visible
            // control to update.
            dialog.Shown += async (s, e) =>
            {
                // The disabled button also serves as the running flag that the Closing handler
                // checks.
                dialog.AbortButton.Enabled = false;
                var backupResultTask = BackupToZip2(progress.ReportProgress);

                var backupResult = await backupResultTask;
                txtResults.Text = backupResult.Item1;
                ok = backupResult.Item2;
                dialog.AbortButton.Enabled = true;

                // Without autoclose, the user can read the listed archive entries and then close
                // the dialog.
                if (autoclose)
                    dialog.Close();
            };
            ((Window)dialog).Closing += (s, e) =>
            {
                // Blocks closing during the backup, so ShowModal cannot return before ok holds the
                // result.
                if (!dialog.AbortButton.Enabled)
                    e.Cancel = true;
            };

            dialog.ShowModal();
            return ok;
        }

        /// <summary>
        /// Gathers database files under DbRoot and matching files in HomeDir, then writes them into
        /// a new zip whose name includes the current time. On success it returns the entry list
        /// plus the archive path with true. On failure it shows a warning and returns the exception
        /// text with false.
        /// </summary>
        static async Task<Tuple<string, bool>> BackupToZip2(ReportProgressDelegate progress)
        {
            string result = "";
            try
            {
                await Task.Run(() =>
                {
                    progress(QvLoc.Resources.Resources.r216642, eReportStatus.Start, 0);

                    List<FileProperties> dbFiles = QvxApp.FileOperations.GetFiles(QvxApp.DbRoot, QvLoc.Resources.Resources.r23128, false, true);
                    List<FileProperties> homeFiles = QvxApp.FileOperations.GetFiles(QvxApp.HomeDir, QvLoc.Resources.Resources.r216680, false, false);

                    var folder = Path.Combine(QvxApp.HomeDir, QvLoc.Resources.Resources.r21486);
                    Helper.TryCreateDirectory(folder, "");
                    string name = QvLoc.Resources.Resources.r216694 + HelperX.NowToString() + QvLoc.Resources.Resources.r216720;

                    var dest = Path.Combine(folder, name);

                    int count = 0;
                    // CreateNew throws if the file already exists; the catch below turns that into
                    // a false result.
                    using (var stream = new FileStream(dest, FileMode.CreateNew))
                    using (var archive = new ZipArchive(stream, ZipArchiveMode.Update))
                    {
                        foreach (var file in dbFiles)
                        {
                            // The percentage uses the count before incrementing, so 4 files report
                            // 0, 25, 50 and 75; home files then report 99.
                            progress(QvLoc.Resources.Resources.r216732 + file.Name, eReportStatus.Start, count++ * 100 / dbFiles.Count);
                            // An open database whose path matches case-insensitively is closed
                            // before its file is read into the archive.
                            ViewModel viewModel = QvxApp.DatabaseFactory.AllDbs.FirstOrDefault(v => LanraVia.Extensions.EqualCaseInvariant(v.Path, file.LocalPathFile));
                            if (viewModel != null)
                                viewModel.Close();
                            // Database files go under a folder prefix inside the zip, while home
                            // files below sit at the archive root.
                            archive.CreateEntryFromFile(file.LocalPathFile, Path.Combine(QvLoc.Resources.Resources.r212768, Path.GetFileName(file.LocalPathFile)));
                        }

                        progress(QvLoc.Resources.Resources.r216750, eReportStatus.Start, 99);

                        foreach (var file in homeFiles)
                        {
                            archive.CreateEntryFromFile(file.LocalPathFile, Path.GetFileName(file.LocalPathFile));
                        }

                        // In Update mode, Entries lists every entry added above, so the results
                        // show exactly what was archived.
                        foreach (var entry in archive.Entries)
                        {
                            HelperX.AddLine(ref result, entry.FullName);
                        }
                        HelperX.AddLine(ref result, QvLoc.Resources.Resources.r216782 + dest);
                    }

                    // LastBackup is stamped only after the archive was written without an
                    // exception.
                    progress("", eReportStatus.Finish, 0);
                    ((Settings.XPlorerSettings)QvxApp.Settings.XPlorer).LastBackup = DateTime.Now;
                });

                return new Tuple<string, bool>(result, true);
            }
            catch (Exception ex)
            {
                // The same message is returned, so the dialog's results box shows it too.
                result = HelperX.CreateExeptionMessage(ex, false, null);
                Helper.ShowMessage(result, MessageBoxType.Warning);
                return new Tuple<string, bool>(result, false);
            }
        }
    }

}
