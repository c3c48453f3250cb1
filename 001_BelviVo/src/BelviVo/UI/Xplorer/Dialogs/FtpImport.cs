/*
 * Runs a modal dialog that starts and stops an embedded FTP server, and imports or removes
 * databases as files are uploaded to it or deleted from it. ImportAsync stores the caller's
 * callbacks and destination selection in static fields, creates the server, wires its message and
 * file events to the static handlers, and then awaits the dialog. The server's root is the source
 * of the first marked item in the destination selection. Closing the dialog stops the server.
 */
using System;
using System.Threading.Tasks;
using Eto.Forms;
using Imaging;
using LanraVia;
using LanraVia.Live.Ftp;
using LanraVia.Db;
using LanraVia.Localization;

namespace BelviVo.UI.Xplorer.Dialogs
{
    public class FtpImport
    {
        public static async Task ImportAsync(Selection destselection, Action add_action, Action<Selection> delete_action)
        {
            // Filled by TryParse only when the user turns the server on.
            int port = 0;
            FtpImport.add_action = add_action;
            FtpImport.delete_action = delete_action;
            FtpImport.destselection = destselection;
            // Prefilled with this machine's own IP; the ?. leaves the box with a null value when
            // no address is found.
            LabelTextbox textboxAddress = new LabelTextbox(StringResources.aJl2(42848), LanraVia.NetDrop.Tools.GetOwnIp(out _)?.ToString(), 60, 160, false, false, "");
            LabelTextbox textboxPort = new LabelTextbox(StringResources.aJl2(42888), StringResources.aJl2(42900), 60, 160, false, true, "");
            report = new ReportProgressControl(false, false, false);
            FtpImport._ftpServer = new Imaging.FtpServer();
            FtpImport._ftpServer.OnMessage += ReportMessage;
            FtpImport._ftpServer.OnFileAdded += FileAdded;
            FtpImport._ftpServer.OnFileDeleted += FileDeleted;
            CheckBox checkbutton = new CheckBox();
            checkbutton.Text = LanraVia.Localization.AppResources.FtpActivateServer;

            checkbutton.CheckedChanged += (s, e) =>
            {
                // Checking the box starts the server, and unchecking it stops the server.
                if (checkbutton.Checked == true)
                {
                    if (int.TryParse(textboxPort.Text, out port))
                    {
                        // Needs destselection to have a marked first item, whose Source becomes
                        // the served location.
                        FtpImport._ftpServer.Start(port, FtpImport.destselection.MarkFirstItem.Source);
                        // The port box stays locked while the server runs, so the shown value
                        // matches the port in use.
                        textboxPort.Enabled = false;
                    }
                    else
                    {
                        // A port that does not parse is reported, and the box is reset to
                        // unchecked so the UI does not show a server that never started.
                        report.ReportProgress(StringResources.aJl2(225018), eReportStatus.Start, 0);
                        textboxPort.Enabled = true;
                        checkbutton.Checked = false;
                    }
                }
                else
                {
                    FtpImport._ftpServer.Stop();
                    textboxPort.Enabled = true;
                }
            };

            StackLayout vlayout = new StackLayout { Padding = 6, Spacing = 6, Orientation = Orientation.Vertical };
            vlayout.Items.Add(textboxAddress);
            vlayout.Items.Add(textboxPort);
            vlayout.Items.Add(checkbutton);

            vlayout.Items.Add(report);

            DialogEx df = new DialogEx(StringResources.aJl2(225046), StringResources.aJl2(225070), vlayout, StringResources.aJl2(225244));
            df.HideKeepOpen();
            // Stops the server on close so it does not keep accepting files after the dialog is
            // gone.
            df.Closing += (s, e) =>
            {
                if (FtpImport._ftpServer != null)
                {
                    FtpImport._ftpServer.Stop();
                }
            };
            await df.ShowModalAsync();
        }

        static void ReportMessage(string message)
        {
            report.ReportProgress(message, eReportStatus.Start, 0);
        }

        static void FileAdded(string file)
        {
            // Files whose content is not the expected database type are reported and skipped.
            if (LanraVia.Files.Filetypes.MatchContent(file, LanraVia.Files.Subtype.DatabaseQvf) == false)
            {
                report.ReportProgress(StringResources.aJl2(224786) + Environment.NewLine + file, eReportStatus.Start, 0);
                return;
            }
            IDbOperations ops = QvxApp.DatabaseFactory;
            ops.OpenDatabase(file, false, LanraVia.Db.EnumsConsts.eDatatypes.DataCopy, true);
            // Runs only after the database has been opened, so the caller sees the new entry.
            add_action();
            report.ReportProgress(StringResources.aJl2(224744) + file, eReportStatus.Start, 0);
        }

        static void FileDeleted(string file)
        {
            if (LanraVia.Files.Filetypes.MatchContent(file, LanraVia.Files.Subtype.DatabaseQvf) == false)
            {
                report.ReportProgress(StringResources.aJl2(224924) + Environment.NewLine + file, eReportStatus.Start, 0);
                return;
            }
            // The database is removed before delete_action gets the selection.
            var sel = FileEx.Create(file, QvxApp.DatabaseFactory);
            QvxApp.DatabaseFactory.DeleteDbs(sel);
            delete_action(sel);
            report.ReportProgress(StringResources.aJl2(224878) + Environment.NewLine + file, eReportStatus.Start, 0);
        }

        /// <summary>
        /// Shared between ImportAsync and the event handlers, which read them when the server
        /// raises events.
        /// </summary>
        static Imaging.FtpServer _ftpServer;
        static ReportProgressControl report;
        static Action add_action;
        static Action<Selection> delete_action;
        static Selection destselection;
    }
}
