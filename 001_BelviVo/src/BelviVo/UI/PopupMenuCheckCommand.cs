/*
 * A checkable menu command that reports each change of its check state to usage statistics and can
 * be gated on a license feature. Setting AllowedInitially stores the feature and applies it at
 * once against QvxApp.ActualVersion. SetAllowed can be called again later for another edition.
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
    public class PopupMenuCheckCommand : CheckCommand, IFeatureAccess
    {
        public new string Text { set => MenuText = value; get => (string) MenuText; }

        public PopupMenuCheckCommand(EventHandler<EventArgs> a) : base(a) { }

        protected override void OnCheckedChanged(EventArgs e)
        {
            UsageStatisticsReporter.SendUsageReport(UsageStatisticsReporter.UsageEventKind.Check, Text, Checked ? 1 : 0, "");
            base.OnCheckedChanged(e);
        }
        
        public LicenseFeature Allowed { set; get; }
        public LicenseFeature AllowedInitially { set { Allowed = value; SetAllowed(QvxApp.ActualVersion); } }

        public void SetAllowed(IProductEdition a)
        {
            // A zero feature leaves Enabled and MenuText untouched.
            if (Allowed == 0) return;
            var allowed = a.HasFeature(Allowed);
            Enabled = allowed;
            MenuText = MenuText?.TogglePrefix("Menüeintrag nicht möglich: ", !allowed);
        }
    }
}
