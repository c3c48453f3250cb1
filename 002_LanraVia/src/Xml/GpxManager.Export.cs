/*
 * Turns in-memory waypoints, routes and tracks into a GPX 1.1 object graph and writes it to a
 * caller-supplied stream. The two public Export overloads sort each mark by type and pass it to
 * one of the ToGpx overloads. Each ToGpx overload maps one entity to its GPX element. The
 * resulting arrays are attached to a gpxType, which GpxDocument serializes over an
 * XmlStreamSource. Per-call state sits on the instance (the view model, the symbol-renaming
 * delegate and the running count), and the private helpers read it, so it must be set at the start
 * of each export before any ToGpx call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Xml.Serialization;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Geo;
using LanraVia.Xml.Gpx;
using LanraVia.Xml.Garmin.Extensions;
using LanraVia.Xml.Garmin.Extensions.Trip;

namespace LanraVia.Xml
{
    public partial class GpxManager
    {
        /// <summary>
        /// Number of GPX elements written by the latest export, counting waypoints, tracks and
        /// routes together; it stays 0 if nothing was saved.
        /// </summary>
        private int count;

        /// <summary>
        /// View model used to look up route waypoints and track segments when the caller does not
        /// supply them; each Export sets it before converting marks.
        /// </summary>
        private ViewModel _viewmodel;
        /// <summary>
        /// Optional mapping applied to every waypoint and route-point symbol on export; when null,
        /// the exported sym element stays null.
        /// </summary>
        private Func<String, String> _modifySymbolName = null;

        /// <summary>
        /// Exports marks that carry their own view model and preloaded data, and returns how many
        /// wpt, trk and rte elements were written. Types are tested with is, so subclasses also
        /// match, and Waypoint is tested before Track and Route. For example, 2 waypoints plus 1
        /// route, with includeroutetracks true and a navigation track present, return 4 (2 wpt, 1
        /// rte and 1 trk). A null stream writes nothing and returns 0, and this overload leaves the
        /// stream open.
        /// </summary>
        public int Export(System.IO.Stream resultstream, List<IMarkEx> marks, string creator, bool includeroutetracks, Func<String, String> modifysymbolname = null)
        {
            count = 0;

            _modifySymbolName = modifysymbolname;

            if (resultstream != null)
            {
                try
                {
                    var gpx = new Gpx.v1_1.gpxType();
                    gpx.creator = creator;

                    var wpts = new List<Gpx.v1_1.wptType>();
                    var trks = new List<Gpx.v1_1.trkType>();
                    var rtes = new List<Gpx.v1_1.rteType>();
                    foreach (var markex in marks)
                    {
                        // Each mark can carry a different view model, so the shared field is
                        // swapped per mark before any ToGpx helper that reads it.
                        _viewmodel = markex.Viewmodel;
                        IMark imark = markex.Mark;

                        if (imark is LanraVia.Db.Waypoint)
                        {
                            wpts.Add(ToGpx(imark as LanraVia.Db.Waypoint));
                        }
                        else if (imark is Track)
                        {
                            trks.Add(ToGpx(markex as TrackEx));
                        }
                        else if (imark is Route)
                        {
                            // Route points come from the RouteEx wrapper, so the view model is not
                            // queried for them here.
                            rtes.Add(ToGpx(imark as Route, (markex as RouteEx).RWPs));
                            if (includeroutetracks)
                            {
                                // The route's navigation track is appended as an extra trk. A
                                // failure inside it is swallowed, so the rte already added above
                                // is still exported.
                                AddGpxRouteTrack(imark as Route, trks);
                            }
                        }
                    }
                    // Empty arrays are not assigned, so element kinds with no members keep
                    // whatever gpxType gives them by default.
                    if (wpts.Count > 0)
                    {
                        gpx.wpt = wpts.ToArray();
                    }
                    if (trks.Count > 0)
                    {
                        gpx.trk = trks.ToArray();
                    }
                    if (rtes.Count > 0)
                    {
                        gpx.rte = rtes.ToArray();
                    }

                    Sources.XmlStreamSource source = new Sources.XmlStreamSource(resultstream);
                    if (source != null)
                    {
                        GpxDocument doc = new GpxDocument(source);
                        if (doc != null)
                        {
                            doc.Gpx = gpx;
                            doc.Save();
                            doc.Close();
                            // The count is set only after Save and Close return, so a failed write
                            // leaves it at 0 or rethrows.
                            count = wpts.Count + trks.Count + rtes.Count;
                        }
                        source.Close();
                    }
                }
                catch (System.Exception e)
                {
                    throw e;
                }
            }
            return count;
        }


        /// <summary>
        /// Exports plain marks through the supplied view model, writes a fixed creator string, and
        /// always adds each route's navigation track. Types are compared with GetType, so only
        /// exact Waypoint, Route and Track instances are exported and other subclasses are skipped
        /// silently. The symbol delegate is not reset here, so the value from an earlier call of
        /// the other overload still applies. Unlike the other overload, this one disposes the
        /// stream, and it reports the count through the callback even when the stream is null (then
        /// 0).
        /// </summary>
        public int Export(System.IO.Stream resultstream, List<IMark> marks, ViewModel _viewmodel, Action<int> reportcount)
        {
            count = 0;

            if (resultstream != null)
            {
                try
                {
                    this._viewmodel = _viewmodel;
                    var gpx = new Gpx.v1_1.gpxType();
                    gpx.creator = "drasaza";

                    var wpts = new List<Gpx.v1_1.wptType>();
                    var trks = new List<Gpx.v1_1.trkType>();
                    var rtes = new List<Gpx.v1_1.rteType>();
                    foreach (var imark in marks)
                    {
                        var mytype = imark.GetType();
                        if (mytype == typeof(Waypoint))
                        {
                            wpts.Add(ToGpx(imark as Waypoint));
                        }
                        if (mytype == typeof(Route))
                        {
                            // Passing null route points makes ToGpx fetch them from the view model
                            // set just above.
                            rtes.Add(ToGpx(imark as Route, null));
                            AddGpxRouteTrack(imark as Route, trks);
                        }
                        if (mytype == typeof(Track))
                        {
                            trks.Add(ToGpx(imark as Track));
                        }
                    }
                    if (wpts.Count > 0)
                    {
                        gpx.wpt = wpts.ToArray();
                    }
                    if (trks.Count > 0)
                    {
                        gpx.trk = trks.ToArray();
                    }
                    if (rtes.Count > 0)
                    {
                        gpx.rte = rtes.ToArray();
                    }

                    Sources.XmlStreamSource source = new Sources.XmlStreamSource(resultstream);
                    if (source != null)
                    {
                        GpxDocument doc = new GpxDocument(source);
                        if (doc != null)
                        {
                            doc.Gpx = gpx;
                            doc.Save();
                            doc.Close();
                            count = wpts.Count + trks.Count + rtes.Count;
                        }
                        source.Close();
                    }
                }
                catch (System.Exception e)
                {
                    throw e;
                }
                resultstream.Dispose();
            }
            if (reportcount != null)
            {
                reportcount(count);
            }
            return count;
        }

        /// <summary>
        /// Wraps the route's navigation track into one Segment and emits it as a single-segment trk
        /// named after the route. Routes without a navigation track add nothing. Any exception
        /// during conversion is ignored, so that route simply gets no track.
        /// </summary>
        private void AddGpxRouteTrack(Route rt, List<Gpx.v1_1.trkType> g_trs)
        {
            try
            {
                if (rt.Navitrack != null)
                {
                    var gpx_trk = new Gpx.v1_1.trkType { name = rt.Name, trkseg = new Gpx.v1_1.trksegType[1] };
                    Segment trk = new Segment(rt.Navitrack);
                    gpx_trk.trkseg[0] = new Gpx.v1_1.trksegType();
                    gpx_trk.trkseg[0].trkpt = new Gpx.v1_1.wptType[trk.Count];
                    for (int i = 0; i < trk.Count; i++)
                    {
                        gpx_trk.trkseg[0].trkpt[i] = ToGpx(trk[i] as Trackpoint);
                    }

                    g_trs.Add(gpx_trk);
                }
            }
            catch (System.Exception)
            {
            }

        }

        /// <summary>
        /// Builds an rte from a route, using the given points or, when null, the ones the current
        /// view model holds for that route. The result keeps the points in the order they are
        /// enumerated.
        /// </summary>
        private Gpx.v1_1.rteType ToGpx(Route rt, List<RouteWaypoint> routewps = null)
        {
            var gpx_rt = new Gpx.v1_1.rteType { name = rt.Name, cmt = rt.Info };
            IEnumerable<RouteWaypoint> rwps = routewps == null ? _viewmodel.GetRouteWaypoints(rt) : routewps;

            var g_rwps = new List<Gpx.v1_1.wptType>();
            foreach (var rwp in rwps)
            {
                g_rwps.Add(ToGpx(rwp));
            }
            gpx_rt.rtept = g_rwps.ToArray();
            return gpx_rt;
        }

        /// <summary>
        /// Builds a trk with one trkseg per segment returned by the view model, copying points in
        /// order. Each point goes through the Trackpoint conversion, so a segment element that is
        /// not a Trackpoint reaches it as null.
        /// </summary>
        private Gpx.v1_1.trkType ToGpx(Track tr)
        {
            var gpx_trk = new Gpx.v1_1.trkType { name = tr.Name, cmt = tr.Info };

            Segments segments = _viewmodel.GetSegments(tr);
            gpx_trk.trkseg = new Gpx.v1_1.trksegType[segments.Count];
            for (int i = 0; i < segments.Count; i++)
            {
                Segment segment = segments[i];
                gpx_trk.trkseg[i] = new Gpx.v1_1.trksegType();
                gpx_trk.trkseg[i].trkpt = new Gpx.v1_1.wptType[segment.Count];
                for (int j = 0; j < segment.Count; j++)
                {
                    gpx_trk.trkseg[i].trkpt[j] = ToGpx(segment[j] as Trackpoint);
                }
            }
            return gpx_trk;
        }

        /// <summary>
        /// Same mapping as the Track overload, but the segments come from the TrackEx wrapper
        /// instead of the view model.
        /// </summary>
        private Gpx.v1_1.trkType ToGpx(TrackEx trex)
        {
            var gpx_trk = new Gpx.v1_1.trkType { name = (trex.Mark as Track).Name, cmt = (trex.Mark as Track).Info };

            Segments segments = trex.Track;
            gpx_trk.trkseg = new Gpx.v1_1.trksegType[segments.Count];
            for (int i = 0; i < segments.Count; i++)
            {
                Segment segment = segments[i];
                gpx_trk.trkseg[i] = new Gpx.v1_1.trksegType();
                gpx_trk.trkseg[i].trkpt = new Gpx.v1_1.wptType[segment.Count];
                for (int j = 0; j < segment.Count; j++)
                {
                    gpx_trk.trkseg[i].trkpt[j] = ToGpx(segment[j] as Trackpoint);
                }
            }
            return gpx_trk;
        }

        /// <summary>
        /// Elevation is written only when nonzero, so a point at exactly 0 m is exported without
        /// ele. Time is written only for years after 2000. Time is rebuilt from its components,
        /// which drops fractions of a second and sets the DateTime Kind to Unspecified (for
        /// example, 12:30:45.678 becomes 12:30:45).
        /// </summary>
        private Gpx.v1_1.wptType ToGpx(Trackpoint trp)
        {
            var gpx_wpt = new Gpx.v1_1.wptType()
            {
                cmt = trp.Info,
                lat = (decimal)trp.Lat,
                lon = (decimal)trp.Lon,
            };

            gpx_wpt.eleSpecified = trp.Alt != 0;
            if (gpx_wpt.eleSpecified) { gpx_wpt.ele = (decimal)trp.Alt; }
            gpx_wpt.timeSpecified = (trp.Datetime.Year > 2000);
            if (gpx_wpt.timeSpecified)
            {
                gpx_wpt.time = new DateTime(trp.Datetime.Year, trp.Datetime.Month, trp.Datetime.Day, trp.Datetime.Hour, trp.Datetime.Minute, trp.Datetime.Second);
            }
            return gpx_wpt;
        }

        /// <summary>
        /// Unlike track points, a waypoint's time is copied as is, keeping sub-second precision and
        /// Kind; the elevation and year-2000 rules match the track-point overload.
        /// </summary>
        private Gpx.v1_1.wptType ToGpx(Waypoint wp)
        {
            var gpx_wpt = new Gpx.v1_1.wptType()
            {
                name = wp.Name,
                cmt = wp.Info,
                lat = (decimal)wp.Lat,
                lon = (decimal)wp.Lon,
                sym = _modifySymbolName?.Invoke(wp.Symbol),
            };
            gpx_wpt.eleSpecified = wp.Alt != 0;
            if (gpx_wpt.eleSpecified) { gpx_wpt.ele = (decimal)wp.Alt; }
            gpx_wpt.timeSpecified = (wp.Datetime.Year > 2000);
            if (gpx_wpt.timeSpecified)
            {
                gpx_wpt.time = wp.Datetime;
            }
            return gpx_wpt;
        }

        /// <summary>
        /// Tags each route point with a Garmin extension: intermediate points get ShapingPoint,
        /// relevant non-intermediate points get ViaPoint, and all others get ShapingPoint.
        /// </summary>
        private Gpx.v1_1.wptType ToGpx(RouteWaypoint wp)
        {
            var gpx_rwpt = new Gpx.v1_1.wptType()
            {
                name = wp.Name,
                cmt = wp.Info,
                lat = (decimal)wp.Lat,
                lon = (decimal)wp.Lon,
                sym = _modifySymbolName?.Invoke(wp.Symbol),
            };
            if (wp.IsIntermediatePoint)
            {
                AddExtension(gpx_rwpt, new ShapingPointExtension_t(), GarminNodeTags.Version, GarminNodeTags.URL);
            }
            else if (wp.IsRelevant)
            {
                AddExtension(gpx_rwpt, new ViaPointExtension_t(), GarminNodeTags.Version, GarminNodeTags.URL);
            }
            else
            {
                AddExtension(gpx_rwpt, new ShapingPointExtension_t(), GarminNodeTags.Version, GarminNodeTags.URL);
            }

            gpx_rwpt.eleSpecified = wp.Alt != 0;
            if (gpx_rwpt.eleSpecified) { gpx_rwpt.ele = (decimal)wp.Alt; }
            gpx_rwpt.timeSpecified = (wp.Datetime.Year > 2000);
            if (gpx_rwpt.timeSpecified) { gpx_rwpt.time = wp.Datetime; }

            return gpx_rwpt;
        }

        /// <summary>
        /// Adds nothing on iOS. Otherwise it creates an empty extensions container on first use, so
        /// the list-based overload below always receives a non-null Any array.
        /// </summary>
        private void AddExtension<T>(Gpx.v1_1.wptType wp, T data, string ns_prefix, string ns_address)
        {
            if (PlatformDependant.IsIOS) { return; }
            if (wp.extensions == null) { wp.extensions = new Gpx.v1_1.extensionsType() { Any = new System.Xml.Linq.XElement[0] }; }
            AddExtension(wp.extensions, data, ns_prefix, ns_address);
        }

        /// <summary>
        /// Serializes data with the given namespace prefix, parses the result into an XElement and
        /// appends it to extensions.Any. If serializing or parsing throws, the array is reassigned
        /// with its previous contents and nothing is added.
        /// </summary>
        private void AddExtension<T>(Gpx.v1_1.extensionsType extensions, T data, string ns_prefix, string ns_address)
        {
            List<System.Xml.Linq.XElement> tlist = extensions.Any.ToList();
            try
            {
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                ns.Add(ns_prefix, ns_address);

                System.Xml.Linq.XElement xel = System.Xml.Linq.XElement.Parse(HelperX.SerialiseXmlString(data, ns));
                tlist.Add(xel);
            }
            catch (System.Exception) { }

            extensions.Any = tlist.ToArray();
        }

    }
}
