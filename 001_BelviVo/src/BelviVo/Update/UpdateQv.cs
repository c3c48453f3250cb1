/*
 * Checks a remote XML feed for a newer build that matches the current platform and the chosen
 * channel, shows the result in a resizable dialog, and lets the user download the installer and
 * then run it while the app shuts down. The first entry point builds the UI and dialog before
 * running the check. The timer entry point checks in the background and builds the dialog only
 * when a download is offered. `_update` is null while a check runs, so `RefreshReadme` must wait
 * for `Check`. The stored download path on the update record is what enables the install button.
 * The nested XML classes map the feed and build a `Version` from four byte parts.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Threading;
using Eto.Forms;
using Eto.Drawing;
using System.Xml.Serialization;
using System.Linq;
using LanraVia;
using LanraVia.Localization;
using BelviVo.UI;


namespace BelviVo.Update
{
    /// <summary>
    /// One instance serves one check; on the timer path its UI fields stay null until a download is
    /// found.
    /// </summary>
    public class UpdateQv
    {
        bool _dirty;
        TextArea _txtReadme;
        Button _btnUpdate, _btnDownload;
        Control _ui;
        BelviVo.UI.ReportProgressControl? _progress;
        /// <summary>
        /// Null while `Check` runs; afterwards `CheckWorker` always assigns a record, even on
        /// failure.
        /// </summary>
        UpdateInfoUpdateInfoApp _update;

        /// <summary>
        /// Static, so the weekly timer outlives the instance that started it; a second
        /// `StartUpdateTimer` call replaces the reference.
        /// </summary>
        static System.Threading.Timer _timer;


        /// <summary>
        /// Order matters: `_ui_create` must come first because the dialog hosts `_ui` and the
        /// worker reports to `_progress`, and `RefreshReadme` reads `_update`, which exists only
        /// after `Check` completes.
        /// </summary>
        public static async void ScheduleUpdateCheck()
        {
            UpdateQv updater = new UpdateQv();
            updater._ui_create();
            updater.ShowInfoDialog();
            await updater.Check();
            updater.RefreshReadme();
        }


        public static void StartUpdateTimer()
        {
            // When automatic checks are off, no timer is created and only the manual path can
            // check.
            if (QvxApp.Settings.General.UpdateAutoCheck == false)
                return;

            TimerCallback timerDelegate = new TimerCallback(UpdateQvCheck);
            // First run after 5,000 ms, then every 604,800,000 ms (seven days), which still fits
            // in an int.
            _timer = new System.Threading.Timer(timerDelegate, null, (int)TimeSpan.FromSeconds(5).TotalMilliseconds, (int)TimeSpan.FromDays(7).TotalMilliseconds);
        }

        static void UpdateQvCheck(Object state)
        {
            // Timer callbacks arrive on a thread-pool thread, so the work is marshalled to the UI
            // thread; `_progress` is null here, so the worker's progress calls are skipped.
            Application.Instance.Invoke<Task>(async () =>
            {
                UpdateQv updater = new UpdateQv();
                await updater.Check();

                // With no download offered nothing is shown and the timer keeps its weekly
                // schedule; once the dialog appears the timer is disposed for the rest of the
                // session.
                if (updater._update.HasDownload)
                {
                    updater._ui_create();
                    updater.ShowInfoDialog();
                    updater.RefreshReadme();
                    _timer.Dispose();
                }
            });
        }



        void ShowInfoDialog()
        {
            // Intro text plus one of two resource strings chosen by the developer-channel setting.
            string readme =
                QvLoc.Resources.Resources7.r4046 + "\n" +
            (QvxApp.Settings.General.UpdateCheckDevs ? QvLoc.Resources.Resources7.r0752 : QvLoc.Resources.Resources7.r0751);

            UI.DialogEx dlg = new(Localization.Distance.UpdateQvWindow, readme, _ui, "UpdateQv");

            dlg.Size = new(450, 450);
            dlg.Resizable = true;

            dlg.HideKeepOpen();

            dlg.AbortButton.Text = LanraVia.Localization.AppResources.CloseButton;
            dlg.Closed += (sender, e) =>
            {
            };
            // Not awaited, so the caller goes on to run the check while the dialog is open.
            dlg.ShowModalAsync();
        }


        void _ui_create()
        {
            TableLayout rc = new TableLayout();

            // Window content (regular dialog)
            rc.Padding = 6;
            rc.Spacing = new(6, 6);

            // Read-only; `RefreshReadme` fills it with notes or the result message.
            _txtReadme = new()
            {
                ReadOnly = true,
                BackgroundColor = Eto.Drawing.SystemColors.Control, //can tell that it's disabled
            };
            // `ScaleHeight` gives this row the extra height when the dialog is resized.
            rc.Rows.Add(new TableRow(_txtReadme) { ScaleHeight = true });

            _progress = new(true, true, false);

            // Button bar, standard layout
            _btnDownload = new Imaging.SyncButton()
            {
                Text = "Download",
                Enabled = false
            };

            _btnUpdate = new Imaging.SyncButton()
            {
                Text = QvLoc.Resources.Resources7.b0028, //"Download + Install"
                Enabled = false
            };

            _btnDownload.Click += BtnDownload_Click;
            _btnUpdate.Click += BtnUpdate_Click;

            rc.Rows.Add(StandardLayouts.CreateHorizontalStack(_btnDownload, _btnUpdate, null));
            rc.Rows.Add(_progress);

            _ui = rc;
        }

        async void BtnDownload_Click(object sender, EventArgs e)
        {
            try
            {
                // Disabled during the download; the finally block re-enables them on every exit,
                // early returns included.
                _btnDownload.Enabled = false;
                _btnUpdate.Enabled = false;

                // File name, maybe overwrite
                string file = Path.Combine(QvxApp.DownloadsDir, Path.GetFileName(_update.Download));
                // An existing file of exactly `Filesize` bytes is reused when the user declines to
                // overwrite it: its path becomes `UpdateFile` and install is enabled with no
                // download. The prompt is asked only when both earlier conditions hold; a file of
                // another size is simply overwritten.
                if (File.Exists(file) == true && QvxApp.FileOperations.GetSize(file) == _update.Filesize
                    && Helper.ConfirmAction(string.Format(LanraVia.Localization.AppResources.MessageExistsOverwrite, file), null, MessageBoxDefaultButton.OK) == false)
                {
                    _update.UpdateFile = file;
                    return;
                }

                // When this returns false for the offered version, nothing is downloaded and
                // `UpdateFile` keeps its value.
                if (Imaging.LicenseChecker.ShouldNotify(_update.Version) == false)
                    return;

                // The transfer runs on a pool thread; `File.Create` truncates any existing file
                // before writing.
                await Task.Run(async () =>
                {
                    _progress?.ReportProgress("Download...", eReportStatus.Progress, 0);

                    using (var stream = File.Create(file))
                    {
                        // On failure `UpdateFile` becomes empty, so `HasUpdate` is false and
                        // install stays disabled.
                        if (await HelperWeb.DownloadFile(_update.Download, stream, _progress.ReportProgress))
                            _update.UpdateFile = file;
                        else
                            _update.UpdateFile = "";
                    }
                });
            }
            catch (Exception ex)
            {
                // Errors are shown as a message; the finally block still restores the buttons.
                string msg = LanraVia.HelperX.CreateExeptionMessage(ex, false);

                Helper.ShowMessage(msg, MessageBoxType.Information);
            }
            finally
            {
                // Button state is changed through the UI thread.
                Application.Instance.Invoke(DownloadFinished);
            }
        }

        private void BtnUpdate_Click(object sender, EventArgs e)
        {
            // Runs the downloaded file and shuts the app down only after the user confirms.
            if (Helper.AskYesNo(LanraVia.Localization.AppResources.UpdateEndAndInstall, null, MessageBoxDefaultButton.OK) == false)
                return;

            Helper.RunProcess(_update.UpdateFile);
            QvxApp.ShutDownApp(true);
        }

        void RefreshReadme()
        {
            if (_update.HasDownload)
            {
                // German notes when the resource language is "de", otherwise English, then date,
                // URL, formatted size and the release text fetched by `CheckWorker`.
                _txtReadme.Text =
                        (LanraVia.Localization.AppResources.ResourceLanguage == "de" ? _update.Comment_de : _update.Comment_en)
                + $"\n\n({_update.Date} | Download {_update.Download} | {LanraVia.Geo.Units.FormatSizeMem(_update.Filesize)})\n\n" + _update.Result;
                // Scrolls the text back to the top.
                _txtReadme.CaretIndex = 0;

                _btnDownload.Enabled = true;
                // Install stays off until `DownloadFinished` sees a stored file.
                _btnUpdate.Enabled = false;
            }
            else
            {
                // Shows only the result: the up-to-date message, "No update information found." or
                // error text.
                _txtReadme.Text = _update.Result;

                _btnDownload.Enabled = false;
                _btnUpdate.Enabled = false;
            }
        }

        void DownloadFinished()
        {
            // Download is always re-enabled so a failed attempt can be retried.
            _btnDownload.Enabled = true;
            _btnUpdate.Enabled = _update.HasUpdate;

            if (_update.HasUpdate == false)
                return;

            _progress?.ReportProgress(LanraVia.Localization.AppResources.UpdateReadyToInstall, eReportStatus.Finita, 0);
        }

        private async Task Check()
        {
            // Cleared first so no stale record from an earlier check survives.
            _update = null;

            await Task.Run(() => CheckWorker());
        }

        /// <summary>
        /// Fetches the XML, selects the matching entry, compares versions and, for a newer build,
        /// fetches the release text; every outcome leaves a record in `_update`.
        /// </summary>
        async Task CheckWorker()
        {
            try
            {
                _progress?.ReportProgress("Test", eReportStatus.Progress, 0);

                // Fetch version info
                var src = QvxApp.OemConfig.UpdateXml;
                var srcTxt = QvxApp.OemConfig.UpdateTxt;
                var download = await LanraVia.HelperWeb.DownloadAsyncResult(src);

                if (download.IsOk == false)
                    throw new Exception(download.ErrorMessage);
                UpdateInfo info = HelperX.DeserialiseXmlString<UpdateInfo>(download.ResultAsString, out Exception ex);

                // Matching is by substring, case-sensitive: "dev" or "Stable" in `Name`, and
                // `Platform` equal to the OS platform name; the first match wins.
                _update = QvxApp.Settings.General.UpdateCheckDevs
                    ? info.Apps.FirstOrDefault(e => e.Name.Contains("dev") && e.Platform == PlatformDependant.OS_Platform.ToString())
                    : info.Apps.FirstOrDefault(e => e.Name.Contains("Stable") && e.Platform == PlatformDependant.OS_Platform.ToString());

                // No matching entry: `Download` stays null, so `HasDownload` is false and both
                // buttons stay disabled.
                if (_update == null)
                {
                    _update = new UpdateInfoUpdateInfoApp()
                    {
                        Result = "No update information found.",
                    };
                    return;
                }

                // See if there are new versions 
                var newVersionNum = new Version(HelperAssemblies.QvxAssemblyVersion.ToString());
                var updateVersionNum = _update.Version;

                if (newVersionNum >= updateVersionNum)
                {
                    _update.Result = QvLoc.Resources.Resources7.r4043 + "\nVersion " + newVersionNum.ToString();
                    _update.Download = "";
                }
                else
                {
                    // Second fetch; its text becomes `Result` and appears below the notes.
                    download = await LanraVia.HelperWeb.DownloadAsyncResult(srcTxt);

                    if (download.IsOk == false)
                        throw new Exception(download.ErrorMessage);
                    _update.Result = download.ResultAsString;
                }
            }
            catch (Exception ex)
            {
                // Network, parsing or lookup failures become a record holding only the error text.
                _update = new UpdateInfoUpdateInfoApp()
                {
                    Result = LanraVia.HelperX.CreateExeptionMessage(ex, false)
                };
            }
            finally
            {
                // Clears progress; skipped on the timer path, where no progress control exists.
                if (_progress != null)
                    _progress.ReportProgress("", eReportStatus.Finita, 0);
            }
        }

        /// <summary>
        /// Root of the feed; each element in the `Apps` array is named `UpdateInfoApp`.
        /// </summary>
        [XmlRoot(Namespace = "", IsNullable = false)]
        [XmlType(AnonymousType = true)]
        public class UpdateInfo
        {
            private UpdateInfoUpdateInfoApp[] appsField;

            [System.Xml.Serialization.XmlArrayItem("UpdateInfoApp", IsNullable = false)]
            public UpdateInfoUpdateInfoApp[] Apps
            {
                get
                {
                    return this.appsField;
                }
                set
                {
                    this.appsField = value;
                }
            }
        }

        /// <summary>
        /// One feed entry per app, channel and platform; `Result` and `UpdateFile` are set by the
        /// check and download code.
        /// </summary>
        [System.Xml.Serialization.XmlType(AnonymousType = true)]
        public class UpdateInfoUpdateInfoApp
        {
            string _result, _updateFile;
            string platformField;

            string nameField;

            DateTime dateField;

            byte majorField;

            byte minorField;

            byte buildField;

            byte revisionField;

            string comment_deField;

            string comment_enField;

            uint filesizeField;

            string downloadField;


            public string Result
            {
                get
                {
                    return this._result;
                }
                set
                {
                    _result = value;
                }
            }

            /// <summary>
            /// True while `Download` is non-empty; `CheckWorker` clears it when the running build
            /// is current.
            /// </summary>
            public bool HasDownload
            {
                get
                {
                    return !String.IsNullOrEmpty(Download);
                }
            }

            public string UpdateFile
            {
                get
                {
                    return this._updateFile;
                }
                set
                {
                    this._updateFile = value;
                }
            }

            /// <summary>
            /// True once a downloaded or reused installer path is stored.
            /// </summary>
            public bool HasUpdate
            {
                get
                {
                    return !String.IsNullOrEmpty(UpdateFile);
                }
            }


            public string Platform
            {
                get
                {
                    return this.platformField;
                }
                set
                {
                    this.platformField = value;
                }
            }


            public string Name
            {
                get
                {
                    return this.nameField;
                }
                set
                {
                    this.nameField = value;
                }
            }


            public DateTime Date
            {
                get
                {
                    return this.dateField;
                }
                set
                {
                    this.dateField = value;
                }
            }


            /// <summary>
            /// Each version part is a byte, so 0–255.
            /// </summary>
            public byte Major
            {
                get
                {
                    return this.majorField;
                }
                set
                {
                    this.majorField = value;
                }
            }


            public byte Minor
            {
                get
                {
                    return this.minorField;
                }
                set
                {
                    this.minorField = value;
                }
            }


            public byte Build
            {
                get
                {
                    return this.buildField;
                }
                set
                {
                    this.buildField = value;
                }
            }


            public byte Revision
            {
                get
                {
                    return this.revisionField;
                }
                set
                {
                    this.revisionField = value;
                }
            }


            public string Comment_de
            {
                get
                {
                    return this.comment_deField;
                }
                set
                {
                    this.comment_deField = value;
                }
            }

            public string Comment_en
            {
                get
                {
                    return this.comment_enField;
                }
                set
                {
                    this.comment_enField = value;
                }
            }


            /// <summary>
            /// Compared with the size on disk to decide whether an existing file can be reused.
            /// </summary>
            public uint Filesize
            {
                get
                {
                    return this.filesizeField;
                }
                set
                {
                    this.filesizeField = value;
                }
            }


            public string Download
            {
                get
                {
                    return this.downloadField;
                }
                set
                {
                    this.downloadField = value;
                }
            }

            /// <summary>
            /// Get-only, so `XmlSerializer` skips it; Major 2, Minor 4, Build 1, Revision 0 gives
            /// 2.4.1.0.
            /// </summary>
            public Version Version
            {
                get
                {
                    // Generate single version number
                    return new(Major, Minor, Build, Revision);
                }
            }
        }
    }
}
