namespace CALRIRO
{
	using System;
	using System.IO;
	using System.Collections.Generic;
	using SharpKml.Base;
	using SharpKml.Dom;
	using SharpKml.Engine;
	using System.Linq;
	using LanraVia.Geo;
	using System.Threading.Tasks;
	using LanraVia;
	using LanraVia.Db;
	using LanraVia.Db.Style;
	using BelviVo.QvxApp;
	using BelviVo.UI;

	public partial class KmlConverter
	{
		private string error;
		/// <summary>
		/// Import only appends, so calling it several times on one instance accumulates marks from
		/// all files.
		/// </summary>
		private readonly List<IMarkEx> marks = new List<IMarkEx>();
		private Dictionary<string, byte[]> files;
		private string dirname;

		/// <summary>
		/// Erzeugt eine KML-Datei aus den Marks.
		/// </summary>
		/// <param name="filename">Dateiname der neuen Datei</param>
		/// <param name="marks">Die auszugebenden Marks</param>
		/// <param name="creator">Name des Erstellers (meist der Programmname)</param>
		/// <returns>Anzahl ausgegebener Waypoints, Tracks, Routen</returns>
		public int Export(string filename, List<IMarkEx> marks, string creator)
		{
			int count = 0;

			try
			{
				var kml = new Kml();

				// Elemente in POI-Gruppe zusammenfassen

				var pois = new Folder
				{
					Name = "QLandkarte POIs",
					Description = new Description { Text = "Created by " + creator }
				};

				// im Online-Format werden Icons im Archiv mitgespeichert, daher als Speicherobjekt

				Dictionary<string, byte[]> files = null;
				// Only a lowercase ".kmz" suffix selects the archive format; anything else is
				// written as plain KML.
				bool online = filename.EndsWith(".kmz");
				if (online)
					files = new Dictionary<string, byte[]>();

				// Marks that are not waypoints, tracks or routes are skipped without notice.
				foreach (var mark in marks) {

					if (mark is WaypointEx) {
						pois.AddFeature(MarkToPlacemark(mark.Mark, online, files));
						continue;
					}

					if (mark is TrackEx) {
						pois.AddFeature(TracksToPlacemark(mark.Mark, (mark as TrackEx).Track));
						continue;
					}

					// Route: reine Track plus einzelne Wegpunkte für die POIs

					if (mark is RouteEx) {
						var folder = new Folder
						{
							Name = "Route " + mark.Mark.Name
						};
						pois.AddFeature(folder);

						// The track placemark is added first, so it precedes the stations inside
						// the route folder.
						folder.AddFeature(TracksToPlacemark(mark.Mark, (mark as RouteEx).Track));

						// files is null when not online, and MarkToStyle only touches it in the
						// online branch.
						foreach (var wp in (mark as RouteEx).JustStations())
							folder.AddFeature(MarkToPlacemark(wp, online, files));

						continue;
					}
				}

				kml.Feature = pois;

				// wenn gewünscht als Archiv schreiben mit Icon-Dateien, sonst als einzelne kml-Datei

				var kmlfile = KmlFile.Create(kml, false);
				if (online) {

					var kmzfile = KmzFile.Create(kmlfile);
					foreach (var file in files)
						using (var s = new MemoryStream(file.Value))
							kmzfile.AddFile(file.Key, file.Value);

					using (FileStream st = File.Create(filename))
						kmzfile.Save(st);
				}
				else
				{
					using (FileStream st = File.Create(filename))
						kmlfile.Save(st);
				}

				// This counts top-level features, so a route counts once as its folder, not once
				// per station.
				count = pois.Features.Count();
			}
			catch (Exception ex) {
				throw ex;
			}

			return count;
		}


		/// <summary>
		/// Erzeugt ein Placemark auf Basis der Daten des Wegpunktes.
		/// </summary>
		/// <returns>The to placemark.</returns>
		/// <param name="mark">Der Wegpunkt.</param>
		/// <param name="online">Ob Softlink verwendet wird.</param>
		/// <param name="files">Dateisammlung.</param>
		private Placemark MarkToPlacemark(IMark mark, bool online, Dictionary<string, byte[]> files)
		{
			// The mark must implement IMarkPoint; otherwise point is null and the next line
			// throws.
			var point = mark as IMarkPoint;
			var pos = new SharpKml.Dom.Point
			{
				Coordinate = new Vector(point.Lat, point.Lon, point.Alt),
			};

			var placemark = new Placemark
			{
				Name = mark.Name,
				Description = new Description { Text = mark.Info },
				Geometry = pos
			};

			// als Style auch die Daten des Wegpunktes mitgeben

			placemark.AddStyle(MarkToStyle(mark as IMarkStyle, online, files));
			return placemark;
		}

		/// <summary>
		/// Erzeugt den Waypoint-Style nach den KML-Werten des Wegpunktes
		/// </summary>
		private Style MarkToStyle(IMarkStyle mark, bool online, Dictionary<string, byte[]> files)
		{
			// verwende eigene Namen, leite sie nicht von der Farbe ab

			mark.SetDefaultStyle(false);

			// im einfachen KML-Datei: verlinke auf einen vorhandenen Standard-Icon auf der Karte
			// im Archiv: speichere aktuellen Icon mit der Datei, eindeutiger Name anhand der Style-Definitionen

			Uri icon;
			if (online)
			{
				var bitmap = StyleFactory.GetBitmap(mark, 0);
				var bytes = bitmap.ToByteArray(Eto.Drawing.ImageFormat.Png);
				// The archive entry name is the first 30 characters of the style string. Marks
				// whose style strings share those characters share one entry, and the later icon
				// overwrites the earlier one.
				var name = new string(mark.GetStyleToString().Take(30).ToArray()) + ".png";
				files[name] = bytes;
				icon = new Uri(name, UriKind.Relative);
			}
			else
				icon = new Uri(mark is RouteWaypoint ? "http://maps.google.com/mapfiles/kml/pal3/icon17.png" : "http://maps.google.com/mapfiles/kml/shapes/placemark_square.png");

			// A colour of 0 is replaced by red so the icon is never drawn with an all-zero value.
			// Track lines use Color1 unchanged.
			var color = mark.Color1 == 0 ? LanraVia.HelperX.Rgb2Color(255, 0, 0) : mark.Color1;

			var style = new Style
			{
				Icon = new IconStyle
				{
					Color = ArgbToColor32(color),
					Icon = new IconStyle.IconLink(icon)
				}
			};

			return style;
		}


		/// <summary>
		/// Erzeugt ein Placemark mit LineString-Geometrie aus den Daten des Tracks.
		/// </summary>
		/// <returns>The route to placemark.</returns>
		/// <param name="mark">Der Track.</param>
		/// <param name="track">Die Segmente des Tracks.</param>
		private Placemark TracksToPlacemark(IMark mark, Segments track)
		{
			var multi = new MultipleGeometry();

			// es können mehrere Segmente existieren: MultipleGeometry einrichten, im gemeinsamen Placemark.

			foreach (var segment in track) {
				// Each segment becomes its own LineString, so gaps between segments stay gaps.
				CoordinateCollection vectors = new CoordinateCollection();

				foreach (var point in segment)
					vectors.Add(CoordinateToVector(point.Coordinate));

				// Tessellate lets each line follow the ground in viewers that clamp it to terrain.
				var line = new LineString
				{
					Tessellate = true,
					Coordinates = vectors
				};

				multi.AddGeometry(line);
			}

			var placemark = new Placemark
			{
				Name = mark.Name,
				Description = new Description { Text = mark.Info },
				Geometry = multi
			};

			// Route mit durchgängigem Stil

			placemark.AddStyle(MarkToStyle(mark as IMarkStyle));

			return placemark;
		}

		/// <summary>
		/// Erzeugt den Track-Style nach den KML-Werten des Tracks.
		/// </summary>
		private Style MarkToStyle(IMarkStyle mark)
		{
			// verwende eigene Namen, leite sie nicht von der Farbe ab

			mark.SetDefaultStyle(false);

			var style = new Style
			{
				Line = new LineStyle
				{
					Color = ArgbToColor32(mark.Color1),
					Width = mark.Size1.StyleSizeToLinePixel()
				}
			};

			return style;
		}

		/// <summary>
		/// Wandelt eine Koordinate in einen SharpKML-Vektor um.
		/// </summary>
		private Vector CoordinateToVector(Coordinate coordinate)
		{
			return new Vector(coordinate.Latitude, coordinate.Longitude, coordinate.Altitude);
		}

		/// <summary>
		/// Konvertiert die Farbe der Stationen in die SharpKML-Farbe.
		/// </summary>
		private Color32 ArgbToColor32(int color)
		{
			var argb = LanraVia.HelperX.Color2Argb(color);
			// Color32 takes its channels as alpha, blue, green, red, which matches KML's aabbggrr
			// text form, so this index order decides which channel lands where.
			return new Color32(argb[3], argb[0], argb[1], argb[2]);
		}

		/// <summary>
		/// Die gelesenen Station(en). Nach dieser Methode <seealso cref="Error"/> prüfen.
		/// </summary>
		/// <returns>Die geladenen Daten</returns>
		public List<IMarkEx> ImportMarkExs()
		{
			return marks;
		}

		/// <summary>
		/// FEhlermeldung während Einlesens. Die geladenen Daten sind trotzdem verfügbar.
		/// </summary>
		public String Error => error;

		/// <summary>
		/// Liest alle Stationen aus dem Stream aus. Die Stationen sind im KML im Folder zusammengefasst.
		/// </summary>
		/// <returns></returns>
		public async Task Import(Stream filestream, string sourcefile) {

			try {
				// A null stream returns without setting Error and leaves the marks unchanged.
				if (filestream == null)
					return;

				bool kmz = Path.GetExtension(sourcefile).EqualCaseInvariant(".kmz");
				// Reset so that a plain KML import cannot resolve icon names against entries left
				// over from an earlier KMZ import.
				files = null;

				// Icon-Zugriff: bei lokalen Dateien liegen die Icons im gleichen Verzeichnis, als Pfad absolut angeben 
				dirname = Path.GetDirectoryName(sourcefile);

				string kmlstring = string.Empty;

				// Archiv? dann Fremddateien im Speicher ablegen
				if (kmz) {

					var file = KmzFile.Open(filestream);
					// The archive entries must be in memory before ReadMarks runs, because
					// SetIconStyle looks icon hrefs up there.
					ReadFiles(file);
					kmlstring = file.ReadKml();
				}
				else {

					using (var reader = new StreamReader(filestream)) {
						kmlstring = reader.ReadToEnd();
					}
				}

				var parsed = new Parser();
				parsed.ParseString(kmlstring, false);

				var kmlfile = KmlFile.Create(parsed.Root, true);

				await ReadMarks(kmlfile);
			}
			catch (System.Exception) {
				throw;
			}
			finally {
				// The stream is always disposed, even on error or early return, so the caller must
				// not reuse it.
				filestream?.Dispose();
			}
		}


		/// <summary>
		/// Liest die Dateien im KMZ-File ein.
		/// </summary>
		/// <param name="file">Das Archiv.</param>
		private void ReadFiles(KmzFile file)
		{
			files = new Dictionary<string, byte[]>();
			foreach (var sourcefile in file.Files.ToList()) {

				// Every non-KML entry is kept under its archive path. Add throws if an entry name
				// repeats.
				if (!sourcefile.EndsWithCaseInvariant(".kml"))
					files.Add(sourcefile, file.ReadFile(sourcefile));
			}
		}

		/// <summary>
		/// Verarbeitet die Einträge der KML-Datei und ergänzt die Liste der Marks.
		/// </summary>
		private async Task ReadMarks(KmlFile file)
		{
			// einfache Styles und StyleMaps der Datei getrennt sammeln

			var styles = file.Styles.Where((s) => s is Style).ToList();

			var maps = file.Styles.Where((s) => s is StyleMapCollection).ToList();

			// Hierarchie unbekannt: einfach alle Placemarks ermitteln, nach Namen sortiert

			if (!(file.Root is Kml kml))
				return;

			List<Placemark> all = new List<Placemark>();

			GetPlacemarks(kml.Feature, all);

			// Placemarks are flattened and sorted by name, so folder grouping is lost and route
			// stations come back as separate waypoints. Null names sort first.
			all.Sort((a, b) => string.Compare(a.Name, b.Name));

			foreach (var feature in all) {

				Style globalstyle = FindStyle(feature.StyleUrl, styles, maps);

				// Placemarks with any other geometry, or none, are ignored.
				if (feature.Geometry is SharpKml.Dom.Point) {

					// Placemark ist der POINT

					var p = feature.Geometry as SharpKml.Dom.Point;
					// A missing altitude becomes 0.
					Waypoint w = new Waypoint() { Lat = p.Coordinate.Latitude, Lon = p.Coordinate.Longitude, Alt = p.Coordinate.Altitude ?? 0 };
					w.Name = feature.Name;
					w.Info = feature.Description?.Text;

					await SetIconStyle(w, globalstyle, feature.Styles);

					// nach der Verarbeitung die Marks sichern, wird von extern eingesammelt

					marks.Add(new WaypointEx(w, null));
					continue;
				}

				if (feature.Geometry is MultipleGeometry) {

					Track track = new Track() { Name = feature.Name, Info = feature.Description?.Text };
					await SetLineStyle(track, globalstyle, feature.Styles);

					var multi = feature.Geometry as MultipleGeometry;
					Segments segments = new Segments();

					// Only LineString parts are taken and other geometries inside are dropped. An
					// empty MultipleGeometry gives a track with no segments.
					foreach (var line in multi.Geometry.OfType<LineString>())
						segments.Add(CoordinatesToSegment(line.Coordinates));

					var trackex = new TrackEx(track, null);
					trackex.Track = segments;
					marks.Add(trackex);
					continue;
				}

				if (feature.Geometry is LineString) {

					Track track = new Track() { Name = feature.Name, Info = feature.Description?.Text };
					await SetLineStyle(track, globalstyle, feature.Styles);

					var geometry = feature.Geometry as LineString;
					Segment segment = new Segment();
					Segments segments = new Segments() { segment };

					foreach (var vector in geometry.Coordinates) {

						Trackpoint point = new Trackpoint { Lat = vector.Latitude, Lon = vector.Longitude, Alt = vector.Altitude ?? 0 };
						segment.Add(point);
					}

					var trackex = new TrackEx(track, null);
					trackex.Track = segments;
					marks.Add(trackex);
					continue;
				}
			}
		}

		/// <summary>
		/// Erzeugt ein Segment aus den Koordinaten eines LineStrings.
		/// </summary>
		private Segment CoordinatesToSegment(CoordinateCollection coordinates)
		{
			Segment segment = new Segment();

			foreach (var vector in coordinates) {

				Trackpoint point = new Trackpoint { Lat = vector.Latitude, Lon = vector.Longitude, Alt = vector.Altitude ?? 0 };
				segment.Add(point);
			}

			return segment;
		}

		/// <summary>
		/// Ermittelt den Stil zu den Styles (global/lokal) des Features.
		/// Übernimmt das Symbol für eine Station.
		/// </summary>
		/// <param name="markstyle">Mark.</param>
		private async Task SetIconStyle(IMarkStyle markstyle, SharpKml.Dom.Style globalstyle, IEnumerable<SharpKml.Dom.StyleSelector> localstyles)
		{
			// globaler Style, sonst der erste lokale Style beim Placemark

			IconStyle icon = globalstyle?.Icon;
			// The global style wins. Otherwise only the first local selector is used, and only if
			// it is a plain Style, so a local StyleMap gives no icon.
			if (icon == null)
				icon = (localstyles.FirstOrDefault() as Style)?.Icon;

			if (icon == null)
				return;

			var iconurl = icon.Icon?.Href;
			if (iconurl == null)
				return;

			// Icon-Datei aus dem Archiv

			if (files != null && files.TryGetValue(iconurl.OriginalString, out var bytes)) {
				markstyle.Symbol = bytes.ArrayToBase64String();
				markstyle.Flagstyle = 1;
				return;
			}

			if (string.IsNullOrEmpty(iconurl.OriginalString))
				return;

			markstyle.Symbol = iconurl.OriginalString;
			markstyle.Flagstyle = 1;

			// im google-Format ist eine Icon-Datei angegeben, lade diese nach.

			if (markstyle.Symbol.IsWebUrl()) {
				await MarkStyleFactory<string>.LoadWebIconAsBase64(markstyle);
				return;
			}

			// lokale Datei: relativer Pfad bezieht sich auf das Verzeichnis der KML-Datei

			if (!File.Exists(markstyle.Symbol))
				markstyle.Symbol = Path.Combine(dirname, markstyle.Symbol);

			if (File.Exists(markstyle.Symbol)) {
				// Symbol is replaced by the file content as Base64. If the file is still missing,
				// Symbol keeps the path set above.
				markstyle.Symbol = File.ReadAllBytes(markstyle.Symbol).ArrayToBase64String();
				markstyle.Flagstyle = 1;
			}
		}

		/// <summary>
		/// Ermittelt den Stil zu den Styles (global/lokal) des Features.
		/// Übernimmt Farbe und Linienbreite für einen Track.
		/// </summary>
		/// <param name="markstyle">Mark.</param>
		private async Task SetLineStyle(IMarkStyle markstyle, SharpKml.Dom.Style globalstyle, IEnumerable<SharpKml.Dom.StyleSelector> localstyles)
		{
			// globaler Style, sonst der erste lokale Style beim Placemark

			LineStyle c = globalstyle?.Line;
			if (c == null)
				c = (localstyles.FirstOrDefault() as Style)?.Line;

			if (c != null) {

				markstyle.Color1 = ColorToArgb(c.Color);
				markstyle.Color2 = LanraVia.HelperX.Argb2Color(0, 0, 0, 0);
				// Without a width in the KML, the style size falls back to 100.
				markstyle.Size1 = c.Width.HasValue ? ((float)c.Width.Value).LinePixelToStyleSize() : 100;
				markstyle.Flagstyle = 2;
			}
		}

		/// <summary>
		/// Konvertiert die SharpKML -Farbe in das Format der Stationen.
		/// </summary>
		/// <returns>The to argb.</returns>
		/// <param name="color">Color.</param>
		private int ColorToArgb(Color32? color)
		{
			if (color.HasValue == true) {

				var c = color.Value;
				return LanraVia.HelperX.Argb2Color((int)c.Alpha, (int)c.Red, (int)c.Green, (int)c.Blue);
			}

			// A missing KML colour becomes 0, which Export later turns into red for icons.
			return 0;
		}



		/// <summary>
		/// Findet alle Placemark in den verschchachteleten Containern.
		/// </summary>
		/// <returns>The placemark.</returns>
		/// <param name="feature">Feature.</param>
		private void GetPlacemarks(Feature feature, List<Placemark> all)
		{
			if (feature is Placemark placemark)
			{
				all.Add(placemark);
				// A placemark contains no features, so recursion stops here.
				return;
			}

			if (feature is Container container)
			{
				foreach (var f in container.Features)
					GetPlacemarks(f, all);
			}
		}
	}
}
