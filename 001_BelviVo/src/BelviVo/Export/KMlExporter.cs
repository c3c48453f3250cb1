/*
 * Writes a selection of marks to a KML or KMZ file through KmlManager and tells the file dialog
 * which of the two to offer. Export takes the target path from the shared parameter and calls the
 * exporter synchronously inside the async method. The options panel is an empty label.
 */
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Export;
using LanraVia.Xml;
using BelviVo.UI.Xplorer.Dialogs;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;


namespace BelviVo.Export
{
    public class KMLExporter : IDbExportDestination
    {
        MarksExportParameter _parameter;
        ReportProgressDelegate _progress;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public KMLExporter(MarksExportParameter parameter, ReportProgressDelegate progress)
        {
            _parameter = parameter;
            _progress = progress;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task Export(Selection selection, object moreparameter)
        {
            try
            {
                var file = _parameter.File;                
 

                var kmlExporter = new KmlManager();

                // The file path, the selection and the application name and version are all passed
                // to KmlManager in one call.
                kmlExporter.Export(file, selection, QvxApp.NameVersion);
            }
            catch (Exception ex)
            {
                // Any exception from KmlManager reaches the caller with its original stack trace.
                throw;                
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Control CreateContent()
        {
            return new Label();
        }

        public FileDialogPurpose FileDialogPurpose
        {
            get
            {
                // Only the Kml format selects the KML dialog; every other format falls back to
                // KMZ.
                switch (_parameter.Format)
                {
                    case MarksExportFormat.Kml: return FileDialogPurpose.ExportKml;
                    default: return FileDialogPurpose.ExportKmz;
                }
            }
        }
    }
}
