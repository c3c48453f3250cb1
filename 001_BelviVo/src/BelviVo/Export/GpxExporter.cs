/*
 * Writes a selection to a GPX file: the constructor keeps the export parameters, Export creates
 * the target file and passes its stream to GpxManager, and CreateContent offers only an empty
 * label as content.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Export;
using LanraVia.Xml;
using BelviVo.UI.Xplorer.Dialogs;

namespace BelviVo.Export
{
    public class GpxExporter : IDbExportDestination
    {
        private MarksExportParameter _parameter;
        private ReportProgressDelegate _progress;

        public GpxExporter(MarksExportParameter par, ReportProgressDelegate prog)
        {
            _parameter = par;
            _progress = prog;
        }

        public async Task Export(Selection selection, object moreparameter)
        {
            // File.Create replaces any existing file at that path.
            using (var fs = File.Create(_parameter.File))
            {
                // Any moreparameter that is not a Func<string, string> arrives here as null.
                new GpxManager().Export(fs, selection, QvxApp.NameVersion, true, moreparameter as Func<string, string>);
            }
        }

        public Control CreateContent()
        {
            return new Label();
        }

        public FileDialogPurpose FileDialogPurpose => FileDialogPurpose.ExportGpx;
    }
}
