/*
 * Reads GPX 1.0 or 1.1 from a file, a stream or a string into a fresh list of wrapped waypoints,
 * routes and tracks exposed through Marks. All entry points go through ReadGpx, which opens a
 * GpxDocument, checks the detected version and dispatches to the matching reader. Each reader
 * converts wpt, rte and trk elements and gathers their text fields into one Info string. The 1.1
 * reader also reads Garmin-style extensions for route points, track points and tracks. Failures do
 * not propagate; their message is stored in Error, and marks converted before the failure stay in
 * the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Xml.Serialization;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Db.Style;
using LanraVia.Db.Statistic;
using LanraVia.Xml.Gpx;
using LanraVia.Xml.Tcx;
using LanraVia.Xml.Sources;
using LanraVia.Xml.Garmin.Extensions;

namespace LanraVia.Xml
{
    public partial class GpxManager
    {
        /// <summary>
        /// Replaced by a new list at the start of every successful GpxDocument construction; it
        /// stays null, or keeps the previous result, if no read reaches that point.
        /// </summary>
        private List<IMarkEx> _marks;
        /// <summary>
        /// Holds the message of the last exception caught while reading; nothing in these reads
        /// clears it on success.
        /// </summary>
        private string _error;

        public List<IMarkEx> Marks
        {
            get { return _marks; }
        }

        public string Error
        {
            get { return _error; }
        }

        /// <summary>
        /// The using block disposes the file stream even though Read also disposes it; disposing a
        /// FileStream twice has no further effect.
        /// </summary>
        public async Task ReadFile(string filename)
        {
            using (var fs = System.IO.File.OpenRead(filename))
            {
                await Read(fs);
            }
        }

        /// <summary>
        /// Takes ownership of the stream and disposes it after parsing. A null stream is ignored
        /// and leaves Marks unchanged.
        /// </summary>
        public async Task Read(System.IO.Stream filestream)
        {
            if (filestream != null)
            {
                var source = new LanraVia.Xml.Sources.XmlStreamSource(filestream);
                await ReadGpx(source);
                filestream.Dispose();
            }
        }

        /// <summary>
        /// A null or empty string is ignored, leaving Marks and Error as they were.
        /// </summary>
        public async Task Read(string gpx_string)
        {
            if (!string.IsNullOrEmpty(gpx_string))
            {
                var source = new XmlStringSource(gpx_string);
                await ReadGpx(source);
            }
        }


        /// <summary>
        /// The reader clears the mark list before dispatching, so an unknown GPX version yields an
        /// empty Marks list, not the previous one. Exceptions from opening or dispatching are
        /// caught and recorded in _error. The document and source are then left unclosed.
        /// </summary>
        private async Task ReadGpx(IXmlSource source)
        {
            try
            {
                if (source == null) { return; }

                var gpxDoc = new GpxDocument(source);

                if (gpxDoc != null)
                {
                    _marks = new List<IMarkEx>();

                    var gpx = gpxDoc.Gpx;
                    switch (gpxDoc.Version)
                    {
                        case GpxVersion.Gpxv1_0:
                            await ReadGpxv1_0(gpx as Gpx.v1_0.gpx);
                            break;
                        case GpxVersion.Gpxv1_1:
                            await ReadGpxv1_1(gpx as Gpx.v1_1.gpxType);
                            break;
                        default:
                            break;
                    }
                    gpxDoc.Close();
                }
                source.Close();
            }
            catch (System.Exception e)
            {
                _error = e.CreateExeptionMessage();
            }
        }


        #region "gpx 1.0"
        /// <summary>
        /// Converts GPX 1.0 elements into waypoints, routes and tracks, in that order. Any
        /// exception stops the conversion and is recorded in _error, so later elements are skipped
        /// while those already converted remain in _marks.
        /// </summary>
        private async Task ReadGpxv1_0(LanraVia.Xml.Gpx.v1_0.gpx gpx)
        {
            try
            {
                if (gpx.wpt != null)
                {
                    // wpt
                    foreach (var wpt in gpx.wpt)
                    {
                        Waypoint wp = new Waypoint
                        {
                            Lat = (double)wpt.lat,
                            Lon = (double)wpt.lon,
                            Name = wpt.name,
                            Symbol = wpt.sym
                        };
                        // Text fields are gathered in a fixed order (cmt, desc, src, sym, type,
                        // urlname, url) into one Info string, with CrLf as the separator.
                        string info = "";
                        HelperX.AddToString(ref info, Extensions.CrLf, wpt.cmt);
                        HelperX.AddToString(ref info, Extensions.CrLf, wpt.desc);
                        HelperX.AddToString(ref info, Extensions.CrLf, wpt.src);
                        HelperX.AddToString(ref info, Extensions.CrLf, wpt.sym);
                        HelperX.AddToString(ref info, Extensions.CrLf, wpt.type);
                        HelperX.AddToString(ref info, Extensions.CrLf, wpt.urlname);
                        HelperX.AddToString(ref info, Extensions.CrLf, wpt.url);
                        wp.Info = info;

                        if (wpt.eleSpecified) { wp.Alt = (double)wpt.ele; }
                        if (wpt.timeSpecified) { wp.Datetime = wpt.time; }
                        if (wpt.name != null) { wp.Name = wpt.name; }
                        if (wpt.sym != null) { wp.Symbol = wpt.sym; }
                        _marks.Add(new WaypointEx(wp));
                    }
                }
                // rte
                if (gpx.rte != null)
                {
                    foreach (var rte in gpx.rte)
                    {
                        // Info starts empty so the separator test below can tell the first
                        // appended field from later ones. For example, cmt "A" then desc "B" gives
                        // "A" + CrLf + "B".
                        Route rt = new Route { Info = "" };
                        var rex = new RouteEx(rt, _viewmodel);
                        if (rte.name != null) { rt.Name = rte.name; }
                        if (rte.cmt != null) { rt.Info += (rt.Info == "" ? "" : Extensions.CrLf) + rte.cmt; }
                        if (rte.desc != null) { rt.Info += (rt.Info == "" ? "" : Extensions.CrLf) + rte.desc; }
                        if (rte.src != null) { rt.Info += (rt.Info == "" ? "" : Extensions.CrLf) + rte.src; }
                        if (rte.number != null) { rt.Info += (rt.Info == "" ? "" : Extensions.CrLf) + rte.number; }
                        if (rte.urlname != null) { rt.Info += (rt.Info == "" ? "" : Extensions.CrLf) + rte.urlname; }
                        if (rte.url != null) { rt.Info += (rt.Info == "" ? "" : Extensions.CrLf) + rte.url; }

                        // rte.rtept is null-checked, so a route with no points is still added,
                        // just without points.
                        if (rte.rtept != null)
                        foreach (var rtept in rte.rtept)
                        {
                            var wpt_r = new RouteWaypoint
                            {
                                Lat = (double)rtept.lat,
                                Lon = (double)rtept.lon,
                                Name = rtept.name,
                                Symbol = rtept.sym
                            };
                            string info = "";
                            HelperX.AddToString(ref info, Extensions.CrLf, rtept.cmt);
                            HelperX.AddToString(ref info, Extensions.CrLf, rtept.desc);
                            HelperX.AddToString(ref info, Extensions.CrLf, rtept.src);
                            HelperX.AddToString(ref info, Extensions.CrLf, rtept.sym);
                            HelperX.AddToString(ref info, Extensions.CrLf, rtept.type);
                            HelperX.AddToString(ref info, Extensions.CrLf, rtept.urlname);
                            HelperX.AddToString(ref info, Extensions.CrLf, rtept.url);
                            wpt_r.Info = info;

                            if (rtept.timeSpecified) { wpt_r.Datetime = rtept.time; }
                            if (rtept.eleSpecified) { wpt_r.Alt = (double)rtept.ele; }

                            rex.AddRouteWp(wpt_r);
                        }
                        // Runs only after every point has been added, so the profile is computed
                        // over the complete route; this also happens for a route with no points.
                        await rex.ApplyAndCalcOffroadProfile();
                        _marks.Add(rex);
                    }
                }
                // trk
                if (gpx.trk != null)
                {
                    foreach (var trk in gpx.trk)
                    {
                        Track tr = new Track { Info = "" };
                        var twex = new TrackEx(tr, _viewmodel);
                        if (trk.name != null) { tr.Name = trk.name; }
                        if (trk.cmt != null) { tr.Info += (tr.Info == "" ? "" : Extensions.CrLf) + trk.cmt; }
                        if (trk.desc != null) { tr.Info += (tr.Info == "" ? "" : Extensions.CrLf) + trk.desc; }
                        if (trk.src != null) { tr.Info += (tr.Info == "" ? "" : Extensions.CrLf) + trk.src; }
                        if (trk.number != null) { tr.Info += (tr.Info == "" ? "" : Extensions.CrLf) + trk.number; }
                        if (trk.urlname != null) { tr.Info += (tr.Info == "" ? "" : Extensions.CrLf) + trk.urlname; }
                        if (trk.url != null) { tr.Info += (tr.Info == "" ? "" : Extensions.CrLf) + trk.url; }

                        // Each entry of trkseg becomes one point directly. A track without trkseg
                        // is not added at all, unlike routes.
                        if (trk.trkseg != null)
                        {
                            foreach (var trkpt in trk.trkseg)
                            {
                                var pr = new Trackpoint
                                {
                                    Info = "",
                                    Lat = (double)trkpt.lat,
                                    Lon = (double)trkpt.lon
                                };

                                if (trkpt.eleSpecified) { pr.Alt = (double)trkpt.ele; }
                                if (trkpt.timeSpecified) { pr.Datetime = trkpt.time; }
                                if (trkpt.courseSpecified) { pr.Course = (double)trkpt.course; }
                                // Converts m/s to km/h; for example, 10 m/s becomes 36 km/h.
                                if (trkpt.speedSpecified) { pr.Speed = (double)trkpt.speed * 3.6; } //gpx speed is value m/s

                                twex.Track.AddPoint(pr);
                            }
                            _marks.Add(twex);
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                _error = e.CreateExeptionMessage();
            }
        }
        #endregion

        #region "gpx 1.1"

        /// <summary>
        /// Converts GPX 1.1 elements into waypoints, routes and tracks, including extension data. A
        /// caught exception stops the conversion at that point and is recorded in _error, and marks
        /// already added remain.
        /// </summary>
        private async Task ReadGpxv1_1(LanraVia.Xml.Gpx.v1_1.gpxType gpx)
        {
            try
            {
                // wpt
                if (gpx.wpt != null)
                {
                    foreach (var wpt in gpx.wpt)
                    {
                        Waypoint wp = new Waypoint
                        {
                            Lat = (double)wpt.lat,
                            Lon = (double)wpt.lon,
                            Name = wpt.name
                        };
                        // The default style comes first so that a non-empty sym from the file can
                        // override the default symbol, while an empty one keeps it.
                        DefaultStyles.ApplyDefaultStyle(wp);

                        if (!string.IsNullOrEmpty(wpt.sym)) { wp.Symbol= wpt.sym; }

                        // A symbol that is a web address is fetched as an icon before continuing,
                        // and Flagstyle is then set to 1.
                        if (wp.Symbol.IsWebUrl()) 
                        {
                            await MarkStyleFactory<string>.LoadWebIconAsBase64(wp);
                            wp.Flagstyle = 1;
                        }

                        string info = "";
                        HelperX.AddToString(ref info, Extensions.CrLf, wpt.cmt);
                        HelperX.AddToString(ref info, Extensions.CrLf, wpt.desc);
                        HelperX.AddToString(ref info, Extensions.CrLf, wpt.src);
                        HelperX.AddToString(ref info, Extensions.CrLf, wpt.sym);
                        HelperX.AddToString(ref info, Extensions.CrLf, wpt.type);
                        // Info that looks like HTML but lacks GpxStyles.tag_html is wrapped in a
                        // minimal document with black text. Plain text is left unchanged.
                        if (info.IsHtml() && !info.Contains(GpxStyles.tag_html)) {
                            info = string.Format("<html><body style='color:black'>{0}</body></html>", info);
                        }
                        wp.Info = info;

                        if (wpt.timeSpecified) { wp.Datetime = wpt.time; }
                        if (wpt.eleSpecified) { wp.Alt = (double)wpt.ele; }

                        _marks.Add(new WaypointEx(wp));
                    }
                }
                // rte
                if (gpx.rte != null)
                {
                    foreach (var rte in gpx.rte)
                    {
                        Route rt = new Route { Info = "" };
                        var rex = new RouteEx(rt, _viewmodel);
                        if (rte.name != null) { rt.Name = rte.name; }
                        if (rte.cmt != null) { rt.Info += (rt.Info == "" ? "" : Extensions.CrLf) + rte.cmt; }
                        if (rte.desc != null) { rt.Info += (rt.Info == "" ? "" : Extensions.CrLf) + rte.desc; }
                        if (rte.src != null) { rt.Info += (rt.Info == "" ? "" : Extensions.CrLf) + rte.src; }
                        if (rte.number != null) { rt.Info += (rt.Info == "" ? "" : Extensions.CrLf) + rte.number; }

                        if (rte.rtept != null)
                        foreach (var rtept in rte.rtept)
                        {
                            var wpt_r = new RouteWaypoint
                            {
                                Lat = (double)rtept.lat,
                                Lon = (double)rtept.lon,
                                Name = rtept.name,
                                Symbol = rtept.sym
                            };
                            string info = "";
                            HelperX.AddToString(ref info, Extensions.CrLf, rtept.cmt);
                            HelperX.AddToString(ref info, Extensions.CrLf, rtept.desc);
                            HelperX.AddToString(ref info, Extensions.CrLf, rtept.src);
                            HelperX.AddToString(ref info, Extensions.CrLf, rtept.sym);
                            HelperX.AddToString(ref info, Extensions.CrLf, rtept.type);
                            wpt_r.Info = info;

                            if (rtept.timeSpecified) { wpt_r.Datetime = rtept.time; }
                            if (rtept.eleSpecified) { wpt_r.Alt = (double)rtept.ele; }

                            // Extensions are read before the point is added, so a ViaPoint marker
                            // is already applied when the route receives the point.
                            CheckExtensions(rtept.extensions, wpt_r);
                            rex.AddRouteWp(wpt_r);
                        }
                        await rex.ApplyAndCalcOffroadProfile();
                        _marks.Add(rex);
                    }
                }
                // trk
                if (gpx.trk != null)
                {
                    foreach (var trk in gpx.trk)
                    {
                        Track tr = new Track { Info = "" };
                        var twex = new TrackEx(tr, _viewmodel);

                        // Track-level extensions such as ascent and calories are read before the
                        // name and text fields are filled.
                        CheckExtensions(trk.extensions, tr);

                        if (trk.name != null) { tr.Name = trk.name; }
                        if (trk.cmt != null) { tr.Info += (tr.Info == "" ? "" : Extensions.CrLf) + trk.cmt; }
                        if (trk.desc != null) { tr.Info += (tr.Info == "" ? "" : Extensions.CrLf) + trk.desc; }
                        if (trk.src != null) { tr.Info += (tr.Info == "" ? "" : Extensions.CrLf) + trk.src; }
                        if (trk.number != null) { tr.Info += (tr.Info == "" ? "" : Extensions.CrLf) + trk.number; }

                        // All segments go into one TrackEx point list. A track with no trkseg is
                        // still added, with no points.
                        if (trk.trkseg != null)
                            foreach (var trkPart in trk.trkseg) 
                            {
                                if (trkPart.trkpt != null)
                                { 
                                    // Reset for each segment, so Fp marks the first point of every
                                    // segment, which is how segment starts survive in the single
                                    // point list.
                                    bool isFirstPoint = true;
                                    foreach (var trkpt in trkPart.trkpt)
                                    {
                                        var pr = new Trackpoint
                                        {
                                            Info = "",
                                            Lat = (double)trkpt.lat,
                                            Lon = (double)trkpt.lon,
                                            Fp = isFirstPoint
                                        };

                                        if (trkpt.eleSpecified) { pr.Alt = (double)trkpt.ele; }
                                        // Times are stored in UTC, unlike waypoint and route-point
                                        // times, which are kept as parsed.
                                        if (trkpt.timeSpecified) { pr.Datetime = trkpt.time.ToUniversalTime(); }
                                        isFirstPoint = false;

                                        CheckExtensions(trkpt.extensions, pr);

                                        twex.Track.AddPoint(pr);
                                    }
                                }
                            }

                        // Runs after all points are added so the statistics cover the whole track,
                        // and before the track is published to _marks.
                        StatsManager.UpdateTrackStatistic(tr,twex.Track);
                        _marks.Add(twex);
                    }
                }
            }
            catch (System.Exception e)
            {
                _error = e.CreateExeptionMessage();
            }
        }
        #endregion

        /// <summary>
        /// Only the local element name is compared, so any namespace prefix matches. A ViaPoint
        /// marks the route point as intermediate through DbHelper, while a ShapingPoint leaves it
        /// unchanged.
        /// </summary>
        private void CheckExtensions(Gpx.v1_1.extensionsType extension, RouteWaypoint rwp)
        {
            if (extension?.Any == null) { return; } //no extensions

            foreach (var el in extension.Any)
            {
                if (el.Name?.LocalName == "ShapingPoint")
                {
                    //we have found Garmin's shaping point marker - may it be helpful
                }
                else if (el.Name?.LocalName == "ViaPoint")
                {
                    DbHelper.SetIntermediatePoint(rwp);
                }
            }
        }

        /// <summary>
        /// Reads child elements of any TrackPointExtension. When a tag appears more than once, the
        /// last value wins.
        /// </summary>
        private void CheckExtensions(Gpx.v1_1.extensionsType extension, Trackpoint trp)
        {
            if (extension?.Any == null) { return; } //no extensions

            foreach (var el in extension.Any)
            {
                if (el.Name?.LocalName == "TrackPointExtension")
                {
                    foreach (var subELement in el.Elements())
                    {
                        // The three temperature tag variants all write the same property.
                        if (subELement.Name.LocalName.EqualCaseInvariant("atemp") ||
                            subELement.Name.LocalName.EqualCaseInvariant("wtemp") ||
                            subELement.Name.LocalName.EqualCaseInvariant("temp"))
                        {
                            trp.Temperature = (float)subELement.Value.StringToDouble();
                        }
                        else if (subELement.Name.LocalName.StartsWithCaseInvariant("cad") &&
                            UInt16.TryParse(subELement.Value, out UInt16 u16))
                        {
                            trp.StepsPerMinute = u16;
                        }
                        else if ((subELement.Name.LocalName.EqualCaseInvariant("hr") ||
                            subELement.Name.LocalName.EqualCaseInvariant("hearthrate")) &&
                            UInt16.TryParse(subELement.Value, out UInt16 beats))
                        {
                            trp.HeartBeatsPerMinute = beats;
                        }
                        else if (subELement.Name.LocalName.EqualCaseInvariant("speed"))
                        {
                            // The extension speed is converted from m/s to km/h by the same factor
                            // as in the 1.0 reader.
                            trp.Speed = subELement.Value.StringToDouble() * 3.6; //gpx speed is value m/s
                        }
                        else if (subELement.Name.LocalName.EqualCaseInvariant("bearing") ||
                            subELement.Name.LocalName.EqualCaseInvariant("course"))
                        {
                            trp.Course = subELement.Value.StringToDouble();
                        }
                        else if (subELement.Name.LocalName.EqualCaseInvariant("depth"))
                        {
                            trp.Depth = subELement.Value.StringToDouble();
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Reads totals from a TrackExtension. Child names are compared exactly against the
        /// GarminNodeTags constants, and each value is parsed with StringToInt.
        /// </summary>
        private void CheckExtensions(Gpx.v1_1.extensionsType extension, Track tr)
        {
            if (extension?.Any == null) { return; } //no extensions

            foreach (var el in extension.Any)
            {
                if (el.Name?.LocalName == "TrackExtension")
                {
                    foreach (var subELement in el.Elements())
                    {
                        if (subELement.Name.LocalName == GarminNodeTags.EleGainLoss)
                        {
                            tr.AscentMeters = subELement.Value.StringToInt();
                        }
                        else if (subELement.Name.LocalName == GarminNodeTags.EleDescent)
                        {
                            tr.DescentMeters = subELement.Value.StringToInt();
                        }
                        else if (subELement.Name.LocalName == GarminNodeTags.Calories)
                        {
                            tr.Calories = subELement.Value.StringToInt();
                        }
                        else if (subELement.Name.LocalName == GarminNodeTags.AvgCadence)
                        {
                            tr.AvgCadence = subELement.Value.StringToInt();
                        }
                    }
                }
            }
        }

        private void Qv7Extensions()
        {
        }
    }
}
