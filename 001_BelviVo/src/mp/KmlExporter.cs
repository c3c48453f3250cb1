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
using BelviVo.QvxApp;
using BelviVo.UI;
using Kml = SharpKml.Dom.Kml;
using Point = SharpKml.Dom.Point;
using Style = SharpKml.Dom.Style;
using Waypoint = LanraVia.Db.Waypoint;
using Track = LanraVia.Db.Track;
using ImageFormat = Eto.Drawing.ImageFormat;

// ReSharper disable InconsistentNaming

namespace mp
{
    public partial class KmlExporter
    {
        /// <summary>
        /// Fehlermeldung
        /// </summary>
        public string Error { get; private set; }

        /// <summary>
        /// Ergebnis des Parsens
        /// </summary>
        List<IMarkEx> Marks { get; } = new List<IMarkEx>();

        /// <summary>
        /// KmlDatei
        /// </summary>
        KmlFile Kmlfile { get; set; }

        /// <summary>
        /// Verzeichnis, in dem die eingelesene Datei liegt
        /// </summary>
        string MljTmpFilepath { get; set; }

        /// <summary>
        /// Kmz-Archiv
        /// </summary>
        Dictionary<string, byte[]> _kmzarchiv;

        /// <summary>
        /// Exportiert die Marken in ein KML-Dokument
        /// </summary>
        /// <remarks>
        /// Wenn der Dateiname in kmz endet, dann wird das Ausgabedokument komprimiert
        /// und alle Bilddateien in das Archiv kopiert
        /// </remarks>
        /// <param name="filename">Zieldateiname</param>
        /// <param name="marks">Zu exportierende Elemente</param>
        /// <param name="creator">Name des Erzeugers</param>
        /// <returns>Anzahl exportierter Objekte</returns>
        public int Export(string filename, List<IMarkEx> marks, string creator)
        {
            var count = 0;
            try
            {
                // KML-Dokument erstellen
                var kml = new Kml();

                var doc = new Folder
                {
                    Name = "QMapShack Marken",
                    Description = new Description {Text = "Export von " + creator}
                };

                // Archiv erstellen
                Dictionary<string, byte[]> streamdic = null;
                var iskmz = filename.EndsWith(".kmz");
                if (iskmz)
                {
                    streamdic = new Dictionary<string, byte[]>();
                }

                // Marken hinzufügen
                foreach (var mark in marks)
                {
                    if (mark is WaypointEx)
                    {
                        doc.AddFeature(Placemark(mark.Mark, iskmz, streamdic));
                    }
                    else if (mark is TrackEx)
                    {
                        doc.AddFeature(Placemarktrace(mark.Mark, ((TrackEx) mark).Track));
                    }
                    else if (mark is RouteEx)
                    {
                        // Routen als Folder
                        var routefolder = new Folder
                        {
                            Name = "Route: " + mark.Mark.Name
                        };

                        //Routentrack anhängen ...
                        doc.AddFeature(routefolder);
                        routefolder.AddFeature(Placemarktrace(mark.Mark, ((RouteEx) mark).Track));

                        // ...und Routenpunkte
                        foreach (var wpt in ((RouteEx) mark).JustStations())
                        {
                            routefolder.AddFeature(Placemark(wpt, iskmz, streamdic));
                        }
                    }
                }

                kml.Feature = doc;

                // Kml-Datei speichern
                var file = KmlFile.Create(kml, false);

                if (iskmz)
                {
                    //Bilder und KmlDatei in den Stream packen
                    var newkmz = KmzFile.Create(file);
                    foreach (var streamfile in streamdic)
                    {
                        using (new MemoryStream(streamfile.Value))
                        {
                            newkmz.AddFile(streamfile.Key, streamfile.Value);
                        }
                    }

                    //Kmz schreiben
                    using (var fs = File.Create(filename))
                    {
                        newkmz.Save(fs);
                    }
                }
                else
                {
                    // Kml-Datei schreiben
                    using (var stream = File.Create(filename))
                    {
                        file.Save(stream);
                    }
                }

                count = doc.Features.Count();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return count;
        }

        /// <summary>
        /// Erstellt eine KMLPlacemark aus der QMS-Marke
        /// </summary>
        /// <param name="mark">QMS-Marke</param>
        /// <param name="iskmz"></param>
        /// <param name="streamfiles"></param>
        /// <returns>KML-Placemark</returns>
        Placemark Placemark(IMark mark, bool iskmz, Dictionary<string, byte[]> streamfiles)
        {
            var wpt = mark as IMarkPoint;

            Placemark kwpt = new Placemark
            {
                Name = mark.Name,
                Description = new Description {Text = mark.Info},

                // Punktdaten
                Geometry = new SharpKml.Dom.Point
                {
                    Coordinate = new Vector(wpt.Lat, wpt.Lon, wpt.Alt)
                }
            };


            //Stil übertragen
            kwpt.AddStyle(WaypointStyle((mark as IMarkStyle), iskmz, streamfiles));
            return kwpt;
        }

        /// <summary>
        /// Erstellt Marke aus Track
        /// </summary>
        /// <param name="mark">QMS-Marke</param>
        /// <param name="segments">Tracksegmente</param>
        /// <returns>Placemark mit Track</returns>
        Placemark Placemarktrace(IMark mark, Segments segments)
        {
            // Track
            var geometry = new MultipleGeometry();

            foreach (var segment in segments)
            {
                var lineString = new LineString {Tessellate = true, Coordinates = new CoordinateCollection()};

                foreach (var pt in segment)
                {
                    lineString.Coordinates.Add(ConvertToVector(pt.Coordinate));
                }

                geometry.AddGeometry(lineString);
            }

            // Track-Marke erstellen
            var trace = new Placemark
            {
                Name = mark.Name,
                Description = new Description {Text = mark.Info},
                // Tracks
                Geometry = geometry
            };


            //Style des Marks übertragen
            trace.AddStyle(TracknRouteStyle((mark as IMarkStyle)));

            return trace;
        }

        /// <summary>
        /// Tracknrouten haben nur Linien
        /// </summary>
        /// <param name="style"></param>
        /// <returns></returns>
        Style TracknRouteStyle(IMarkStyle style)
        {
            style.SetDefaultStyle(false);

            var linestyle = new LineStyle
            {
                Color = Color2Argb(style.Color1),
                Width = StyleExtensions.StyleSizeToLinePixel(style.Size1)
            };

            return new Style
            {
                Line = linestyle
            };
        }

        /// <summary>
        /// Erstellt Iconstyle
        /// </summary>
        /// <param name="style"></param>
        /// <param name="iskmz"></param>
        /// <param name="streamfiles"></param>
        /// <returns></returns>
        Style WaypointStyle(IMarkStyle style, bool iskmz, Dictionary<string, byte[]> streamfiles)
        {
            style.SetDefaultStyle(false);

            Uri iconref;

            //Standardsymbol; wird im KMZ-Format als Bild eingebettet
            if (iskmz)
            {
                var stream = EtoHelper.ToByteArray(StyleFactory.GetBitmap(style, 0f), ImageFormat.Png);

                string embeddedName = new string(style.GetStyleToString().Take(30).ToArray())
                                      + "." + ImageFormat.Png;

                //Stream speichern
                streamfiles[embeddedName] = stream;
                iconref = new Uri(embeddedName, UriKind.Relative);
            }
            else
            {
                //Google-Link reichtfür kml aus
                iconref = new Uri(style is RouteWaypoint
                    ? "http://maps.google.com/mapfiles/kml/shapes/info-i.png"
                    : "http://maps.google.com/mapfiles/kml/paddle/wht-blank.png");
            }
            
            //Mit Farbsignatur aus der Marke
            var color = style.Color1 == 0 ? HelperX.Rgb2Color(255, 0, 0) : style.Color1;

            IconStyle icon = new IconStyle
            {
                Color = Color2Argb(color),
                Icon = new IconStyle.IconLink(iconref)
            };

            return new Style {Icon = icon};
        }

        /// <summary>
        /// Erstellt KML-Vektor aus QMS-Koordinate
        /// </summary>
        /// <param name="coord"></param>
        /// <returns></returns>
        Vector ConvertToVector(Coordinate coord)
        {
            return new Vector(coord.Latitude, coord.Longitude, coord.Altitude);
        }

        /// <summary>
        /// Konvertierung, die substraktive Farbe beachtend
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        Color32 Color2Argb(int color)
        {
            var c = HelperX.Color2Argb(color);
            return new Color32(c[3], c[0], c[1], c[2]);
        }

        /// <summary>
        /// Konvertierung, alpha gleich substraktiver Farbe berücksichtigend
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        int Color2Argb(Color32? color)
        {
            if (!color.HasValue)
                return 0;

            var c = color.Value;
            return LanraVia.HelperX.Argb2Color(c.Alpha, c.Red, c.Green, c.Blue);
        }

        /// <summary>
        /// Importierte Elemente
        /// </summary>
        /// <returns>importierte Objekte</returns>
        public List<IMarkEx> ExportedItems()
        {
            return Marks;
        }

        /// <summary>
        /// Liest ein KML- oder KMZ-Dokument ein und wandelt es in Marken um
        /// </summary>
        /// <param name="filestream">Stream der Datei, filestream = null erlaubt</param>
        /// <param name="sourcefile">Dateiname, dessen Extension das Format bestimmt</param>
        /// <returns>Task</returns>
        public async Task ImportAsync(Stream filestream, string sourcefile)
        {
            try
            {
                if (filestream == null)
                    return;

                //Prüfung auf zugrundeliegendes Format KML oder KMZ
                string actext = Path.GetExtension(sourcefile);
                bool isdev = actext.EqualCaseInvariant(".kmz");

                _kmzarchiv = null;

                //Verzeichnis der Datei für relative Symbolpfade merken
                MljTmpFilepath = Path.GetDirectoryName(sourcefile);

                string text = string.Empty;
                if (isdev)
                {
                    var kmzarchive = KmzFile.Open(filestream);

                    // Kmz-Archiv in den Speicher holen
                    PrepareArchiveInstream(kmzarchive);

                    text = kmzarchive.ReadKml();
                }
                else
                {
                    using (StreamReader sr = new StreamReader(filestream))
                    {
                        text = sr.ReadToEnd();
                    }
                }

                //Parsen des Textes in die Feature-Struktur mit SharpKml
                Parser parser = new Parser();
                parser.ParseString(text, false);
                var checkKml = KmlFile.Create(parser.Root, true);

                //Feature-Struktur Konvertierung in die Marken
                await ParseKmlStructureAsync(checkKml);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                //aufräumen
                filestream?.Dispose();
            }
        }

        private void PrepareArchiveInstream(KmzFile reader)
        {
            _kmzarchiv = new Dictionary<string, byte[]>();
            var kmzstreamfiles = reader.Files.ToList();

            foreach (var sfile in kmzstreamfiles)
            {
                if (sfile.EndsWithCaseInvariant("files"))
                    continue;

                var data = reader.ReadFile(sfile);
                _kmzarchiv.Add(sfile, data as byte[]);
            }
        }

        /// <summary>
        /// Konvertierung von SharpKml-Daten in QMS-Marken
        /// </summary>
        /// <param name="file">Kml-Dokument</param>
        /// <returns>Task</returns>
        async Task ParseKmlStructureAsync(KmlFile file)
        {
            //globale Styles holen
            List<StyleSelector> allstyles = file.Styles.Where(s => s is Style).ToList();

            List<StyleSelector> stylemaps =
                file.Styles.Where(s => s is StyleMapCollection).ToList();

            var kml = file.Root as Kml;
            if (kml == null)
                return;

            //zwischenspeicher, um anschließend zu sortieren
            List<Placemark> placemarks = new List<Placemark>();

            //alle Placemarks als Liste abspeichern
            GetAllPlacemarks(kml.Feature, placemarks);

            //Placemarks nach Namen sortieren
            placemarks.Sort((a, b) => string.Compare(a.Name, b.Name));

            foreach (Placemark placemark in placemarks)
            {
                //über die StyleUrl referenzierten Style ermitteln
                Style globalstyle = ResolveStyle(placemark.StyleUrl, allstyles, stylemaps);

                //Fallunterscheidung zw. Waypoint und Track (=LineString)
                if (placemark.Geometry is SharpKml.Dom.Point)
                {
                    //WAYPOINT
                    Waypoint wpt = new Waypoint
                    {
                        //Position
                        Lat = ((SharpKml.Dom.Point) placemark.Geometry).Coordinate.Latitude,
                        Lon = ((SharpKml.Dom.Point) placemark.Geometry).Coordinate.Longitude,
                        Alt = ((SharpKml.Dom.Point) placemark.Geometry).Coordinate.Altitude ?? 0.0,
                        //Namen und Infotexterzeugen
                        Name = placemark.Name,
                        Info = placemark.Description == null ? null : placemark.Description.Text,
                    };

                    //Style übernehmen
                    await AdoptStyle(wpt, globalstyle, placemark.Styles);
                    Marks.Add(new WaypointEx(wpt, null));
                }
                else
                {
                    LineString track;

                    if (placemark.Geometry is MultipleGeometry) //hier Trackelein
                    {
                        //Track erzeugen
                        Track newtrack = new Track
                        {
                            Name = placemark.Name,
                            Info = (placemark.Description == null) ? null : placemark.Description.Text,
                        };

                        //Linienstil übernehmen
                        await AdoptTrackStyle(newtrack, globalstyle, placemark.Styles);

                        MultipleGeometry multi = placemark.Geometry as MultipleGeometry;
                        Segments segs = new Segments();

                        foreach (var geom in multi.Geometry.OfType<LineString>())
                        {
                            track = geom;
                            segs.Add(ToSegment(track.Coordinates));
                        }

                        //Track übernehmen
                        TrackEx newemtrack = new TrackEx(newtrack, null)
                        {
                            Track = segs
                        };

                        Marks.Add(newemtrack);
                    }
                    else if (placemark.Geometry is LineString)
                    {
                        //Track erzeugen ...
                        Track newtrack = new Track
                        {
                            Name = placemark.Name,
                            Info = (placemark.Description == null) ? null : placemark.Description.Text,
                        };

                        //Linienstil übernehmen
                        await AdoptTrackStyle(newtrack, globalstyle, placemark.Styles);

                        track = placemark.Geometry as LineString;
                        Segment newseg = new Segment();
                        Segments segs = new Segments();
                        segs.Add(newseg);

                        foreach (var pt in track.Coordinates)
                        {
                            Trackpoint newtp = new Trackpoint
                            {
                                Lat = pt.Latitude,
                                Lon = pt.Longitude,
                                Alt = pt.Altitude ?? 0
                            };

                            newseg.Add(newtp);
                        }

                        //Track übernehmen ...
                        TrackEx newemtrack = new TrackEx(newtrack, null)
                        {
                            Track = segs
                        };

                        Marks.Add(newemtrack);
                    }
                }
            }
        }

        /// <summary>
        /// Erstellt ein Tracksegment aus KML-Koordinaten
        /// </summary>
        /// <param name="coordinates">KML-Koordinaten</param>
        /// <returns>Segment</returns>
        Segment ToSegment(CoordinateCollection coordinates)
        {
            var segment = new Segment();

            foreach (var pt in coordinates)
            {
                var newtp = new Trackpoint
                {
                    Lat = pt.Latitude,
                    Lon = pt.Longitude,
                    Alt = pt.Altitude ?? 0
                };

                segment.Add(newtp);
            }

            return segment;
        }

        /// <summary>
        /// Alle Placemarks im Dokument holen
        /// </summary>
        /// <remarks>Rekursive Aufruf bis nur noch einzelnen Placemarks bzw. 
        /// Tracks im Dokument vorhanden sind</remarks>
        /// <param name="feature">Element im Kml-Dokument</param>
        /// <param name="placemarks">alle Placemarkts</param>
        void GetAllPlacemarks(Feature feature, List<Placemark> placemarks)
        {
            if (feature is Placemark placemark)
            {
                placemarks.Add(placemark);
            }

            // rekursive Auflösung der Dokument-Struktur
            // iteriert durch alle Unterstrukturen und sucht Placemarks
            if (feature is Container doc)
            {
                foreach (Feature f in doc.Features)
                {
                    GetAllPlacemarks(f, placemarks);
                }
            }
        }

        /// <summary>
        /// Waypoint mit Symbol aus dem Iconstyle parametrieren   
        /// </summary>
        /// <param name="markstyle">Marke</param>
        /// <param name="globalstyle">über die StyleUrl referenzierter Style</param>
        /// <param name="localstyles">lokale Styles der Placemark</param>
        async Task AdoptStyle(IMarkStyle markstyle, Style globalstyle, IEnumerable<StyleSelector> localstyles)
        {
            //Icon zuerst aus dem globalen, sonst aus dem ersten lokalen Style
            IconStyle icon = globalstyle?.Icon;

            if (icon == null)
                icon = (localstyles.FirstOrDefault() as Style)?.Icon;

            if (icon == null)
                return;

            Uri href = icon.Icon?.Href;
            if (href == null)
                return;

            if (_kmzarchiv != null && _kmzarchiv.TryGetValue(href.OriginalString, out byte[] bilder))
            {
                // Archiv beinhaltet die Datei als relative Angabe
                markstyle.Symbol = bilder.ArrayToBase64String();
                markstyle.Flagstyle = 1;
                return;
            }

            if (string.IsNullOrEmpty(href.OriginalString))
                return;

            markstyle.Symbol = href.OriginalString;
            markstyle.Flagstyle = 1;

            //Bild ist im Web abgelegt
            if (markstyle.Symbol.IsWebUrl())
            {
                await MarkStyleFactory<string>.LoadWebIconAsBase64(markstyle);
                return;
            }

            //relative Pfadangabe auf das Verzeichnis des Kml-Dokumentes beziehen
            if (!File.Exists(markstyle.Symbol))
            {
                markstyle.Symbol = Path.Combine(MljTmpFilepath, markstyle.Symbol);
            }

            if (File.Exists(markstyle.Symbol))
            {
                //Bild einlesen und als base64-Symbol einbinden
                markstyle.Symbol = File.ReadAllBytes(markstyle.Symbol).ArrayToBase64String();
                markstyle.Flagstyle = 1;
            }
        }

        /// <summary>
        /// Track mit Linienstil parametrieren   
        /// </summary>
        /// <param name="markstyle">Marke</param>
        /// <param name="globalstyle">über die StyleUrl referenzierter Style</param>
        /// <param name="localstyles">lokale Styles der Placemark</param>
        async Task AdoptTrackStyle(IMarkStyle markstyle, Style globalstyle, IEnumerable<StyleSelector> localstyles)
        {
            //Linie zuerst aus dem globalen, sonst aus dem ersten lokalen Style
            LineStyle linestyle = globalstyle?.Line;

            if (linestyle == null)
                linestyle = (localstyles.FirstOrDefault() as Style)?.Line;

            if (linestyle == null)
                return;

            markstyle.Color1 = Color2Argb(linestyle.Color);
            markstyle.Color2 = HelperX.Argb2Color(0, 0, 0, 0);
            markstyle.Size1 = linestyle.Width.HasValue
                ? StyleExtensions.LinePixelToStyleSize((float) linestyle.Width.Value)
                : 100;
            markstyle.Flagstyle = 2;
        }
   }
}
