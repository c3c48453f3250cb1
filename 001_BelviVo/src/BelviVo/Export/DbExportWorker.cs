/*
 * Maps an export format to the exporter object that writes it. CreateExporter builds a parameter
 * with only the format set and a progress callback from a new ReportProgressControl, then hands
 * both to CreateExporterFor, which casts its untyped arguments and picks the exporter class.
 */
using LanraVia;
using LanraVia.Export;
using LanraVia.Db;
using BelviVo.UI;

namespace BelviVo.Export
{
	public class DbExportWorker
	{
		public static IDbExportDestination CreateExporter(MarksExportFormat format)
		{
			MarksExportParameter param = new MarksExportParameter();
			param.Format = format;

			ReportProgressControl report = new ReportProgressControl( false, false, false );
			return CreateExporterFor( param, new ReportProgressDelegate( report.ReportProgress ) );
		}

		/// <summary>
		/// parameterObject must be a MarksExportParameter and progressObject a
		/// ReportProgressDelegate, or the casts throw InvalidCastException; additionalInformation
		/// reaches only the CSV exporter.
		/// </summary>
		public static IDbExportDestination CreateExporterFor(object parameterObject, object progressObject, Selection additionalInformation = null)
		{
			MarksExportParameter param = (MarksExportParameter)parameterObject;
			ReportProgressDelegate progress = (ReportProgressDelegate)progressObject;

			// Kmz and Kml share one exporter, as do Csv and Print; any format not listed returns
			// null.
			if (param.Format == MarksExportFormat.Gpx_1_0)
				return new GpxExporter( param, progress );
			else if (param.Format == MarksExportFormat.Gpx_1_1)
				return new GarminGpxExporter( param, progress );
			else if ( param.Format == MarksExportFormat.Gpx_1_1_TomTom )
				return new TomTomGpxEporter( param, progress );
			else if (param.Format == MarksExportFormat.QPilot)
				return new QmpExporter( param, progress );
			else if (param.Format == MarksExportFormat.QVoyager)
				return new QmvExporter( param, progress );
			else if (param.Format == MarksExportFormat.Kmz || param.Format == MarksExportFormat.Kml)
				return new KMLExporter( param, progress );
			else if (param.Format == MarksExportFormat.Csv || param.Format == MarksExportFormat.Print)
				return new CSVExporter( param, progress, additionalInformation );
			else if (param.Format == MarksExportFormat.ItnRoute)
				return new TomTomItnExporter( param, progress );
			else
				return null;
		}
	}
}
