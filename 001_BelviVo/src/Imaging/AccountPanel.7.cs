/*
 * Shows the account dialog as one shared instance. A repeat call only focuses the open dialog.
 * Otherwise it builds a resizable dialog around a new AccountPanel, wires its close handlers and
 * awaits it modally.
 */
using Eto.Forms;
using LanraVia;
using LanraVia.Localization;
using BelviVo;
using BelviVo.UI;
using System;
using System.Reflection;


using System.Threading.Tasks;

namespace Imaging {
    public partial class AccountPanel : Panel {
        public static async Task ShowAccountDialogAsync() {
            // Cleared on every call, including a call that only refocuses an open dialog.
            licenceAcknowledged = false;

            LicenseManager t = QvxApp.AccountManager;

            if (t != null) {

                // The account manager's timer is stopped before the reuse check, so both paths
                // stop it.
                t.StopTimer();

            }

            if (cachedLicence != null) {
                cachedLicence.Focus();
                return;
            }

            string c = AppResources.TextAccount + " - " + HelperX.GetAssemblyVersion(Assembly.GetExecutingAssembly());
            string q = string.Format(AppResources.AccountManage, QvxApp.OemConfig.ShopName);
            cachedLicence = new DialogEx(c, q, new AccountPanel(), AppResources.PageAccount);
            cachedLicence.SetExtraLink(string.Format(AppResources.TextVisitQvShop, QvxApp.OemConfig.ShopName), QvxApp.OemConfig.Localize(null));

            cachedLicence.Size = new global::Eto.Drawing.Size(fullWidth, 600);
            cachedLicence.Resizable = true;
            cachedLicence.HideKeepOpen();


            // Closing runs ApplyInputValue first, and Closed then runs ShowLicenceViewer.
            cachedLicence.Closing += ApplyInputValue;
            cachedLicence.AbortButton.Text = AppResources.CloseButton;
            cachedLicence.Closed += ShowLicenceViewer;

            await cachedLicence.ShowModalAsync();
        }
    }
}
