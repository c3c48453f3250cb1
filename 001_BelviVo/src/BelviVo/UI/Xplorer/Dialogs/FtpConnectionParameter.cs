/*
 * Holds a host and a port in two labelled textboxes, shows them as one combined string, and tells
 * subscribers when the value changes. The nested worker tries an FTP connection with that string,
 * stores the outcome in CheckOk, reports it, then raises the same change event.
 */
namespace BelviVo.UI.Xplorer.Dialogs;

using System;
using System.Linq;

using Eto.Forms;

using ZensaLix.Cloud;

public class FtpConnectionParameter : Panel
{
    public delegate void ValueChangedDelegate(FtpConnectionParameter sender);

    private ValueChangedDelegate? onNewValue;
    public event ValueChangedDelegate OnNewValue
    {
        // The event is backed by a private field, so code inside this class, including the nested
        // worker, can invoke it directly.
        add => onNewValue = (ValueChangedDelegate)Delegate.Combine(onNewValue, value);
        remove => onNewValue = (ValueChangedDelegate?)Delegate.Remove(onNewValue, value);
    }

    private LabelTextbox textboxIp;
    private LabelTextbox textboxPort;

    private bool preparingOk;
    public bool CheckOk
    {
        get => preparingOk;
        private set => preparingOk = value;
    }

    public string IpPort
    {
        set
        {
            // For "host:21" the parts are "host" and "21"; with no colon, both textboxes get the
            // whole value.
            var s = value.Split(':');
            textboxIp.SetTextWithoutEvents(s.FirstOrDefault());
            textboxPort.SetTextWithoutEvents(s.LastOrDefault());
        }

        get => (textboxIp.Text).Trim() + Imaging.StringResources.aJl2(9772) + ((textboxPort.Text).Trim());
    }

    private void NotifyChange(TextControl c)
    {
        // The delegate is copied to a local first, so an unsubscribe between the null check and
        // the call is harmless.
        var x = onNewValue;
        x?.Invoke(this);
    }

    private void FinishedEntering(TextControl c)
    {
        onNewValue?.Invoke(this);
    }

    private sealed class ConnectionWorker
    {
        public ReportProgressControl report = null!;
        public FtpConnectionParameter owner = null!;

        /// <summary>
        /// Matches the EventHandler signature, so it can be attached to a control's event.
        /// </summary>
        internal async void HandleConnect(object? s, EventArgs e)
        {
            report.ReportProgress(LanraVia.Localization.AppResources.TextConnecting + Imaging.StringResources.aJl2(588) + owner.IpPort,
                LanraVia.eReportStatus.Info);

            var ftpClient = new FtpClient(owner.IpPort);
            var validity = await ftpClient.Connect();

            owner.CheckOk = validity;

            if (owner.CheckOk)
                report.ReportProgress(Imaging.StringResources.aJl2(12280), LanraVia.eReportStatus.Ok);
            else
                report.ReportProgress(ftpClient.StatusText, LanraVia.eReportStatus.InfoDone);
            // This runs after CheckOk is set, so subscribers see the new result.
            if (owner.onNewValue != null) owner.onNewValue(owner);
        }
    }
}
