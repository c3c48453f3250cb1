using System.Threading.Tasks;
using LanraVia.Db;

namespace LanraVia.Portal
{
    /// <summary>
    /// The tours the tour portals find come without their points (flag 65536, the download link in
    /// Source); their full data is handed back to the portal that found them.
    /// </summary>
    public static class OnlinePortal
    {
        /// <summary>
        /// Reads the downloaded full data of a tour into it: EasyRoutes finds routes, GPSies tracks.
        /// A failure is reported as an error.
        /// </summary>
        public static async Task FullDataDownloaded(IMarkEx markex, string data, ReportProgressDelegate progress)
        {
            string error = markex is RouteEx route ? await EasyRoutes.FullDataDownloaded(route, data) : GPSies.FullDataDownloaded(markex, data);
            if (!string.IsNullOrEmpty(error))
                progress?.Invoke(error, eReportStatus.Error, 0);
        }
    }
}
