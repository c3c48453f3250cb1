/*
 * Builds and shows a modal dialog that exports the photos in a selection to a folder kept in
 * QvxApp.Settings.PhotoSettings.ExportFolder. That setting is shared state: the folder button
 * writes it, while the label, the show-on-disc link and the export handler read it. Clicking
 * Export walks the selection in order and reports each step to the progress control. Each photo is
 * either copied as is or loaded, scaled and saved under a new extension, and the run ends with a
 * done or error report.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using BelviVo.UI;
using LanraVia.Files;
using Eto.Forms;
using Eto.Drawing;
using System.IO;
using BelviVo;
using BelviVo.UI.Xplorer.Dialogs;
using Imaging;

namespace MeltaLia
{
    public class ExportPhotos
    {
        public static async Task ShowDialog(Selection selection, Action refresh_action)
        {
            Label lblFolder;
            ReportProgressControl progress;

            #region selection folder
            SyncButton btnSelectFolder = new SyncButton()
            {
                Text = AppResources.ChooseFolder + StringResources.aJl2(32),
            };

            // A missing folder setting falls back to the application's export root, so the label
            // and the export never start from an empty path.
            if (string.IsNullOrEmpty(QvxApp.Settings.PhotoSettings.ExportFolder))
            {
                QvxApp.Settings.PhotoSettings.ExportFolder = QvxApp.ExportRoot;
            }

            lblFolder =
            new Label()
            {
                Text = QvxApp.Settings.PhotoSettings.ExportFolder,
            };

            Eto.Forms.LinkButton btnShowOnDisc = new Eto.Forms.LinkButton()
            {
                Text = AppResources.TextShowOnDisc,
            };
            btnShowOnDisc.Click += (s, e) =>
            {
                CommandManager.ProcessFileSystemItem(QvxApp.Settings.PhotoSettings.ExportFolder);
            };
            #endregion

            #region btnStart
            SyncButton btnStart = new SyncButton()
            {
                Text = AppResources.Export,
            };

            progress = new ReportProgressControl(true, true, false);

            btnSelectFolder.Click += (s, e) =>
            {
                var res = SelectFolderDialogEx.SelectFolder(FileDialogPurpose.ExportPhotos, AppResources.ChooseFolder, QvxApp.Settings.PhotoSettings.ExportFolder, null);

                // A null or empty result from the folder picker leaves both the setting and the
                // label unchanged.
                if (!string.IsNullOrEmpty(res))
                {
                    QvxApp.Settings.PhotoSettings.ExportFolder = res;
                    lblFolder.Text = QvxApp.Settings.PhotoSettings.ExportFolder;
                }
            };

            btnStart.Click += async (s, e) =>
            {
                // If the folder does not exist, the handler only reports it and exports nothing.
                if (!Directory.Exists(QvxApp.Settings.PhotoSettings.ExportFolder))
                {
                    progress.ReportProgress(StringResources.aJl2(231004) + QvxApp.Settings.PhotoSettings.ExportFolder, eReportStatus.eRS_Start, 0);
                    return;
                }

                try
                {
                    var count = 0;
                    // The padding is derived from the selection size, so numbered prefixes share
                    // one width across a run.
                    string leadingZeros = Units.FormatLeadingZeros(selection.Count);

                    foreach (IMarkEx item in selection)
                    {
                        // The loop takes each item's Mark to be a Photo.
                        var mark = item.Mark as Photo;

                        // The percentage uses the count of items finished before this one. With
                        // four items it reports 0, 25, 50 and 75, and the final report then resets
                        // it to 0.
                        int finished = count;
                        count = finished + 1;
                        int percentage = (int)((float)finished / (float)selection.Count * 100f);

                        // A false return from ReportProgress ends the loop, leaving later items
                        // unexported, though completion is still reported below.
                        if (!progress.ReportProgress(count.ToString() + StringResources.aJl2(17054) + mark.Name, eReportStatus.eRS_Running, percentage))
                        {
                            break;
                        }

                        string prefix = "";
                        if (QvxApp.Settings.PhotoSettings.ExportAddNumbering)
                        {
                            prefix = string.Format(StringResources.aJl2(231052) + leadingZeros + StringResources.aJl2(231062), count) + StringResources.aJl2(158);
                        }

                        // The file name is the configured prefix, then the optional number, then
                        // the photo's own file name.
                        string exportPath = Path.Combine(QvxApp.Settings.PhotoSettings.ExportFolder, QvxApp.Settings.PhotoSettings.ExportPrefix + prefix + mark.Filename);

                        int exportSize = QvxApp.Settings.PhotoSettings.ExportSize;
                        // An ExportSize of 0 always copies the original file. An ExportSize of -1
                        // copies only JPG files, and every other case is re-encoded.
                        if (exportSize == 0 || (exportSize == -1 && LanraVia.Extensions.IsJpgFile(mark.PathFile)))
                        {
                            QvxApp.FileOperations.CopyFile(mark.PathFile, exportPath, false, true);
                        }
                        else
                        {
                            var loaded = await HelperPhotos.LoadImage(mark, true, null);
                            var image = (RgbImage)BitmapConverter.ToGrayscaleWrapper(loaded.Item1);
                            var scaled = image.ScaleToFit(QvxApp.Settings.PhotoSettings.ExportSize);
                            // The extension is replaced because the saved file is re-encoded
                            // rather than copied.
                            exportPath = Path.ChangeExtension(exportPath, StringResources.aJl2(414));
                            ImageFileExtensions.SaveByteGrayPixels(scaled.GetPixels(), exportPath);
                        }
                    }

                    progress.ReportProgress(AppResources.TextDone, eReportStatus.eRS_Stoped, 0);
                }
                catch (Exception ex)
                {
                    // Any exception stops the remaining items and shows its message in the
                    // progress control.
                    progress.ReportProgress(ex.Message, eReportStatus.eRS_Error, 0);
                }
            };
            #endregion

            #region dialog code
            var dialogContent = StandardLayouts.CreateTableFromRows(new object[]
            {
                StandardLayouts.CreateHorizontalStack(btnSelectFolder, lblFolder),
                btnShowOnDisc,
                QvxApp.Settings.PhotoSettings.CreateExportControls(0),
                StandardLayouts.CreateSingleStack(btnStart),
                progress
            });

            var dialog = new DialogEx(StringResources.aJl2(211696), StringResources.aJl2(211736) + selection.ToString(), dialogContent, StringResources.aJl2(72), null, true, true, true)
            {
                Size = new Size(350, 350)
            };

            dialog.HideKeepOpen();

            // Awaiting keeps this method pending until the dialog closes, and exports run from its
            // button while it is open.
            await dialog.ShowModalAsync();
            #endregion

        }
    }
}
