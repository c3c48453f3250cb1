/*
 * Builds modal dialogs that move a selection of records to or from external data providers.
 * Download starts its work at once by clicking its own button, pulls each file item through its
 * provider into a target folder, and passes the local paths to a callback only when every item
 * succeeded. Sending fills a picker with upload destinations from devices, connections and, when
 * licensed, network drop targets. It remembers the last chosen name in a static field shared by
 * all send dialogs, and asks for confirmation before sending a selection that was already sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Db;
using LanraVia.NetDrop;
using BelviVo.Database;
using BelviVo.UI.Icons;
using ZensaLix.Usb;
using Eto.Forms;
using Eto.Drawing;
using LanraVia.Localization;
using BelviVo.UI.Dialogs;
using Imaging;

namespace BelviVo.UI.Xplorer.Dialogs
{
    public class ExternalData
    {
        /// <summary>
        /// Shared by every send dialog, so a new dialog tries to preselect the destination whose
        /// Name matches the last one picked.
        /// </summary>
        static string _lastChoice = null;
        /// <summary>
        /// A null destination makes the refresh button visible and lets the user choose from all
        /// known destinations.
        /// </summary>
        public static void SendSelection(Selection selection) { sendData(selection, null, null); }
        /// <summary>
        /// With a given destination the picker first lists only that provider, and the refresh
        /// button stays hidden.
        /// </summary>
        public static void StartSend(Selection selection, IExternalDataProvider dest, Action aftersendaction) { sendData(selection, dest, aftersendaction); }

        //dest = null => users selects a destination

        private static async Task<List<IExternalDataProvider>> GetDestinations(Selection selection)
        {
            // The device list is extended in place, so the order is devices, then connections,
            // then network drop devices.
            var dest = QvxApp.DeviceManager.GetProvidersForUpload(selection);

            dest.AddRange(QvxApp.ConnectionManager.GetUploadProviders(selection));

            if (QvxApp.ActualVersion.HasFeature(LicenseFeature.NetDrop))
            {
                // The scan is awaited before AvailableDevices is read, so the list reflects a scan
                // for this selection's datatype.
                await QvxApp.NetDropManager.Scan(selection.Datatype);
                dest.AddRange(QvxApp.NetDropManager.AvailableDevices);
            }

            return dest;
        }

        /// <summary>
        /// Being async void, callers cannot await this method; they learn the outcome only through
        /// actionafterdownload.
        /// </summary>
        public static async void Download(Selection selection, string destpath, Action<List<string>> actionafterdownload)
        {
            var progress = new ReportProgressControl(false, false, false);
            // Declared before the click handler so the lambda captures it; it is assigned before
            // PerformClick runs the handler.
            Dialog dialog = null;

            string desc = StringResources.aJl2(225420) + Environment.NewLine + selection.ToString() + Environment.NewLine + StringResources.aJl2(225440) + Environment.NewLine + destpath;

            var btnExit = new SyncButton() { Text = StringResources.aJl2(225420) };

            btnExit.Click += async (s, e) =>
            {
                try
                {
                    progress.ReportProgress(StringResources.aJl2(232284), eReportStatus.Busy, 0);

                    var downloadedfiles = new List<string>();

                    // Each item's Task.Run is awaited before the next starts, so downloadedfiles
                    // is never added to from two tasks at once.
                    foreach (IMarkEx markex in selection)
                    {
                        await Task.Run(async () =>
                        {
                            // A mark that is not a FileItem becomes null and the next line throws,
                            // which the outer catch reports as an error.
                            var fileitem = markex.Mark as FileItem;
                            if (await fileitem.ExternalDataProvider.Download(fileitem.Properties, destpath))
                                downloadedfiles.Add(fileitem.Properties.LocalPathFile);
                        });
                    }

                    // For example, 3 selected and 2 downloaded gives the partial result message,
                    // keeps the dialog open and skips the callback.
                    if (selection.Count != downloadedfiles.Count)
                    {
                        progress.ReportProgress(StringResources.aJl2(35442), eReportStatus.Done, 0);
                    }
                    else
                    {
                        progress.ReportProgress(StringResources.aJl2(12280), eReportStatus.Done, 0);

                        try
                        {
                            // Errors from closing are ignored so that the callback still receives
                            // the downloaded paths.
                            dialog.Close();
                        }
                        catch (Exception)
                        {
                        }

                        actionafterdownload(downloadedfiles);
                    }
                }
                catch (Exception ex)
                {
                    string msg = HelperX.CreateExeptionMessage(ex, false, null);
                    progress.ReportProgress(msg, eReportStatus.Error, 0);
                }
            };

            var controls = new StackLayout
            {
                Padding = 6,
                Spacing = 12,
                Orientation = Orientation.Vertical,
                Items =
                {
                    desc,
                    progress
                }
            };

            string title = StringResources.aJl2(225448);
            string info = StringResources.aJl2(225492);
            dialog = new DialogEx(title, info, controls, StringResources.aJl2(225244));
            (dialog as DialogEx).HideKeepOpen();

            (dialog as DialogEx).AbortButton.Text = AppResources.CloseButton;

            // The button is never placed in the layout; clicking it here starts the download
            // before the modal dialog appears.
            btnExit.PerformClick();

            await dialog.ShowModalAsync();
        }

        private static async void sendData(Selection selection, IExternalDataProvider dest, Action aftersendaction)
        {
            // Cleared so that the resend confirmation only appears after a successful send from
            // this dialog.
            selection.SentOk = false;

            var btnSend = new SyncButton { Text = AppResources.TextSend };

            var btnRefresh = new Eto.Forms.Button { ToolTip = AppResources.TextRefresh, Image = IconFactory.GetToolbarBitmap(StringResources.aJl2(982), 0, 2), Size = EtoHelper.ButtomImageSize, Style = StringResources.aJl2(23790), Visible = (dest == null) };

            var progress = new ReportProgressControl(false, false, false);

            var destoptionspanel = new Panel();

            var destpicker = new OptionPicker<IExternalDataProvider>(AppResources.TextDevice, 250, 0);

            // Replaces the captured dest, so later refreshes and the send both use the picked
            // provider, and rebuilds that provider's option controls.
            destpicker.OnNewValue += (v) =>
            {
                dest = v;
                _lastChoice = dest != null ? dest.Name : null;
                var destoptions = dest != null ? dest.SendParameterControl(selection, progress.ReportProgress) as Control : null;
                destoptionspanel.Content = destoptions;
                btnSend.Enabled = (dest != null);
            };

            // Runs as fire-and-forget; refresh stays disabled until the fill finishes, so fills do
            // not overlap.
            var filldestpicker = new Action<bool>(async (full) =>
            {
                progress.ReportProgress(StringResources.aJl2(232232), eReportStatus.Busy, 0);
                btnRefresh.Enabled = false;

                // Kept locally and restored below, so a value change raised while the picker is
                // refilled cannot alter the name to match.
                var lastChoice = _lastChoice;

                List<IExternalDataProvider> destdata;
                // The initial fill passes false, so a fixed destination is shown alone; refresh
                // passes true and queries everything.
                if (dest == null || full)
                    destdata = await GetDestinations(selection);
                else
                    destdata = new List<IExternalDataProvider>() { dest };

                destpicker.ValueLabels = destdata.Select(v => v.Name).ToList();

                destpicker.Values = destdata;

                _lastChoice = lastChoice;
                // Find yields null when no destination has the remembered name, and that null is
                // handed to TrySelectItem.
                destpicker.TrySelectItem(destpicker.Values.Find(v => v.Name == _lastChoice));

                destpicker.SetLabelText(DbHelper.CountRecords(EnumsConsts.eDatatypes.Device, destdata.Count));

                string status = destdata.Count == 0 ? string.Format(AppResources.SendNoDeviceFound, DbHelper.DatatypesToString(selection.Datatype)) : "";

                // The network drop worker status is appended whenever its worker is inactive, even
                // when the list is not empty.
                if (!QvxApp.NetDropManager.WorkerActive)
                    status = status + Environment.NewLine + Environment.NewLine + QvxApp.NetDropManager.WorkerStatus;

                progress.ReportProgress(status, eReportStatus.Done, 0);
                btnRefresh.Enabled = true;
            });

            filldestpicker(false);

            btnRefresh.Click += (s, e) => { filldestpicker(true); };

            var pickerrow = StandardLayouts.CreateHorizontalStack(destpicker, btnRefresh);

            btnSend.Click += async (s, e) =>
            {
                // Only after a successful send does the user have to confirm; declining leaves
                // everything unchanged.
                if (selection.SentOk && !Helper.ConfirmAction(AppResources.DataWasSentAlready + StringResources.aJl2(1378) + AppResources.QuestionSendAgain, null, MessageBoxDefaultButton.Yes))
                    return;

                progress.ReportProgress(StringResources.aJl2(232258), eReportStatus.Busy, 0);
                btnSend.Enabled = false;

                // The send runs on the thread pool, and any exception becomes an error report and
                // false, so the button is re-enabled in either case.
                bool ok = await Task.Run(async () =>
                {
                    try
                    {
                        await QvxApp.DatabaseFactory.Send(selection, dest);
                        return true;
                    }
                    catch (Exception ex)
                    {
                        string msg = HelperX.CreateExeptionMessage(ex, false, null);
                        progress.ReportProgress(msg, eReportStatus.Error, 0);
                        return false;
                    }
                });

                btnSend.Enabled = true;

                if (ok)
                {
                    selection.SentOk = true;
                    progress.ReportProgress(AppResources.TextSuccess, eReportStatus.Done, 0);
                    // The dialog stays open after success; the optional callback is the only
                    // notification the caller gets.
                    aftersendaction?.Invoke();
                }
            };

            var sendrow = StandardLayouts.CreateTableFromRows(StandardLayouts.CreateSingleStack(btnSend), progress);

            var panel = StandardLayouts.CreateTableFromRows(pickerrow, destoptionspanel, sendrow, null, new Padding(6), new Size(6, 6));

            var dialog = new DialogEx(StringResources.aJl2(225514) + AppResources.TextSend, string.Format(StringResources.aJl2(225542), selection.ToString()), panel, StringResources.aJl2(225566), null, true, true, true)
            { Size = new Size(550, 450) };

            // As in Download, the keep-open option is hidden before the dialog is shown modally.
            dialog.HideKeepOpen();

            await dialog.ShowModalAsync();
        }
    }
}
