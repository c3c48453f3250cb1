/*
 * Provides the license deactivation button's handlers, plus helpers that cast plain object
 * arguments to their real types. Clicking the button opens a context menu with one item for this
 * device and one for all devices. Each item asks for confirmation, marks the button as started,
 * awaits the account manager, refreshes the owning l4T through V0D and marks the button finished.
 * On any exception, it logs through Helper.dwk and puts the button into its error state.
 */
using Eto.Forms;
using Eto.Drawing;
using LanraVia;
using LanraVia.Localization;
using LanraVia.User;
using BelviVo;
using BelviVo.UI;

using System;
using System.Collections.Generic;
using System.Linq;

namespace mp
{
    public partial class l4T
    {
        private sealed partial class ex
        {
            /// <summary>
            /// These helpers take object parameters and cast them inside, so an argument of the
            /// wrong type throws InvalidCastException here, not at the caller.
            /// </summary>
            internal static object FormatText(object format, object argument)
            {
                // With a single argument only the {0} placeholder can be used: "{0} left" with 3
                // gives "3 left", while a {1} throws FormatException.
                return string.Format((string)format, argument);
            }

            internal static bool InvokeReportProgress(object reporter, object message, eReportStatus status, int percent)
            {
                return ((LanraVia.ReportProgressDelegate)reporter).Invoke((string)message, status, percent);
            }

            internal static bool IsAuthentificationOk(object authentification)
            {
                return ((Authentification)authentification).IsOk;
            }

            internal static object GetAccountValue(object accountManager)
            {
                return ((j4A)accountManager).q0m();
            }
        }

        private sealed partial class ey
        {
            /// <summary>
            /// Both fields must be set before any handler runs; Button anchors the menu and shows
            /// progress, and Owner is refreshed after success.
            /// </summary>
            public ButtonWithProgress Button;
            public l4T Owner;

            internal async void ShowDeactivateMenu(object sender, EventArgs e)
            {
                ButtonMenuItem thisDeviceItem = new ButtonMenuItem();
                thisDeviceItem.Text = AppResources.LicDeactivateMenuThis;
                thisDeviceItem.Click += new EventHandler<EventArgs>(this.DeactivateThisDevice);
                ButtonMenuItem allDevicesItem = new ButtonMenuItem();
                allDevicesItem.Text = AppResources.LicDeactivateMenuAll;
                allDevicesItem.Click += new EventHandler<EventArgs>(this.DeactivateAllDevices);
                new ContextMenu((MenuItem)thisDeviceItem, (MenuItem)allDevicesItem).Show((Control)this.Button);
            }

            internal async void DeactivateThisDevice(object sender, EventArgs e)
            {
                // Helper.Tw0 is given Cancel as the default button; a false result returns before
                // any progress or account change.
                if (!BelviVo.Helper.Tw0(AppResources.LicDeactivateAllThisDevice, (Form)null, MessageBoxDefaultButton.Cancel))
                    return;
                try
                {
                    this.Button.ReportProgress.Invoke("", eReportStatus.Start, 0);
                    // The modules are filtered with l4T.et.bui.bur and copied into a list before
                    // z1H is awaited.
                    List<k0> modules = ((o3)QvxApp.AccountManager.f1O()).Modules.Where<k0>(l4T.et.bui.bur).ToList<k0>();
                    await QvxApp.AccountManager.z1H(modules);
                    // Skipped when the await throws, so the owner is only refreshed after a
                    // successful deactivation.
                    this.Owner.V0D();
                    this.Button.ReportProgress("", eReportStatus.Finished, 0);
                }
                catch (Exception ex)
                {
                    BelviVo.Helper.dwk(ex, false, (Action<string>)null);
                    this.Button.ReportProgress((string)B6X.rmQz(246136), eReportStatus.Error, 0);
                }
            }

            internal async void DeactivateAllDevices(object sender, EventArgs e)
            {
                if (!BelviVo.Helper.Tw0(AppResources.LicDeactivateAllDevices, (Form)null, MessageBoxDefaultButton.Cancel))
                    return;
                try
                {
                    this.Button.ReportProgress("", eReportStatus.Start, 0);
                    // Unlike the this-device path, no module list is built; m14 takes no
                    // arguments.
                    await QvxApp.AccountManager.m14();
                    this.Owner.V0D();
                    this.Button.ReportProgress("", eReportStatus.Finished, 0);
                }
                catch (Exception ex)
                {
                    BelviVo.Helper.dwk(ex, false, (Action<string>)null);
                    this.Button.ReportProgress((string)B6X.rmQz(246136), eReportStatus.Error, 0);
                }
            }
        }
    }
}
