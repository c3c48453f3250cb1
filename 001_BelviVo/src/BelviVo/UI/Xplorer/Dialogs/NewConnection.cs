/*
 * Builds modal dialogs for defining a new FTP or cloud connection and passes the resulting
 * Connection to a caller-supplied callback. ConnectAsync picks the builder from the connection
 * type. Each builder stacks its input controls vertically and defines a local CreateConnection
 * closure that DialogEx receives as its OK action. The cloud and address/port builders keep the OK
 * button disabled until a test connect succeeds, through a dialog variable that the click handler
 * captures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using Imaging;
using QvWpd.Controls;
using LanraVia;
using LanraVia.Db;
using LanraVia.Live.Cloud;
using LanraVia.Localization;

namespace BelviVo.UI.Xplorer.Dialogs
{
    public class NewConnection
    {
        public static async Task ConnectAsync(ConnectionType connectiontype, Action<Connection> refresh_action)
        {
            // Connection types other than FTP and Cloud match no case, so no dialog is shown and
            // refresh_action is never invoked.
            switch (connectiontype)
            {
                case ConnectionType.FTP:
                    await CreateNewFtp(refresh_action);
                    break;
                case ConnectionType.Cloud:
                    await CreateNewCloud(refresh_action);
                    break;
            }
        }

        private static async Task CreateNewCloud(Action<Connection> refresh_action)
        {
            // Declared as null before the handler so the ButtonConnect_Click closure can capture
            // it; it is assigned before ShowModalAsync, so by the time the user can click, it
            // refers to the dialog.
            DialogEx dialog = null;
            var textboxName = new LabelTextbox(AppResources.TextName, AppResources.NewCloudConnection, 60, 160, false, true, "");
            var providerpicker = new OptionPicker<Providers>("STRING_28400", 60, 160, 0);
            // ValueLabels and Values are parallel lists: the label at index 0 goes with
            // Providers.Local and the one at index 1 with Providers.Global.
            providerpicker.ValueLabels = new List<string> { "Server local", "Server Global" };
            providerpicker.Values = new List<Providers> { Providers.Local, Providers.Global };
            // Preselecting the first value means a provider is already chosen before the user
            // clicks or accepts.
            providerpicker.SelectedItem = providerpicker.Values.First();
            var report = new ReportProgressControl(false, false, false);
            var buttonConnect = new SyncButton() { Text = "STRING_225336" };

            // Each click builds a new services object for the currently selected provider. A
            // failed test after an earlier success turns OK off again, because the last result
            // sets the button state.
            async void ButtonConnect_Click(object s, EventArgs e)
            {
                report.ReportProgress(AppResources.TextConnecting + "STRING_588" + providerpicker.SelectedItem.ToString(), LanraVia.eReportStatus.NORMAL, 0);
                var services = (ICloudServices)ZensaLix.Cloud.CloudTools.CreateCloudServices(providerpicker.SelectedItem, "");
                var connected = await services.Connect();
                if (connected)
                    report.ReportProgress("STRING_12280", LanraVia.eReportStatus.COMPLETE, 0);
                else
                    report.ReportProgress(((IExternalDataProvider)services).StatusText, LanraVia.eReportStatus.ERROR, 0);
                dialog.DefaultButton.Enabled = connected;
            }

            buttonConnect.Click += ButtonConnect_Click;

            var stack = new StackLayout() { Padding = 6, Spacing = 6, Orientation = Orientation.Vertical };
            stack.Items.Add((StackLayoutItem)textboxName);
            stack.Items.Add((StackLayoutItem)(Control)providerpicker);
            stack.Items.Add((StackLayoutItem)buttonConnect);
            stack.Items.Add((StackLayoutItem)report);

            void CreateConnection()
            {
                // The provider enum is stored as its int value, and the name is trimmed, so "
                // Cloud A " becomes "Cloud A".
                var connection = new Connection() { Connectiontype = ConnectionType.Cloud, Cloudprovider = (int)providerpicker.SelectedItem, Name = textboxName.Text.Trim() };
                refresh_action.Invoke(connection);
            }

            dialog = new DialogEx(AppResources.ConnNewCloud, "STRING_225350", stack, AppResources.TextOk, CreateConnection, true, true, false) { Size = new Size(350, 250) };
            // Stays disabled until ButtonConnect_Click reports a successful Connect.
            dialog.DefaultButton.Enabled = false;
            dialog.HideKeepOpen();

            // Awaiting the modal dialog keeps ConnectAsync from completing until the user closes
            // it.
            await dialog.ShowModalAsync();
        }


        /// <summary>
        /// creates a new ftp connection, showing a wizard window to the user
        /// </summary>
        private static async Task CreateNewFtp(System.Action<Connection> refresh_action)
        {
            // show the dialog...
            FtpConnectionParameter ftpparams = null;
            var textboxName = new LabelTextbox(LanraVia.Localization.AppResources.TextName, LanraVia.Localization.AppResources.NewQvmConnection, 60, 160, false, true, "");

            // The FTP dialog has no test step, and nothing disables its OK button, so the user can
            // accept it at once.
            ftpparams = new FtpConnectionParameter();

            var stack = new StackLayout() { Padding = 6, Spacing = 6, Orientation = Orientation.Vertical };
            stack.Items.Add((StackLayoutItem)textboxName);
            stack.Items.Add((StackLayoutItem)ftpparams);

            void CreateConnection()
            {
                // IpPort is read only when OK is pressed, so the stored Source matches what the
                // parameter control holds at that moment.
                var connection = new Connection(){ Connectiontype = ConnectionType.FTP, Source = ftpparams.IpPort, Name = textboxName.Text.Trim() };
                refresh_action.Invoke(connection);
            }

            var dialog = new DialogEx(LanraVia.Localization.AppResources.ConnNewCloud, LanraVia.Localization.AppResources.FtpHintQvx, stack, LanraVia.Localization.AppResources.TextOk, CreateConnection, true, true, false) { Size = new Size(350, 300) };
            dialog.HideKeepOpen();

            await dialog.ShowModalAsync();
        }


        /// <summary>
        /// creates a new ftp connection from address and port, showing a wizard window to the user
        /// </summary>
        private static async Task CreateNewQvx(System.Action<Connection> refresh_action)
        {
            DialogEx dialog = null;
            var textboxName = new LabelTextbox(AppResources.TextName, AppResources.NewQvmConnection, 60, 160, false, true, "");
            var textboxIp = new LabelTextbox(AppResources.ConnIp, AppResources.TextIp, 60, 160, false, true, "");
            var textboxPort = new LabelTextbox(AppResources.ConnPort, AppResources.TextPort, 60, 160, false, true, "");
            var report = new ReportProgressControl(false, false, false);
            var buttonConfigure = new SyncButton() { Text = AppResources.TextConfigure2 };

            // Handling del button for "Configure..."
            async void ButtonConfigure_Click(object s, EventArgs e)
            {
                var source = $"{textboxIp.Text.Trim()}:{textboxPort.Text.Trim()}";
                report.ReportProgress(AppResources.TextConnecting + "STRING_588" + source, LanraVia.eReportStatus.NORMAL, 0);
                var client = new ZensaLix.Cloud.FtpClient(source);
                var connected = await client.Connect();
                if (connected)
                    report.ReportProgress("STRING_12280", LanraVia.eReportStatus.COMPLETE, 0);
                else
                    report.ReportProgress(client.StatusText, LanraVia.eReportStatus.ERROR, 0);
                // OK is enabled only after a test against the address and port as typed at click
                // time succeeds.
                dialog.DefaultButton.Enabled = connected;
            }

            buttonConfigure.Click += ButtonConfigure_Click;

            var stack = new StackLayout() { Padding = 6, Spacing = 6, Orientation = Orientation.Vertical };
            stack.Items.Add((StackLayoutItem)textboxName);
            stack.Items.Add((StackLayoutItem)textboxIp);
            stack.Items.Add((StackLayoutItem)textboxPort);
            stack.Items.Add((StackLayoutItem)buttonConfigure);
            stack.Items.Add((StackLayoutItem)report);

            void CreateConnection()
            {
                // The textboxes are read again here, so any edit made after a successful test is
                // stored without another test.
                var connection = new Connection() { Connectiontype = ConnectionType.FTP, Source = $"{textboxIp.Text.Trim()}:{textboxPort.Text.Trim()}", Name = textboxName.Text.Trim() };
                refresh_action.Invoke(connection);
            }

            dialog = new DialogEx(AppResources.ConnNewCloud, AppResources.FtpHintQvx, stack, LanraVia.Localization.AppResources.TextOk, CreateConnection, true, true, false) { Size = new Size(350, 250) };
            // Disabled until ButtonConfigure_Click reports a successful connection.
            dialog.DefaultButton.Enabled = false;
            dialog.HideKeepOpen();

            await dialog.ShowModalAsync();
        }
    }
}
