/*
 * Builds and shows a non-modal photo import dialog. The user either picks a folder, which is
 * searched one photo file type at a time on background tasks, or picks files directly; both paths
 * end in searchdoneaction, which enables the import button when the shared files list is
 * non-empty. The import action then walks that list, importing each file either into the chosen
 * photo table or into a new database named from the text box, and refreshes the views at the end.
 * All the lambdas share captured locals such as files, startfolder and progress, so each step sees
 * the values the previous one left.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using Imaging;
using LanraVia;
using LanraVia.Db;
using LanraVia.Files;
using LanraVia.Geo;
using LanraVia.Localization;
using BelviVo;
using BelviVo.Database;
using BelviVo.Import;
using BelviVo.Settings;
using BelviVo.UI;
using BelviVo.UI.Controls;
using BelviVo.UI.Xplorer.Dialogs;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace MeltaLia
{
    public class ImportPhotos
    {
        public static void ShowDialog(Selection destination0)
        {
            FormEx dialog = null;
            int labelwidth = 120;
            List<string> files = new List<string>();
            // When the selection is the photos node itself, its parent becomes the import target.
            Selection destination = destination0.IsPhotos ? destination0.Parent : destination0;
            // This flag picks the import mode used throughout: true adds records to this one
            // photo-meta table, false builds a new database under dbpath.
            bool destisphototable = destination.IsSingleCategorie && destination.CategorieDatatype == eDatatypes.PhotoMeta;
            string startfolder = QvxApp.Settings.PhotoSettings.ImportFolder;
            // A single-folder target puts the new database next to that folder's first item;
            // otherwise the root connection's source is used.
            string dbpath = destination.IsSingleFolder ? destination.MarkFirstItem.Source : ConnectionManager.RootConnection.Source;
            string subtitle = destisphototable ? string.Format(AppResources.PhotoImportTable, destination.ToString()) : string.Format(AppResources.PhotoImportNewDb, dbpath);
            // The database name is only needed when a new database is created, so the box is
            // hidden in table mode.
            LabelTextbox dbnamecontrol = new LabelTextbox(StringResources.GetString(0), "", labelwidth, 0, false, true, "") { Visible = !destisphototable };
            SyncButton btnSelectFolder = new SyncButton { Text = AppResources.ChooseFolder + StringResources.GetString(32) };
            SyncButton btnSelectFiles = new SyncButton { Text = AppResources.ImportSelectFile + StringResources.GetString(32) };
            StackLayout buttonrow = StandardLayouts.CreateHorizontalStack(btnSelectFolder, btnSelectFiles, null);
            Label lblInfo = new Label { Text = AppResources.PhotoImport1 };
            StackLayout toplayout = StandardLayouts.CreateVerticalStack(lblInfo, buttonrow);
            SyncButton btnImport = new SyncButton { Enabled = false, Text = AppResources.StartImport };
            ReportProgressControl progress = new ReportProgressControl(false, false, false);
            Panel progresspanel = new Panel { Content = progress };
            TextBoxReadonly txtResults = new TextBoxReadonly();
            StackLayout layout = null;
            // The layout is only built when the edition has the ImportOther feature.
            if (((IProductEdition)QvxApp.ActualVersion).HasFeature(LicenseFeature.ImportOther))
            {
                layout = StandardLayouts.CreateVerticalStack(toplayout,
                    QvxApp.Settings.PhotoSettings.CreateImageControls(labelwidth), StandardLayouts.CreateHorizontalStack(new StackLayoutItem((Control)dbnamecontrol, true)),
                    StandardLayouts.CreateSingleStack(btnImport), progresspanel, new StackLayoutItem((Control)txtResults, HorizontalAlignment.Stretch, true), HorizontalAlignment.Stretch);
            }

            Action searchdoneaction = null;
            Action searchaction = null;
            Action importaction = null;

            // Shared end step for both ways of choosing photos: it reports the file count, copies
            // the summary to the text box, turns the import button on only for a non-empty list
            // and proposes a database name from the current start folder.
            searchdoneaction = async () =>
            {
                progress.ReportProgress(string.Format(AppResources.PhotoImport2, files.Count), eReportStatus.Normal, 0);
                progress.ReportProgress("", eReportStatus.Normal, 0);
                txtResults.Text = progress.Summary;
                btnImport.Enabled = files.Count > 0;
                btnSelectFolder.Enabled = true;
                btnSelectFiles.Enabled = true;
                dbnamecontrol.Text = HelperX.NameFromFilename(startfolder);
            };

            // The list is replaced rather than cleared, so a new search never mixes with the
            // previous selection.
            searchaction = async () =>
            {
                progress.ReportProgress(StringResources.GetString(230932), eReportStatus.Progress, 0);
                progress.Summary = "";
                txtResults.Text = progress.Summary;
                btnImport.Enabled = false;
                btnSelectFolder.Enabled = false;
                btnSelectFiles.Enabled = false;
                files = new List<string>();
                List<Filetype> allFileTypes = Filetypes.GetFiletypes(Subtype.Photo);
                foreach (Filetype ft in allFileTypes)
                {
                    string filter = StringResources.GetString(11416) + ft.Extension;
                    // Each file type is searched in its own awaited task, so the searches run one
                    // after another and never append to files at the same time, while the dialog
                    // stays responsive.
                    await Task.Run(() =>
                    {
                        try
                        {
                            Thread.Sleep(50);
                            List<string> found = QvxApp.FileOperations.GetFiles(startfolder, filter, false, true).Select((p) => p.LocalPathFile).ToList();
                            if (found != null && found.Count > 0)
                            {
                                files.AddRange(found);
                                progress.ReportProgress(ft.Name + StringResources.GetString(211676) + found.Count.ToString(), eReportStatus.Progress, 0);
                            }
                        }
                        catch (Exception exc)
                        {
                            // A failed search for one type is reported and the loop goes on with
                            // the next type.
                            progress.ReportProgress(exc.Message, eReportStatus.Error, 0);
                        }
                    });
                }
                // Runs after every file type has been searched, because each task above is
                // awaited.
                searchdoneaction();
            };

            btnSelectFolder.Click += async (s1, b1) =>
            {
                // A null result means the folder dialog was cancelled, and nothing changes.
                string folder = SelectFolderDialogEx.SelectFolder(FileDialogPurpose.ImportPhotos, AppResources.PhotoImportSelectFolder, null, dialog);
                if (folder != null)
                {
                    // The chosen folder is stored in the settings so the dialog opens there next
                    // time.
                    startfolder = folder;
                    QvxApp.Settings.PhotoSettings.ImportFolder = startfolder;
                    searchaction();
                }
            };

            btnSelectFiles.Click += async (s1, b1) =>
            {
                progress.Summary = "";
                // Picked files replace the search result; the first file's folder becomes
                // startfolder, which later trims the displayed names and names the new database.
                files = OpenFileDialogEx.PickFiles(FileDialogPurpose.ImportPhotos, AppResources.PhotoImportSelectPhotos, startfolder, dialog);
                if (files.Count > 0)
                {
                    startfolder = Path.GetDirectoryName(files[0]);
                    QvxApp.Settings.PhotoSettings.ImportFolder = startfolder;
                }
                searchdoneaction();
            };

            importaction = async () =>
            {
                // Nothing to do for an empty list, and the buttons stay as they are.
                if (files.Count == 0)
                    return;
                btnImport.Enabled = false;
                btnSelectFolder.Enabled = false;
                btnSelectFiles.Enabled = false;
                UsageStatisticsReporter.SendUsageReport(UsageStatisticsReporter.UsageEventKind.Feature, StringResources.GetString(230960), 0, "");
                txtResults.Text = string.Format(AppResources.Importing, DbHelper.CountRecords(eDatatypes.PhotoMeta, files.Count));
                // A fresh progress control replaces the old one; since progress is a captured
                // local, later searches also report to this new control.
                progress = new ReportProgressControl(true, true, false);
                progress.ReportProgress("", eReportStatus.Normal, 0);
                progresspanel.Content = progress;
                DateTime now = DateTime.Now;
                int importedrecords = 0;
                IMarkEx importedtable = null;
                ImportManager importmanager = new ImportManager(null);
                try
                {
                    int filenumber = 0;
                    foreach (string fname in files)
                    {
                        // Removes startfolder from the path and trims leading and trailing slashes
                        // so the progress line shows the name relative to the chosen folder.
                        string relativename = fname.ReplaceCaseInvariant(startfolder, "", StringComparison.OrdinalIgnoreCase).Trim(new char[] { '\\', '/' });
                        // filenumber is incremented after the division, so with 4 files the
                        // percentages are 0, 25, 50 and 75 while the shown numbers are 1 to 4.
                        int percent = (int)((float)filenumber++ / (float)files.Count * 100f);
                        // A false return from ReportProgress ends the loop; the remaining files
                        // are skipped but the finishing steps below still run.
                        if (!progress.ReportProgress(filenumber.ToString() + StringResources.GetString(17054) + relativename, eReportStatus.Progress, percent))
                            break;

                        if (false == destisphototable)
                        {
                            // The source subfolder name, taken relative to startfolder, is passed
                            // to OpenDatabaseMark.
                            string searchfolder = HelperX.NameFromFilename(Path.GetDirectoryName(fname).Replace(startfolder, ""));
                            string dbname = System.IO.Path.Combine(dbpath, dbnamecontrol.Text);
                            await importmanager.ImportFileAsync(fname, eDatatypes.PhotoMeta, null, null, false);
                            // importedtable is overwritten for each file, so the mark from the
                            // last imported file is the one selected at the end.
                            importedtable = importmanager.OpenDatabaseMark(dbname, QvxApp.ConnectionManager.RootAsSelection, searchfolder);
                        }
                        else
                        {
                            await importmanager.ImportFileAsync(fname, eDatatypes.PhotoMeta, null, null, false);
                            // The marks just imported are bound to the destination table's view
                            // model and category and saved before the next file.
                            Selection destremap = new Selection(importmanager.ImportedMarks);
                            DefaultTables.AssignViewmodelAndCat(destremap, destination);
                            await destremap.Save(true);
                        }
                        importedrecords++;
                        if (importedrecords == 2 & importedrecords % 5 == 0)
                        {
                            await QvxApp.CommandManager.UpdateAfterNew(destination, true);
                        }
                    }
                }
                catch (Exception exc)
                {
                    // An exception ends the whole loop, not just one file; it is reported and the
                    // refresh and summary below still happen.
                    progress.ReportProgress(exc.Message, eReportStatus.Error, 0);
                }

                // Table mode refreshes the destination once after the loop; new-database mode
                // rebuilds the root and selects the imported mark, but only if at least one file
                // got that far.
                if (destisphototable)
                {
                    await QvxApp.CommandManager.UpdateAfterNew(destination, true);
                }
                else if (importedtable != null)
                {
                    await QvxApp.ConnectionManager.CreateRootAsync();
                    await QvxApp.XplorerManager.SelectMarkAsync(importedtable);
                }
                // The duration covers everything since the import started, including the refresh
                // above.
                string duration = Units.ToStringDuration(DateTime.Now - now);
                progress.ReportProgress("", eReportStatus.Normal, 0);
                txtResults.Text = AppResources.TextDone + StringResources.GetString(588) + duration + StringResources.GetString(15008) + progress.Summary;
                btnImport.Enabled = true;
                btnSelectFolder.Enabled = true;
                btnSelectFiles.Enabled = true;
            };

            // Import runs as a fire-and-forget call; the buttons it disables at the start keep the
            // user from starting a second run.
            btnImport.Click += (s, e) => { importaction(); };
            UsageStatisticsReporter.SendUsageReport(UsageStatisticsReporter.UsageEventKind.Feature, StringResources.GetString(42), 0, "");

            string title = StringResources.GetString(42);
            dialog = new FormEx(title, subtitle, layout, StringResources.GetString(72), null, true, true)
            {
                Minimizable = true,
                ShowInTaskbar = true,
                Size = new Eto.Drawing.Size(500, 550)
            };
            dialog.Size = new Eto.Drawing.Size(500, 550);
            // Show does not block, so ShowDialog returns while the import dialog stays open.
            dialog.Show();
        }
    }
}
