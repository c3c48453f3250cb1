/*
 * Two button handlers first ask the user to confirm, with Cancel as the default. They then show
 * progress on the clicked button while awaiting a deactivation call on the account manager. On
 * success they call v79 and set the button back to Normal. On failure they pass the exception to
 * Obz and mark the button as failed with a fixed label.
 */
using System;
using System.Linq;
using Eto.Forms;
using LanraVia;
using BelviVo;
using BelviVo.UI;

namespace SOLNOZO
{
    public partial class pXk : Panel
    {
        async void BtnLicCommerceDeactivateAll_Click(ButtonWithProgress button)
        {
            // Confirm
            var really = BelviVo.Helper.SbA(LanraVia.Localization.AppResources.LicDeactivateAllThisDevice, null, MessageBoxDefaultButton.Cancel);
            // If the user declines, the handler returns before any progress is shown or any call
            // is made.
            if (!really)
                return;

            try
            {
                button.ReportProgress("", eReportStatus.InProgress, 0);

                // Deactive All
                var modules = QvxApp.AccountManager.qU2().Modules.Where(cs.bmf.bmp).ToList();
                // Only modules passing the cs.bmf.bmp filter are sent, and ToList materialises
                // them before the await.
                await QvxApp.AccountManager.JUO(modules);

                // v79 runs only once the awaited call has completed without throwing.
                v79();
                button.ReportProgress("", eReportStatus.Normal, 0);
            }
            catch (Exception ex)
            {
                // Because the handler is async void, no caller can observe a fault, so failures
                // are surfaced here and on the button.
                BelviVo.Helper.Obz(ex, false, null);
                button.ReportProgress("投稿失敗", eReportStatus.Fail, 0);
            }
        }

        async void BtnLicCommerceDeactivateAllDevices_Click(ButtonWithProgress button)
        {
            // Confirm
            var really = BelviVo.Helper.SbA(LanraVia.Localization.AppResources.LicDeactivateAllDevices, null, MessageBoxDefaultButton.Cancel);
            if (!really)
                return;

            try
            {
                button.ReportProgress("", eReportStatus.InProgress, 0);

                // Deactive All
                await QvxApp.AccountManager.WUd();

                v79();
                button.ReportProgress("", eReportStatus.Normal, 0);
            }
            catch (Exception ex)
            {
                BelviVo.Helper.Obz(ex, false, null);
                button.ReportProgress("投稿失敗", eReportStatus.Fail, 0);
            }
        }
    }
}
