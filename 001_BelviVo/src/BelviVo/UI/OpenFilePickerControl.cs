/*
 * A panel pairing an editable text box with a button that opens a file-pick dialog for the given
 * purpose. The box text is the dialog's starting path; a non-empty chosen path replaces it and
 * raises OnNewValue with this control as sender.
 */
using Eto.Forms;
using LanraVia.Localization;
using BelviVo.UI.Xplorer.Dialogs;
using System;

namespace BelviVo.UI
{
	public class OpenFilePickerControl : Panel
	{
		public delegate void ValueChangedDelegate(Control sender);

		public event ValueChangedDelegate OnNewValue;

		LabelTextbox _filename;

		public string Value { get { return _filename.Text; } set { _filename.Text = value; } }

		public OpenFilePickerControl(FileDialogPurpose purpose)
		{

			_filename = new LabelTextbox("", "") { Text = "" };
			_filename.Writable = true;

			var fileOpen = new Button() { Text = AppResources.MenuFile, Width = 40 };
			fileOpen.Click += (object sender, EventArgs e) =>
			{
				string filename = OpenFileDialogEx.PickFile(purpose, Stuff.L29178 + purpose.ToString(), Value, this);

				// A cancelled or empty pick leaves the value unchanged and raises no event.
				if (string.IsNullOrEmpty(filename)) return;

				Value = filename;

				if (OnNewValue != null)// If no-one is listening, this would be null and a exception would occur
					OnNewValue(this);
			};

			Content = StandardLayouts.CreateHorizontalStack(new Control[] {
							_filename,
							fileOpen });
		}

	}
}
