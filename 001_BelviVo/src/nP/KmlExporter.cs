/*
 * Converts the app's marks to and from KML and KMZ files. Export builds one folder of placemarks:
 * waypoints become points, tracks become multi-line geometries, and each route becomes a subfolder
 * holding its line plus one point per station. In KMZ mode, icon bitmaps are rendered to PNG and
 * packed beside the document. Import reads plain KML text or a KMZ archive, keeping the archive's
 * media entries and the source directory so icon references can be resolved. It then walks the
 * placemarks in name order and appends waypoints and tracks to a list that accumulates across
 * imports on the same instance.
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
using SharpKml.Dom;
using SharpKml.Engine;
using Feature = SharpKml.Dom.Feature;
using Point = SharpKml.Dom.Point;
using Style = SharpKml.Dom.Style;

namespace nP
{
    public partial class KmlExporter
    {
        private string                     _error;
        /// <summary>
        /// Created once in the constructor and only ever appended to, so repeated imports on one
        /// instance accumulate their marks here.
        /// </summary>
        private List<IMarkEx>              _marks;
        /// <summary>
        /// Non-KML entries of the last imported KMZ, keyed by their path inside the archive; null
        /// for plain KML imports, which makes icon lookup skip the archive.
        /// </summary>
        private Dictionary<string, byte[]> _kmzFiles;
        /// <summary>
        /// Directory of the imported file, used as the base for relative icon paths.
        /// </summary>
        private string                     _sourceDirectory;

        public KmlExporter()
        {
            _marks = new List<IMarkEx>();
        }

        /// <summary>
        /// Returns the number of top-level features in the folder, so a route counts once however
        /// many stations it has: two waypoints plus one route with three stations gives 3.
        /// </summary>
        public int Export(string filename, List<IMarkEx> marks, string creator)
        {
            var count = 0;
            try
            {
                var kml     = new Kml();
                var folder  = new Folder
                              {
                                  Name        = "Exported Mark-collection",
                                  Description = new Description {Text = "Created by " + creator},
                              };
                Dictionary<string, byte[]> kmzfiles = null;
                // Only a lowercase ".kmz" suffix selects archive mode; in plain mode the
                // dictionary stays null and is never indexed.
                var                        kmz      = filename.EndsWith(".kmz");
                if (kmz)
                    kmzfiles = new Dictionary<string, byte[]>();
                // Marks of any other type fall through every branch and are left out of the file.
                foreach (var tag in marks)
                    if (tag is WaypointEx)
                        folder.AddFeature(CreateWaypointPlacemark(tag.Mark, kmz, kmzfiles));
                    else if (tag is TrackEx)
                        folder.AddFeature(CreateTrackPlacemark(tag.Mark, (tag as TrackEx).Track));
                    else if (tag is RouteEx)
                    {
                        var subfolder = new Folder {Name = "Route: " + tag.Mark.Name};
                        folder.AddFeature(subfolder);
                        // The route line goes into the subfolder first, followed by its stations
                        // in the order JustStations yields them.
                        subfolder.AddFeature(CreateTrackPlacemark(tag.Mark, (tag as RouteEx).Track));
                        foreach (var station in (tag as RouteEx).JustStations())
                            subfolder.AddFeature(CreateWaypointPlacemark(station, kmz, kmzfiles));
                    }

                kml.Feature = folder;

                var kmzfile = KmlFile.Create(kml, false);
                if (kmz)
                {
                    // Each PNG is stored under the same key that was written as the icon's
                    // relative href, so the references resolve inside the archive.
                    var zipkmz = KmzFile.Create(kmzfile);
                    foreach (var file in kmzfiles)
                        using (var            stream = new MemoryStream(file.Value))
                            zipkmz.AddFile(file.Key, file.Value);

                    using (var stream = File.Create(filename))
                        zipkmz.Save(stream);
                }
                else
                    using (var stream = File.Create(filename))
                        kmzfile.Save(stream);

                // Counted only after a successful save, so an exception leaves nothing returned.
                count = folder.Features.Count();
            }
            catch (Exception e)
            {
                throw e;
            }

            return count;
        }

        /// <summary>
        /// The mark must also be an IMarkPoint for its coordinates and an IMarkStyle for its icon.
        /// </summary>
        private Placemark CreateWaypointPlacemark(IMark mark, bool kmz, Dictionary<string, byte[]> kmzfiles)
        {
            var       point     = mark as IMarkPoint;
            Placemark placemark = new Placemark
                                  {
                                      Geometry = new Point
                                                 {
                                                     Coordinate = new SharpKml.Base.Vector(point.Lat, point.Lon, point.Alt)
                                                 }
                                  };
            placemark.Name        = mark.Name;
            placemark.Description = new Description {Text = mark.Info};
            // Every placemark carries its own inline style rather than a shared one.
            placemark.AddStyle(CreateIconStyle(mark as IMarkStyle, kmz, kmzfiles));
            return placemark;
        }

        /// <summary>
        /// Every segment becomes its own tessellated LineString, so gaps between segments survive.
        /// Even a single segment is wrapped in a MultipleGeometry, which import reads back through
        /// its MultipleGeometry branch.
        /// </summary>
        private Placemark CreateTrackPlacemark(IMark mark, Segments segments)
        {
            var multi = new MultipleGeometry();
            foreach (var sublist in segments)
            {
                var coords = new CoordinateCollection();
                foreach (var point in sublist)
                    coords.Add(ToVector(point.Coordinate));
                var linestring = new LineString {Tessellate = true, Coordinates = coords};
                multi.AddGeometry(linestring);
            }

            var placemark = new Placemark
                            {
                                Geometry = multi, Name = mark.Name, Description = new Description {Text = mark.Info}
                            };
            placemark.AddStyle(CreateLineStyle(mark as IMarkStyle));
            return placemark;
        }

        private Style CreateLineStyle(IMarkStyle style)
        {
            style.SetDefaultStyle(false);
            var linestyle = new LineStyle
                            {
                                Color = ToColor32(style.Color1),
                                Width = (double) StyleExtensions.StyleSizeToLinePixel(style.Size1)
                            };
            return new Style
                   {
                       Line = linestyle
                   };
        }

        private Style CreateIconStyle(IMarkStyle style, bool kmz, Dictionary<string, byte[]> kmzfiles)
        {
            style.SetDefaultStyle(false);
            Uri href;
            if (kmz)
            {
                // The style's bitmap is encoded as PNG bytes. The key is the first 30 characters
                // of the style string plus ".png", so styles sharing that prefix share one entry,
                // and the indexer assignment lets the later bitmap overwrite the earlier without
                // an error.
                var kmzicon = BelviVo.UI.EtoHelper.olj(BelviVo.QvxApp.StyleFactory.GetBitmap(style, 0f, ""), Eto.Drawing.ImageFormat.Png);
                var key     = new string(style.GetStyleToString().Take(30).ToArray()) + ".png";
                kmzfiles[key] = kmzicon;
                href          = new Uri(key, UriKind.Relative);
            }
            else
                href = new Uri(style is RouteWaypoint ? "http://maps.google.com/mapfiles/kml/shapes/square.png" : "http://maps.google.com/mapfiles/kml/shapes/target.png");

            // A Color1 of 0 is replaced with red, Rgb2Color(255, 0, 0), before conversion.
            var iconcolor = style.Color1 == 0 ? LanraVia.HelperX.Rgb2Color(255, 0, 0) : style.Color1;
            return new Style {Icon = new IconStyle {Color = ToColor32(iconcolor), Icon = new IconStyle.IconLink(href)}};
        }

        private SharpKml.Base.Vector ToVector(Coordinate coordinate)
        {
            return new SharpKml.Base.Vector(coordinate.Latitude, coordinate.Longitude, coordinate.Altitude);
        }

        private SharpKml.Base.Color32 ToColor32(int color)
        {
            // The byte at index 3 is passed first to Color32, followed by indexes 0, 1 and 2 in
            // order.
            var rgb = (byte[]) LanraVia.HelperX.Color2Argb(color);
            return new SharpKml.Base.Color32(rgb[3], rgb[0], rgb[1], rgb[2]);
        }

        /// <summary>
        /// Hands out the live list itself, so callers see later imports and can change its
        /// contents.
        /// </summary>
        public List<IMarkEx> qeW() => _marks;
        public string Error => _error;

        public async Task sVz(Stream filestream, string sourcefile)
        {
            try
            {
                if (filestream == null)
                    return;
                // This flag decides between reading the stream as a zip archive and reading it as
                // text.
                var kmz = LanraVia.Extensions.EqualCaseInvariant(System.IO.Path.GetExtension(sourcefile), ".kmz");
                // Cleared before each import so a KML file read after a KMZ file cannot match
                // icons against the earlier archive's entries.
                _kmzFiles        = null;
                _sourceDirectory = System.IO.Path.GetDirectoryName(sourcefile);
                var kmltext = string.Empty;
                if (kmz)
                {
                    var kmzfile = KmzFile.Open(filestream);
                    // Media must be cached before the placemarks are imported, because icon styles
                    // look up their hrefs in _kmzFiles.
                    ReadKmzMedia(kmzfile);
                    kmltext = kmzfile.ReadKml();
                }
                else
                    using (var reader = new StreamReader(filestream))
                        kmltext = reader.ReadToEnd();

                var parser = new SharpKml.Base.Parser();
                parser.ParseString(kmltext, false);
                await ImportKmlAsync(KmlFile.Create(parser.Root, true));
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // The stream is disposed on every path, including the early return on null and any
                // exception, so callers must not reuse it.
                filestream?.Dispose();
            }
        }

        /// <summary>
        /// Every entry whose name does not end in ".kml" is stored under its archive path;
        /// ApplyIconStyleAsync later matches icon hrefs against these keys exactly.
        /// </summary>
        private void ReadKmzMedia(KmzFile kmzfile)
        {
            _kmzFiles = new Dictionary<string, byte[]>();
            foreach (var file in kmzfile.Files.ToList())
                if (!file.EndsWithCaseInvariant(".kml"))
                {
                    var bytes = kmzfile.ReadFile(file);
                    _kmzFiles.Add(file, bytes);
                }
        }

        private async Task ImportKmlAsync(KmlFile kmlfile)
        {
            // Plain styles and style maps are split into two lists, and both are handed to zeD for
            // each placemark.
            var styles     = kmlfile.Styles.Where(s => s is Style).ToList();
            var styleMaps  = kmlfile.Styles.Where(s => s is StyleMapCollection).ToList();
            var root       = kmlfile.Root as Kml;
            // A root that is not a Kml element yields no marks at all.
            if (root == null)
                return;
            var placemarks = new List<Placemark>();
            CollectPlacemarks(root.Feature, placemarks);
            // Marks are added in name order rather than document order; string.Compare sorts
            // placemarks with null names first.
            placemarks.Sort((x, y) => string.Compare(x.Name, y.Name));
            foreach (var placemark in placemarks)
            {
                // The style zeD returns is tried first, and the placemark's own inline styles
                // serve as the fallback.
                var style = zeD(placemark.StyleUrl, styles, styleMaps);
                if (placemark.Geometry is Point)
                {
                    var geo      = placemark.Geometry as Point;
                    var waypoint = new Waypoint
                                   {
                                       Lat  = geo.Coordinate.Latitude,
                                       Lon  = geo.Coordinate.Longitude,
                                       Alt  = geo.Coordinate.Altitude ?? 0,
                                       Name = placemark.Name,
                                       Info = placemark.Description?.Text
                                   };
                    await ApplyIconStyleAsync(waypoint, style, placemark.Styles);
                    // Only three geometry kinds are handled: points, multi-geometries and single
                    // lines. Placemarks with any other geometry are skipped.
                    _marks.Add(new WaypointEx(waypoint, (ViewModel) null));
                }
                else if (placemark.Geometry is MultipleGeometry)
                {
                    var track = new Track
                                {
                                    Name = placemark.Name,
                                    Info = placemark.Description?.Text
                                };
                    await ApplyLineStyleAsync(track, style, placemark.Styles);
                    var multi    = placemark.Geometry as MultipleGeometry;
                    var segments = new Segments();
                    // Only LineString children are read, each becoming one segment; any other
                    // geometry nested inside is ignored.
                    foreach (var line in multi.Geometry.OfType<LineString>())
                    {
                        segments.Add(ToSegment(line.Coordinates));
                    }
                    var tag = new TrackEx(track, (ViewModel) null);
                    tag.Track = segments;
                    _marks.Add(tag);
                }
                else if (placemark.Geometry is LineString)
                {
                    var track = new Track
                                {
                                    Name = placemark.Name,
                                    Info = placemark.Description?.Text
                                };
                    await ApplyLineStyleAsync(track, style, placemark.Styles);
                    var line     = placemark.Geometry as LineString;
                    // A single line yields a track with exactly one segment, built the same way
                    // ToSegment builds one.
                    var segment  = new Segment();
                    var segments = new Segments();
                    segments.Add(segment);
                    foreach (var point in line.Coordinates)
                        segment.Add(new Trackpoint {Lat = point.Latitude, Lon = point.Longitude, Alt = point.Altitude ?? 0});
                    var tag = new TrackEx(track, (ViewModel) null);
                    tag.Track = segments;
                    _marks.Add(tag);
                }
            }
        }

        private LanraVia.Geo.Segment ToSegment(CoordinateCollection coordinates)
        {
            // Each coordinate becomes one trackpoint in order, with a missing altitude stored as
            // 0.
            LanraVia.Geo.Segment geoseg = new Segment();
            foreach (var vec in coordinates)
            {
                var trackpoint = new Trackpoint();
                trackpoint.Lat = vec.Latitude;
                trackpoint.Lon = vec.Longitude;
                trackpoint.Alt = vec.Altitude ?? 0;
                geoseg.Add(trackpoint);
            }
            return geoseg;
        }

        /// <summary>
        /// Resolves the icon href in this order: a matching KMZ entry, then a web URL, then a file
        /// path tried as given and then relative to the source directory. Example: href
        /// "icons/a.png" with an archive entry "icons/a.png" stores that entry's bytes as base64.
        /// </summary>
        private async Task ApplyIconStyleAsync(IMarkStyle markstyle, Style globalstyle, IEnumerable<StyleSelector> localstyles)
        {
            var iconstyle = globalstyle?.Icon;
            if (iconstyle == null)
                iconstyle = (localstyles.FirstOrDefault() as Style)?.Icon;
            if (iconstyle == null)
                return;

            var href = iconstyle.Icon?.Href;
            if (href == null)
                return;

            byte[] media;
            if (_kmzFiles != null && _kmzFiles.TryGetValue(href.OriginalString, out media))
            {   // media packed in the kmz
                markstyle.Symbol    = media.ArrayToBase64String();
                markstyle.Flagstyle = 1;
                return;
            }

            // An empty href returns before Symbol or Flagstyle are touched.
            if (string.IsNullOrEmpty(href.OriginalString))
                return;

            markstyle.Symbol    = href.OriginalString;
            markstyle.Flagstyle = 1;
            if (markstyle.Symbol.IsWebUrl())
            {   // webimage
                // For web images, Symbol holds the URL when LoadWebIconAsBase64 is called.
                await MarkStyleFactory<string>.LoadWebIconAsBase64(markstyle);
                return;
            }

            if (!System.IO.File.Exists(markstyle.Symbol))
                markstyle.Symbol = System.IO.Path.Combine(_sourceDirectory, markstyle.Symbol);
            // If neither path exists, Symbol keeps the combined path string with Flagstyle already
            // set to 1.
            if (System.IO.File.Exists(markstyle.Symbol))
            {   // local file
                markstyle.Symbol    = System.IO.File.ReadAllBytes(markstyle.Symbol).ArrayToBase64String();
                markstyle.Flagstyle = 1;
            }
        }

        /// <summary>
        /// Nothing here awaits, so the returned task is already complete. The global style's line
        /// is preferred over the first inline style's line.
        /// </summary>
        private async Task ApplyLineStyleAsync(IMarkStyle markstyle, Style globalstyle, IEnumerable<StyleSelector> localstyles)
        {
            var linestyle = globalstyle?.Line;
            if (linestyle == null)
                linestyle = (localstyles.FirstOrDefault() as Style)?.Line;
            if (linestyle == null)
                return;

            markstyle.Color1    = ToColor(linestyle.Color);
            // Color2 is set to all-zero ARGB, fully transparent black.
            markstyle.Color2    = LanraVia.HelperX.Argb2Color(0, 0, 0, 0);
            // A missing width falls back to 100.
            markstyle.Size1     = linestyle.Width.HasValue ? StyleExtensions.LinePixelToStyleSize((float) linestyle.Width.Value) : 100;
            markstyle.Flagstyle = 2;
        }

        private int ToColor(SharpKml.Base.Color32? color)
        {
            // A missing KML color becomes 0.
            if (color is null)
                return 0;
            SharpKml.Base.Color32 value = color.Value;
            return LanraVia.HelperX.Argb2Color(value.Alpha, value.Red, value.Green, value.Blue);
        }

        /// <summary>
        /// Walks the feature tree depth first, collecting placemarks and descending into
        /// containers; a null feature or any other feature kind adds nothing.
        /// </summary>
        private void CollectPlacemarks(Feature feature, List<Placemark> placemarks)
        {
            if (feature is Placemark)
                placemarks.Add(feature as Placemark);
            else if (feature is Container)
                foreach (var child in (feature as Container).Features)
                    CollectPlacemarks(child, placemarks);
        }
    }
}
