/*
 * Shows and edits the address of the connection that is first in a details control's selection.
 * Only FTP connections get an editor; other connections get an empty table. Refresh copies the
 * connection's Source into the editor, SaveChanges copies it back, and each edit makes the details
 * control update from its selection.
 */
using Eto.Drawing;
using Eto.Forms;
using BelviVo.UI.Xplorer.Dialogs;
using LanraVia.Db;
using LanraVia.Live.Cloud;

namespace BelviVo.UI.Xplorer
{
    public class MoreInfoConnection : MoreInfoNone
    {
        private FtpConnectionParameter _params;
        private LanraVia.Db.Connection _conn;
        private bool _isFtp;
        private CheckBox _rememberCredentials;

        public MoreInfoConnection(DetailsControl dc)
        {
            _conn = dc._selection.MarkFirstItem as LanraVia.Db.Connection;
            // The FTP check decides once, at construction, whether the editor exists.
            _isFtp = _conn.Cloudprovider == (int)Providers.FTP;
            var table = new TableLayout
            {
                Padding = 0,
                Spacing = new Size(3, 3)
            };
            if (_isFtp)
            {
                _params = new FtpConnectionParameter();
                _params.OnNewValue += a => { dc.UpdateFromSelection(true, true); };
                table.Rows.Add(_params);
            }
            Content = table;
        }

        public override void Refresh()
        {
            // For non-FTP connections _params is never created, so this guard avoids a null
            // dereference.
            if (!_isFtp) return;
            _params.IpPort = _conn.Source;
        }

        public override void SaveChanges(ref WhatsChanging whatsChanging)
        {
            if (!_isFtp) return;
            _conn.Source = _params.IpPort;
        }
    }
}
