using System.IO;
using LanraVia;
using LanraVia.Dems;
using Imaging;

namespace SylaNor.Maps.Dems
{
    public class DemManager
    {
        /// <summary>
        /// Reads head of file and creates map
        /// </summary>
        public static LanraVia.Db.MapItem ReadMapItem(object filename, object reportprogress)
        {
            // Both arguments arrive as object and are cast here, so a non-string path or another
            // delegate type throws InvalidCastException.
            var path = (string)filename;
            var progress = (ReportProgressDelegate)reportprogress;

            using (var reader = DemTools.CreateDemReader(path))
            {
                progress(StringResources.aJl2(148908) + Path.GetFileName(path), eReportStatus.Start, 0);
                var info = reader.MapInfo;
                // Succeeded is reported only after MapInfo was read; if reading throws, the using
                // block still disposes the reader.
                progress("", eReportStatus.Succeeded, 0);
                return info;
            }
        }
    }
}
