/*
 * Runs a map export through a format-specific destination object. A static factory picks the
 * destination from the parameter's format. The worker checks that the destination can supply a
 * default name, warning the user if not. It then fills the parameter with preparation limits and
 * the progress callback on a background task before the destination prepares. The export itself is
 * a separate awaited call.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Eto.Forms;
using LanraVia;
using System.Runtime.CompilerServices;

namespace SylaNor.Maps.Export
{
    public class MapExportWorker
    {
        IMapControlQvx1 _mapControl;
        ReportProgressDelegate _progress;
        /// <summary>
        /// Shared by every worker, keyed by export format.
        /// </summary>
        static Dictionary<MapExportFormat, IDestination> _destCache;

        static MapExportWorker()
        {
            _destCache = new Dictionary<MapExportFormat, IDestination>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MapExportWorker(IMapControlQvx1 mapControl, ReportProgressDelegate progress)
        {
            _mapControl = mapControl;
            _progress = progress;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Validate(IDestination destination, MapExportParameter parameter)
        {
            string message;
            // On failure the out text is shown as a warning; on success it is discarded.
            if (destination.TryGetDefaultName(out message))
            {
                return true;
            }
            MessageBox.Show(message, MessageBoxType.Warning);
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task PrepareAndExportAsync(IDestination destination, MapExportParameter parameter)
        {
            // The preparation runs on a thread-pool task, and awaiting it means callers continue
            // only after PrepareExport has finished.
            await Task.Run(async () =>
            {
                parameter.Prepare = new Preparation();
                ((Preparation)parameter.Prepare).Limits = Limits.SelectForItems(_mapControl.Layer.SaveList());
                parameter.ReportProgress = _progress;
                await destination.PrepareExport(parameter, _mapControl);
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task ExportAsync(IDestination destination)
        {
            await destination.Export(_mapControl);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IDestination CreateDestination(object parameter)
        {
            // Because the dictionary is emptied first, each call builds a new destination, and
            // afterwards the cache holds only that one entry.
            _destCache.Clear();
            var exportParameter = (MapExportParameter)parameter;
            if (_destCache.ContainsKey(exportParameter.Format))
            {
                return _destCache[exportParameter.Format];
            }

            IDestination destination = null;
            switch (exportParameter.Format)
            {
                case MapExportFormat.Raster_Png_32:
                case MapExportFormat.Raster_Jpg:
                    destination = new ImageDest(exportParameter);
                    break;
                case MapExportFormat.Raster_Qmv:
                    destination = new QmvDest(exportParameter);
                    break;
                case MapExportFormat.Raster_Qmz:
                    destination = new QmzDest(exportParameter);
                    break;
                case MapExportFormat.Printer:
                    destination = new PrinterDest(exportParameter);
                    break;
            }

            _destCache.Add(exportParameter.Format, destination);
            return _destCache[exportParameter.Format];
        }
    }
}
