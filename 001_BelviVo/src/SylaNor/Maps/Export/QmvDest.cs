/*
 * Exports the chosen map area into one SQLite-backed vector map file, storing every rendered tile
 * as an encoded image over a range of zoom levels. The parameter control builds pickers whose
 * handlers write straight into the shared MapExportParameter and then call ParameterChangedAction.
 * PrepareExport runs the map control's export on the new parameter. TryGetDefaultName checks the
 * first prepared page, and TryGetOutputPath checks the path and basemap. Export then runs
 * RunExportAsync on a worker thread. RunExportAsync creates the map, hooks ProcessTileAction so
 * that rendered tiles become Tile rows, and renders each level in turn. ParameterControl must be
 * read first, because it is what creates _filePicker and btnOpenResult.
 */
using Eto.Drawing;
using Eto.Forms;
using Imaging;
using Newtonsoft.Json;
using QvLoc.Resources;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Qmv;
using LanraVia.Tiles;
using BelviVo;
using BelviVo.UI;
using BelviVo.UI.Xplorer.Dialogs;
using SylaNor.Maps.Source;
using SylaNor.Maps.World;
using SQLite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace SylaNor.Maps.Export
{
    class QmvDest : IDestination
    {
        /// <summary>
        /// Shared export settings. PrepareExport replaces this object, and both the UI handlers and
        /// the per-level loop change it.
        /// </summary>
        MapExportParameter _parameter;
        Control _control;
        /// <summary>
        /// Created only inside the ParameterControl getter. Export and RunExportAsync read it, so
        /// the control must be built before they run.
        /// </summary>
        SaveFilePickerControl _filePicker;
        LinkButton btnOpenResult;

        public QmvDest(MapExportParameter parameter)
        {
            _parameter = parameter;
        }

        #region Interface
        /// <summary>
        /// Called after each picker writes its value into _parameter, so it has to be assigned
        /// before the control is shown.
        /// </summary>
        public Action ParameterChangedAction { get; set; }
        Control IDestination.ParameterControl
        {
            get
            {
                // Stays disabled until an export finishes with status Success.
                btnOpenResult = new LinkButton { Text = AppResources.TextShowOnDisc };
                btnOpenResult.Enabled = false;
                btnOpenResult.Height = 25; // bisschen kleiner
                // Opens whatever path the file picker holds at the time of the click.
                btnOpenResult.Click += (s, e) => { CommandManager.ProcessFileSystemItem(_filePicker.Value); };

                int labelwidth = 65;
                // Range is 0 to 18 in steps of 1. RunExportAsync uses this as the lowest exported
                // level, taking the smaller of it and ExportLevel.
                var exportlevelpicker = new LabelNumericStepper(StringResources.aJl2(147922), _parameter.QmzMinLevel, 0, 18, 1, labelwidth);
                exportlevelpicker.OnNewValue += (c) => { _parameter.QmzMinLevel = (int)exportlevelpicker.Value; ParameterChangedAction(); };

                // The name of the chosen format (its ToString) is passed to EncodeToBytes for
                // every tile.
                var formatpicker = new OptionPicker<QmzImageFormat>(StringResources.aJl2(11708), labelwidth, labelwidth)
                {
                    Values = new List<QmzImageFormat> { QmzImageFormat.Png, QmzImageFormat.Jpg }
                };
                formatpicker.OnNewValue += (c) => { _parameter.QmzImageFormat = formatpicker.SelectedItem; ParameterChangedAction(); };
                formatpicker.SelectedItem = _parameter.QmzImageFormat;

                // When checked, the output file name is built from the first visible map's name,
                // and that map's Name, Scale and Info replace the generated ones.
                var chkQmzCopyFromMap = new CheckBox { Text = StringResources.aJl2(147944), Checked = _parameter.QmzCopyFromMap };
                chkQmzCopyFromMap.CheckedChanged += (s, e) => { _parameter.QmzCopyFromMap = chkQmzCopyFromMap.Checked.Value; ParameterChangedAction(); };

                int padding = 45;
                // The export format value is cast directly to the file dialog purpose.
                _filePicker = new SaveFilePickerControl((FileDialogPurpose)_parameter.Format, padding);
                _control = StandardLayouts.CreateTableFromRows
                    (
                        _filePicker,
                        btnOpenResult,
                        exportlevelpicker,
                        formatpicker,
                        chkQmzCopyFromMap,
                        new Padding(0, 6, 0, 0)
                     );
                return _control;
            }
        }
        async Task IDestination.PrepareExport(MapExportParameter parameter, IMapControlQvx1 mapcontrol)
        {
            _parameter = parameter;
            // Raises the page pixel limit to LocationArea.MaxPixel and clears the page size in
            // millimetres before the map control's export runs.
            _parameter.Prepare.MaxAreaPixelPage = LocationArea.MaxPixel;
            _parameter.Prepare.SizeOnePageMM = null;
            await mapcontrol.ExportMap(parameter, true);
        }
        /// <summary>
        /// Builds no name. It only checks that an RgbImage the size of the first page's output
        /// pixels can be constructed. Any exception, such as an empty page list or a failed
        /// allocation, becomes the message and the method returns false.
        /// </summary>
        bool IDestination.TryGetDefaultName(out string errormessage)
        {
            errormessage = string.Empty;
            try
            {
                var page = _parameter.Prepare.Pages[0];
                new RgbImage((int)page.out_pixel_w, (int)page.out_pixel_h);
                return true;
            }
            catch (Exception e)
            {
                errormessage = HelperX.CreateExeptionMessage(e, false);
                return false;
            }
        }
        /// <summary>
        /// Rejects an empty path or a basemap that is neither vector nor mercator, clearing
        /// DestParams in that case. On success DestParams holds exactly the one path.
        /// </summary>
        bool IDestination.TryGetOutputPath(IMapControlQvx1 mapcontrol, out string errormessage)
        {
            var sfp=_filePicker;
            string pfad = sfp?.Value;


            if (string.IsNullOrEmpty(pfad))
            {
                errormessage = StringResources.aJl2(147996);
                _parameter.DestParams = null;
                return false;
            }
            if (!MapSourceExtensions.IsVectorOrMercatorSource(mapcontrol.Layer.Basemap))
            {
                errormessage = Resources7.r6164;
                _parameter.DestParams = null;
                return false;
            }
            _parameter.DestParams = new List<object> { pfad };
            errormessage = "";
            return true;
        }
        async Task IDestination.Export(IMapControlQvx1 mapcontrol)
        {
            // Read on the calling thread, before any work moves to the worker.
            string filename = (string) _filePicker.Value;
            btnOpenResult.Enabled = false;
            _parameter.ReportProgress(StringResources.aJl2(227268), eReportStatus.normal, 1);
            // Task.Run unwraps the returned Task, so this waits for the whole export, every level
            // included.
            await Task.Run(() => RunExportAsync(mapcontrol, filename));
            if (_parameter.Status == ExportStatus.Success)
            {
                btnOpenResult.Enabled = true;
                _parameter.ReportProgress(AppResources.TextSuccess, eReportStatus.deleteandmessagebox, 0);
            }
            else
            {
                // Any status other than Success is shown by its enum name.
                _parameter.ReportProgress(_parameter.Status.ToString(), eReportStatus.deleteandmessagebox, 0);
            }
        }
        private async Task RunExportAsync(IMapControlQvx1 mapcontrol, string filename)
        {
            MapItem mapitem = null;
            if (_parameter.QmzCopyFromMap)
            {
                mapitem = mapcontrol.Layer.FirstVisibeMap?.MarkEx.Mark as MapItem;
                if (mapitem != null)
                {
                    // Keeps the chosen directory but replaces the file name with the map's name
                    // plus a resource suffix.
                    filename = System.IO.Path.Combine(Path.GetDirectoryName(filename), mapitem.Name + StringResources.aJl2(43234));
                }
            }

            // If the picker does not confirm the name, no file is created and nothing more
            // happens.
            if (!_filePicker.TryConfirmFilename(filename, out string pfad)) return;

            MapItem newmapdestination = new MapItem() { Name = Path.GetFileNameWithoutExtension(pfad) };
            newmapdestination.Url = Path.GetFileName(pfad);
            newmapdestination.Info = StringResources.aJl2(232372) + QvxApp.NameVersion + StringResources.aJl2(588) + DateTime.Now.ToString();
            // Example: with ExportLevel 15 and QmzMinLevel 10, levels 10 to 15 are rendered. With
            // QmzMinLevel 17 the minimum becomes 15, so only level 15 is rendered.
            newmapdestination.MinZoomLevel = Math.Min(_parameter.ExportLevel, _parameter.QmzMinLevel);
            newmapdestination.MaxZoomLevel = _parameter.ExportLevel;
            newmapdestination.AreaNorth = _parameter.AreaWgs.North;
            newmapdestination.AreaSouth = _parameter.AreaWgs.South;
            newmapdestination.AreaWest = _parameter.AreaWgs.West;
            newmapdestination.AreaEast = _parameter.AreaWgs.East;
            if (_parameter.QmzCopyFromMap && mapitem != null)
            {
                newmapdestination.Scale = mapitem.Scale;
                newmapdestination.Info = mapitem.Info;
                newmapdestination.Name = mapitem.Name;
            }

            // The connection is disposed in the finally block, even when map creation or rendering
            // throws.
            SQLiteConnectionEx connection = new SQLiteConnectionEx(pfad, false, true);
            try
            {
                VectorMap _vecMap = new VectorMap(connection);
                _vecMap.CreateNew(newmapdestination);
                // All tiles share this one style tag. Count starts at 1 and grows by one for each
                // stored tile.
                StyleTags styletag = new StyleTags() { Id = 100000, Count = 1, Z0 = 0f, Z1 = 18f, Tags = StringResources.aJl2(232406) };
                // Because the id is pre-incremented, the first tile gets id 1001.
                int _id = 1000;

                // Called for each rendered tile during ExportMap. The closure captures _id,
                // styletag and _vecMap, so this state carries over across all levels.
                _parameter.Prepare.ProcessTileAction = ((PixelImage image, int x, int y, int page, WebTile webtile) =>
                {
                    if (image.HasVisiblePixels()) return;
                    byte[] bitmap = image.EncodeToBytes(_parameter.QmzImageFormat.ToString());
                    // Bounds are recalculated before West, East, South and North are read. The Z
                    // range of the bounding box is the level ± 0.5, so level 12 gives 11.5 to
                    // 12.5.
                    webtile.RecalcBounds();
                    Tile tile = new Tile() { Id = ++_id, StyleId = styletag.Id, Bitmap = bitmap, Boundingbox = new BoundingBox() { X0 = (float)webtile.West, X1=(float)webtile.East, Y0=(float)webtile.South, Y1=(float)webtile.North, Z0=(float)webtile.Z-0.5f,Z1=(float)webtile.Z+0.5f }, Left =(float)webtile.West, Right = (float)webtile.East, Bottom= (float)webtile.South, Top = (float)webtile.North };
                    if (tile.Bitmap != null)
                    {
                        styletag.Count++;
                        _vecMap.AddTile(tile);
                    }
                });

                // For each level, a resource statement runs before and after rendering,
                // ExportLevel is set to the level, and ExportMap runs with true and then with
                // false. Cancellation is checked only after the closing statement, so the current
                // level's statements always run as a pair.
                for (int level = newmapdestination.MinZoomLevel; level <= newmapdestination.MaxZoomLevel; level++)
                {
                    _vecMap.Connection.Execute(StringResources.aJl2(232450));
                    _parameter.ReportProgress(StringResources.aJl2(232488) + level.ToString(), eReportStatus.normal, 0);
                    _parameter.ExportLevel = level;
                    await mapcontrol.ExportMap(_parameter, true);
                    await mapcontrol.ExportMap(_parameter, false);
                    _vecMap.Connection.Execute(StringResources.aJl2(232504));
                    if (_parameter.Status == ExportStatus.Cancelled) break;
                }

                // The loop overwrote ExportLevel, so it is reset to the maximum before the style
                // tag is written by FinalizeNewMap.
                _parameter.ExportLevel = newmapdestination.MaxZoomLevel;
                _vecMap.FinalizeNewMap(new List<StyleTags> { styletag }, _parameter.ReportProgress, false);

                if (_parameter.Status == ExportStatus.Success)
                {
                    _parameter.ReportProgress(StringResources.aJl2(232544), eReportStatus.normal, 0);
                }
            }
            finally
            {
                connection?.Dispose();
            }
        }
        #endregion
    }
}
