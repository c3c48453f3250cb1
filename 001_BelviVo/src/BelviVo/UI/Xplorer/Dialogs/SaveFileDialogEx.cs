/*
 * Shows an Eto save-file dialog for export and screenshot purposes, and derives export file names
 * from the same purpose-to-extension table. PickSaveFile works like the open dialogs: it resolves
 * the remembered path for the purpose, splits it into the start folder and the proposed file name,
 * fills the filters and applies the stored filter index. It stores the choice only after OK.
 * ResolveExportPath fills a throwaway filter collection with SetFilters only to read the purpose's
 * extension, so the dialog filters and the renamed export paths always agree.
 */
namespace BelviVo.UI.Xplorer.Dialogs
{
	using Eto.Forms;
	using LanraVia.Files;
	using System;
	using System.Collections.ObjectModel;
	using System.IO;
	using System.Runtime.CompilerServices;

	public class SaveFileDialogEx : SaveFileDialog
	{
		#region methods

		#region save dialog

		/// <summary>
		/// Shows a save file dialog
		/// Returns empty string, if user cancels
		/// </summary>
		public static string PickSaveFile(FileDialogPurpose purpose, object title, object defaultDir, object parentFormOrDummy)
		{
			// Here the resolved Filename is treated as a full file path, and its name and folder
			// parts go to separate dialog properties.
			var defaults = FileDialogChoices.ResolveDialogChoice(purpose, defaultDir);
			var dialog = new SaveFileDialog()
			{
				Title = (string)title,
				FileName = Path.GetFileName(defaults.Filename),
				Directory = new Uri(Path.GetDirectoryName(defaults.Filename))
			};
			SetFilters(dialog.Filters, purpose);
			FileDialogChoices.ApplyFilterIndex(dialog, defaults);

			// parentFormOrDummy is cast to Control and used as the dialog's owner.
			if (dialog.ShowDialog((Control)parentFormOrDummy) == DialogResult.Ok)
			{
				// The full chosen path is remembered, so the next save for this purpose proposes
				// the same name and folder.
				FileDialogChoices.StoreDialogChoice(purpose, dialog.FileName, dialog.CurrentFilterIndex);
				return dialog.FileName;
			}

			return string.Empty;
		}

		/// <summary>
		/// Replaces the extension of the original name by the first extension of the purpose's filter
		/// </summary>
		public static string ResolveExportPath(object originalName, FileDialogPurpose purpose)
		{
			// Null and empty names are returned unchanged without consulting the filters.
			if (string.IsNullOrEmpty((string)originalName))
			{
				return (string)originalName;
			}

			var filters = new Collection<FileFilter>();
			SetFilters(filters, purpose);
			// The purpose must be one SetFilters handles, because the first filter's first
			// extension is read. For example, "route.gpx" with ExportKml gives "route.kml", since
			// Path.ChangeExtension adds the dot.
			return Path.ChangeExtension((string)originalName, filters[0].Extensions[0]);
		}


		#region helpers

		/// <summary>
		/// Sets the actual extensions for the dialog
		/// </summary>
		private static void SetFilters(Collection<FileFilter> filters, FileDialogPurpose purpose)
		{
			// Every handled purpose adds exactly one filter with one extension, and its
			// description is generated from that extension.
			switch (purpose)
			{
				case FileDialogPurpose.ExportMapQmv:
					filters.Add(new FileFilter(LanraVia.Functions.CreateExtensionsDescription(new[] { "qmv" }), new[] { "qmv" }));
					break;

				case FileDialogPurpose.ExportMapQmz:
					filters.Add(new FileFilter(LanraVia.Functions.CreateExtensionsDescription(new[] { "qmz" }), new[] { "qmz" }));
					break;

				case FileDialogPurpose.ExportMapPng:
				// The three purposes fall through to the same single PNG filter.
				case FileDialogPurpose.SaveScreenshot:
				case FileDialogPurpose.SaveScreenshotWiki:
					filters.Add(new FileFilter(LanraVia.Functions.CreateExtensionsDescription(new[] { "png" }), new[] { "png" }));
					break;

				case FileDialogPurpose.ExportMapJpg:
					filters.Add(new FileFilter(LanraVia.Functions.CreateExtensionsDescription(new[] { "jpg" }), new[] { "jpg" }));
					break;

				case FileDialogPurpose.ExportGpx:
					filters.Add(new FileFilter(LanraVia.Functions.CreateExtensionsDescription(new[] { "gpx" }), new[] { "gpx" }));
					break;

				case FileDialogPurpose.ExportItn:
					filters.Add(new FileFilter(LanraVia.Functions.CreateExtensionsDescription(new[] { "itn" }), new[] { "itn" }));
					break;

				case FileDialogPurpose.ExportQmp:
					filters.Add(new FileFilter(LanraVia.Functions.CreateExtensionsDescription(new[] { "qmp" }), new[] { "qmp" }));
					break;

				case FileDialogPurpose.ExportKml:
					filters.Add(new FileFilter(LanraVia.Functions.CreateExtensionsDescription(new[] { "kml" }), new[] { "kml" }));
					break;

				case FileDialogPurpose.ExportKmz:
					filters.Add(new FileFilter(LanraVia.Functions.CreateExtensionsDescription(new[] { "kmz" }), new[] { "kmz" }));
					break;

				case FileDialogPurpose.ExportFit:
					filters.Add(new FileFilter(LanraVia.Functions.CreateExtensionsDescription(new[] { "fit" }), new[] { "fit" }));
					break;

				case FileDialogPurpose.ExportCsv:
					filters.Add(new FileFilter(LanraVia.Functions.CreateExtensionsDescription(new[] { "csv" }), new[] { "csv" }));
					break;
			}
		}

		#endregion

		/// <summary>
		/// Creates a save file dialog box - doesn't show it
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SaveFileDialogEx()
		{
		}

		#endregion

		#endregion
	}
}
