/*
 * A panel whose button opens a print dialog and whose label shows the chosen settings'
 * MorePrintSettings text. On OK the dialog's settings are stored, then the label update and
 * OnNewValue run through Application.Instance.Invoke. Page selection and page ranges are turned
 * off in the dialog.
 */
using LanraVia.Localization;
using Imaging;
using Eto.Drawing;
using Eto.Forms;

namespace BelviVo.UI
{
	public class PrinterSettingsControl : Panel
	{
		public delegate void ValueChangedDelegate(PrintSettings settings);
		Button _printerButton;
		Label _printSettings;

		public event ValueChangedDelegate OnNewValue;

		/// <summary>
		/// Static, so every instance shares one value, and each constructor replaces it with a
		/// fresh PrintSettings.
		/// </summary>
		public static PrintSettings Settings { get; set; }

		public PrinterSettingsControl(bool showReset)
		{
			Settings = new PrintSettings();

			_printerButton = new SyncButton { Text = AppResources.Printersettings };
			_printerButton.Click += (_, __) =>
			{
				SetPrintSettings();
			};

			_printSettings = new Label { Text = Settings?.MorePrintSettings == null ? "" : Settings.MorePrintSettings.ToString() };


			// showReset only picks the orientation: horizontal when true, vertical otherwise.
			Content = showReset ? StandardLayouts.CreateHorizontalStack(new object[] { _printerButton, _printSettings, new Padding(0) }) : StandardLayouts.CreateVerticalStack(new object[] { _printerButton, _printSettings, new Padding(0) });
		}

		private void SetPrintSettings()
		{
			var dialog = new PrintDialog { PrintSettings = (PrintSettings)Settings };
			dialog.AllowSelection = false;
			dialog.AllowPageRange = false;
			if (dialog.ShowDialog(Content) == DialogResult.Ok)
			{
				// Save the new settings
				Settings = dialog.PrintSettings;
				Application.Instance.Invoke(() =>
				{
					// When MorePrintSettings is null after a dialog, the label shows the localized
					// Stuff.L3162 text instead of staying empty.
					_printSettings.Text = Settings.MorePrintSettings == null ? Stuff.L3162 : Settings.MorePrintSettings.ToString();

					if (OnNewValue != null)// If no-one is listening, this would be null and a exception would occur
						OnNewValue(Settings);
				});
			}
		}
	}
}
