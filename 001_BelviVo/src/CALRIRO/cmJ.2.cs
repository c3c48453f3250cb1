/*
 * Builds the account settings panel and opens it in a modal dialog. KYv stacks an info label,
 * username and password controls tied to the account manager's current authentication object, and
 * a link button. Both fields share eYy as their change handler. ShowAsync keeps one dialog in the
 * static dYB field: if one exists it is focused, otherwise a new cmJ is wrapped in a DialogEx and
 * shown.
 */
using Eto.Drawing;
using Eto.Forms;
using BelviVo;
using BelviVo.Settings.Controls;
using LanraVia.User;
using LanraVia;
using BelviVo.Settings;
using LanraVia.Localization;
using System;
using BelviVo.UI;
using System.Reflection;
using System.Threading.Tasks;

namespace CALRIRO
{

    public partial class cmJ : Panel
    {
        private Control KYv()
        {
            // Both controls get this same object, so edits from either field go to one shared
            // authentication instance.
            Authentification authentification = QvxApp.AccountManager.alU();
            Action<object, object> onVal = eYy;
            NumericSettingControl<string> ncUser = new NumericSettingControl<string>(AppResources.TextLoginUsername, authentification, swa.Ko63(32898), 0, 100, 200, false)
            {
                ValueChangedAction = onVal
            };
            // Built like the username control except for the label, the key and the final flag,
            // which is true here.
            NumericSettingControl<string> ncPass = new NumericSettingControl<string>(AppResources.TextLoginPassword, authentification, swa.Ko63(32918), 0, 100, 200, true)
            {
                ValueChangedAction = onVal
            };
            Label l1 = new Label
            {
                Text = swa.Ko63(33028) + Environment.NewLine + Environment.NewLine + AppResources.TourenfahrerAboInput + Environment.NewLine,
                Width = UYr
            };
            LinkButton lb = new LinkButton();
            lb.Text = Environment.NewLine + swa.Ko63(33084);

            lb.Click += LinkButtonClick;

            return StandardLayouts.IKN(l1, ncUser, ncPass, lb);
        }

        private void eYy(object sender, object args)
        {
            tY7();
            _ = QvxApp.AccountManager.alU().IsOk;
        }

        public static async Task ShowAsync()
        {
            iYq = false;
            QvxApp.AccountManager.Jli();
            // A dialog is already stored, so it is focused and no second one is created.
            if (dYB != null)
            {
                dYB.Focus();
                return;
            }
            cmJ content = new cmJ();
            string version = swa.Ko63(32494) + HelperX.GetAssemblyVersion(Assembly.GetExecutingAssembly());
            dYB = new DialogEx(AppResources.TextAccount + version, AppResources.AccountManage, content, swa.Ko63(233332));
            // The link target gets one of two suffixes, chosen by whether the UI language is
            // German.
            dYB.z78(AppResources.TextVisitQvShop, swa.Ko63(233376) + (LocalizedStrings.IsGerman ? swa.Ko63(233458) : swa.Ko63(233430)));
            dYB.Size = new Size(yYx, 600);
            dYB.Resizable = true;
            dYB.y72();
            dYB.AbortButton.Text = AppResources.CloseButton;
            // The close handlers are attached before the modal wait, so they are in place when the
            // dialog closes.
            dYB.Closed += dYZ;
            dYB.Closing += WYH;
            await dYB.ShowModalAsync();
        }
    }
}
