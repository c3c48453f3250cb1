/*
 * A command mirrored by a toolbar StatusButton, with usage reporting and license gating. Assigning
 * ToolbarGroup creates the button through ToolbarExExtensions and moves any tooltip stored earlier
 * onto it, so ToolTip may be set before or after. Enabled and SetAllowed then keep the button's
 * enabled state, visibility and tooltip in step with the command. Before ToolbarGroup is set there
 * is no button, so Enabled updates only the command.
 */
using Orientation = System.Windows.Controls.Orientation;
using Point = Eto.Drawing.Point;
using System;
using LanraVia;
using Imaging;
using Eto.Forms;
using Eto.Drawing;
using BelviVo.UI.Controls;

namespace BelviVo.UI
{
    public class StatusButtonEx : Command, IFeatureAccess
    {
        public new string Text { get => base.MenuText; set { MenuText = value; ToolTip = value; } }
        private StatusButton _button = null;
        public StatusButton Button { get => _button; set => _button = value; }
        private string _toolbargroup;
        public string ToolbarGroup { set { _toolbargroup = value; Button = ToolbarExExtensions.ToStatusButton(this, _toolbargroup); Button.ToolTip = _tmpToooltip; if (Image == null) Button.Text = Text; } }
        private string _tmpToooltip = null;
        /// <summary>
        /// _visible reaches the button only here, so the visibility computed in SetAllowed takes
        /// effect through the Enabled assignment that follows it.
        /// </summary>
        public new bool Enabled { get => base.Enabled; set { if (_ok) base.Enabled = value; else base.Enabled = false; if (Button != null) { Button.Enabled = base.Enabled; Button.Visible = _visible; } } }

        public new string ToolTip
        {
            get => Button?.ToolTip;
            set { if (Button != null) Button.ToolTip = value; else _tmpToooltip = value; }
        }

        private bool _ok = true;

        public StatusButtonEx(EventHandler<EventArgs> a) : base(a)
        {
            MenuGuard.Register(this);
        }
        private bool _visible = true;

        protected override void OnExecuted(EventArgs e)
        {
            string title = Text;
            // The title falls back from Text to ToolTip to an empty string. The reported value is
            // the button's status as an int, or 0 when there is no button.
            if (string.IsNullOrEmpty(title))
                title = ToolTip;
            if (string.IsNullOrEmpty(title))
                title = "";
            UsageStatisticsReporter.SendUsageReport(UsageStatisticsReporter.UsageEventKind.Button, title, (int)(Button?.Status ?? 0), "");
            base.OnExecuted(e);
        }

        public LicenseFeature Allowed { get; set; }

        public LicenseFeature AllowedInitially { set { Allowed = value; SetAllowed(QvxApp.ActualVersion); if (Button != null) { if (!QvxApp.ActualVersion.HasFeature(LicenseFeature.OnlyQvNotEr)) Button.Tag = null; } } }
        public void SetAllowed(IProductEdition a)
        {
            if (Allowed == 0) return;
            // Visibility comes from IsFeatureEnabled and permission from HasFeature, so a button
            // may be shown while disabled.
            _visible = a.IsFeatureEnabled(Allowed);
            var allowed = a.HasFeature(Allowed);
            _ok = allowed;
            Enabled = allowed;
            MenuText = MenuText?.TogglePrefix("nicht möglich: ", !_ok);
            var next = ToolTip?.TogglePrefix("nicht möglich: ", !_ok);
            ToolTip = next;
            if (!_ok && Button != null)
            {
                Button.Status = StatusButton.eStatus.Normal;
            }
        }

    }
}
