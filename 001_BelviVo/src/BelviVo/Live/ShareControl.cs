using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Localization;
using BelviVo.UI;

namespace BelviVo.Live
{
    /// <summary>
    /// The sharing of one's own position: the name it is shared under, the keys of those who may
    /// see it, a message, and whether each new position is sent; "share" sends the position now.
    /// </summary>
    public class ShareControl : TableLayout
    {
        public static void OpenSettings()
        {
            var control = new ShareControl();
            var dlg = new DialogEx(AppResources.TextShare, AppResources.SharedHint1, control, "Test");
            dlg.Size = new Size(400, 350);
            dlg.HideKeepOpen();
            dlg.SetCloseText();
            dlg.ShowModal();
            QvxApp.SaveAllSettings(false);
        }

        public ShareControl()
        {
            var live = QvxApp.Settings.Live;
            var txtName = new TextBox { Text = live.ShareMyID };
            var txtKeys = new TextBox { Text = live.SharedKeys };
            var txtMessage = new TextBox { Text = live.ShareMessage };
            var chkShare = new CheckBox { Text = AppResources.TextShare, Checked = live.ShareMyLocation };
            var progress = new ReportProgressControl(false, false, false);
            var btnShare = new Button { Text = AppResources.Share };

            txtName.TextChanged += (s, e) => live.ShareMyID = txtName.Text;
            txtKeys.TextChanged += (s, e) => live.SharedKeys = txtKeys.Text;
            txtMessage.TextChanged += (s, e) => live.ShareMessage = txtMessage.Text;
            chkShare.CheckedChanged += (s, e) => live.ShareMyLocation = chkShare.Checked == true;
            btnShare.Click += async (s, e) =>
            {
                var location = QvxApp.MyLocationManager.Location;
                await QvxApp.LiveManager.ShareLocationAsync(location, live, progress.ReportProgress);
            };

            Rows.Add(new TableRow(new Label { Text = AppResources.SharedLocation }, txtName));
            Rows.Add(new TableRow(new Label { Text = AppResources.SharedKeys }, txtKeys));
            Rows.Add(new TableRow(new Label { Text = AppResources.Comment }, txtMessage));
            Rows.Add(chkShare);
            Rows.Add(StandardLayouts.CreateHorizontalStack(new object[] { btnShare, 0 }));
            Rows.Add(progress);
            Rows.Add(null);
            Padding = 6;
            Spacing = new Size(3, 3);
        }
    }
}
