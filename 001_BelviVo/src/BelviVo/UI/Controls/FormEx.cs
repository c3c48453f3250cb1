using System;
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Localization;

namespace BelviVo.UI.Controls
{
	public class FormEx : Form
	{
		bool _restorePosition;

		/// <summary>
		/// A window of its own that shows the content.
		/// </summary>
		public FormEx(string title, Control content, bool resizable = true, bool restoreposition = true)
		{
			Title = title;
			Icon = QvxApp.MainWindow?.Icon;
			MinimumSize = new Size(300, 200);
			Resizable = resizable;
			_restorePosition = restoreposition;
			Content = content;
		}

		/// <summary>
		/// A window with a text above the content and a row with the help link below; the OK button
		/// is only created if an okaction is given.
		/// </summary>
		public FormEx(string title, string text, Control content, string wikichapter, Action okaction = null,
			bool resizable = true, bool restoreposition = true) : this(title, (Control)null, resizable, restoreposition)
		{
			var helplink = new LinkButton { Text = AppResources.HelpPageTitle, Visible = !string.IsNullOrEmpty(wikichapter) };
			helplink.Click += (s, e) => Helper.OpenHelpPage(wikichapter);

			Button okbutton = null;
			if (okaction != null)
			{
				okbutton = new Imaging.SyncButton { Text = AppResources.DialogOk };
				okbutton.Click += (s, e) =>
				{
					okaction();
					Close();
				};
			}

			var buttonrow = new TableLayout { Padding = new Padding(6, 12, 6, 6), Spacing = new Size(6, 0) };
			buttonrow.Rows.Add(new TableRow(helplink, null, okbutton));

			var layout = new TableLayout { Padding = 0 };
			layout.Rows.Add(new TableRow(new TableCell(StandardLayouts.CreateLabelTable(text))));
			layout.Rows.Add(new TableRow(new TableCell(content)) { ScaleHeight = true });
			layout.Rows.Add(new TableRow(new TableCell(buttonrow)));
			Content = layout;
		}

		protected override void OnPreLoad(EventArgs e)
		{
			base.OnPreLoad(e);
			if (_restorePosition)
				EtoHelper.LoadWindowPosition(this);
		}
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
		}
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			base.OnClosing(e);
			// Saving on close lets the next OnPreLoad reopen the form where it was.
			if (_restorePosition)
				EtoHelper.SaveWindowPosition(this);
		}
	}
}
