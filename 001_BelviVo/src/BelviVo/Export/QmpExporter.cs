/*
 * Exports a selection through PackageManager to the file named in the parameter given at
 * construction, and supplies an empty label as its content and a QMP export file dialog purpose.
 */
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Export;
using LanraVia.Packages;
using BelviVo.UI.Xplorer.Dialogs;
using System.Threading.Tasks;

namespace BelviVo.Export
{
    public class QmpExporter : IDbExportDestination
    {
        private MarksExportParameter _parameter;
        private ReportProgressDelegate _progress;

        public QmpExporter(MarksExportParameter marksExportParameter, ReportProgressDelegate reportProgressDelegate)
        {
            _parameter = marksExportParameter;
            _progress = reportProgressDelegate;
        }

        public async Task Export(Selection selection, object moreparameter)
        {
            // The second argument is ignored; the target path is read from the stored parameter at
            // call time.
            PackageManager.Export(selection, _parameter.File);
        }

        public Control CreateContent()
        {
            // This destination adds no input controls.
            return new Label();
        }

        public FileDialogPurpose FileDialogPurpose => FileDialogPurpose.ExportQmp;
    }
}
