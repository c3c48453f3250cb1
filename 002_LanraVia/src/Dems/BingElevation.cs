/*
 * Fetches elevations from the Bing Maps REST elevation service and writes them back onto the given
 * points. The first overload sends all coordinates in one GET query and sets each Altitude. The
 * second sends one form POST per non-empty segment and sets each point's Alt. Both deserialize the
 * reply into the nested Rootobject classes and match elevations to inputs by index, returning
 * false on failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraVia.Db;
using LanraVia.Geo;

namespace LanraVia.Dems
{
    public class BingElevation
    {
        private static string BASEURL = "https://dev.virtualearth.net/REST/v1/Elevation/List?points={0}&key=YOUR_BING_MAPS_KEY";
        /// <summary>
        /// Shared by both overloads and all callers; it stays null when a download fails without
        /// throwing.
        /// </summary>
        public static string LastError
        { get; private set; }

        /// <summary>
        /// Getstheh elevation of the vcoordinates supplied, write to Altitude porperty
        /// </summary>
        /// <param name="coo"></param>
        /// <returns></returns>
        public static async System.Threading.Tasks.Task<bool> GetElevation(params Coordinate[] coo)
        {
            // Cleared so a message from an earlier call is not reported for this one.
            LastError = null;

            try
            {
                var temp = coo.Select((Coordinate c) => { return Units.FormatLatLon5US(c); });
                // Each coordinate's formatted text is joined with an encoded comma and substituted
                // for the {0} placeholder.
                var url = string.Format(BASEURL, string.Join("%2C", temp));
                HelperWeb.DownloadResult response = await HelperWeb.DownloadAsyncResult(url, HelperWeb.eWhat.text);
                if (response.IsOk)
                {
                    var jj = response.ResultAsString;
                    Rootobject reobj = HelperX.DeserialiseJsonString<Rootobject>(jj);

                    for (int i = 0; i < coo.Length; i++)
                    {
                        // The i-th elevation of the first resource in the first set is taken as
                        // the i-th input coordinate's, so the reply must keep request order.
                        coo[i].Altitude = reobj.resourceSets.FirstOrDefault().resources.FirstOrDefault().elevations[i];
                    }

                    return (true);

                }
            }
            catch (Exception ex)
            {

                LastError = HelperX.CreateExeptionMessage(ex);
            }
            // Reached when the download is not ok or an exception was caught.
            return (false);
        }

        /// <summary>
        /// Gets the elevation of every point of each segment, write to Alt property
        /// </summary>
        /// <param name="segments"></param>
        /// <returns></returns>
        public static async System.Threading.Tasks.Task<bool> GetElevation(Segments segments)
        {
            LastError = null;

            try
            {
                foreach (var seg in segments)
                {

                    // Empty segments are skipped and send no request.
                    if (seg.Count > 0)
                    {
                        var temp = seg.Select((IMarkPoint c) => { return Units.FormatLatLon5US(c.Coordinate); });
                        // The points travel in the POST body, so the Replace below strips the
                        // points slot from the URL and keeps the rest of the query.
                        var url = "points=" + string.Join("%2C", temp);
                        bool ok = await HelperWeb.DownloadAsyncJsonPost(BASEURL.Replace("points={0}&", ""), (HelperWeb.DownloadResult response) =>
                        {
                            var jj = response.ResultAsString;
                            Rootobject reobj = HelperX.DeserialiseJsonString<Rootobject>(jj);

                            for (int i = 0; i < seg.Count; i++)
                            {
                                seg[i].Alt = reobj.resourceSets.FirstOrDefault().resources.FirstOrDefault().elevations[i];
                            }
                        }, url, "");
                        // Stops at the first failed segment; altitudes already written to earlier
                        // segments are kept.
                        if (!ok)
                        {
                            return (false);

                        }

                    }
                }
                return (true);
            }
            catch (Exception ex)
            {

                LastError = HelperX.CreateExeptionMessage(ex);
            }
            return (false);
        }



        #region class for deserializing Json
        /// <summary>
        /// Property names match the JSON keys of the reply.
        /// </summary>
        internal class Rootobject
        {
            public string authenticationResultCode { get; set; }
            public string brandLogoUri { get; set; }
            public string copyright { get; set; }
            public Resourceset[] resourceSets { get; set; }
            public int statusCode { get; set; }
            public string statusDescription { get; set; }
            public string traceId { get; set; }
        }

        internal class Resourceset
        {
            public int estimatedTotal { get; set; }
            public Resource[] resources { get; set; }
        }

        internal class Resource
        {
            public string __type { get; set; }
            public int[] elevations { get; set; }
            public int zoomLevel { get; set; }
        }

        #endregion



    }
}
