/*
 * Refreshes the activation controls from account-manager state, keeping the actions disabled while
 * dirty is true.
 */
using Eto.Forms;
using LanraVia;
using BelviVo;
using BelviVo.UI;

namespace SOLNOZO
{
    public partial class pXk : Panel
    {
        // UpdateActivateControls ------------
        private void UpdateActivateControls(TextControl txtLicKeyDesc, ButtonWithProgress btnActivateUpload, Control lblQvpLink, bool dirty)
        {
            int activateCount = QvxApp.AccountManager.V73();
            XqU.Visible = activateCount > 0;
            XqU.Enabled = !dirty;
            // When not dirty, a count of 3 is formatted into ActivateCountWaiting, while 0 clears
            // the text.
            if (!dirty)
                XqU.ReportProgress(activateCount == 0 ? "" : string.Format(LanraVia.Localization.AppResources.ActivateCountWaiting, activateCount), eReportStatus.Normal, 0);
            // The non-short-circuit & calls SUe() even when dirty.
            btnActivateUpload.Enabled = !dirty & QvxApp.AccountManager.SUe().IsOk;
            lblQvpLink.Visible = QvxApp.ActualVersion is sDq;
            lblQvpLink.Enabled = !dirty;
            txtLicKeyDesc.Text = QvxApp.AccountManager.y7I();
        }
    }
}
