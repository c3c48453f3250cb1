using Eto;
using Eto.Drawing;
using Eto.Forms;
using System;

using static QvLoc.Loc;
using static LanraVia.Extensions;
using System.Xml.Linq;
using System.Linq;
using Imaging;
using static Imaging.UsageStatisticsReporter;
using BelviVo.UI.Icons;
using BelviVo.UI.Controls;


namespace BelviVo.UI
{
	public class CheckButtonEx : CheckCommand, IFeatureAccess
	{
		public StatusButton Button { get; private set; }
		public CheckButtonEx(Action<bool> a, string text, Keys s, string icon, string name, LicenseFeature allowed = LicenseFeature.None)
		{
			// The handler dereferences Button, which is only assigned further down, so Checked
			// must not change before ToStatusButton runs.
			CheckedChanged += (sender, e) => 
			{
				// Returns early when the button already shows the new state, so the action and
				// usage report run once per real change.
				if (Button.Checked == Checked) return;
				a?.Invoke(Checked);
				Button.Checked = Checked;
				SendUsageReport(UsageEventKind.LogUserActivity, MenuText, Checked ? 1 : 0, "");
			};
			Shortcut = s;
			MenuText = text;
			ToolTip = text;
			Image = IconFactory.GetToolbarBitmap(icon, 0, 2);
			Button = this.ToStatusButton(name);
			Button.Click += (sender, e) =>
			{
				Checked = !Checked;
				Execute();
			};
			Allowed = allowed;
		  MenuGuard.Register(this);
    }

		public bool IsChecked { get => Checked; }
		public void SetChecked(bool b)
		{
			Checked = b;
			if (Button != null) Button.Checked = b;
		}

		bool _ok = true;
		public new bool Enabled
		{
			get => base.Enabled;
			set 
			{ 
				// While the licence gate is closed, enabling is ignored. This hides the base
				// property, so it only applies through this type.
				if (_ok) base.Enabled = value; 
				else base.Enabled = false;
				if (Button != null)
				{
					Button.Enabled = base.Enabled;
					Button.Visible = _visible;
				}
			}
		}
		LicenseFeature _allowed;
		public LicenseFeature Allowed
		{
			get => _allowed;
			set
			{
				_allowed = value;
			}
		}

		public LicenseFeature AllowedInitially { set => Allowed = value; }

		bool _visible = true;
		public void SetAllowed(IProductEdition a)
		{
			if (Allowed == LicenseFeature.None) return;
			_visible = a.IsFeatureEnabled(_allowed); 
			_ok = a.HasFeature(_allowed);
			// Set after _ok so the setter sees the new gate; it also pushes _visible to the
			// button.
			Enabled = _ok;
			MenuText = MenuText?.TogglePrefix(MsgAllowed.ToString(), !_ok);
			ToolTip = ToolTip?.TogglePrefix(MsgAllowed.ToString(), !_ok);
			// Unchecking goes through CheckedChanged, so the action runs with false.
			if (!_ok) SetChecked(false);
		}

	} // class CheckButtonEx

	public class MainMenuItemEx : ButtonMenuItem, IFeatureAccess
	{
		bool _ok = true;
		public MainMenuItemEx()
		{
			MenuGuard.Register(this);
		}

		public bool Enabled { 
			get => base.Enabled; 
			set { 
				if (_ok) base.Enabled = value; 
				else base.Enabled = false; 
			}
		}
		protected override void OnClick(EventArgs e)
		{
			// Reported before base.OnClick, so the click is logged even if a handler throws.
			SendUsageReport(UsageEventKind.LogMenuItemClick, Text, 0, "");
			base.OnClick(e);
		}
		LicenseFeature _allowed;
		public LicenseFeature Allowed
		{
			get => _allowed;
			set
			{
				_allowed = value;
			}
		}

		public LicenseFeature AllowedInitially { set => Allowed = value; }

		public void SetAllowed(IProductEdition f)
		{
			// Children are gated by their own command's feature, even when this item has none.
			foreach (var i in Items.Where(m => m.Command is IFeatureAccess).ToList())
			{
				var a = (IFeatureAccess)i.Command;
				bool ok = f.HasFeature(a.Allowed);
				i.Enabled = ok;
				i.Text = i.Text.TogglePrefix(MsgAllowed.ToString(), !ok);
			}
			if (Allowed == LicenseFeature.None) return;
			_ok = f.HasFeature(_allowed);
			Enabled = _ok;
			Text = Text.TogglePrefix(MsgAllowed.ToString(), !_ok);
		}
	} 
}
