/*
 * Builds two modeless Eto.Forms compiler dialogs, each opened only after the user picks input PBF
 * files; a null pick ends the method before any dialog is built. InitializeAsync compiles the
 * files into a map database through QmvCompiler.Project, and BuildDialogAsync compiles them into
 * routing data through QmrTools.CompileQmrMulti. Both run the compile from the start button's
 * Click in an async lambda that disables the button, catches exceptions, reports them on the
 * button and enables it again. HandleProgress is the progress callback for the map compile and
 * uses the static start and txtResults fields, so InitializeAsync must have assigned them before
 * any compile calls it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using Eto.Forms;

using Imaging;

using QmvCompiler;

using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Navi;
using LanraVia.Navi.Profiles;

using BelviVo;
using BelviVo.Settings;
using BelviVo.Renderthemes;
using BelviVo.UI;
using BelviVo.UI.Controls;
using BelviVo.UI.Xplorer;
using BelviVo.UI.Xplorer.Dialogs;

using QvxItinero;

namespace BelviVo.QmvrCompiler
{
	public class CompilerUi
	{
		/// <summary>
		/// Shared with HandleProgress and reassigned on each InitializeAsync call; BuildDialogAsync
		/// declares locals with the same names, so its dialog never touches these.
		/// </summary>
		static ButtonWithProgress start;
		static TextBoxReadonly txtResults;

		static string lastrt;
		static string lasttm;

		/// <summary>
		/// Runs the update through Application.Instance.Invoke, which blocks until the UI thread
		/// has run it, so go_on is set before it is returned. Progress status goes to the button,
		/// whose return value becomes go_on. Any other status appends the message as a new line in
		/// the results box and leaves go_on true.
		/// </summary>
		public static bool HandleProgress(object text, eReportStatus reportStatus, int reportPercent)
		{
			var message = (string)text;
			var status = reportStatus;
			var percent = reportPercent;
			var go_on = true;

			Application.Instance.Invoke(() =>
			{
				if (status == eReportStatus.Progress)
					go_on = start.ReportProgress(message, status, percent);
				else
				{
					txtResults.Append(Environment.NewLine + message, false);
					txtResults.CaretIndex = int.MaxValue;
				}
			});
			return go_on;

		}

		/// <summary>
		/// The click delegate reads picker.SelectedItem when clicked, so it opens whatever is
		/// selected at that moment. Visibility follows the expert edit setting as it stands when
		/// the button is created.
		/// </summary>
		static StatusButtonEx CreateExternButton(OptionPicker<string> picker)
		{
			var button = new StatusButtonEx(delegate { Helper.OpenUrl(picker.SelectedItem); })
			{
				Image = UI.Icons.IconFactory.GetToolbarBitmap(StringResources.GetString(26232), 0, 2),
				ToolbarGroup = "",
				ToolTip = AppResources.OpenXmlExtern,
				Allowed = LicenseFeature.QmvrCompiler,
			};
			button.Button.Visible = QvxApp.Settings.Maps.QmvExpertEditMode;
			return button;
		}

		/// <summary>
		/// start and txtResults are created before the theme check because that check reports
		/// progress through start; if the check fails, a message is shown and no file dialog opens.
		/// </summary>
		public static async Task InitializeAsync()
		{
			start = new ButtonWithProgress(StringResources.GetString(11516), icontype: 0, expand_size: true, button_enabled: true) { Padding = new Eto.Drawing.Padding(0, 6) };
			txtResults = new TextBoxReadonly();

			if (!await RenderThemeFactory.CheckThemeInstallAsync(start.ReportProgress))
			{
				Helper.ShowMessage(StringResources.GetString(219968), MessageBoxType.Information);
				return;
			}

			var settings = QvxApp.Settings.CompilerSettings;
			var files = OpenFileDialogEx.PickFiles(FileDialogPurpose.ImportPbf, AppResources.QmrSelectPbf, "", QvxApp.MainWindow);

			if (files == null)
				return;

			var infilessize = files.Sum((f) => new FileInfo(f).Length);
			var labelwidth = 90;
			var pickerwidth = 150;

			var rtPicker = new OptionPicker<string>(StringResources.GetString(220098), labelwidth, pickerwidth, 0);
			rtPicker.ValueLabels = RenderThemeFactory.NamesRt;
			rtPicker.Values = RenderThemeFactory.FilesRt;
			// The default comes from the compiler settings, and OnNewValue writes each new choice
			// back to them so the next dialog preselects it.
			rtPicker.SelectedItem = settings.ChooseDefaultRuntime(RenderThemeFactory.FilesRt);
			rtPicker.OnNewValue += (v) => { settings.DefaultRt = v; };
			var rtExtern = CreateExternButton(rtPicker);

			var tmPicker = new OptionPicker<string>(StringResources.GetString(220124), labelwidth, pickerwidth, 0);
			tmPicker.ValueLabels = RenderThemeFactory.NamesTm;
			tmPicker.Values = RenderThemeFactory.FilesTm;
			tmPicker.SelectedItem = settings.ChooseDefaultTarget(RenderThemeFactory.FilesTm);
			tmPicker.OnNewValue += (v) => { settings.DefaultTm = v; };
			var tmExtern = CreateExternButton(tmPicker);

			// The name defaults to the first picked file without its extension; an empty list gets
			// past the null check, and then First throws.
			var txtName = new LabelTextbox(StringResources.GetString(16426), Path.GetFileNameWithoutExtension(files.First()), labelwidth, 0, false, true, "");
			var txtInfo = new LabelTextbox(AppResources.Properties, StringResources.GetString(220148) + DateTime.Now.ToString() + StringResources.GetString(220168) + QvxApp.NameVersion, labelwidth, 0, true, true, "");
			txtInfo.Height = 50;

			var delabels = new LabelCheckbox(AppResources.TextLabel + StringResources.GetString(220184));
			// The handler ignores v and stores IsChecked.
			delabels.OnNewValue += (v) => { settings.LabelsDe = delabels.IsChecked; };
			delabels.Value = settings.LabelsDe;

			var enlabels = new LabelCheckbox(AppResources.TextLabel + StringResources.GetString(220194));
			enlabels.OnNewValue += (v) => { settings.LabelsEn = enlabels.IsChecked; };
			enlabels.Value = settings.LabelsEn;

			List<string> landshapes = null;
			var shps = new LabelCheckbox(StringResources.GetString(220204) + AppResources.TextArea);
			// The box starts unchecked without raising OnNewValue; the setting is applied through
			// Value only after the handler below is attached.
			shps.SetValueSilently(false);
			// The setting is written before the load, so if the load returns null the box is
			// unchecked silently and UseLandPolygons stays true in the settings. landshapes is
			// captured by importaction.
			shps.OnNewValue += async (v) =>
			{
				settings.UseLandPolygons = shps.IsChecked;
				if (shps.IsChecked)
				{
					landshapes = await RenderThemeFactory.LoadThemeNamesAsync(false, start.ReportProgress);
					if (landshapes == null)
						shps.SetValueSilently(false);
				}
			};
			shps.Value = settings.UseLandPolygons;

			// The box starts with the picked file paths, one per line, and HandleProgress appends
			// messages below them.
			txtResults.Text = string.Join(Environment.NewLine, files);

			var layout = StandardLayouts.CreateVerticalStack(new object[] {
				new StackLayoutItem(txtName, HorizontalAlignment.Stretch, false),
				new StackLayoutItem(txtInfo, HorizontalAlignment.Stretch, false),
				StandardLayouts.CreateHorizontalStack(new object[] { tmPicker, tmExtern.Button }),
				StandardLayouts.CreateHorizontalStack(new object[] { rtPicker, rtExtern.Button }),
				StandardLayouts.CreateHorizontalStack(new object[] { shps, delabels, enlabels, 5 }),
				start,
				new StackLayoutItem(txtResults, HorizontalAlignment.Stretch, true)
			});

			var dialog = new FormEx(AppResources.QmvNew, AppResources.QmvHint, layout, StringResources.GetString(220218), null, true, true)
			{
				Minimizable = true,
				ShowInTaskbar = true,
				Size = new Eto.Drawing.Size(650, 400)
			};

			// As an async Action this runs fire-and-forget from Click, so the try/catch inside is
			// the only place compile errors are handled.
			Action importaction = async () =>
			{
				try
				{
					start.ReportProgress(StringResources.GetString(232062), eReportStatus.Start, 0);
					start.Enabled = false;
					var infiles = new List<string>(files);
					// If the box is checked while the load is still running, landshapes is still
					// null, AddRange throws, and the catch below reports it.
					if (shps.IsChecked)
						infiles.AddRange(landshapes);

					// The first language is always included; the German and English labels are
					// added only when their boxes are checked.
					var languages = new List<string> { StringResources.GetString(152656) };
					if (delabels.IsChecked)
						languages.Add(StringResources.GetString(232088));
					if (enlabels.IsChecked)
						languages.Add(StringResources.GetString(232106));

					var project = new QmvCompiler.Project
					{
						Name = txtName.Text,
						Info = txtInfo.Text,
						Files = infiles.ToArray(),
						Renderthemes = new List<string> { rtPicker.SelectedItem },
						Tagmapping = tmPicker.SelectedItem,
						LabelLanguages = languages,
						CompileQmv = true,
						CompileQmr = false
					};

					// The third argument is the folder that holds the selected tag mapping file.
					var ok = await project.Compile(HandleProgress, QvxApp.MapsRoot, Path.GetDirectoryName(tmPicker.SelectedItem));
					start.ReportProgress("", eReportStatus.Ready, 0);
					start.Enabled = true;
					dialog.Show();
					if (ok)
					{
						// On success the compiled map gets the database file as its Url and is
						// shown in the details dialog.
						var map = project._map;
						map.Url = project.DbFile;
						QvxApp.XplorerManager.InfoDialogs.ShowDetailsFor(new MapEx(map, (ViewModel)null), null, StringResources.GetString(232124), null, null, null);
					}
				}
				catch (Exception ex)
				{
					start.ReportProgress(HelperX.CreateExeptionMessage(ex, true, null), eReportStatus.Error, 0);
					start.Enabled = true;
				}
			};

			start.Click += (s, e) => { importaction(); };
			// Closing sends Cancel through the same button whose ReportProgress result
			// HandleProgress passes back to the compiler as go_on.
			dialog.Closing += (s, e) => { start.ReportProgress("", eReportStatus.Cancel, 0); };
			// This replaces the 650 by 400 size from the initializer, so the dialog opens at 450
			// by 550.
			dialog.Size = new Eto.Drawing.Size(450, 550);
			dialog.Show();
		}

		/// <summary>
		/// The controls are declared null first so the checkparameter closure can capture them; it
		/// may run only after all of them, start included, have been assigned.
		/// </summary>
		public static async Task BuildDialogAsync()
		{
			CheckBox chkDriving = null;
			CheckBox chkOverland = null;
			CheckBox chkBicycle = null;
			CheckBox chkWalking = null;
			CheckBox chkContract = null;
			CheckBox chkJoin = null;
			ButtonWithProgress start = null;

			var txtResults = new TextBoxReadonly();
			var files = OpenFileDialogEx.PickFiles(FileDialogPurpose.ImportPbf, AppResources.QmrSelectPbf, "", QvxApp.MainWindow);

			if (files == null)
				return;

			var infilessize = files.Sum((f) => new FileInfo(f).Length);

			// Enables start only when at least one profile is checked and shows an estimate. With
			// 100,000,000 input bytes, contraction on and two profiles, the size is 100,000,000 ×
			// 2 × 2 / 2 = 200,000,000 bytes, and the time is 100,000,000 × 8 × 2 / 2 / 600,000 ≈
			// 1,333 seconds.
			Action checkparameter = () =>
			{
				var sizefactor = chkContract.Checked.Value ? 2 : 1;
				var timefactor = chkContract.Checked.Value ? 8 : 1;
				var chks = 0;
				if (chkDriving.Checked.Value)
					chks++;
				if (chkOverland.Checked.Value)
					chks++;
				if (chkBicycle.Checked.Value)
					chks++;
				if (chkWalking.Checked.Value)
					chks++;
				start.Enabled = chks > 0;
				// The product is computed in float because of the 2f divisor and then truncated to
				// long.
				var outsize = (long)(infilessize * sizefactor * chks / 2f);
				var time = TimeSpan.FromSeconds(infilessize * timefactor * chks / 2f / 600000f);

				txtResults.Text = string.Format(AppResources.QmrEstimations, files.Count, Units.FormatSizeMem(infilessize), Units.ToStringDuration(time), Units.FormatSizeMem(outsize));
			};

			var profile = new Profile(OptionFlags.VehicleCar | OptionFlags.VehicleFastest);
			// Indices 2, 3 and 4 are read below, so the resource must split into at least five
			// parts or an IndexOutOfRangeException follows.
			var options = AppResources.NaviOptions.Split(new char[] { '|' });

			chkDriving = new CheckBox {
				Text = options[2],
				Checked = profile.HasFlag(OptionFlags.VehicleCar)
			};
			chkOverland = new CheckBox {
				Text = options[2] + StringResources.GetString(219720),
				Checked = false,
				ToolTip = StringResources.GetString(219742)
			};
			chkBicycle = new CheckBox {
				Text = options[4],
				Checked = profile.HasFlag(OptionFlags.VehicleBicycle)
			};
			chkWalking = new CheckBox {
				Text = options[3],
				Checked = profile.HasFlag(OptionFlags.VehicleWalking)
			};
			chkContract = new CheckBox {
				Text = AppResources.QmrParameterContracted,
				Checked = true
			};
			// Merging is offered only when more than one file was picked.
			chkJoin = new CheckBox {
				Text = AppResources.QmrMergePbfs,
				Checked = false,
				Enabled = files.Count > 1
			};
			// Disabled while checked, so contraction is always passed as true and the estimate
			// always uses factors 2 and 8.
			chkContract.Enabled = false;

			chkDriving.CheckedChanged += (s, e) => { checkparameter(); };
			chkOverland.CheckedChanged += (s, e) => { checkparameter(); };
			chkBicycle.CheckedChanged += (s, e) => { checkparameter(); };
			chkWalking.CheckedChanged += (s, e) => { checkparameter(); };
			chkContract.CheckedChanged += (s, e) => { checkparameter(); };

			start = new ButtonWithProgress(StringResources.GetString(11516), icontype: 0, expand_size: false, button_enabled: true) { Padding = new Eto.Drawing.Padding(0, 6) };

			// This first call fills the estimate and sets start's enabled state before the dialog
			// is shown.
			checkparameter();

			var dialog = new FormEx(AppResources.QmrNew, AppResources.QmrHint, new TableLayout
			{
				Padding = 6,
				Spacing = new Eto.Drawing.Size(5, 5),
				Rows = {
						chkDriving,
						chkBicycle,
						chkWalking,
						chkContract,
						chkJoin,
						start,
						txtResults.CreateRow()
				}
			}, StringResources.GetString(219918), null, true, true)
			{
				Minimizable = true,
				ShowInTaskbar = true,
				Size = new Eto.Drawing.Size(650, 400)
			};

			// The flags are passed in the order driving, overland, walking, bicycle, which differs
			// from the order of the checkboxes in the layout. The run time is measured from just
			// before the compile until after the router list refresh.
			Action importaction = async () =>
			{
				try
				{
					var startpausetime = DateTime.Now;
					start.Enabled = false;
					var result = await QmrTools.CompileQmrMulti(files,
						QvxApp.RoutingRoot,
						chkDriving.Checked.Value,
						chkOverland.Checked.Value,
						chkWalking.Checked.Value,
						chkBicycle.Checked.Value,
						chkContract.Checked.Value,
						chkJoin.Checked.Value,
						start.ReportProgress);
					txtResults.Text = txtResults.Text + StringResources.GetString(1378) + result;
					RouterDbFactory.RefreshQmrList();
					start.ReportProgress("", eReportStatus.Ready, 0);
					start.Enabled = true;
					var rundur = DateTime.Now - startpausetime;
					txtResults.Text = txtResults.Text + string.Format(StringResources.GetString(232152), Units.ToStringDuration(rundur));
					dialog.Show();
				}
				catch (Exception ex)
				{
					start.ReportProgress(HelperX.CreateExeptionMessage(ex, true, null), eReportStatus.Error, 0);
					start.Enabled = true;
				}
			};

			start.Click += (s, e) => { importaction(); };
			// As in the map dialog, closing reports Cancel through the button that also receives
			// this compile's progress.
			dialog.Closing += (s, e) => { start.ReportProgress("", eReportStatus.Cancel, 0); };
			dialog.Size = new Eto.Drawing.Size(450, 550);
			dialog.Show();
		}
	}
}
