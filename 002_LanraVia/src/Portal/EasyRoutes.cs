/*
 * Queries the EasyRoutes3 web service for routes inside a circular search area and turns its XML
 * answer into route marks, then fills in a route's full waypoint and track data once a GPX
 * download arrives. Search builds the request URL from the search job, downloads it and hands the
 * text to ParseResult, which builds one RouteEx per track element. Routes whose Source is set
 * carry the 65536 flag. FullDataDownloaded later replaces their waypoints from the GPX, clears
 * Source and that flag, and marks the route for recalculation and a full save.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using LanraVia.Db;
using LanraVia.Localization;
using LanraVia.Navi;
using LanraVia.Navi.Profiles;
using LanraVia.Xml;
using Style = LanraVia.Db.Style;

namespace LanraVia.Portal;

public class EasyRoutes : IOnlinePortal
{
    public string Description { get; } = "EasyRoutes3 Search";

    /// <summary>
    /// A new list is built on every read. The null key is the "- All -" entry, which Search treats
    /// as no code filter. The other keys are passed to the service as they stand.
    /// </summary>
    public List<Category> Categories =>
        new List<Category>
        {
            new Category { Key = null, Label = "- All -" },
            new Category { Key = "€", Label = "Hiking" },
            new Category { Key = "€S", Label = "Hiking: Hillwalk (SI)" },
            new Category { Key = "€R", Label = "Hiking: Short walk (RO)" },
            new Category { Key = "€Fw", Label = "Hiking: Footway (DE)" },
            new Category { Key = "€Wr", Label = "Hiking: Walking route (DE)" },
            new Category { Key = "€Rw", Label = "Hiking: Rambler's way (GB)" },
            new Category { Key = "€Rr", Label = "Hiking: Round trip (GB)" },
            new Category { Key = "€Fp", Label = "Hiking: Footpath (GB)" },
            new Category { Key = "€F¦", Label = "Hiking: FVS foot hiking" },
            new Category { Key = "€¥F", Label = "Hiking: Progressive hiking" },
            new Category { Key = "Ag", Label = "Hiking: Señalero Local" },
            new Category { Key = "%", Label = "Touring" },
            new Category { Key = "%M", Label = "Mountain biking" },
            new Category { Key = "%MD", Label = "MTB: Downhill" },
            new Category { Key = "%MP", Label = "MTB: Cross-country" },
            new Category { Key = "%G", Label = "All-terrain riding" },
            new Category { Key = "%Ê", Label = "Motorcycling" },
            new Category { Key = "³", Label = "Running" },
            new Category { Key = "³K", Label = "Trail: Kortpaden (BE)" },
            new Category { Key = "³C", Label = "Trail: Circuits (BE)" },
            new Category { Key = "³L", Label = "Trail: Longpaden (BE)" },
            new Category { Key = "°", Label = "Water sports" },
        };

    public List<Category> Categories2 { get; } = null;

    public string Label2 { get; } = string.Empty;

    #region Search

    /// <summary>
    /// The returned results always carry the job's Tag, whether the download failed or the XML was
    /// parsed.
    /// </summary>
    async Task<SearchResults> IOnlinePortal.Search(SearchJob thissearch)
    {
        // Any caller-supplied limit is overwritten, so every request asks for at most 100 results.
        thissearch.MaxResults = 100;

        // The circle given by center and radius is reduced to its four edges, which are written
        // with five decimals in US number format.
        var area = new Geo.LocationArea(thissearch.Center, thissearch.Radius_meter);
        string format = "format=x&operation=report&latmin={0}&lonmin={1}&latmax={2}&lonmax={3}&maxresults={4}";
        string url = @"?api/xml?";
        url += string.Format(format, Geo.Units.FormatDouble5US(area.West), Geo.Units.FormatDouble5US(area.South),
            Geo.Units.FormatDouble5US(area.East), Geo.Units.FormatDouble5US(area.North), thissearch.MaxResults);

        if (!string.IsNullOrEmpty(thissearch.Phrase))
        {
            url += "&filter_text=" + thissearch.Phrase;
        }

        if (!string.IsNullOrEmpty(thissearch.Key))
        {
            // Only the bare "€" key becomes a prefix match by appending the "%" wildcard. Every
            // other non-empty key, including the longer "€…" ones, must match the code exactly.
            if (thissearch.Key == "€")
            {
                url += "&filter_code_like=€%";
            }
            else
            {
                url += "&filter_code=" + thissearch.Key;
            }
        }

        if (!string.IsNullOrEmpty(thissearch.UserId))
        {
            // UserId is expected as user and password separated by one tab. Any other number of
            // parts adds no credentials.
            string[] sp = thissearch.UserId.Split('\t');
            if (sp.Length == 2)
            {
                url += @"&authuser=" + sp[0] + @"&authpass=" + sp[1];
            }
        }

        // The escaped URL is stored back on the job, so the caller can see the address that was
        // actually requested.
        thissearch.Url = Uri.EscapeUriString(url);

        HelperWeb.DownloadResult dld = await HelperWeb.DownloadAsyncResult(thissearch.Url, HelperWeb.eWhat.text);
        SearchResults res;
        if (!dld.IsOk)
        {
            res = new SearchResults { ErrorMessage = dld.ErrorMessage };
        }
        else
        {
            res = ParseResult(dld.ResultAsString, thissearch);
        }

        res.Tag = thissearch.Tag;
        return res;
    }


    private SearchResults ParseResult(string xml, SearchJob thissearch)
    {
        SearchResults res = new SearchResults();
        // Marks is set before any parsing, so a failed parse still returns an empty, non-null
        // list, or the routes built before the exception.
        res.Marks = new List<IMarkEx>(); //ensure !=null ;
        try
        {
            // The opening <longitude> and <height> tags are renamed to <lon> and <alt> in the raw
            // text before deserializing.
            xml = xml.Replace("<longitude>", "<lon>");
            xml = xml.Replace("<height>", "<alt>");

            Exception e;
            Xml.easyroutes f = HelperX.DeserialiseXmlString<Xml.easyroutes>(xml, out e);
            if (e != null)
            {
                // A deserialization error is rethrown so the catch below turns it into the
                // result's ErrorMessage instead of letting it escape.
                throw e;
            }

            foreach (Xml.track xroute in f.tracks)
            {
                Route route = new Route();
                route.Name = xroute.title.Trim();
                string description = "";

                // The approximate length is added, HTML-encoded, only when it has more than two
                // characters.
                HelperX.AddToString(ref description, "<br />",
                    !string.IsNullOrEmpty(xroute.approxLength) && xroute.approxLength.Length > 2
                        ? WebUtility.HtmlEncode(xroute.approxLength)
                        : "");
                HelperX.AddToString(ref description, "<br />", xroute.tourMessage);
                HelperX.AddToString(ref description, "<br />", xroute.description);

                string info = "EasyRoutes3";

                // The altitude part is left out when the difference is 0. For example, min 200,
                // max 850 and diff 650 give "Altitude min/max/diff: 200m 850m 650m<br />". The
                // website link always closes the info block.
                info += "<br />" + description + "<br />"
                        + (xroute.altitudeDifferenceM == 0
                            ? ""
                            : "Altitude min/max/diff: " + xroute.altitudeMinHeightM + "m "
                              + xroute.altitudeMaxHeightM + "m "
                              + xroute.altitudeDifferenceM + "m<br />") +
                        (string.IsNullOrEmpty(xroute.duration)
                            ? ""
                            : "Duration: " + WebUtility.HtmlEncode(xroute.duration) + "<br />") +
                        HelperX.HtmlLink(xroute.fileId, "Website");

                // Only COR tours, and USR tours whose download link differs from fileId, get a
                // Source and flag 65536. These are the routes whose GPX is later passed to
                // FullDataDownloaded.
                if (xroute.tourStatus == "COR")
                {
                    // Corrected tour
                    route.Source = xroute.downloadLink;
                    route.Flags = 65536 /*is_expectingFulldata*/;
                }
                else if (xroute.tourStatus == "USR" && xroute.downloadLink != xroute.fileId)
                {
                    // User tour with own gpx
                    route.Source = xroute.downloadLink;
                    route.Flags = 65536 /*is_expectingFulldata*/;
                }
                else if (xroute.tourStatus == "HYP")
                {
                    // Suggested hypothetical route - make url hyperlink
                    info = info + @" - link: " + HelperX.HtmlLink(xroute.downloadLink, "ER hypothetical route page");
                }

                if (!string.IsNullOrEmpty(xroute.image))
                {
                    info += @"<br /><img src=""" + WebUtility.HtmlEncode(xroute.image) + @""" width=""128"" />";
                }

                route.Info = info.ToHtml(false);

                Db.RouteEx routeex = new RouteEx(route, null);
                // When no branch set Source, flag 16 is set and the start coordinates become the
                // route's only waypoint.
                if (route.Source == null)
                {
                    // Create default start point, if no searchable RWPs are available
                    route.Flags = 16;
                    RouteWaypoint rwp = new RouteWaypoint();
                    rwp.Lat = xroute.startPointLat;
                    rwp.Lon = xroute.startPointLon;
                    SetStartPoint(rwp);
                    routeex.RWPs.Add(rwp);
                }

                // This reaches routes that have a Source but still no waypoints, giving them the
                // start point and a summary of the description cut to 40 characters. A null RWPs
                // list makes the comparison false, so the block is skipped.
                if (routeex.RWPs?.Count == 0)
                {
                    // Use startpoint
                    routeex.Mark.Summary = xroute.description.Ellipse(40, true, true);
                    RouteWaypoint rwp = new RouteWaypoint();
                    rwp.Lat = xroute.startPointLat;
                    rwp.Lon = xroute.startPointLon;
                    SetStartPoint(rwp);
                    routeex.RWPs.Add(rwp);
                }

                Style.DefaultStyles.ApplyDefaultStyle(Style.DefaultStyles.StyleTypes.ER_Route, route);

                res.Marks.Add(routeex);
            }
        }
        catch (Exception ex)
        {
            res.ErrorMessage = HelperX.CreateExeptionMessage(ex, true);
        }

        return res;
    }


    /// <summary>
    /// The name is set here so that both callers get the same start-point name and
    /// ER_RouteStartpoint style.
    /// </summary>
    private static void SetStartPoint(RouteWaypoint rwp)
    {
        rwp.Name = "Startpoint";
        Style.DefaultStyles.ApplyDefaultStyle(Style.DefaultStyles.StyleTypes.ER_RouteStartpoint, rwp);
    }

    #endregion

    #region data

    /// <summary>
    /// Returns null on success or when data is empty, and otherwise an error message. On an empty
    /// string markex is left untouched.
    /// </summary>
    internal static async Task<string> FullDataDownloaded(RouteEx markex, string data)
    {
        try
        {
            if (!string.IsNullOrEmpty(data))
            {
                GpxManager gpx = new GpxManager();
                await gpx.Read(data);
                // The GPX must hold exactly two marks, which the loop expects to be one route and
                // one track. Any other count is reported as insufficient data.
                if (gpx.Marks.Count != 2)
                {
                    throw new Exception("Insufficient download data");
                }

                foreach (IMarkEx markex_down in gpx.Marks)
                {
                    if (markex_down.Datatype == EnumsConsts.eDatatypes.Route)
                    {
                        markex.RWPs = (markex_down as RouteEx).RWPs;
                    }
                    else if (markex_down.Datatype == EnumsConsts.eDatatypes.Track)
                    {
                        ((Route) markex.Mark).Navitrack = (markex_down as TrackEx).Track[0].ToBlob();
                    }
                }

                markex.Mark.Summary = markex.Mark.Summary?.Replace(" ", "");
                markex.Mark.Info = markex.Mark.Info.Replace(" ", "");

                // Clearing Source and flag 65536 marks the full data as already loaded, and
                // NeedFullsave asks for the new waypoints and track to be saved.
                markex.Mark.Source = null;
                markex.NeedFullsave = true;
                markex.Mark.Flags = HelperX.FlagClear(markex.Mark.Flags, 65536);

                // The routing profile depends on the platform, and NeedRecalc then asks for the
                // route to be computed again with it.
                if (PlatformDependant.IsERX)
                {
                    // use defaults
                    markex.Profile = new Profile(OptionFlags.EngineGraphhopper | OptionFlags.VehicleCar | OptionFlags.VehicleFastest);
                }
                else
                {
                    markex.Profile = new Profile(OptionFlags.EngineOnroadBing | OptionFlags.VehicleCar | OptionFlags.VehicleShortest);
                }

                markex.NeedRecalc = true;

                // The first waypoint becomes the start point and the last one the destination.
                // Intermediate points are counted, so every tenth one is named by its index and
                // the counter restarts. For example, i = 1 to 9 get the intermediate setting, i =
                // 10 gets the name "10", and i = 11 starts again at a count of 1.
                int maxed = markex.PointsCount - 1;
                int cnt = 0;
                for (int i = 0; i <= maxed; i++)
                {
                    if (i == 0)
                    {
                        SetStartPoint(markex.RWPs[i]);
                        markex.RWPs[i].Name = "Startpoint";
                        markex.RWPs[i].Symbol = "startPoint";
                    }
                    else if (i == maxed)
                    {
                        markex.RWPs[i].Name = AppResources.NaviTextDest;
                        markex.RWPs[i].Symbol = "endPoint";
                    }
                    else
                    {
                        cnt++;
                        //not denseley packed? => better use another "arrow" symbol
                        if (cnt < 10)
                        {
                            DbHelper.SetIntermediatePoint(markex.RWPs[i]);
                        }
                        else
                        {
                            markex.RWPs[i].Name = i.ToString("d");
                            cnt = 0;
                        }

                        // Every intermediate point, whether named by index or not, is flagged 2
                        // (is_unnamed).
                        markex.RWPs[i].Flags = /*is_unnamed*/ 2;
                    }
                }

                gpx = null;
            }
        }
        catch (Exception e)
        {
            return HelperX.CreateExeptionMessage(e);
        }

        return null;
    }

    #endregion
}
