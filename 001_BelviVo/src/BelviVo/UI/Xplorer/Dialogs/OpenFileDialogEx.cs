/*
 * Shows an Eto open-file dialog whose starting location and filter list depend on a
 * FileDialogPurpose, and remembers the user's choice for the next time. Each public method follows
 * the same order: FileDialogChoices.ResolveDialogChoice supplies the remembered or default path,
 * SetFilters fills the filter list for the purpose, and ApplyFilterIndex is then called once that
 * list exists. The dialog is shown without a parent. Only after OK is the new choice stored back
 * through StoreDialogChoice, so cancelling keeps the previous defaults. Both methods build a plain
 * OpenFileDialog rather than an instance of this subclass.
 */
namespace BelviVo.UI.Xplorer.Dialogs
{
	using Eto.Forms;
	using Imaging;
	using LanraVia.Files;
	using LanraVia.Localization;
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.IO;
	using System.Linq;
	using System.Runtime.CompilerServices;

	public class OpenFileDialogEx : OpenFileDialog
	{
		#region methods

		/// <summary>
		/// Allows the user to choose one or several files, thus, 
		/// returns a list of file names
		/// Returns null if user cancels
		/// </summary>
		public static List<string> PickFiles(FileDialogPurpose purpose,
			object title, object defaultDir, object defaultFile)
		{
			// defaultDir is handed to the resolver, and the Filename it returns is always used as
			// a folder here.
			var defaults = FileDialogChoices.ResolveDialogChoice(purpose, defaultDir);
			var dialog = new OpenFileDialog()
			{
				Title = (string)title,
				Directory = new Uri(defaults.Filename),
				MultiSelect = true
			};
			SetFilters(dialog.Filters, purpose);
			FileDialogChoices.ApplyFilterIndex(dialog, defaults);

			if (dialog.ShowDialog(null) == DialogResult.Ok)
			{
				// With several files selected, only the folder of the first one is remembered,
				// together with the active filter index.
				string path = Path.GetDirectoryName(dialog.Filenames.FirstOrDefault());
				FileDialogChoices.StoreDialogChoice(purpose, path, dialog.CurrentFilterIndex);
				// Returns every selected name in the order the dialog reports them.
				return dialog.Filenames.ToList();
			}

			// Cancelling yields null here, while PickFile returns an empty string, so callers test
			// the two methods differently.
			return null;
		}

		/// <summary>
		/// Returns empty string if user cancels
		/// </summary>
		public static string PickFile(FileDialogPurpose purpose,
			object title, object defaultDir, object defaultFile)
		{
			var defaults = FileDialogChoices.ResolveDialogChoice(purpose, defaultDir);
			var dialog = new OpenFileDialog();
			dialog.Title = (string)title;
			// The remembered path may be a folder or a file. A folder becomes the start directory,
			// and a file name is preselected in the dialog instead.
			if (LanraVia.Files.HelperFiles.IsDirectory(defaults.Filename))
			{
				dialog.Directory = new Uri(defaults.Filename);
			}
			else
			{
				dialog.FileName = defaults.Filename;
			}
			SetFilters(dialog.Filters, purpose);
			FileDialogChoices.ApplyFilterIndex(dialog, defaults);

			if (dialog.ShowDialog(null) == DialogResult.Ok)
			{
				// Unlike PickFiles, the full chosen file name is stored, not just its folder.
				FileDialogChoices.StoreDialogChoice(purpose, dialog.FileName, dialog.CurrentFilterIndex);
				return dialog.FileName;
			}

			return string.Empty;
		}

		#region helpers

		/// <summary>
		/// Sets the actual extensions for the dialog
		/// </summary>
		private static void SetFilters(Collection<FileFilter> filters, FileDialogPurpose purpose)
		{
			// A purpose with no case here adds nothing and leaves the collection empty.
			switch (purpose)
			{
				// The filter index is stored as a position in this list, so the order of these
				// adds decides which filter a remembered index selects.
				case FileDialogPurpose.ImportMap:
					filters.Add(new FileFilter(AppResources.Rastermaps, Filetypes.DialogExtensions(Subtype.IMAGE)));
					filters.Add(new FileFilter(AppResources.Vectormaps, Filetypes.DialogExtensions(Subtype.VECTOR)));
					filters.Add(new FileFilter(AppResources.TextOsmdroidmaps, Filetypes.DialogExtensions(Subtype.OSMDROID)));
					filters.Add(new FileFilter(AppResources.TextImportGarminmap, Filetypes.DialogExtensions(Subtype.RAW)));
					filters.Add(new FileFilter(AppResources.TextAll, Filetypes.AllExtensions));
					break;

				case FileDialogPurpose.ImportIcons:
					filters.Add(new FileFilter(AppResources.TextIconpacks, Filetypes.DialogExtensions(Subtype.ICON)));
					break;

				case FileDialogPurpose.ImportDbs:
					// The feature check chooses between three filters, with the history databases
					// first, and a single geocoder filter.
					if (QvxApp.ActualVersion.HasFeature(LicenseFeature.OnlyQvNotEr))
					{
						filters.Add(new FileFilter(AppResources.TextHistory + AppResources.DatabasesText, Filetypes.DialogExtensions(Subtype.KMAPDB)));
						filters.Add(new FileFilter(AppResources.TextGeocoderdb + " " + AppResources.DatabasesText, Filetypes.DialogExtensions(Subtype.GEOCODER)));
						filters.Add(new FileFilter(AppResources.TextAll, Filetypes.AllExtensions));
					}
					else
					{
						filters.Add(new FileFilter(AppResources.TextGeocoderdb + " " + AppResources.DatabasesText, Filetypes.DialogExtensions(Subtype.GEOCODER)));
					}
					break;

				case FileDialogPurpose.ImportTrRtWp:
					// On this platform, one filter with a fixed pair of extensions replaces the
					// subtype-based list.
					if (LanraVia.PlatformDependant.IsERX)
					{
						// simplified for devices with no filter funct.
						filters.Add(new FileFilter(AppResources.TextTracks, new[] { "*.gpx", "*.itn" }));
					}
					else
					{
						filters.Add(new FileFilter(AppResources.TextNavigationroutesandtracks, Filetypes.DialogExtensions(Subtype.POI)));
						filters.Add(new FileFilter(AppResources.TextAll, Filetypes.AllExtensions));
					}
					break;

				case FileDialogPurpose.ImportGpsData:
					// Each format gets its own filter, built from that single file type's name and
					// extension.
					filters.Add(GetFilter("gpx"));
					filters.Add(GetFilter("itn"));
					filters.Add(GetFilter("qmp"));
					filters.Add(GetFilter("kml"));
					filters.Add(GetFilter("kmz"));
					break;

				case FileDialogPurpose.ImportPhotos:
					filters.Add(new FileFilter(AppResources.TextImages, Filetypes.DialogExtensions(Subtype.MEDIA)));
					filters.Add(new FileFilter(AppResources.TextAll, Filetypes.AllExtensions));
					break;

				case FileDialogPurpose.ImportPbf:
					// The label comes from a numbered string resource rather than from
					// AppResources.
					filters.Add(new FileFilter(StringResources.Get(42950), Filetypes.DialogExtensions(Subtype.PBF)));
					break;

				case FileDialogPurpose.InstallPackage:
					filters.Add(new FileFilter(AppResources.TextPackages, Filetypes.DialogExtensions(Subtype.PACKAGE)));
					filters.Add(new FileFilter(StringResources.Get(42980), Filetypes.DialogExtensions(Subtype.PLUGIN)));
					filters.Add(new FileFilter(StringResources.Get(43004) + AppResources.TextRendertheme, Filetypes.DialogExtensions(Subtype.RENDERTHEME)));
					break;
			}
		}

		/// <summary>
		/// Creates the filter of a single file type
		/// </summary>
		private static FileFilter GetFilter(object defaultFile)
		{
			// create the individual filters
			Filetype type = Filetypes.Find((string)defaultFile);
			// The filter is labelled with the type's name and matches only its single extension.
			return new FileFilter(type.Name, type.Extension);
		}

		#endregion

		/// <summary>
		/// Creates a filedialog dlg
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public OpenFileDialogEx()
		{
		}

		#endregion
	}
}
