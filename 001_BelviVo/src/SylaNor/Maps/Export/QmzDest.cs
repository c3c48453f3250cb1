/*
 * Exports the visible map as a QMZ tile archive through QmzManager. The ParameterControl getter
 * builds the widgets, including the file picker and result button, which the other methods use
 * later. The widgets write the user's choices into the shared MapExportParameter and signal each
 * change through ParameterChangedAction. TryGetOutputPath checks the chosen file, the export
 * limits and the basemap, then stores the path in DestParams. Export then runs one export pass per
 * zoom level on a background task, and each rendered tile is encoded and added to the archive.
 */
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Tiles;
using BelviVo.UI;
using BelviVo.UI.Xplorer.Dialogs;
using SylaNor.Maps.Source;
using SylaNor.Maps.World;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace SylaNor.Maps.Export
{
	internal class QmzDest : IDestination
	{
		/// <summary>
		/// Shared with the map control and replaced by the instance passed to PrepareExport.
		/// </summary>
		MapExportParameter _parameter;
		Eto.Forms.Control _control;
		/// <summary>
		/// Created only by the ParameterControl getter, so Export reads it only after that getter
		/// has run.
		/// </summary>
		SaveFilePickerControl _filePicker;
		Eto.Forms.LinkButton btnOpenResult;
		
        public QmzDest(MapExportParameter p)
		{
			_parameter = p;
		}



		async Task IDestination.PrepareExport(MapExportParameter p, IMapControlQvx1 mapcontrol)
		{
			_parameter = p;
			// Page limits are set before the preparing export pass so page sizes are computed
			// against them.
			_parameter.Prepare.MaxAreaPixelPage = LocationArea.MaxPixel;
			_parameter.Prepare.SizeOnePageMM = null;
			await mapcontrol.ExportMap(p, true);
		}


		bool IDestination.TryGetDefaultName(out string errormessage)
		{
			errormessage = string.Empty;
			try
			{
				// Succeeds only if an image the size of the first prepared page can be created;
				// any exception, such as an empty page list, becomes the error message and the
				// method returns false.
				var page = _parameter.Prepare.Pages[0];
				var maxPageSize = new Imaging.RgbImage((int)page.out_pixel_w, (int)page.out_pixel_h);

				return true;
			}
			catch (Exception exc)
			{
				errormessage = HelperX.CreateExeptionMessage(exc, false, null);
				return false;
			}
		}

		
		async Task IDestination.Export(IMapControlQvx1 mapcontrol)
		{
			var filename = (string)_filePicker.Value;
			btnOpenResult.Enabled = false;
			_parameter.ReportProgress(Imaging.StringResources.aJl2(227268), eReportStatus.Started, 1);

			await Task.Run(async () =>
			{
				QmzManager qmzmanager = null;
				try
				{
					LanraVia.Db.MapItem mapitem2 = null;
					if (_parameter.QmzCopyFromMap)
					{
						// When copying from the map, the output file is renamed after the first
						// visible map and kept in the chosen directory.
						var fm = (mapcontrol.Layer as SylaNor.Maps.World.Layers).FirstVisibeMap;
						mapitem2 = fm?.MarkEx.Mark as MapItem;
						if (mapitem2 != null)
							filename = Path.Combine(Path.GetDirectoryName(filename), mapitem2.Name + Imaging.StringResources.aJl2(43280));
					}

					// If the filename is not confirmed, the task ends without creating a file.
					if (!_filePicker.TryConfirmFilename(filename, out var f))
						return;

					var mapitem = new LanraVia.Db.MapItem();
					mapitem.Name = Path.GetFileNameWithoutExtension(f);
					mapitem.Url = Path.GetFileName(f);
					mapitem.Info = Imaging.StringResources.aJl2(232372) + BelviVo.QvxApp.NameVersion + Imaging.StringResources.aJl2(588) + DateTime.Now.ToString();
					// For example, an export level of 14 and a QMZ minimum of 10 give levels 10 to
					// 14, while a minimum of 16 gives only level 14.
					mapitem.MinZoomLevel = Math.Min(_parameter.ExportLevel, _parameter.QmzMinLevel);
					mapitem.MaxZoomLevel = _parameter.ExportLevel;
					mapitem.AreaNorth = (_parameter).AreaWgs.North;
					mapitem.AreaSouth = (_parameter).AreaWgs.South;
					mapitem.AreaWest = (_parameter).AreaWgs.West;
					mapitem.AreaEast = _parameter.AreaWgs.East;

					// Scale, info and name from the source map override the generated values.
					if (mapitem2 != null)
					{
						mapitem.Scale = mapitem2.Scale;
						mapitem.Info = mapitem2.Info;
						mapitem.Name = mapitem2.Name;
					}

					// Setting a key marks the map with flag 1 and stores a checksum of the key in
					// Params.
					if (!string.IsNullOrEmpty(_parameter.QmzKey))
					{
						mapitem.Flags = 1;
						if (Imaging.ModuleLicenseChecker.HasImportedModule(_parameter.QmzKey))
							mapitem.SetModuleId(_parameter.QmzKey);
						mapitem.Params = TileSimpleCrypter.CheckSum(_parameter.QmzKey);
					}

					qmzmanager = new QmzManager(new FileStream(f, FileMode.Create, FileAccess.Write), _parameter.QmzKey, mapitem, _parameter.ReportProgress);

					var page = _parameter.Prepare.Pages[0];
					new Imaging.PixelImage((int)page.out_pixel_w, (int)page.out_pixel_h);

					// Each tile the export produces is encoded in the chosen format and appended
					// to the archive with its web tile position.
					_parameter.Prepare.ProcessTileAction = (image, x, y, pageIndex, webtile) =>
					{
						var data = image.EncodeToBytes(_parameter.QmzImageFormat.ToString());
						qmzmanager.AddTile(data, webtile);
					};

					int z0 = mapitem.MinZoomLevel;

					for (int z = z0; z <= mapitem.MaxZoomLevel; z++)
					{
						_parameter.ReportProgress(Imaging.StringResources.aJl2(232488) + z.ToString(), eReportStatus.Started, 0);

						// The loop overwrites ExportLevel for each level, and it is set back to
						// the maximum after the loop.
						_parameter.ExportLevel = z;

						// Each level gets a pass with true, as in PrepareExport, followed by a
						// pass with false.
						await mapcontrol.ExportMap(_parameter, true);
						await mapcontrol.ExportMap(_parameter, false);

						// A cancelled export stops before the remaining levels.
						if (_parameter.Status == ExportStatus.Cancelled)
							break;
					}
					_parameter.ExportLevel = mapitem.MaxZoomLevel;

					if (_parameter.Status == ExportStatus.Success)
						_parameter.ReportProgress(Imaging.StringResources.aJl2(232544), eReportStatus.Started, 0);
				}
				finally
				{
					// Runs on cancel, early return or exception, so the archive is disposed
					// whenever it was created.
					if (qmzmanager != null)
						qmzmanager.Dispose();
				}
			});

			// The open-result button is enabled only after a successful export.
			if (_parameter.Status != ExportStatus.Success)
			{
				_parameter.ReportProgress(_parameter.Status.ToString(), eReportStatus.Done, 0);
			}
			else
			{
				btnOpenResult.Enabled = true;
				_parameter.ReportProgress(AppResources.TextSuccess, eReportStatus.Done, 0);
			}
		}


		public Action ParameterChangedAction { get;  set; }
        Eto.Forms.Control IDestination.ParameterControl
        {
			get
			{
				// The minimum level stepper allows levels 0 to 18.
				var exportlevelpicker = new LabelNumericStepper(Imaging.StringResources.aJl2(147922), _parameter.QmzMinLevel, 0, 18, 1, 65, 0, "", 0, null);
				exportlevelpicker.OnNewValue += (cc) =>
					{
						_parameter.QmzMinLevel=(int)exportlevelpicker.Value;
						ParameterChangedAction.Invoke();
					};
				var kmzkey = new LabelTextbox(Imaging.StringResources.aJl2(148034), _parameter.QmzKey, 65, 0, false, true, "");
				// The key is stored on every edit, but a change is signalled only when Enter is
				// pressed.
				kmzkey.OnNewValue += (sender) => 
				{
					_parameter.QmzKey = kmzkey.Text;
				};
				kmzkey.OnEnterPressed+=(sender) => 
				{
					ParameterChangedAction.Invoke();
				};

				var formatpicker = new OptionPicker<QmzImageFormat>(Imaging.StringResources.aJl2(11708), 65, 65, 0) { Values = new List<QmzImageFormat>() { QmzImageFormat.Png, QmzImageFormat.Jpg } };	
				formatpicker.OnNewValue += (a) =>
				{
					_parameter.QmzImageFormat= formatpicker.SelectedItem;
					ParameterChangedAction.Invoke();
				};
				formatpicker.SelectedItem = _parameter.QmzImageFormat;

				_filePicker = new SaveFilePickerControl((FileDialogPurpose)_parameter.Format, 45);

				
				btnOpenResult = new Eto.Forms.LinkButton()
				{
					Text = LanraVia.Localization.AppResources.TextShowOnDisc,
					Enabled = false,
					Height = 25,
				};
				btnOpenResult.Click += (sender, e) =>
				{
					BelviVo.UI.CommandManager.ProcessFileSystemItem(_filePicker.Value);
				};



				var chkQmzCopyFromMap = new Eto.Forms.CheckBox { Text = Imaging.StringResources.aJl2(147944) };
				chkQmzCopyFromMap.Checked = _parameter.QmzCopyFromMap;
				chkQmzCopyFromMap.CheckedChanged += (a, b) =>
				{
					_parameter.QmzCopyFromMap = chkQmzCopyFromMap.Checked.Value;
					ParameterChangedAction.Invoke ();
				};

				return _control = StandardLayouts.CreateTableFromRows(new object[] { _filePicker, btnOpenResult, exportlevelpicker, kmzkey, formatpicker, chkQmzCopyFromMap, new Eto.Drawing.Padding (0, 6, 0, 0) });

			}
		}


		bool IDestination.TryGetOutputPath(IMapControlQvx1 mapcontrol, out string errormessage)
		{
			// Each failed check clears DestParams, so a path from an earlier check is not used.
			if (string.IsNullOrEmpty(_filePicker?.Value))
			{
				_parameter.DestParams = null;
				errormessage = Imaging.StringResources.aJl2(147996);
				return false;
			}

			if (!Limits.TryValidate(_parameter, out var limitmessage))
			{
				_parameter.DestParams = null;
				errormessage = limitmessage;
				return false;
			}

			// Only vector or Mercator basemaps are accepted.
			if (!MapSourceExtensions.IsVectorOrMercatorSource(((SylaNor.Maps.World.Layers)mapcontrol.Layer).Basemap))
			{
				_parameter.DestParams = null;
				errormessage = QvLoc.Resources.Resources7.r6164;
				return false;
			}

			errormessage = "";
			// On success the path is stored as the single element of DestParams.
			_parameter.DestParams = new List<object>() { _filePicker.Value };
			return true;
		}

	}

}
