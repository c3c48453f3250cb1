/*
 * Converts the program's marks to and from KML and KMZ files with SharpKml. Export turns each
 * waypoint, track or route into placemarks under one root folder; when writing KMZ it also renders
 * each icon style to PNG and packs those images into the archive. Import through lnz reads the KML
 * text, either directly or from a KMZ whose other files are first loaded into imagesDb, then
 * flattens the placemarks, sorts them by name and turns points and lines into waypoints and
 * tracks. lnz sets imagesDb and layoutDirectory before ImportKml runs, and the icon lookup reads
 * both. Imported marks are appended to importedMarks and read back through JBe; the list is not
 * cleared between imports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using SharpKml.Base;
using SharpKml.Dom;
using SharpKml.Engine;
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Geo;

namespace cq
{
    public partial class KmlExporter
    {
        private string error;
        private List<IMarkEx> importedMarks;
        private object reserved;
        /// <summary>
        /// Maps each file path inside the last opened KMZ to its bytes. It is null after a plain
        /// KML import, so icon lookup skips it.
        /// </summary>
        private Dictionary<string, byte[]> imagesDb;
        /// <summary>
        /// The directory of the imported source file. Icon paths that do not exist as given are
        /// resolved against it.
        /// </summary>
        private string layoutDirectory;

        public KmlExporter()
        {
            importedMarks = new List<IMarkEx>();
        }

        /// <summary>
        /// Returns the number of top-level features in the root folder, which is one per waypoint,
        /// track or route; marks of any other type are skipped. For example, two waypoints plus one
        /// route with three stations gives 3, because the route's line and stations sit inside a
        /// single folder.
        /// </summary>
        public int Export(string filename, List<IMarkEx> marks, string creator)
        {
            var count = 0;

            try
            {
                var kml = new Kml();
                var rootfolder = new SharpKml.Dom.Folder { Name = "GISChannel", Description = new SharpKml.Dom.Description { Text = "Exported from " + creator } };
                Dictionary<string, byte[]> images = null;
                // The suffix test is case-sensitive, so only a lowercase .kmz writes an archive.
                // The images dictionary exists only in that case and is only written to when isKmz
                // is true.
                var isKmz = filename.EndsWith(".kmz");
                if (isKmz)
                    images = new Dictionary<string, byte[]>();

                foreach (var mark in marks)
                {
                    if (mark is WaypointEx)
                        rootfolder.AddFeature(ConvertWaypointToKml(mark.Mark, isKmz, images));
                    else if (mark is TrackEx)
                        rootfolder.AddFeature(ConvertTrackToKml(mark.Mark, (mark as TrackEx).Track));
                    else if (mark is RouteEx)
                    {
                        // A route becomes a subfolder holding its line placemark first, followed
                        // by one icon placemark per station.
                        var folder = new SharpKml.Dom.Folder { Name = "Route " + mark.Mark.Name };
                        rootfolder.AddFeature(folder);
                        folder.AddFeature(ConvertTrackToKml(mark.Mark, (mark as RouteEx).Track));
                        foreach (var w in (mark as RouteEx).JustStations())
                            folder.AddFeature(ConvertWaypointToKml(w, isKmz, images));
                    }
                }
                kml.Feature = rootfolder;

                KmlFile file = KmlFile.Create(kml, false);

                if (isKmz)
                {
                    // Images are added under the same relative names that the icon hrefs use, so
                    // viewers resolve them inside the archive.
                    var kmzFile = KmzFile.Create(file);

                    //add all images into kmz-file
                    foreach (var image in images)
                        using (var ms = new MemoryStream(image.Value))
                            kmzFile.AddFile(image.Key, image.Value); //important: relative path!

                    using (Stream stream = File.Create(filename))
                        kmzFile.Save(stream);
                }
                else
                    using (Stream stream = File.Create(filename))
                        file.Save(stream);

                count = rootfolder.Features.Count();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return count;
        }

        /// <summary>
        /// Assumes the mark also implements IMarkPoint; the Vector takes latitude, longitude,
        /// altitude in that order.
        /// </summary>
        private SharpKml.Dom.Placemark ConvertWaypointToKml(IMark us, bool convertImages, Dictionary<string, byte[]> images)
        {
            var point = us as IMarkPoint;
            var way = new SharpKml.Dom.Placemark { Geometry = new SharpKml.Dom.Point { Coordinate = new Vector(point.Lat, point.Lon, point.Alt) } };
            way.Name = us.Name;
            way.Description = new SharpKml.Dom.Description { Text = us.Info };
            way.AddStyle(GetStyle(us as IMarkStyle, convertImages, images));

            return way;
        }

        /// <summary>
        /// Each segment becomes its own LineString inside one MultipleGeometry, so breaks between
        /// segments survive the export. An empty Segments yields an empty MultipleGeometry. The
        /// style comes from the line-only GetStyle overload.
        /// </summary>
        private SharpKml.Dom.Placemark ConvertTrackToKml(IMark us, LanraVia.Geo.Segments segments)
        {
            LineString kmlline;

            var multi = new SharpKml.Dom.MultipleGeometry();
            foreach (var seg in segments)
            {
                kmlline = new LineString { Tessellate = true, Coordinates = new CoordinateCollection() };
                foreach (var trackpoint in seg)
                    kmlline.Coordinates.Add(ConvertCoordinateToVector(trackpoint.Coordinate));
                multi.AddGeometry(kmlline);
            }

            var way = new SharpKml.Dom.Placemark();
            way.Geometry = multi;
            way.Name = us.Name;
            way.Description = new SharpKml.Dom.Description { Text = us.Info };
            way.AddStyle(GetStyle(us as IMarkStyle));

            return way;
        }

        /// <summary>
        /// Builds an icon style for waypoints. For KMZ output the bitmap is embedded under a name
        /// derived from the style; otherwise the href points to one of two fixed relative image
        /// paths.
        /// </summary>
        private SharpKml.Dom.Style GetStyle(IMarkStyle mstyle, bool convertImages, Dictionary<string, byte[]> images)
        {
            // Defaults are applied to the style before its color and symbol are read below.
            StyleExtensions.SetDefaultStyle(mstyle, false);

            // Get icon as url or binary and add to icon style
            Uri imgpath;
            if (convertImages)
            {
                var bytes = BelviVo.UI.EtoHelper.ToByteArray(BelviVo.QvxApp.StyleFactory.GetBitmap(mstyle, 0f, ""), Eto.Drawing.ImageFormat.Png);
                // Marks with identical styles get the same key. The second such waypoint only
                // overwrites the same entry, so the archive holds one PNG per distinct style.
                var path = new string(mstyle.GetStyleToString().Take(30).ToArray()) + ".png"; // HashCode() is dynamically with every run, so ToString()
                images[path] = bytes;

                imgpath = new Uri(path, UriKind.Relative);
            }
            else
                imgpath = new Uri(mstyle as RouteWaypoint == null ? "files/images/symbol1.png" : "files/images/waypoint1.png", UriKind.Relative);

            var color = mstyle.Color1 == 0 ? HelperX.Rgb2Color(255, 0, 0) : mstyle.Color1; // Red point if no color

            var icon = new SharpKml.Dom.IconStyle { Color = ConvertColorToKmlColor(color), Icon = new SharpKml.Dom.IconStyle.IconLink(imgpath) };

            return new SharpKml.Dom.Style() { Icon = icon };
        }

        /// <summary>
        /// Builds a line style for tracks and routes. Color1 becomes the line color and Size1 is
        /// converted to a pixel width.
        /// </summary>
        private SharpKml.Dom.Style GetStyle(IMarkStyle mstyle)
        {
            StyleExtensions.SetDefaultStyle(mstyle, false);

            // Line style
            var kmllinestyle = new SharpKml.Dom.LineStyle { Color = ConvertColorToKmlColor(mstyle.Color1), Width = mstyle.Size1.StyleSizeToLinePixel() };

            return new SharpKml.Dom.Style() { Line = kmllinestyle };
        }

        /// <summary>
        /// A line style on the resolved global style takes precedence. Otherwise the placemark's
        /// first inline selector is used, and only if it is a Style. If neither has a line, the
        /// track keeps its existing style values.
        /// </summary>
        private async Task GetLinestyleFromGlobalstyle(IMarkStyle markstyle, SharpKml.Dom.Style globalstyle, IEnumerable<StyleSelector> localstyles)
        {
            // Try global style first, then local style
            var linestyle = globalstyle?.Line;
            if (linestyle == null)
                linestyle = (localstyles.FirstOrDefault() as SharpKml.Dom.Style)?.Line;

            if (linestyle != null)
            {
                markstyle.Color1 = ConvertKmlColorToColor(linestyle.Color);
                markstyle.Color2 = HelperX.Argb2Color(0, 0, 0, 0);
                // A missing KML width maps to size 100.
                markstyle.Size1 = linestyle.Width.HasValue ? ((float)linestyle.Width.Value).LinePixelToStyleSize() : 100;
                markstyle.Flagstyle = 2; // Hide line marker fill border
            }
        }

        /// <summary>
        /// Icon lookup tries three sources in turn: an image embedded in the KMZ with exactly the
        /// href as its key, then a web URL loaded as base64, then a file path. For example, href
        /// "icons/a.png" with a matching archive entry stores that entry's bytes as base64.
        /// </summary>
        private async Task GetMarkstyleFromGlobalstyle(IMarkStyle markstyle, SharpKml.Dom.Style globalstyle, IEnumerable<StyleSelector> localstyles)
        {
            // Try global style first, then local style
            var iconstyle = globalstyle?.Icon;
            if (iconstyle == null)
                iconstyle = (localstyles.FirstOrDefault() as SharpKml.Dom.Style)?.Icon;
            if (iconstyle == null)
                return;

            var imgpath = iconstyle.Icon?.Href;
            if (imgpath == null)
                return;

            if (imagesDb != null && imagesDb.TryGetValue(imgpath.OriginalString, out byte[] data))
            {
                // Image inside kmz
                markstyle.Symbol = data.ArrayToBase64String();
                markstyle.Flagstyle = 1;
            }
            else if (!string.IsNullOrEmpty(imgpath.OriginalString))
            {
                markstyle.Symbol = imgpath.OriginalString;
                markstyle.Flagstyle = 1;

                if (markstyle.Symbol.IsWebUrl())
                    // Internet url
                    await MarkStyleFactory<string>.LoadWebIconAsBase64(markstyle);
                else
                {
                    // Image file, absolute or relative to the kml file
                    if (!File.Exists(markstyle.Symbol))
                        markstyle.Symbol = Path.Combine(layoutDirectory, markstyle.Symbol);

                    if (File.Exists(markstyle.Symbol))
                    {
                        markstyle.Symbol = File.ReadAllBytes(markstyle.Symbol).ArrayToBase64String();
                        markstyle.Flagstyle = 1;
                    }
                }
            }
        }

        /// <summary>
        /// Walks the feature tree depth first and collects placemarks in document order. Nested
        /// folders and documents are flattened, and features that are neither placemarks nor
        /// containers are ignored.
        /// </summary>
        private void Parse(SharpKml.Dom.Feature me, List<Placemark> placemarks)
        {
            switch (me)
            {
                case null:
                    return;
                case SharpKml.Dom.Placemark waypoint:
                    placemarks.Add(waypoint);
                    break;
                case SharpKml.Dom.Container container:
                    {
                        foreach (var feature in container.Features)
                            Parse(feature, placemarks);
                        break;
                    }
            }
        }

        private Vector ConvertCoordinateToVector(LanraVia.Geo.Coordinate coord)
        {
            return new Vector(coord.Latitude, coord.Longitude, coord.Altitude);
        }

        /// <summary>
        /// Reorders the four channel bytes from HelperX.Color2Argb into the argument order of
        /// Color32's constructor. ConvertKmlColorToColor reads them back by channel name.
        /// </summary>
        private Color32 ConvertColorToKmlColor(int color)
        {
            var col = HelperX.Color2Argb(color);
            return new Color32(col[3], col[0], col[1], col[2]);
        }

        private int ConvertKmlColorToColor(Color32? color)
        {
            // A KML element with no color maps to 0.
            if (!color.HasValue)
                return 0;

            var col = color.Value;
            return HelperX.Argb2Color(col.Alpha, col.Red, col.Green, col.Blue);
        }

        /// <summary>
        /// Returns the live list itself, so imports made after the call still show up in it.
        /// </summary>
        public List<IMarkEx> JBe()
        {
            return importedMarks;
        }

        public string Error
        {
            get
            {
                return error;
            }
        }

        /// <summary>
        /// The method owns the stream and disposes it when done. A null stream imports nothing.
        /// Unlike Export, the extension test here ignores case.
        /// </summary>
        public async Task lnz(Stream filestream, string sourcefile)
        {
            using (filestream)
            {
                try
                {
                    if (filestream != null)
                    {
                        var isKmz = Path.GetExtension(sourcefile).EqualCaseInvariant(".kmz");
                        KmlFile file = null;
                        // Resets imagesDb so that a plain KML import cannot pick up images left
                        // over from an earlier KMZ.
                        imagesDb = null; // Clean-up
                        layoutDirectory = Path.GetDirectoryName(sourcefile);
                        string kml = string.Empty;

                        if (isKmz)
                        {
                            // Embedded images are loaded before the KML is read, so they are in
                            // imagesDb by the time placemark icons are resolved.
                            var kmzFile = KmzFile.Open(filestream);
                            ConvertImagesFromKmz(kmzFile);
                            kml = kmzFile.ReadKml();
                        }
                        else
                        {
                            using (var reader = new StreamReader(filestream))
                                kml = reader.ReadToEnd();
                        }

                        var parser = new SharpKml.Base.Parser();
                        parser.ParseString(kml, false);
                        file = KmlFile.Create(parser.Root, true);

                        await ImportKml(file);
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Loads every archive entry except .kml files, compared without regard to case, keyed by
        /// its path inside the archive.
        /// </summary>
        private void ConvertImagesFromKmz(SharpKml.Engine.KmzFile kmz)
        {
            byte[] image;
            imagesDb = new Dictionary<string, byte[]>();
            foreach (var pathname in kmz.Files.ToList())
            {
                if (pathname.EndsWithCaseInvariant(".kml"))
                    continue;

                image = kmz.ReadFile(pathname);
                imagesDb.Add(pathname, image);
            }
        }

        /// <summary>
        /// Only Style and StyleMapCollection selectors are kept from the file for style resolution.
        /// A root element other than Kml imports nothing.
        /// </summary>
        private async Task ImportKml(KmlFile file)
        {
            var styles = file.Styles.Where(s => s is SharpKml.Dom.Style).ToList();
            var stylemaps = file.Styles.Where(s => s is StyleMapCollection).ToList();

            var kml = file.Root as Kml;
            if (kml == null)
                return;

            var placemarks = new List<Placemark>();
            Parse(kml.Feature, placemarks);
            // Placemarks are ordered by culture-aware name comparison before import, so the marks
            // are appended in name order rather than document order.
            placemarks.Sort((a, b) => string.Compare(a.Name, b.Name));

            foreach (var placemark in placemarks)
            {
                // The result is passed as the global style, which each style reader prefers over
                // the placemark's inline styles.
                var style = aBD(placemark.StyleUrl, styles, stylemaps);

                // Points become waypoints, a MultipleGeometry becomes a multi-segment track, and a
                // single LineString becomes a one-segment track. Any other geometry, such as a
                // polygon, is skipped.
                if (placemark.Geometry is SharpKml.Dom.Point)
                {
                    var point = placemark.Geometry as SharpKml.Dom.Point;
                    var waypoint = new Waypoint
                    {
                        Lat = point.Coordinate.Latitude,
                        Lon = point.Coordinate.Longitude,
                        Alt = point.Coordinate.Altitude.HasValue ? point.Coordinate.Altitude.Value : 0d,
                        Name = placemark.Name,
                        Info = placemark.Description?.Text
                    };

                    await GetMarkstyleFromGlobalstyle(waypoint, style, placemark.Styles);
                    importedMarks.Add(new WaypointEx(waypoint, null));
                }
                else if (placemark.Geometry is SharpKml.Dom.MultipleGeometry)
                {
                    var track = new LanraVia.Db.Track { Name = placemark.Name, Info = placemark.Description?.Text };
                    await GetLinestyleFromGlobalstyle(track, style, placemark.Styles);

                    var geometry = placemark.Geometry as SharpKml.Dom.MultipleGeometry;
                    var segments = new LanraVia.Geo.Segments();
                    // Only LineString children become segments; other geometries inside the
                    // collection are dropped.
                    foreach (var lineseg in geometry.Geometry.OfType<SharpKml.Dom.LineString>())
                        segments.Add(ConvertCoordinatesToSegment(lineseg.Coordinates));

                    var trackEx = new TrackEx(track, null);
                    trackEx.Track = segments;
                    importedMarks.Add(trackEx);
                }
                else if (placemark.Geometry is SharpKml.Dom.LineString)
                {
                    var track = new LanraVia.Db.Track { Name = placemark.Name, Info = placemark.Description?.Text };
                    await GetLinestyleFromGlobalstyle(track, style, placemark.Styles);

                    var line = placemark.Geometry as SharpKml.Dom.LineString;
                    var segment = new LanraVia.Geo.Segment();
                    var segments = new LanraVia.Geo.Segments();
                    segments.Add(segment);
                    foreach (var coord in line.Coordinates)
                        segment.Add(new Trackpoint { Lat = coord.Latitude, Lon = coord.Longitude, Alt = coord.Altitude.HasValue ? coord.Altitude.Value : 0d });

                    var trackEx = new TrackEx(track, null);
                    trackEx.Track = segments;
                    importedMarks.Add(trackEx);
                }
            }
        }

        /// <summary>
        /// Copies each coordinate into a trackpoint in order, using altitude 0 where the KML
        /// coordinate has none.
        /// </summary>
        private LanraVia.Geo.Segment ConvertCoordinatesToSegment(SharpKml.Dom.CoordinateCollection coordinates)
        {
            var geoseg = new LanraVia.Geo.Segment();
            foreach (var coord in coordinates)
                geoseg.Add(new Trackpoint { Lat = coord.Latitude, Lon = coord.Longitude, Alt = coord.Altitude ?? 0.0 });

            return geoseg;
        }
    }
}
