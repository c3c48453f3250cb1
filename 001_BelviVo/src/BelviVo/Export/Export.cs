/*
 * Routes a database selection to an export path by its datatype and builds the Eto dialogs that
 * export marks to files or print them. Both dialogs read and write the one MarksExportParameter
 * object held in QvxApp.Settings, so format, file and options chosen here are stored back into it.
 * The file dialog offers formats by license tier, keeps an exporter that is rebuilt whenever the
 * format changes, and runs the export itself on a background task.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Export;
using LanraVia.Localization;
using BelviVo.UI;
using BelviVo.UI.Xplorer.Dialogs;
using Imaging;
namespace BelviVo.Export
{
	public class Export
	{
		static string _exportFileName = null;

		/// <summary>
		/// Casts a to Selection and b to Action, so other argument types throw. It returns once a
		/// dialog is started, because ShowExportDialog is async void and is not awaited.
		/// </summary>
		public static async Task ExportSelectionAsync(object a, object b)
		{
			var source = (LanraVia.Db.Selection)a;
			var refresh_action = (System.Action)b;
			
			if(source.Datatype == LanraVia.Db.EnumsConsts.eDatatypes.Geocaches
				|| source.Datatype == LanraVia.Db.EnumsConsts.eDatatypes.Wpt
				|| source.Datatype == LanraVia.Db.EnumsConsts.eDatatypes.Places)
			{
				ShowExportDialog(source, refresh_action);
				return;
			}
			
			if(source.Datatype == LanraVia.Db.EnumsConsts.eDatatypes.Area)
			{
				Helper.Todo(StringResources.aJl2(226202));
				return;
			}
			
			if(source.Datatype == LanraVia.Db.EnumsConsts.eDatatypes.Photos)
			{
				MeltaLia.ExportPhotos.ShowDialog(source, refresh_action);
				return;
			}
			
			// Every datatype not handled above only shows a message followed by the datatype's
			// name.
			Helper.Todo(StringResources.aJl2(211736) + source.Datatype.ToString());
		}

		/// <summary>
		/// Opens the print dialog for the selection and returns without waiting for it to close.
		/// </summary>
		public static async Task RunSelectionAsync(object a)
		{
			var source = (LanraVia.Db.Selection)a;
			PrintSelection(source);
		}

		/// <summary>
		/// The local dest is captured by the format handler and by the Export button. The button
		/// always uses the exporter built for the format chosen last.
		/// </summary>
		public static async void ShowExportDialog(object a, object b)
		{
			var selection = (LanraVia.Db.Selection)a;
			var refresh_action = (System.Action)b;

			var progress = new ReportProgressControl(false, false, false);
			// The same value sizes the format picker's label and indents the checkbox panel by
			// width + 6.
			int width = 50;

			var grpExportOptions = new Panel();
			IDbExportDestination dest = null;
			// The settings object itself, not a copy, so every change below is written into the
			// app settings.
			var parameter = QvxApp.Settings.MarksExportParameter;

			var filePicker = new SaveFilePickerControl(FileDialogPurpose.ExportGpx, width);
			filePicker.SetInitialFile(parameter.File, selection.ToString());

			var btnOpenResult = new LinkButton { Text = AppResources.TextShowOnDisc };
			btnOpenResult.Click += (s, e) => CommandManager.ProcessFileSystemItem(parameter.File);

			// Enabled only for more than one mark, but Checked keeps the saved value. A saved true
			// therefore still names a one-mark export after that mark.
			var chkEachMarkSeparateFile = new CheckBox
			{
				Text = AppResources.ExportSeparateFiles,
				Checked = parameter.EachMarkSeparateFile,
				Enabled = selection.Count > 1
			};
			chkEachMarkSeparateFile.CheckedChanged += (s, e) => parameter.EachMarkSeparateFile = chkEachMarkSeparateFile.Checked.Value;

			var pnlSeparate = new Panel();
			pnlSeparate.Padding = new Padding(width + 6, 0, 0, 0);
			pnlSeparate.Content = chkEachMarkSeparateFile;

			List<MarksExportFormat> formats;
			// Tiers from widest to narrowest: ExportOther gives nine formats, ExportGpx four,
			// Basic only Gpx, and no feature an empty list.
			if(QvxApp.ActualVersion.HasFeature(LicenseFeature.ExportOther))
			{
				formats = new List<MarksExportFormat>
				{
					MarksExportFormat.Gpx,
					MarksExportFormat.Kml,
					MarksExportFormat.Kmz,
					MarksExportFormat.GeoJson,
					MarksExportFormat.Xlsx,
					MarksExportFormat.Csv,
					MarksExportFormat.Print,
					MarksExportFormat.Html,
					MarksExportFormat.Text
				};
			}
			else if(QvxApp.ActualVersion.HasFeature(LicenseFeature.ExportGpx))
			{
				formats = new List<MarksExportFormat>
				{
					MarksExportFormat.Gpx,
					MarksExportFormat.Kml,
					MarksExportFormat.Kmz,
					MarksExportFormat.GeoJson
				};
			}
			else if(QvxApp.ActualVersion.HasFeature(LicenseFeature.Basic))
			{
				formats = new List<MarksExportFormat> { MarksExportFormat.Gpx };
			}
			else
			{
				formats = new List<MarksExportFormat>();
			}
			// Only formats the factory has an exporter for are offered; for the others it gives null.
			formats.RemoveAll(format => DbExportWorker.CreateExporterFor(new MarksExportParameter { Format = format }, null) == null);

			GroupBox grpFile = null;
			// Photo selections get no format picker. The format is fixed to Photos and the
			// exporter is built at once.
			if(selection.IsPhotos)
			{
				parameter.Format = MarksExportFormat.Photos;
				dest = DbExportWorker.CreateExporterFor(parameter, new ReportProgressDelegate(progress.ReportProgress), selection);
				grpExportOptions.Content = dest.CreateContent();
				filePicker.Purpose = dest.FileDialogPurpose;
				btnOpenResult.Enabled = false;

				var grp = new GroupBox();
				grp.Text = AppResources.MenuFile;
				grp.Content = StandardLayouts.CreateTableFromRows(new object[] { filePicker, pnlSeparate, btnOpenResult });
				grpFile = grp;
			}
			else
			{
				var formatPicker = new OptionPicker<MarksExportFormat>(StringResources.aJl2(11708), width, 0, 0);
				formatPicker.ValueLabels = formats.Select(format => format.ToString()).ToList();
				formatPicker.Values = formats;
				// The handler is attached before the saved format is selected, so that selection can
				// build the exporter and options panel; a saved format not offered selects the first.
				formatPicker.OnNewValue += format =>
				{
					parameter.Format = formatPicker.SelectedItem;
					dest = DbExportWorker.CreateExporterFor(parameter, new ReportProgressDelegate(progress.ReportProgress), selection);
					grpExportOptions.Content = dest.CreateContent();
					filePicker.Purpose = dest.FileDialogPurpose;
					btnOpenResult.Enabled = false;
				};
				formatPicker.TrySelectItem(parameter.Format);

				var grp = new GroupBox();
				grp.Text = AppResources.MenuFile;
				grp.Content = StandardLayouts.CreateTableFromRows(new object[] { formatPicker, filePicker, pnlSeparate, btnOpenResult });
				grpFile = grp;
			}

			var btnExport = new SyncButton { Text = StringResources.aJl2(226072) };
			btnExport.Click += async (s, e) =>
			{
				// The path is read from the picker when the button is clicked, not when the dialog
				// is built.
				parameter.File = filePicker.Value;
				progress.ReportProgress(StringResources.aJl2(232316), eReportStatus.Busy, 0);
				btnExport.Enabled = false;
				btnOpenResult.Enabled = false;

				bool cancelled = false;
				// Runs on the thread pool. The cancelled flag is set inside the lambda and read
				// after it finishes.
				bool ok = await Task.Run(async () =>
				{
					bool result;
					try
					{
						if(parameter.EachMarkSeparateFile)
						{
							// The folder and extension come from the chosen file once. For
							// example, with C:\out\all.gpx and a mark whose name ProperFilename
							// leaves unchanged, "Foo", the mark goes to C:\out\Foo.gpx. After the
							// loop, parameter.File holds the last mark's path.
							string dir = Path.GetDirectoryName(parameter.File);
							string ext = Path.GetExtension(parameter.File);
							foreach(IMarkEx mark in selection)
							{
								var single = new LanraVia.Db.Selection(mark);
								parameter.File = Path.Combine(dir, HelperX.ProperFilename(single.ToString()) + ext);
								// A false result stops the loop, and marks already written stay on
								// disk.
								if(!filePicker.ResolveExportPath(parameter))
								{
									cancelled = true;
									break;
								}
								await dest.Export(single, null);
							}
						}
						else if(filePicker.ResolveExportPath(parameter))
						{
							await dest.Export(selection, null);
						}
						else
						{
							cancelled = true;
						}
						// Also true when the user cancelled, so cancelled must be tested before
						// ok.
						result = true;
					}
					catch(Exception ex)
					{
						// On failure the error stays shown, refresh_action is not called and the
						// open-result link stays disabled.
						string message = HelperX.CreateExeptionMessage(ex, false, null);
						progress.ReportProgress(message, eReportStatus.Error, 0);
						result = false;
					}
					return result;
				});

				btnExport.Enabled = true;
				// Cancellation wins over success, so a cancelled run neither refreshes nor enables
				// the link.
				if(cancelled)
				{
					progress.ReportProgress(AppResources.TextCancelled, eReportStatus.Done, 0);
				}
				else if(ok)
				{
					progress.ReportProgress(AppResources.TextSuccess, eReportStatus.Done, 0);
					// The caller's refresh only runs after an export that succeeded and was not
					// cancelled.
					refresh_action.Invoke();
					btnOpenResult.Enabled = true;
				}
			};

			var buttons = StandardLayouts.CreateHorizontalStack(new object[] { btnExport, progress, new Padding(6) });
			var layout = StandardLayouts.CreateTableFromRows(new object[] { grpFile, buttons, grpExportOptions, new Padding(6) });

			var title = StringResources.aJl2(211696);
			var text = StringResources.aJl2(211736) + selection.ToString() + StringResources.aJl2(226100);
			var dlg = new DialogEx(title, text, layout, StringResources.aJl2(226146), null, true, true, true);
			dlg.Size = new Size(550, 450);
			dlg.HideKeepOpen();
			await dlg.ShowModalAsync();
		}

		/// <summary>
		/// Same dialog pattern, but with a fixed Print exporter built once and printer settings in
		/// place of the file options.
		/// </summary>
		public static async void PrintSelection(object a)
		{
			var selection = (LanraVia.Db.Selection)a;

			var progress = new ReportProgressControl(false, false, false);
			int width = 100;

			var parameter = QvxApp.Settings.MarksExportParameter;
			// Writes Print into the shared settings, so a later export dialog preselects Print
			// when that format is offered.
			parameter.Format = MarksExportFormat.Print;
			IDbExportDestination dest = DbExportWorker.CreateExporterFor(parameter, new ReportProgressDelegate(progress.ReportProgress), selection);

			var printerSettings = new PrinterSettingsControl(true);

			var btnExport = new SyncButton { Text = AppResources.TextPrint, Width = width };
			btnExport.Click += async (s, e) =>
			{
				progress.ReportProgress(StringResources.aJl2(232344), eReportStatus.Busy, 0);
				btnExport.Enabled = false;
				try
				{
					// The static PrinterSettingsControl.Settings is read at click time and passed
					// to the exporter.
					await dest.Export(selection, PrinterSettingsControl.Settings);
					progress.ReportProgress(AppResources.TextSuccess, eReportStatus.Done, 0);
				}
				catch(Exception ex)
				{
					string message = HelperX.CreateExeptionMessage(ex, false, null);
					progress.ReportProgress(message, eReportStatus.Error, 0);
				}
				// Reached after success or failure, so the button is always enabled again.
				btnExport.Enabled = true;
			};

			var buttons = StandardLayouts.CreateHorizontalStack(new object[] { btnExport, progress, new Padding(6, 0, 0, 0) });
			var settingsRow = StandardLayouts.CreateHorizontalStack(new object[] { printerSettings, new Padding(6, 10, 0, 0) });
			var layout = StandardLayouts.CreateTableFromRows(new object[] { buttons, settingsRow, dest.CreateContent(), new Padding(6) });

			var title = StringResources.aJl2(225514) + AppResources.TextPrint;
			var text = AppResources.TextPrintLists + StringResources.aJl2(1378) + selection.ToString();
			var dlg = new DialogEx(title, text, layout, StringResources.aJl2(226146), null, true, true, true);
			dlg.Size = new Size(550, 450);
			dlg.HideKeepOpen();
			await dlg.ShowModalAsync();
		}
	}
}
