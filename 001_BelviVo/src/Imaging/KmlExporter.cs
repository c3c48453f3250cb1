/*
 * Converts marks to and from KML and KMZ files through SharpKml. Export walks the marks into one
 * root folder of placemarks. When packaging a KMZ, each waypoint's rendered icon is collected into
 * an image dictionary that becomes archive entries. ImportAsync reads the KML text, first loading
 * a KMZ's image entries into kmzImages and recording the source folder. ParseDocumentAsync then
 * turns each placemark into a track or waypoint, resolving its style and icon from that state, and
 * appends it to importedMarks, which GetMarks returns.
 */
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Geo;
using SharpKml.Base;
using SharpKml.Dom;
using SharpKml.Engine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Imaging;

public partial class KmlExporter
{
    /// <summary>
    /// Error returns this only when it holds a string, and null otherwise.
    /// </summary>
    object error;
    /// <summary>
    /// Filled by ParseDocumentAsync and handed out as is by GetMarks; ImportAsync does not clear
    /// it, so repeated imports append.
    /// </summary>
    List<IMarkEx> importedMarks;
    /// <summary>
    /// Maps KMZ entry names to image bytes for the current import; stays null for plain KML, which
    /// ApplyIconStyleAsync checks before any lookup.
    /// </summary>
    Dictionary<string, byte[]> kmzImages;
    /// <summary>
    /// Directory of the imported file, cast back to string when relative icon paths are resolved.
    /// </summary>
    object sourceFolder;

    public KmlExporter()
    {
        importedMarks = new List<IMarkEx>();
    }

    /// <summary>
    /// Returns the number of direct children of the root folder, so a route counts once however
    /// many stations it has; for example 2 waypoints and 1 route with 3 stations give 3.
    /// </summary>
    public int Export(string filename, List<IMarkEx> marks, string creator)
    {
        int count = 0;
        try
        {
            Kml k = new Kml();
            Folder f = new Folder { Name = StringTable.Lookup(166240), Description = new Description { Text = StringTable.Lookup(166262) + creator } };
            Dictionary<string, byte[]> images = null;
            // A non-null dictionary both selects KMZ output and collects the icon images that
            // CreateIconStyle adds while placemarks are built.
            if (filename.EndsWith(StringTable.Lookup(43140))) images = new Dictionary<string, byte[]>();
            foreach (IMarkEx mark in marks)
            {
                // Marks that are none of the three kinds are not exported.
                if (mark is WaypointEx) f.AddFeature(CreateWaypointPlacemark(mark.Mark, !(images == null), images));
                else if (mark is TrackEx) f.AddFeature(CreateTrackPlacemark(mark.Mark, (mark as TrackEx).Track));
                else if (mark is RouteEx)
                {
                    // A route becomes its own folder holding the route line followed by one point
                    // placemark per station from JustStations.
                    Folder routeFolder = new Folder { Name = StringTable.Lookup(166294) + mark.Mark.Name };
                    f.AddFeature(routeFolder);
                    routeFolder.AddFeature(CreateTrackPlacemark(mark.Mark, (mark as RouteEx).Track));
                    foreach (RouteWaypoint rw in (mark as RouteEx).JustStations()) routeFolder.AddFeature(CreateWaypointPlacemark(rw, !(images == null), images));
                }
            }
            k.Feature = f;
            KmlFile kmlfile = KmlFile.Create(k, false);
            if (images != null)
            {
                // Images are stored under the same relative names the icon styles use as hrefs, so
                // viewers resolve them inside the archive.
                KmzFile kmzfile = KmzFile.Create(kmlfile);
                foreach (KeyValuePair<string, byte[]> pair in images)
                    using (MemoryStream ms = new MemoryStream(pair.Value))
                        kmzfile.AddFile(pair.Key, pair.Value);
                using (FileStream fs = File.Create(filename))
                    kmzfile.Save(fs);
            }
            else
            {
                using (FileStream fs = File.Create(filename))
                    kmlfile.Save(fs);
            }
            count = f.Features.Count();
        }
        catch (Exception e) { throw e; }
        return count;
    }

    Placemark CreateWaypointPlacemark(IMark mark, bool isKmz, Dictionary<string, byte[]> images)
    {
        var point = mark as IMarkPoint;
        Placemark placemark = new Placemark { Geometry = new Point { Coordinate = new Vector(point.Lat, point.Lon, point.Alt) }, Name = mark.Name, Description = new Description() { Text = mark.Info } };
        placemark.AddStyle(CreateIconStyle(mark as IMarkStyle, isKmz, images));
        return placemark;
    }

    /// <summary>
    /// Each segment becomes a separate tessellated LineString under one MultipleGeometry, so gaps
    /// between segments are kept rather than joined.
    /// </summary>
    Placemark CreateTrackPlacemark(IMark mark, Segments tr)
    {
        var geometry = new MultipleGeometry();
        foreach (var seg in tr)
        {
            var cs = new CoordinateCollection();
            foreach (IMarkPoint imp in seg) cs.Add(ToVector(imp.Coordinate));
            geometry.AddGeometry(new LineString { Tessellate = true, Coordinates = cs });
        }
        var pm = new Placemark { Geometry = geometry, Name = mark.Name, Description = new Description { Text = mark.Info }};
        pm.AddStyle(CreateLineStyle(mark as IMarkStyle));
        return pm;
    }

    Style CreateLineStyle(IMarkStyle style)
    {
        style.SetDefaultStyle(false);
        // StyleSizeToLinePixel converts the mark size to a KML width; import applies
        // LinePixelToStyleSize to go back.
        return new Style { Line = new LineStyle { Color = ToColor32(style.Color1), Width = style.Size1.StyleSizeToLinePixel() } };
    }

    /// <summary>
    /// For KMZ the style is rendered to a TIFF and referenced by a relative entry name; for plain
    /// KML one of two fixed icon URIs is used, chosen by whether the style is a route station.
    /// </summary>
    Style CreateIconStyle(IMarkStyle style, bool isKmz, Dictionary<string, byte[]> images)
    {
        style.SetDefaultStyle(false);
        Uri iconUri;
        if (isKmz)
        {
            var imageBytes = BelviVo.UI.EtoHelper.ToByteArray(BelviVo.QvxApp.StyleFactory.GetBitmap(style, 0f, ""), Eto.Drawing.ImageFormat.Tiff);
            // The entry name is built from the first 30 characters of the style string, so marks
            // sharing that prefix share one embedded image; a shorter style string is used whole.
            var entryName = new string(style.GetStyleToString().Take(30).ToArray()) + StringTable.Lookup(438);
            // Indexer assignment, so a repeated entry name overwrites the earlier bytes instead of
            // throwing.
            images[entryName] = imageBytes;
            iconUri = new Uri(entryName, UriKind.Relative);
        }
        else
        {
            iconUri = new Uri(style is RouteWaypoint ? StringTable.Lookup(166440) : StringTable.Lookup(166310));
        }
        // A color of 0 is exported as red.
        var color = style.Color1 == 0 ? LanraVia.HelperX.Rgb2Color(255, 0, 0) : style.Color1;
        return new Style {  Icon = new IconStyle { Color = ToColor32(color), Icon = new IconStyle.IconLink(iconUri) } };
    }

    Vector ToVector(Coordinate coordinate)
    {
        return new Vector(coordinate.Latitude, coordinate.Longitude, coordinate.Altitude);
    }

    /// <summary>
    /// Passes component 3 of Color2Argb's array first and then 0, 1 and 2, in Color32's constructor
    /// order; ToColorValue reads them back by named channel.
    /// </summary>
    Color32 ToColor32(int color)
    {
        var argb = LanraVia.HelperX.Color2Argb(color);
        return new Color32(argb[3], argb[0], argb[1], argb[2]);
    }

    public List<IMarkEx> GetMarks()
    {
        return importedMarks;
    }

    public string Error => error as string;

    /// <summary>
    /// The stream is disposed on every path, and the extension comparison ignores case when it
    /// picks KMZ handling.
    /// </summary>
    public async Task ImportAsync(Stream filestream, string sourcefile)
    {
        using (filestream)
        {
            if (filestream == null) return;
            bool isKmz = LanraVia.Extensions.EqualCaseInvariant(Path.GetExtension(sourcefile), StringTable.Lookup(43422));
            // Image state from an earlier import is dropped so icons are matched only against this
            // file's archive.
            kmzImages = null;
            sourceFolder = Path.GetDirectoryName(sourcefile);
            string text = string.Empty;
            if (isKmz)
            {
                // Images are loaded before the KML is read so icon hrefs can later be matched
                // against entry names.
                KmzFile kmz = KmzFile.Open(filestream);
                LoadImages(kmz);
                text = kmz.ReadKml();
            }
            else
            {
                using (StreamReader reader = new StreamReader(filestream))
                    text = reader.ReadToEnd();
            }
            Parser parser = new Parser();
            parser.ParseString(text, false);
            // Wrapping the parsed root in a KmlFile gives ParseDocumentAsync the document's
            // styles.
            KmlFile kmlfile = KmlFile.Create(parser.Root, true);
            await ParseDocumentAsync(kmlfile);
        }
    }

    /// <summary>
    /// Keeps only entries whose names end with the looked-up suffix, ignoring case, keyed by the
    /// full entry name as stored in the archive.
    /// </summary>
    void LoadImages(KmzFile kmz)
    {
        var files = kmz.Files.ToList();
        kmzImages = new Dictionary<string, byte[]>();
        byte[] origin = null;
        foreach (var file in files)
        {
            if (LanraVia.Extensions.EndsWithCaseInvariant(file, StringTable.Lookup(35264)))
            {
                origin = kmz.ReadFile(file);
                kmzImages.Add(file, origin);
            }
        }
    }

    /// <summary>
    /// Placemarks are gathered from the whole feature tree and sorted by name before conversion, so
    /// imported marks come out in name order. List.Sort is not stable, so placemarks with equal
    /// names may change relative order.
    /// </summary>
    async Task ParseDocumentAsync(KmlFile file)
    {
        var organizedplacemarks = new List<Placemark>();
        List<StyleSelector> localStyles = file.Styles.Where(s => s is Style).ToList();
        // Style maps are kept apart so FindSharedStyle can follow a map's normal entry to a plain
        // style.
        List<StyleSelector> globalStyles = file.Styles.Where(s => s is StyleMapCollection).ToList();
        var kml = file.Root as Kml;
        if (kml != null)
        {
            organizedplacemarks = new List<Placemark>();
            CollectPlacemarks(kml.Feature, organizedplacemarks);
            organizedplacemarks.Sort((x, y) => string.Compare(x.Name, y.Name));
        }
        foreach (var pm in organizedplacemarks)
        {
            var style = FindSharedStyle(pm.StyleUrl, localStyles, globalStyles);
            // A MultipleGeometry becomes one track segment per LineString child, ignoring other
            // children; a Point becomes a waypoint; a lone LineString becomes a single-segment
            // track; any other geometry is skipped.
            if (pm.Geometry is MultipleGeometry)
            {
                var mg = pm.Geometry as MultipleGeometry;
                var s = new Segments();
                foreach (var lsint in mg.Geometry)
                {
                    if (lsint is SharpKml.Dom.LineString)
                    {
                        var ls = lsint as SharpKml.Dom.LineString;
                        s.Add(ToSegment(ls.Coordinates));
                    }
                }
                var t = new Track() { Name = pm.Name, Info = pm.Description?.Text };
                await ApplyLineStyleAsync(t, style, pm.Styles);
                var te = new TrackEx(t, null);
                te.Track = s;
                importedMarks.Add(te);
            }
            else if (pm.Geometry is SharpKml.Dom.Point)
            {
                var point = pm.Geometry as SharpKml.Dom.Point;
                // A missing altitude becomes 0.
                var waypoint = new Waypoint { Lat = point.Coordinate.Latitude, Lon = point.Coordinate.Longitude, Alt = point.Coordinate.Altitude ?? 0, Name = pm.Name, Info = pm.Description?.Text };
                await ApplyIconStyleAsync(waypoint, style, pm.Styles);
                importedMarks.Add(new WaypointEx(waypoint, null));
            }
            else if (pm.Geometry is SharpKml.Dom.LineString)
            {
                var ls = pm.Geometry as SharpKml.Dom.LineString;
                var seg = new Segment();
                var tr2 = new Track() { Name = pm.Name, Info = pm.Description?.Text };
                await ApplyLineStyleAsync(tr2, style, pm.Styles);
                foreach (var lsv in ls.Coordinates)
                {
                    seg.Add(new Trackpoint { Lat = lsv.Latitude, Lon = lsv.Longitude, Alt = lsv.Altitude ?? 0 });
                }
                var s = new Segments();
                s.Add(seg);
                var t = new TrackEx(tr2, null);
                t.Track = s;
                importedMarks.Add(t);
            }
        }
    }

    LanraVia.Geo.Segment ToSegment(CoordinateCollection coordinates)
    {
        LanraVia.Geo.Segment segment = new LanraVia.Geo.Segment();
        foreach (SharpKml.Base.Vector vector in coordinates)
        {
            segment.Add(new LanraVia.Db.Trackpoint { Lat = vector.Latitude, Lon = vector.Longitude, Alt = vector.Altitude ?? 0 });
        }
        return segment;
    }

    /// <summary>
    /// The shared style a placemark's style url names: the style of that id, or for a style map the
    /// style its "normal" entry names; null when there is none.
    /// </summary>
    static Style FindSharedStyle(Uri styleurl, List<StyleSelector> localstyles, List<StyleSelector> globalstyles)
    {
        // The id is the text after the last '#', or the whole string when there is none;
        // "styles.kml#red" and "#red" both give "red".
        string id = styleurl?.OriginalString.Substring(styleurl.OriginalString.LastIndexOf('#') + 1);
        if (id == null) return null;
        var map = globalstyles.FirstOrDefault(s => s.Id == id) as StyleMapCollection;
        if (map != null)
        {
            var normal = map.FirstOrDefault(p => p.Key == "normal").Value;
            // An empty map list is passed, so a normal entry that names another map resolves to no
            // style.
            return normal == null ? null : FindSharedStyle(normal, localstyles, new List<StyleSelector>());
        }
        return localstyles.FirstOrDefault(s => s.Id == id) as Style;
    }

    async Task ApplyIconStyleAsync(LanraVia.Db.IMarkStyle markstyle, Style globalstyle, IEnumerable<StyleSelector> localstyles)
    {
        // The shared style wins; otherwise the first inline selector is used only if it is a
        // Style.
        IconStyle iconStyle = globalstyle?.Icon ?? (localstyles.FirstOrDefault() as Style)?.Icon;
        Uri href = iconStyle?.Icon?.Href;
        if (href == null) return;
        // An href matching a KMZ entry exactly, including case, stores the image inline as base64.
        if (kmzImages != null && kmzImages.TryGetValue(href.OriginalString, out byte[] imageBytes))
        {
            markstyle.Symbol = LanraVia.Extensions.ArrayToBase64String(imageBytes);
            markstyle.Flagstyle = 1;
        }
        else if (!string.IsNullOrEmpty(href.OriginalString))
        {
            markstyle.Symbol = href.OriginalString;
            markstyle.Flagstyle = 1;
            // Web URLs are passed on to MarkStyleFactory's web loader.
            if (LanraVia.Extensions.IsWebUrl(markstyle.Symbol))
            {
                await MarkStyleFactory<string>.LoadWebIconAsBase64(markstyle);
            }
            else
            {
                // A relative href is resolved against the source folder. Inside it, Symbol becomes
                // the full path and, if the file exists, its base64 content. A path outside the
                // folder leaves the raw href.
                string iconPath = ResolveIconPath((string)sourceFolder, markstyle.Symbol);
                if (iconPath != null)
                    markstyle.Symbol = iconPath;
                if (iconPath != null && File.Exists(iconPath))
                {
                    markstyle.Symbol = LanraVia.Extensions.ArrayToBase64String(File.ReadAllBytes(iconPath));
                    markstyle.Flagstyle = 1;
                }
            }
        }
    }

    /// <summary>
    /// For folder "/data/maps", "icons/a.png" gives "/data/maps/icons/a.png", while "../x.png"
    /// gives "/data/x.png", outside the root, so null. An empty folder means the current directory,
    /// and any path exception yields null.
    /// </summary>
    private static string ResolveIconPath(string folder, string name)
    {
        try
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            string full = Path.GetFullPath(Path.Combine(root, name));
            // Adding the separator stops "/data/maps2/x" from passing as inside "/data/maps".
            string prefix = root.EndsWith(Path.DirectorySeparatorChar.ToString()) ? root : root + Path.DirectorySeparatorChar;
            return full.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) ? full : null;
        }
        catch (Exception)
        {
            return null;
        }
    }

    async Task ApplyLineStyleAsync(LanraVia.Db.IMarkStyle markstyle, Style globalstyle, IEnumerable<StyleSelector> localstyles)
    {
        // Same order as icons: the shared style's line, else the line of the first inline Style;
        // with neither, the mark is left unchanged.
        LineStyle d = globalstyle?.Line ?? (localstyles.FirstOrDefault() as Style)?.Line;
        if (d == null) return;
        markstyle.Color1 = ToColorValue(d.Color);
        markstyle.Color2 = LanraVia.HelperX.Argb2Color(0, 0, 0, 0);
        // A missing width becomes size 100.
        markstyle.Size1 = d.Width.HasValue ? StyleExtensions.LinePixelToStyleSize((float)d.Width.Value) : 100;
        markstyle.Flagstyle = 2;
    }

    int ToColorValue(Color32? a)
    {
        // A missing color gives 0, which CreateIconStyle exports as red.
        if (!a.HasValue) return 0;
        Color32 b = a.Value;
        return LanraVia.HelperX.Argb2Color(b.Alpha, b.Red, b.Green, b.Blue);
    }

    /// <summary>
    /// Depth-first, so placemarks are added in document order; nested containers are searched at
    /// any depth, and other feature kinds, as well as null, add nothing.
    /// </summary>
    void CollectPlacemarks(Feature feature, List<Placemark> placemarks)
    {
        if (feature is Placemark placemark)
        {
            placemarks.Add(placemark);
            return;
        }
        if (feature is Container container)
        {
            foreach (Feature child in container.Features)
                CollectPlacemarks(child, placemarks);
        }
    }
}
