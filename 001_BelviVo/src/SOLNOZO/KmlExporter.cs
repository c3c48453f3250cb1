using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;


using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Geo;
using BelviVo.UI;

using Bitmap = Eto.Drawing.Bitmap;

using Color32 = SharpKml.Base.Color32;
using Description = SharpKml.Dom.Description;
using Style = SharpKml.Dom.Style;
using Vector = SharpKml.Base.Vector;


namespace SOLNOZO
{
	public partial class KmlExporter
	{
		private object /*string*/ lastError;
		private List<IMarkEx> importedMarks;

		private object kmzFiles;

		/// <summary>
		/// Used only when importing files, to store the contents of a source KMZ.
		/// </summary>
		private Dictionary<string, byte[]> embeddedFiles;

		private object /*string*/ sourceFolder;

		public KmlExporter()
		{
			importedMarks = new List<IMarkEx>();
		}
		
		public int Export(string filename, List<IMarkEx> marks, string creator)
		{
			int kMLStyleCount = 0;
			try
			{
				var kml = new SharpKml.Dom.Kml();
				var container = new SharpKml.Dom.Folder { Name = "KML Export from QvX", Description = new Description { Text = "Created by " + creator } };
				Dictionary<string, byte[]> files = null;
				bool saveaskmz = filename.EndsWith(".kmz");
				if (saveaskmz)
				{
					files = new Dictionary<string, byte[]>();
				}
				foreach (var mm in marks)
				{
					if (mm is WaypointEx)
					{
						container.AddFeature(ExportToPlacemark(mm.Mark, saveaskmz, files));
					}
					else if (mm is TrackEx)
					{
						container.AddFeature(ExportToPlacemark(mm.Mark, (mm as TrackEx).Track));
					}
					else if (mm is RouteEx)
					{
						var rts = new SharpKml.Dom.Folder { Name = "QvX Svglettag: " + mm.Mark.Name };
						container.AddFeature(rts);
						rts.AddFeature(ExportToPlacemark(mm.Mark, (mm as RouteEx).Track));
						foreach (var ww in (mm as RouteEx).JustStations())
						{
							rts.AddFeature(ExportToPlacemark(ww, saveaskmz, files));
						}
					}
				}
				kml.Feature = container;
				var kmlfile = SharpKml.Engine.KmlFile.Create(kml, false);
				if (saveaskmz)
				{
					var kmzfile = SharpKml.Engine.KmzFile.Create(kmlfile);
					foreach (var kvp in files)
					{
						using (MemoryStream ms = new MemoryStream(kvp.Value))
						{
							kmzfile.AddFile(kvp.Key, kvp.Value);
						}
					}
					using (FileStream fileStream = File.Create(filename))
					{
						kmzfile.Save(fileStream);
					}
				}
				else
				{
					using (FileStream fileStream = File.Create(filename))
					{
						kmlfile.Save(fileStream);
					}
				}
				kMLStyleCount = container.Features.Count();
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return kMLStyleCount;
		}

		/// <summary>
		/// Export waypoints to KML file as placemarks.
		/// </summary>
		/// <param name="mark"></param>
		/// <param name="saveaskmz">True if the source KML must be save together with bitmaps in a KMZ container</param>
		/// <param name="files">To store binary data</param>
		/// <returns></returns>
		private SharpKml.Dom.Placemark ExportToPlacemark(IMark mark, bool saveaskmz, Dictionary<string, byte[]> files)
		{
			IMarkPoint pt = mark as IMarkPoint;
			// initialize the placemark with its point geometry
			var placemark = new SharpKml.Dom.Placemark
			{
				Geometry = new SharpKml.Dom.Point { Coordinate = new Vector(pt.Lat, pt.Lon, pt.Alt) }
			};
			// set PM name and description
			placemark.Name = mark.Name;
			placemark.Description = new Description { Text = mark.Info };

			// set PM style
			placemark.AddStyle(GetStyle(mark as IMarkStyle, saveaskmz, files));

			return placemark;
		}

		/// <summary>
		/// Export a track or route to KML file as lines.
		/// </summary>
		/// <param name="track">The segments to export</param>
		/// <returns>A placemark storing a Multigeometry</returns>
		private SharpKml.Dom.Placemark ExportToPlacemark(IMark mark, Segments track)
		{
			var multigeometry = new SharpKml.Dom.MultipleGeometry();
			foreach (var segment in track)
			{
				var coordinates = new SharpKml.Dom.CoordinateCollection(); 
				foreach (LanraVia.Db.IMarkPoint p in segment)
				{
					coordinates.Add(ConvertCoordinate(p.Coordinate));
				}

				// draw line segment geometry
				multigeometry.AddGeometry(new SharpKml.Dom.LineString
				{
					Tessellate = true,
					Coordinates = coordinates
				});
			}
			var placemark = new SharpKml.Dom.Placemark();
			placemark.Geometry = multigeometry;
			placemark.Name = mark.Name;
			placemark.Description = new Description { Text = mark.Info };
			placemark.AddStyle(GetStyle(mark as IMarkStyle));
			return placemark;
		}

		/// <summary>
		/// Create a line style from the mark style.
		/// </summary>
		/// <param name="a"></param>
		/// <returns></returns>
		private SharpKml.Dom.Style GetStyle(IMarkStyle a)
		{
			a.SetDefaultStyle(false);
			return new Style
			{
				Line = new SharpKml.Dom.LineStyle
				{
					Color = ConvertColor(a.Color1),
					Width = StyleExtensions.StyleSizeToLinePixel(a.Size1)
				}
			};
		}

		/// <summary>
		/// Create a style for a placemark. Copy icons to files if the KMZ format is required.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="saveaskmz">True if the source KML must be save together with bitmaps in a KMZ container</param>
		/// <param name="files">To store binary data</param>
		/// <returns></returns>
		private SharpKml.Dom.Style GetStyle(IMarkStyle a, bool saveaskmz, Dictionary<string, byte[]> files)
		{
			a.SetDefaultStyle(false);
			Uri hrefUri;
			if (saveaskmz)
			{
				byte[] pngdata = EtoHelper.B40(BelviVo.QvxApp.StyleFactory.GetBitmap(a, 0f), Eto.Drawing.ImageFormat.Png);
				string imagefile = new string(a.GetStyleToString().Take(30).ToArray()) + ".png";
				files[imagefile] = pngdata;
				hrefUri = new Uri(imagefile, UriKind.Relative);
			}
			else
			{
				hrefUri = new Uri((a is RouteWaypoint) ? "https://www.google.com/mapfiles/markerA.png" : "https://www.google.com/mapfiles/marker.png");
			}
			int c1 = (a.Color1 == 0 ? HelperX.Rgb2Color(255, 0, 0) : a.Color1);
			var ics = new SharpKml.Dom.IconStyle
			{
				Color = ConvertColor(c1),
				Icon = new SharpKml.Dom.IconStyle.IconLink(hrefUri)
			};
			return new Style
			{
				Icon = ics
			};
		}

		private Vector ConvertCoordinate(Coordinate coordinate)
		{
			return new Vector(coordinate.Latitude, coordinate.Longitude, coordinate.Altitude);
		}
		
		private Color32 ConvertColor(int color)
		{
			byte[] argb = HelperX.Color2Argb(color);
			return new Color32(argb[3], argb[0], argb[1], argb[2]);
		}

		public List<IMarkEx> aeQ()
		{
			return importedMarks;
		}

		/// <summary>
		/// Get the last processing error or null if no errors were encountered
		/// </summary>
		public string Error
		{
			get { return (string) lastError; }
		}

		/// <summary>
		/// Parse the specified KML or KMZ stream and collect its waypoints and tracks
		/// </summary>
		/// <param name="filestream">KML or KMZ data to parse</param>
		/// <param name="sourcefile">Name of the source file</param>
		public async Task Deo(Stream filestream, string sourcefile)
		{
			try
			{
				SharpKml.Engine.KmlFile file;
				string extension = Path.GetExtension(sourcefile);
				sourceFolder = Path.GetDirectoryName(sourcefile);
				if (extension.EqualCaseInvariant(".kmz"))
				{
					// needed for kmz files
					SharpKml.Engine.KmzFile kmzfile = SharpKml.Engine.KmzFile.Open(filestream);
					file = kmzfile.GetDefaultKmlFile();
					StoreEmbeddedFiles(kmzfile);
				}
				else
				{
					TextReader reader = new StreamReader(filestream);
					var parser = new SharpKml.Base.Parser();
					parser.ParseString(reader.ReadToEnd(), true);
					file = SharpKml.Engine.KmlFile.Create(parser.Root, true);
				}

				await ParseKmlFile(file);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		private Segment ToSegment(SharpKml.Dom.CoordinateCollection cc)
		{
			Segment segment = new Segment();
			foreach (var p in cc)
			{
				segment.Add(new Trackpoint
				{
					Lat = p.Latitude,
					Lon = p.Longitude,
					Alt = p.Altitude ?? 0
				});
			}
			return segment;
		}

		/// <summary>
		/// Apply the icon style of a placemark to a waypoint. Icons embedded in a source KMZ are used first.
		/// </summary>
		/// <param name="markstyle">Style to modify</param>
		/// <param name="globalstyle">Style resolved from the placemark's style URL</param>
		/// <param name="localstyles">Styles of the placemark</param>
		/// <returns></returns>
		private async Task ApplyIconStyle(IMarkStyle markstyle, Style globalstyle, IEnumerable<SharpKml.Dom.StyleSelector> localstyles)
		{
			try
			{
				SharpKml.Dom.IconStyle normalIcon = (globalstyle == null ? null : globalstyle.Icon) ?? (System.Linq.Enumerable.FirstOrDefault(localstyles) as Style)?.Icon;
				if (normalIcon == null)
				{
					return;
				}
				// normal icon
				Uri href = normalIcon.Icon == null ? null : normalIcon.Icon.Href;
				if (href == null)
				{
					return;
				}
				byte[] buffer;
				if (embeddedFiles != null && embeddedFiles.TryGetValue(href.OriginalString, out buffer))
				{
					markstyle.Symbol = buffer.ArrayToBase64String();
					markstyle.Flagstyle = 1;
					return;
				}
				if (string.IsNullOrEmpty(href.OriginalString))
				{
					return;
				}
				markstyle.Symbol = href.OriginalString;
				markstyle.Flagstyle = 1;
				// load the icon from the web or from the current folder
				if (markstyle.Symbol.IsWebUrl())
				{
					await MarkStyleFactory<string>.LoadWebIconAsBase64(markstyle);
					return;
				}
				if (!File.Exists(markstyle.Symbol))
				{
					markstyle.Symbol = Path.Combine((string) sourceFolder, markstyle.Symbol);
				}
				if (File.Exists(markstyle.Symbol))
				{
					markstyle.Symbol = File.ReadAllBytes(markstyle.Symbol).ArrayToBase64String();
					markstyle.Flagstyle = 1;
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Apply the line style of a placemark to a track.
		/// </summary>
		/// <param name="markstyle">Style to modify</param>
		/// <param name="globalstyle">Style resolved from the placemark's style URL</param>
		/// <param name="localstyles">Styles of the placemark</param>
		private async Task ApplyLineStyle(IMarkStyle markstyle, Style globalstyle, IEnumerable<SharpKml.Dom.StyleSelector> localstyles)
		{
			try
			{
				SharpKml.Dom.LineStyle normalLine = (globalstyle == null ? null : globalstyle.Line) ?? (System.Linq.Enumerable.FirstOrDefault(localstyles) as Style)?.Line;
				if (normalLine != null)
				{
					int d1 = ConvertKmlColor(normalLine.Color);
					markstyle.Color1 = d1;
					markstyle.Color2 = HelperX.Argb2Color(0, 0, 0, 0);
					// width
					int h1 = (int) (normalLine.Width == null ? 100 : StyleExtensions.LinePixelToStyleSize((float) normalLine.Width));
					markstyle.Size1 = h1;
					markstyle.Flagstyle = 2;
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		private int ConvertKmlColor(Color32? color)
		{
			if (color == null) return 0;
			var cl = (Color32) color;
			return HelperX.Argb2Color(cl.Alpha, cl.Red, cl.Green, cl.Blue);
		}

		/// <summary>
		/// Recurse the children of the specified feature container and return all placemark features
		/// </summary>
		/// <param name="feature">Feature container to examine</param>
		/// <param name="placemarks">List of placemarks</param>
		private void CollectPlacemarks(SharpKml.Dom.Feature feature, List<SharpKml.Dom.Placemark> placemarks)
		{
			SharpKml.Dom.Placemark placemark = feature as SharpKml.Dom.Placemark;
			if (placemark != null)
			{
				placemarks.Add(placemark);
				return;
			}

			SharpKml.Dom.Container container = feature as SharpKml.Dom.Container;
			if (container != null)
			{
				foreach (var f in container.Features)
				{
					CollectPlacemarks(f, placemarks);
				}
			}
		}

		/// <summary>
		/// Store the embedded files if the source file is KMZ.
		/// </summary>
		/// <param name="a"></param>
		private void StoreEmbeddedFiles(SharpKml.Engine.KmzFile a)
		{
			embeddedFiles = new Dictionary<string, byte[]>();
			foreach (string spacename in a.Files.ToList())
			{
				if (spacename.EndsWithCaseInvariant(".kml"))
				{
					continue;
				}
				byte[] buffer = (byte[]) a.ReadFile(spacename);
				embeddedFiles.Add(spacename, buffer);
			}
		}

		/// <summary>
		/// Parse a KML file,
		/// </summary>
		/// <param name="file"></param>
		/// <returns></returns>
		private async Task ParseKmlFile(SharpKml.Engine.KmlFile file)
		{
			try
			{
				var allstyles = from s in file.Styles where s is SharpKml.Dom.Style select s;
				var globalstyles = allstyles.ToList();
				var stylemaps = from s in file.Styles where s is SharpKml.Dom.StyleMapCollection select s;
				var localstyles = stylemaps.ToList();

				SharpKml.Dom.Kml kml = file.Root as SharpKml.Dom.Kml;
				if (kml == null)
				{
					return;
				}
				var placemarks = new List<SharpKml.Dom.Placemark>();
				CollectPlacemarks(kml.Feature, placemarks);

				// sort placemarks by name
				placemarks.Sort((SharpKml.Dom.Placemark a, SharpKml.Dom.Placemark b) => string.Compare(a.Name, b.Name));

				foreach (var p in placemarks)
				{
					Style style = TeF(p.StyleUrl, globalstyles, localstyles);
					if (p.Geometry is SharpKml.Dom.Point)
					{
						var geopoint = p.Geometry as SharpKml.Dom.Point;
						var wp = new Waypoint()
						{
							Lat = geopoint.Coordinate.Latitude,
							Lon = geopoint.Coordinate.Longitude,
							Alt = geopoint.Coordinate.Altitude ?? 0,
							Name = p.Name,
							Info = p.Description == null ? null : p.Description.Text,
						};
						await ApplyIconStyle(wp, style, p.Styles);
						this.importedMarks.Add(new WaypointEx(wp, null));
					}
					else if (p.Geometry is SharpKml.Dom.MultipleGeometry)
					{
						var mtp = p.Geometry as SharpKml.Dom.MultipleGeometry;
						var trk = new Track()
						{
							Name = p.Name,
							Info = p.Description == null ? null : p.Description.Text,
						};
						await ApplyLineStyle(trk, style, p.Styles);

						var track = new Segments();
						foreach (var pp in mtp.Geometry)
						{
							var poly = pp as SharpKml.Dom.LineString;
							if (poly == null)
							{
								continue;
							}
							track.Add(ToSegment(poly.Coordinates));
						}
						var trackEx = new TrackEx(trk, null);
						trackEx.Track = track;
						this.importedMarks.Add(trackEx);
					}
					else if (p.Geometry is SharpKml.Dom.LineString)
					{
						var trk = new Track()
						{
							Name = p.Name,
							Info = p.Description == null ? null : p.Description.Text,
						};
						await ApplyLineStyle(trk, style, p.Styles);

						var poly = p.Geometry as SharpKml.Dom.LineString;
						var segment = new Segment();
						var track = new Segments { segment };
						foreach (var c in poly.Coordinates)
						{
							segment.Add(new Trackpoint
							{
								Lat = c.Latitude,
								Lon = c.Longitude,
								Alt = c.Altitude ?? 0
							});
						}
						var trackEx = new TrackEx(trk, null);
						trackEx.Track = track;
						this.importedMarks.Add(trackEx);
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
	}
}
