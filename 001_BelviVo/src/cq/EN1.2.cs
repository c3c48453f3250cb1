/*
 * Builds one section of an account settings panel: an info label, two setting controls seeded from
 * the account manager, three buttons with hint labels or text boxes, and a final row pairing the
 * last button with a label. Controls that the buttons need later are stored on an fd instance, and
 * that instance's methods are wired as the click handlers.
 */
using System;
using Eto.Forms;
using LanraVia.Localization;
using BelviVo;
using BelviVo.Settings.Controls;
using BelviVo.UI;

namespace cq
{
    public partial class EN1 : Panel
    {
        private Control Tti()
        {
            var closure = new fd();
            // Gives the handler instance a reference back to this panel.
            closure.FP4 = this;
            // One delegate is shared by both setting controls, so edits to either one reach the
            // same handler.
            Action<object, object> valueChanged = OnAccountValueChanged;

            var infoLabel = new Label { Text = string.Concat(QCu.rDrO(10072), Environment.NewLine, Environment.NewLine, QCu.rDrO(10162)) };
            closure.iP6 = new NumericSettingControl<string>(AppResources.Name, QvxApp.AccountManager.bhb(), QCu.rDrO(10358), 0, 90, 350, false) { ValueChangedAction = valueChanged };
            var emailControl = new NumericSettingControl<string>(AppResources.TextLoginEmail, QvxApp.AccountManager.hhc(), QCu.rDrO(9852), 0, 90, 350, false) { ValueChangedAction = valueChanged };
            var firstButton = new Button { Text = QCu.rDrO(10382) };
            var firstHintLabel = new Label { Text = string.Concat(Environment.NewLine, QCu.rDrO(10424)) };
            closure.mPd = new LabelTextbox(QCu.rDrO(10576), "", 90, 400, true, false, "");
            var secondButton = new Button { Text = QCu.rDrO(10604) };
            var secondHintLabel = new Label { Text = string.Concat(Environment.NewLine, QCu.rDrO(10652)) };
            closure.UPu = new LabelTextbox(QCu.rDrO(10796), "", 90, 400, true, true, "");
            var thirdButton = new Button { Text = QCu.rDrO(10830) };
            closure.YP9 = new Label { Text = QCu.rDrO(1176) };

            // Subscribed only after every closure field has been assigned.
            firstButton.Click += closure.RPr;
            secondButton.Click += closure.qP7;
            thirdButton.Click += closure.pPF;

            return StandardLayouts.m24(new object[]
            {
                infoLabel,
                closure.iP6,
                emailControl,
                firstButton,
                firstHintLabel,
                closure.mPd,
                secondButton,
                secondHintLabel,
                closure.UPu,
                StandardLayouts.I21(new object[] { thirdButton, closure.YP9 })
            });
        }

        /// <summary>
        /// Matches Action&lt;object, object&gt;, ignores sender and value, and simply delegates to
        /// Wt2.
        /// </summary>
        private void OnAccountValueChanged(object sender, object value)
        {
            Wt2();
        }
    }
}
