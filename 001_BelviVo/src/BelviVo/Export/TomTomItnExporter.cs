/*
 * Writes one route to an ITN file at the path in the export parameter, passing the stream and the
 * selection's first item to TomTomManager; any other selection throws.
 */
using System;
using Eto.Forms;
using LanraVia;
using System.IO;
using LanraVia.Db;
using LanraVia.Export;
using LanraVia.Xml;
using System.Threading.Tasks;
using BelviVo.UI.Xplorer.Dialogs;

namespace BelviVo.Export
{
	public class TomTomItnExporter : IDbExportDestination
	{
		MarksExportParameter _parameter;
		ReportProgressDelegate _progress;

		public TomTomItnExporter( MarksExportParameter parameter, ReportProgressDelegate progress )
		{
			_progress = progress;
			_parameter = parameter;
		}

		public async Task Export( Selection selection, object moreparameter )
		{
			if ( selection.IsSingleRoute )
			{
				// File.Create overwrites an existing file, and the using block closes the stream
				// even if the export throws.
				using ( FileStream stream = File.Create( _parameter.File ) )
					new TomTomManager().ExportItn( stream, selection.MarkExFirstItem );
			}
			else
				throw new Exception( "Export of multiple items to ITN is not supported" );
		}

		public Control CreateContent() => new Label();
		public FileDialogPurpose FileDialogPurpose=>FileDialogPurpose.ExportItn;
	}
}
