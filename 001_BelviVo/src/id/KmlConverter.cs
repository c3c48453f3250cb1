/*
 * Converts the program's marks to and from KML and KMZ files. Export walks a list of waypoint,
 * track and route marks and turns each into SharpKml placemarks inside one folder. For KMZ output
 * it renders each waypoint's icon to PNG and packs the image into the archive. Import parses a KML
 * or KMZ stream and reads any KMZ images into a lookup. It then flattens all placemarks, sorts
 * them by name and appends new waypoint or track marks to a shared list. That list is read back
 * through GetMarks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Geo;
using SharpKml.Base;
using SharpKml.Dom;
using SharpKml.Engine;

namespace id {
    public partial class KmlConverter {
        public string Error { get; }
        /// <summary>
        /// Returns the live list itself, so marks from every Import call on this instance build up
        /// in it.
        /// </summary>
        public List<IMarkEx> GetMarks() => marks;

        /// <summary>
        /// Images from the KMZ being imported, keyed by their entry path inside the archive; null
        /// while a plain KML is imported.
        /// </summary>
        private Dictionary<string, byte[]> rm;
        private List<IMarkEx> marks;
        private object store;

        public KmlConverter() {
            marks = new List<IMarkEx>();
        }
        /// <summary>
        /// Writes the marks to filename and returns the number of top-level features in the output
        /// folder. A route counts once because its folder is one feature, so one waypoint, one
        /// track and one route with three stations returns 3. Marks of any other type are skipped.
        /// </summary>
        public int Export(string filename, List<IMarkEx> marks, string creator)
        {
            var numberOfMarkSaved = 0;
            try
            {
                var kml = new Kml();
                var doc = new Folder
                {
                    Name = "id-Marken",
                    Description = new Description() { Text = "Im ID-Programm angelegten Markierungen: \nID-Version: " + creator }
                };
                Dictionary<string, byte[]> files = null;
                // Only a lowercase ".kmz" ending selects archive output; any other name is written
                // as plain KML.
                var isKmz = filename.EndsWith(".kmz");

                // Stays null for plain KML, which is harmless because IconStyleToStyle only
                // touches the dictionary when isKmz is true.
                if (isKmz) files = new Dictionary<string, byte[]>();


                foreach (var m in marks)
                {
                    if (m is LanraVia.Db.WaypointEx)
                        doc.AddFeature(WaypointToPlacemark(m.Mark, isKmz, files));
                    else if (m is LanraVia.Db.TrackEx)
                        doc.AddFeature(SegmentsToPlacemark(m.Mark, (m as LanraVia.Db.TrackEx).Track));
                    else if (m is RouteEx)
                    {
                        // Each route gets its own subfolder holding its line placemark followed by
                        // one point placemark per station.
                        var subRouteFolder = new Folder { Name = @"Route: " + m.Mark.Name };
                        doc.AddFeature(subRouteFolder);
                        subRouteFolder.AddFeature(SegmentsToPlacemark(m.Mark, (m as RouteEx).Track));
                        foreach (var w in (m as RouteEx).JustStations())
                            subRouteFolder.AddFeature(WaypointToPlacemark(w, isKmz, files));
                    }
                }

                kml.Feature = doc;

                // Each collected icon is added under its generated name so the relative icon links
                // written by IconStyleToStyle resolve inside the archive.
                var myFile = KmlFile.Create(kml, false);
                if (isKmz)
                {
                    var kmzFile = KmzFile.Create(myFile);
                    foreach (var f in files)
                        using (var imageStream = new MemoryStream(f.Value))
                        {
                            kmzFile.AddFile(f.Key, f.Value);
                        }

                    using (var fileStream = File.Create(filename))
                        kmzFile.Save(fileStream);
                }
                else
                    using (var fileStream = File.Create(filename))
                        myFile.Save(fileStream);

                numberOfMarkSaved = doc.Features.Count();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return numberOfMarkSaved;
        }

        /// <summary>
        /// Builds a point placemark from the mark's latitude, longitude and altitude, and attaches
        /// an icon style for it.
        /// </summary>
        private Placemark WaypointToPlacemark(IMark m, bool isKmz, Dictionary<string, byte[]> imageList)
        {
            var mp = m as IMarkPoint;
            var wpp = new Placemark
            {
                Geometry = new Point { Coordinate = new Vector(mp.Lat, mp.Lon, mp.Alt) },
                Name = m.Name,
                Description = new Description() { Text = m.Info }
            };

            wpp.AddStyle(IconStyleToStyle(m as IMarkStyle, isKmz, imageList));
            return wpp;
        }

        /// <summary>
        /// Puts every segment in a MultipleGeometry as its own tessellated LineString, so a track
        /// with gaps keeps them as separate lines. A track with no segments gives an empty
        /// geometry.
        /// </summary>
        private Placemark SegmentsToPlacemark(IMark t, Segments segments)
        {
            MultipleGeometry mg = new MultipleGeometry();

            LineString l;
            foreach (var seg in segments)
            {
                var coordinatesCollection = new CoordinateCollection();
                foreach (var p in seg)
                    coordinatesCollection.Add(CoordToVektor(p.Coordinate));

                LineString ls = new LineString();
                ls.Tessellate = true;
                ls.Coordinates = coordinatesCollection;
                l = ls;

                mg.AddGeometry(l);
            }

            var gpx = new Placemark();
            gpx.Geometry = mg;
            gpx.Name = t.Name;
            gpx.Description = new Description() { Text = t.Info };
            gpx.AddStyle(StyleToStyle(t as IMarkStyle));

            return gpx;
        }

        /// <summary>
        /// SetDefaultStyle(false) runs before Color1 and Size1 are read, so the line colour and
        /// width come from the mark's style after that call.
        /// </summary>
        private Style StyleToStyle(IMarkStyle ts)
        {
            ts.SetDefaultStyle(false);
            var lineStyle = new LineStyle()
            {
                Color = getColor(ts.Color1),
                Width = ts.Size1.StyleSizeToLinePixel(),
            };
            return new Style { Line = lineStyle };
        }

        /// <summary>
        /// In KMZ mode the icon is the mark's own rendered bitmap and is linked relatively.
        /// Otherwise a public Google paddle icon is linked: red stars for route waypoints and a red
        /// circle for all other marks.
        /// </summary>
        private Style IconStyleToStyle(IMarkStyle ms, bool isKmz, Dictionary<string, byte[]> imageList)
        {
            ms.SetDefaultStyle(false);
            Uri uri;
            if (isKmz)
            {
                var image = BelviVo.UI.EtoHelper.ToBytes(BelviVo.QvxApp.StyleFactory.GetBitmap(ms, 0), Eto.Drawing.ImageFormat.Png);
                // Icon entry names in the KMZ are the first 30 characters of the style string plus
                // ".png". Marks with the same style therefore share one image entry, and the last
                // one written replaces the earlier ones. A shorter style string is used whole.
                var imagename = (new string(ms.GetStyleToString().Take(30).ToArray()) + ".png");
                imageList[imagename] = image;
                uri = new Uri(imagename, UriKind.Relative);
            }
            else
                uri = new Uri((ms is RouteWaypoint) ? "http://maps.google.com/mapfiles/kml/paddle/red-stars.png" : "http://maps.google.com/mapfiles/kml/paddle/red-circle.png");

            // A colour of 0 is replaced by pure red, so an unset colour still gives a visible
            // tint.
            var color = ms.Color1 == 0 ? HelperX.Rgb2Color(255, 0, 0) : ms.Color1;
            var iconStyle = new IconStyle
            {
                Color = getColor(color),
                Icon = new IconStyle.IconLink(uri)
            };
            return new Style
            {
                Icon = iconStyle
            };
        }

        private Vector CoordToVektor(Coordinate c) { return new Vector(c.Latitude, c.Longitude, c.Altitude); }

        /// <summary>
        /// Reorders the four components returned by Color2Argb for the Color32 constructor, passing
        /// the fourth array element first.
        /// </summary>
        private Color32 getColor(int c) { var rgba = HelperX.Color2Argb(c); return new Color32(rgba[3], rgba[0], rgba[1], rgba[2]); }



        //Import

        public async Task Import(Stream filestream, bool iskmz)
        {
            // The stream is disposed when the import ends, whichever branch reads it.
            using (filestream)
            {
                if (filestream == null) return;

                string kml;
                KmlFile file = null;
                // Reset first so images from an earlier KMZ import cannot be matched against this
                // file's icon links.
                rm = null;
                kml = string.Empty;
                if (iskmz)
                {
                    var kmzFile = KmzFile.Open(filestream);
                    // Images must be loaded before the KML text is parsed, because
                    // CreateIconStyleAsync looks icon links up in rm.
                    GetRasterFiles(kmzFile);
                    kml = kmzFile.ReadKml();
                }
                else
                {
                    using (var sr = new StreamReader(filestream))
                        kml = sr.ReadToEnd();
                }

                var p = new Parser();
                p.ParseString(kml, false);
                file = KmlFile.Create(p.Root, true);

                await LoadKmlFile(file);
            }
        }

        /// <summary>
        /// Collects the file's shared Style and StyleMapCollection entries and resolves each
        /// placemark's style URL against them through CreateStyle. Each point, line string or
        /// multi-geometry placemark then becomes a mark appended to marks.
        /// </summary>
        private async Task LoadKmlFile(KmlFile file)
        {
            var list2 = file.Styles.Where(s => s is Style).ToList();

            var list = file.Styles.Where(s => s is StyleMapCollection).ToList();

            var kk = file.Root as Kml;

            if (kk != null)
            {
                var placemarks = new List<Placemark>();
                AddPlacemarks(kk.Feature, placemarks);

                // Sorting uses culture-aware string comparison and puts null names first, so the
                // import order does not follow the document order.
                placemarks.Sort((x, y) => string.Compare(x.Name, y.Name));

                foreach (var pl in placemarks)
                {
                    var mg = pl.StyleUrl;
                    var s = CreateStyle(mg, list2, list);
                    if (pl.Geometry as Point != null)
                    {
                        var p = pl.Geometry as Point;
                        Waypoint w = new Waypoint
                        {
                            Lat = p.Coordinate.Latitude,
                            Lon = p.Coordinate.Longitude,
                            Alt = p.Coordinate.Altitude ?? 0,
                            Name = pl.Name,
                            Info = pl.Description?.Text
                        };

                        await CreateIconStyleAsync(w, s, pl.Styles);
                        var wp = new WaypointEx(w, null);
                        marks.Add(wp);
                    }
                    else if (pl.Geometry as LineString != null)
                    {
                        Track t = new Track()
                        {
                            Name = pl.Name,
                            Info = pl.Description?.Text
                        };

                        await CreateLineStyleAsync(t, s, pl.Styles);

                        var mg2 = pl.Geometry as LineString;

                        // A single LineString gives a track with exactly one segment.
                        var singleseg = new Segment();
                        var segs = new Segments();
                        segs.Add(singleseg);

                        foreach (var c in mg2.Coordinates)
                            singleseg.Add(new Trackpoint
                                { Lat = c.Latitude, Lon = c.Longitude, Alt = c.Altitude ?? 0 });

                        TrackEx te = new TrackEx(t, null);
                        te.Track = segs;

                        marks.Add(te);
                    }
                    else if (pl.Geometry as MultipleGeometry != null)
                    {
                        Track t = new Track()
                        {
                            Name = pl.Name,
                            Info = pl.Description?.Text
                        };

                        await CreateLineStyleAsync(t, s, pl.Styles);

                        var mg2 = pl.Geometry as MultipleGeometry;

                        var segs = new Segments();

                        foreach (var seg in mg2.Geometry.OfType<LineString>())
                        {
                            // Only the line strings of a MultiGeometry are read; its points and
                            // polygons are skipped. Placemarks with any other geometry type are
                            // skipped without a message.
                            var singleseg = SegmentFromCoordinates(seg.Coordinates);
                            segs.Add(singleseg);
                        }

                        TrackEx te = new TrackEx(t, null);
                        te.Track = segs;

                        marks.Add(te);
                    }
                }
            }
        }

        private Segment SegmentFromCoordinates(CoordinateCollection coordinates)
        {
            var segment = new Segment();
            foreach (var c in coordinates)
                segment.Add(new Trackpoint { Lat = c.Latitude, Lon = c.Longitude, Alt = c.Altitude ?? 0 });
            return segment;
        }

        /// <summary>
        /// A resolved shared style wins over inline styles. Otherwise only the first inline
        /// selector is used, and only if it is a Style. An icon whose link matches a KMZ entry
        /// exactly, including case, is stored as Base64 image data. Any other non-empty link is
        /// stored as text, and if it is a web URL the icon is then loaded through
        /// LoadWebIconAsBase64.
        /// </summary>
        private async Task CreateIconStyleAsync(IMarkStyle markstyle, Style globalstyle, IEnumerable<StyleSelector> localstyles)
        {
            var iconstyle = globalstyle?.Icon ?? (localstyles.FirstOrDefault() as Style)?.Icon;

            if (iconstyle != null)
            {
                var uri = iconstyle.Icon?.Href;
                if (uri == null) return;

                if (rm != null)
                {
                    byte[] blob;
                    if (rm.TryGetValue(uri.OriginalString, out blob))
                    {
                        markstyle.Symbol = blob.ArrayToBase64String();
                        // Flagstyle 1 is set for icon styles here and Flagstyle 2 for line styles
                        // in CreateLineStyleAsync.
                        markstyle.Flagstyle = 1;
                        return;
                    }
                }

                if (String.IsNullOrEmpty(uri.OriginalString) == false)
                {
                    markstyle.Symbol = uri.OriginalString;
                    markstyle.Flagstyle = 1;

                    if (markstyle.Symbol.IsWebUrl())
                        await MarkStyleFactory<string>.LoadWebIconAsBase64(markstyle);
                }
            }
        }

        /// <summary>
        /// Uses the same shared-first, then first-inline lookup as CreateIconStyleAsync, and leaves
        /// the mark's style untouched when no line style is found.
        /// </summary>
        private async Task CreateLineStyleAsync(IMarkStyle markstyle, Style globalstyle, IEnumerable<StyleSelector> localstyles)
        {
            var metroStyle = globalstyle?.Line ?? (localstyles.FirstOrDefault() as Style)?.Line;

            if (metroStyle != null)
            {
                markstyle.Color1 = GetAsRgb(metroStyle.Color);
                // The second colour is always set to an all-zero ARGB value, whatever the file
                // holds.
                markstyle.Color2 = HelperX.Argb2Color(0, 0, 0, 0);
                // A missing width falls back to a style size of 100; a given width is converted
                // from pixels with LinePixelToStyleSize.
                markstyle.Size1 = metroStyle.Width.HasValue ? ((float)metroStyle.Width.Value).LinePixelToStyleSize() : 100;

                markstyle.Flagstyle = 2;
            }
        }

        private int GetAsRgb(SharpKml.Base.Color32? c)
        {
            // A missing KML colour maps to 0.
            if (c.HasValue == false) return 0;
            var cc = c.Value;
            return HelperX.Argb2Color(cc.Alpha, cc.Red, cc.Green, cc.Blue);
        }

        /// <summary>
        /// Recurses depth first through folders and documents, collecting placemarks in document
        /// order. A placemark ends the descent, and features that are neither placemarks nor
        /// containers are ignored.
        /// </summary>
        private void AddPlacemarks(SharpKml.Dom.Feature f, List<Placemark> liste)
        {
            Placemark p = f as Placemark;
            if (p != null)
            {
                liste.Add(p);

                return;
            }

            Container c = f as Container;
            if (c != null)
                foreach (Feature sf in c.Features)
                    AddPlacemarks(sf, liste);
        }


        /// <summary>
        /// Reads every archive entry not ending in ".kml" (case-insensitive) into rm under its full
        /// entry path, which is the form an icon link must have to match in CreateIconStyleAsync.
        /// </summary>
        private void GetRasterFiles(KmzFile kmzFile)
        {
            var files = kmzFile.Files.ToList();
            rm = new Dictionary<string, byte[]>();
            foreach (var f in files)
            {
                if (!f.EndsWithCaseInvariant(".kml"))
                {
                    var a = kmzFile.ReadFile(f);
                    rm.Add(f, a);
                }
            }
        }

    }
}
