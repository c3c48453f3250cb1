/*
 * A menu command that reports each execution to usage statistics and can be locked by a license
 * feature. The lock persists: once SetAllowed finds the feature missing, _ok is false and the
 * Enabled setter forces false whatever value is assigned. This lasts until a later SetAllowed call
 * finds the feature.
 */
using Orientation = System.Windows.Controls.Orientation;
using Point = Eto.Drawing.Point;
using System;
using LanraVia;
using Imaging;
using Eto.Forms;
using Eto.Drawing;

namespace BelviVo.UI
{
    public class PopupMenuCommandEx : Command, IFeatureAccess
    {
        public new string Text { set => MenuText = value; get => (string) MenuText; }
        private bool _ok = true;
        public new bool Enabled { get => base.Enabled; set { if (_ok) base.Enabled = value; else base.Enabled = false; } }

        public PopupMenuCommandEx(EventHandler<EventArgs> a) : base(a) { }

        protected override void OnExecuted(EventArgs e)
        {
            UsageStatisticsReporter.SendUsageReport(UsageStatisticsReporter.UsageEventKind.Call, Text, 0, "");
            base.OnExecuted(e);
        }

        public LicenseFeature Allowed { set; get; }
        public LicenseFeature AllowedInitially { set { Allowed = value; SetAllowed(QvxApp.ActualVersion); } }

        public void SetAllowed(IProductEdition a)
        {
            // A zero feature skips the check, so _ok stays as it was.
            if (Allowed == 0) return;
            _ok = a.HasFeature(Allowed);
            Enabled = _ok;
            MenuText = MenuText?.TogglePrefix("Menüeintrag nicht möglich: ", !_ok);
        }
    }
}
