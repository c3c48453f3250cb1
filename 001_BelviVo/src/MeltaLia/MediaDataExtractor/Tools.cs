/*
 * Reads an image file's metadata with MetadataExtractor and fills a Photo record from it: a text
 * dump of tags, file size, capture time, rotation, grayscale thumbnails and GPS position.
 * ExifInfos drives the whole pass. GetTimezone corrects the capture time by the stored offset.
 * GetTiffHeaderOffset finds the base that the embedded thumbnail offset is measured from, and
 * GetDegree turns GPS rationals into signed decimal degrees. Later steps can overwrite values set
 * by earlier ones, so the order inside ExifInfos decides which source wins.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using LanraVia;
using LanraVia.Db;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;
using Imaging;

namespace MeltaLia.MediaDataExtractor
{
	class Tools
    {
		/// <summary>
		/// Fills photo in place and does not let exceptions escape: the first exception ends the
		/// pass, its message is appended to photo.Info, and any fields already set stay as they
		/// are.
		/// </summary>
		public static void ExifInfos(string file, LanraVia.Db.Photo photo)
		{
			// single place to get all exif tag info about a photo
			try
			{
				var directories = MetadataExtractor.ImageMetadataReader.ReadMetadata(file);

				string exif = "", addInfo = "";

				// Tags to be picked up in the dll
				var tags = new List<Tuple<string, int>> { new Tuple<string, int>("Exif SubIFD", 33434), new Tuple<string, int>("Exif SubIFD", 33437),
					new Tuple<string, int>("Exif SubIFD", 34855), new Tuple<string, int>("Exif SubIFD", 37386), new Tuple<string, int>("Exif SubIFD", 37385),
					new Tuple<string, int>("Exif IFD0", 306), new Tuple<string, int>("Exif SubIFD", 256), new Tuple<string, int>("Exif SubIFD", 257), new Tuple<string, int>("Exif SubIFD", 274),
					new Tuple<string, int>("Exif IFD0", 271), new Tuple<string, int>("Exif IFD0", 272), new Tuple<string, int>("Exif SubIFD", 42036), new Tuple<string, int>("Exif SubIFD", 270), // Desc
					new Tuple<string, int>("Exif SubIFD", 37393) // ImageNo
				};

				// Show exif infos of the photo as info
				foreach (var directory in directories)
				{
					foreach (var tag in directory.Tags)
					{
						// A tag is listed in exif only when both its directory name and numeric
						// type match an entry above; every tag, matched or not, still goes to
						// addInfo.
						if (tags.Find((t) => t.Item1 == tag.DirectoryName && t.Item2 == tag.Type) != null)
							HelperX.AddLine(ref exif, tag.Name + " = " + tag.Description);
						HelperX.AddLine(ref addInfo, tag.DirectoryName + " - " + tag.Name + " = " + tag.Description);
					}
					foreach (var error in directory.Errors)
						HelperX.AddLine(ref addInfo, "Error: " + error);
				}
				// Result layout is the file path, then a blank line and the selected tags when any
				// matched, then a blank line and the full dump with errors.
				photo.Exif = file + (string.IsNullOrEmpty(exif) ? "" : System.Environment.NewLine + System.Environment.NewLine + exif) + System.Environment.NewLine + System.Environment.NewLine + addInfo;
				photo.SizeBytes = new FileInfo(file).Length;

				// Read Exif info
				var directory1 = directories.OfType<ExifSubIfdDirectory>().FirstOrDefault();
				var directory0 = directories.OfType<ExifIfd0Directory>().FirstOrDefault();
				// Without an IFD0 directory, the file system creation time stands in for capture
				// time and orientation is not read.
				if (directory0 == null) // no Exif info found
					photo.Datetime = new FileInfo(file).CreationTime;
				else
				{
					DateTime time0;
					// The original capture time from the SubIFD is preferred and the IFD0 time is
					// the fallback, each paired with its own offset tag; if neither parses,
					// Datetime keeps its previous value.
					if (directory1 != null && directory1.TryGetDateTime(ExifDirectoryBase.TagDateTimeOriginal, out time0))
					{
						photo.Datetime = time0;
						var tz = directory1.GetDescription(36881); // offset time original
						// Subtracting the parsed offset means a time of 14:00 with offset "+02:00"
						// becomes 12:00.
						photo.Datetime = photo.Datetime - GetTimezone(tz);
					}
					else if (directory0.TryGetDateTime(ExifDirectoryBase.TagDateTime, out time0))
					{
						photo.Datetime = time0;
						var tz = directory1 == null ? null : directory1.GetDescription(36880); // offset time
						photo.Datetime = photo.Datetime - GetTimezone(tz);
					}
					int orientation0;
					if (directory0.TryGetInt32(ExifDirectoryBase.TagOrientation, out orientation0))
					{
						var t = photo.PhotoDataEx;
						// Orientation 8, 3 and 6 map to 90, 180 and 270 degrees; any other value
						// gives 0.
						t.Rotation = orientation0 == 8 ? 90 : orientation0 == 3 ? 180 : orientation0 == 6 ? 270 : 0;
						photo.PhotoDataEx = t;
					}
				}

				var directory2 = directories.OfType<ExifThumbnailDirectory>().FirstOrDefault();

				// Create thumbnail
				if (directory2 != null) {
					var identifierOffsetPosition = directory2.GetInt32(ExifThumbnailDirectory.TagThumbnailOffset);
					var thumbLength = directory2.GetInt32(ExifThumbnailDirectory.TagThumbnailLength);
					byte[] thumbData = null;
					using (var f = new FileStream(file, FileMode.Open, FileAccess.Read)) {
						var tiffBase = GetTiffHeaderOffset(f);
						// The thumbnail offset is relative to the TIFF header, so the absolute
						// start is tiffBase plus that offset; the whole range must fit inside the
						// file, or no thumbnail is made.
						if (identifierOffsetPosition >= 0 && thumbLength >= 0 && tiffBase + identifierOffsetPosition + thumbLength <= f.Length) {
							thumbData = new byte[thumbLength];
							f.Seek(tiffBase + identifierOffsetPosition, SeekOrigin.Begin);
							f.Read(thumbData, 0, thumbLength);
						}
					}
					var thumb = thumbData == null ? null : new RgbImage(thumbData);
					if (thumb != null && thumb.GetPixels() != null) {
						int orientation2;
						if (directory2.TryGetInt32(ExifDirectoryBase.TagOrientation, out orientation2)) {
							// An orientation in the thumbnail directory replaces the rotation
							// taken from IFD0 and is applied to the thumbnail pixels.
							photo.PhotoDataEx.Rotation = orientation2 == 8 ? 90 : orientation2 == 3 ? 180 : orientation2 == 6 ? 270 : 0;
							thumb = thumb.RotateQuarterTurns(photo.PhotoDataEx.Rotation);
						}
						// Thumb512 keeps the embedded thumbnail's own size, while the other two
						// are scaled to fit 128 and 32; all are gray JPEG at quality 95, and
						// Symbol is the Base64 of the 128 version.
						photo.Thumb512 = ImageFileExtensions.ToJpegGrayBytes(thumb.GetPixels(), 95);
						photo.Thumb128 = ImageFileExtensions.ToJpegGrayBytes(thumb.ScaleToFit(128).GetPixels(), 95);
						photo.Thumb32 = ImageFileExtensions.ToJpegGrayBytes(thumb.ScaleToFit(32).GetPixels(), 95);
						photo.Symbol = photo.Thumb128.ArrayToBase64String();
					}
				}

				// Create geoInfo, if there is any
				var directory3 = directories.OfType<GpsDirectory>().FirstOrDefault();
				if(directory3 != null) {
					if (directory3.TagCount > 0) {
						double alt;
						if (directory3.TryGetDouble(GpsDirectory.TagAltitude, out alt))
							photo.Alt = alt;
						DateTime by;
						// A GPS date, when present, overwrites the capture time set above.
						if (directory3.TryGetGpsDate(out by))
							photo.Datetime = by;
						// An S or W reference makes the value negative; missing or malformed
						// coordinates come back as 0.0.
						photo.Lat = GetDegree(directory3, directory3.GetRationalArray(GpsDirectory.TagLatitude), directory3.GetString(GpsDirectory.TagLatitudeRef) == "S");
						photo.Lon = GetDegree(directory3, directory3.GetRationalArray(GpsDirectory.TagLongitude), directory3.GetString(GpsDirectory.TagLongitudeRef) == "W");
					}
				}
			}
			catch (Exception ex)
			{
				photo.Info += System.Environment.NewLine + ex.Message;
			}
		}

		/// <summary>
		/// Position of the TIFF header in the file; Exif offsets are relative to it.
		/// </summary>
		private static long GetTiffHeaderOffset(Stream f)
		{
			// The whole stream is read into memory to search it. A file starting with II or MM is
			// itself TIFF, so the base is 0. Otherwise the base is just past the first "Exif"
			// followed by two zero bytes, or 0 when no such marker exists.
			var data = new byte[f.Length];
			f.Seek(0, SeekOrigin.Begin);
			int read = 0, n;
			while (read < data.Length && (n = f.Read(data, read, data.Length - read)) > 0)
				read += n;
			if (read >= 2 && ((data[0] == 'I' && data[1] == 'I') || (data[0] == 'M' && data[1] == 'M')))
				return 0;
			for (int i = 0; i + 6 <= read; i++)
				if (data[i] == 'E' && data[i + 1] == 'x' && data[i + 2] == 'i' && data[i + 3] == 'f' && data[i + 4] == 0 && data[i + 5] == 0)
					return i + 6;
			return 0;
		}

		/// <summary>
		/// help function to read Exif Lat and Lon
		/// </summary>
		/// <param name="directory"></param>
		/// <param name="rationals"></param>
		/// <param name="negative"></param>
		/// <returns></returns>
		private static double GetDegree(MetadataExtractor.Directory directory, MetadataExtractor.Rational[] rationals, bool negative)
		{
			try
			{
				if (rationals == null)
				{
					return 0.0;
				}

				// Degrees, minutes and seconds must arrive as exactly three rationals; anything
				// else yields 0.0, as does any exception from the conversion or from reading its
				// Value.
				if (rationals.Length != 3)
				{
					return 0.0;
				}

				var degrees = MetadataExtractor.GeoLocation.DegreesMinutesSecondsToDecimal(rationals[0], rationals[1], rationals[2], negative);
				return degrees.Value;
			}
			catch (Exception)
			{
				return 0.0;
			}
		}

		/// <summary>
		/// Get timezone.
		/// </summary>
		/// <param name="tz">Timezone string.</param>
		/// <returns>TimeSpan.</returns>
		static TimeSpan GetTimezone(String tz)
		{
			if(!string.IsNullOrEmpty(tz)) {
				// Expects "hours:minutes", with the sign of the hours also applied to the minutes:
				// "+02:30" gives 150 minutes and "-05:30" gives -330 minutes.
				var s = tz.Split (':');
				if (s.Length == 2) {
					int hour, min;
					if (int.TryParse (s [0], out hour)) {
						if (int.TryParse (s [1], out min)) {
							if (hour > 0)
								return TimeSpan.FromMinutes (hour * 60 + min);
							return TimeSpan.FromMinutes (hour * 60 - min);
						}
					}
				}
			}
			// Null, empty or unparseable input falls back to the configured default hours, or to 0
			// when no settings are loaded.
			var tzd = BelviVo.QvxApp.Settings == null ? 0f : BelviVo.QvxApp.Settings.PhotoSettings.DefaultTimeZoneHours;
			return TimeSpan.FromHours (tzd);
		}
	}
}
