/*
 * Builds Photo records from image files, fills in EXIF data, a reverse-geocoded address and
 * grayscale JPEG thumbnails, and loads display images for them. Create only sets name, path and
 * default style; CreatePhotoFull and RefreshPhoto then run ProcessPhoto, which reads EXIF, looks
 * up the address, decodes the file through LoadFromFile and stores the thumbnails. LoadThumb and
 * LoadImage serve images from two static size-limited caches, so repeated requests skip decoding.
 * SelectionFromWps turns the JPEG links of waypoints into photo entries, one after another.
 */
using Eto.Drawing;
using Imaging;
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Portal;
using BelviVo;
using BelviVo.Settings;
using BelviVo.UI;
using MeltaLia.MediaDataExtractor;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace MeltaLia
{
	public abstract class HelperPhotos
	{
		public static void Test()
		{
		}

		/// <summary>
		/// Static caches shared by every caller: thumbnails are keyed by path plus size, loaded
		/// images by path plus the fullphoto flag.
		/// </summary>
		static ObjectCache<string, Image> _thumbsCache;
		static ObjectCache<string, Bitmap> _cache;
		static HelperPhotos()
		{
			_thumbsCache = new ObjectCache<string, Image>(1000, "Photo128");
			_cache = new ObjectCache<string, Bitmap>(500, "Photo");
		}

		internal static string LookupString(int id)
		{
			return StringResources.aJl2(id);
		}

		public static Photo Create(string file)
		{
			var photo = new Photo()
			{
				Name = Path.GetFileNameWithoutExtension(file),
				Drive = GetDrive(file),
				Path = Path.GetDirectoryName(file),
				Filename = Path.GetFileName(file)
			};

			DefaultStyles.ApplyDefaultStyle(DefaultStyles.StyleTypes.PhotoStyle, photo);
			return photo;
		}

		public static List<Photo> GetPhotosFolder(string folder)
		{
			List<Photo> list = new List<Photo>();
			// Subfolders are searched too, and each file is only created, without EXIF or
			// thumbnail processing.
			var files = Directory.GetFiles(folder, "*.jpg", SearchOption.AllDirectories);
			foreach (var file in files)
			{
				var photo = Create(file);
				list.Add(photo);
			}

			return list;
		}

		static async Task ProcessPhotos(List<Photo> photos)
		{
			// Each photo is awaited before the next, so processing is sequential.
			foreach (var f in photos)
				await ProcessPhoto(f);
		}

		public static async Task<Photo> CreatePhotoFull(string file)
		{
			var photo = Create(file);
			await ProcessPhoto(photo);
			return photo;
		}

		public static bool IsRaw(string file)
		{
			// The extension is lowercased and its dot removed before comparison, so "IMG.JPG"
			// gives "jpg"; an extension matching neither looked-up string counts as raw.
			var ext = Path.GetExtension(file).ToLower().Replace(".", "");
			if (LookupString(126) == ext) return false;
			if (LookupString(136) == ext) return false;
			return true;
		}

		public static async Task RefreshPhoto(PhotoEx photoex)
		{
			// Saves first, then reprocesses the underlying mark.
			await photoex.Save(true);
			await ProcessPhoto(photoex.Mark as Photo);
		}

		public static async Task GetAddress(Photo photo)
		{
			// The lookup runs only for a valid coordinate, and the fields stay unchanged when the
			// search returns null.
			if (Coordinate.IsCoordinateOk(photo.Coordinate))
			{
				var address = await MultiSearch.SearchAddress(photo.Coordinate, 12, null);
				if (address != null)
				{
					photo.Continent = address.Continent;
					photo.CountryCode = address.CountryCode;
					photo.Country = address.Country;
					photo.City = address.City;
				}
			}
		}


		static RgbImage LoadFromFile(string file)
		{
			RgbImage image = null;

			if (File.Exists(file))
			{
				if (IsRaw(file))
				{
					// Raw files go through LibRaw or, when that setting is off, through a Bitmap
					// converted to grayscale; other files are decoded from their bytes. A missing
					// file leaves the result null.
					if (QvxApp.Settings.PhotoSettings.UseLibRaw)
						image = (RgbImage)LibRAW.RawTools.RawToImage(file);
					else
						image = (RgbImage)BitmapConverter.ToGrayscaleWrapper(new Bitmap(file));
				}
				else
					image = new RgbImage(File.ReadAllBytes(file));
			}

			return image;
		}


		static async Task ProcessPhoto(Photo photo)
		{
			MediaDataExtractor.Tools.ExifInfos(photo.PathFile, photo);
			await GetAddress(photo);

			// Decoding happens when a preview size is configured or when no 32-pixel thumbnail
			// exists yet.
			if (QvxApp.Settings.PhotoSettings.PreviewSize > 0 || photo.Thumb32 == null)
			{
				var image = LoadFromFile(photo.PathFile);
				if (image != null)
				{
					// A PreviewSize of zero or less falls back to 256, so the image is scaled to
					// fit 256 before the stored quarter-turn rotation is applied.
					int max = QvxApp.Settings.PhotoSettings.PreviewSize > 0 ? QvxApp.Settings.PhotoSettings.PreviewSize : 256;
					image = image.ScaleToFit(max);
					image = image.RotateQuarterTurns(photo.PhotoDataEx.Rotation);

					photo.Thumb512 = ImageFileExtensions.ToJpegGrayBytes(image.GetPixels(), 95);
					// Thumb512 is rewritten on every pass, while the smaller thumbnails and the
					// Base64 Symbol are made once, from the already scaled and rotated image.
					if (photo.Thumb128 == null)
					{
						photo.Thumb128 = ImageFileExtensions.ToJpegGrayBytes(image.ScaleToFit(128).GetPixels(), 95);
						photo.Thumb32 = ImageFileExtensions.ToJpegGrayBytes(image.ScaleToFit(32).GetPixels(), 95);
						photo.Symbol = photo.Thumb128.ArrayToBase64String();
					}
				}
			}
		}

		static string GetDrive(string filename)
		{
			return LookupString(146);
		}

		public static Image LoadThumb(Photo photo, int size)
		{
			Image thumb = null;
			// Path, a looked-up string and the size form the key, so each requested size is cached
			// separately.
			var key = photo.PathFile + LookupString(158) + size.ToString();
			if (_thumbsCache.TryGetValue(key, out thumb))
				return thumb;

			try
			{
				// Size 32 or less uses Thumb32, up to 128 uses Thumb128, and anything larger uses
				// Thumb512; size 64 draws from Thumb128. Exceptions are swallowed and leave thumb
				// null, which is not cached.
				if (size <= 32)
					thumb = EtoHelper.CreateBitmap(photo.Thumb32, "", size);

				else if (size <= 128)
					thumb = EtoHelper.CreateBitmap(photo.Thumb128, "", size);

				else
					thumb = EtoHelper.CreateBitmap(photo.Thumb512, "", size);
			}
			catch (Exception)
			{
			}

			if (thumb != null)
				_thumbsCache.AddItem(key, thumb);
			return thumb;
		}

		static Image CheckExifRotation(Photo photo, Image image)
		{
			return image;
		}


		public static async Task<Tuple<Bitmap, string>> LoadImage(Photo photo, bool fullphoto, ReportProgressControl progress = null)
		{
			Bitmap bitmap = null;
			Tuple<Bitmap, string> result = null;

			// Including fullphoto keeps the full image and the preview of one file as separate
			// cache entries.
			string key = photo.PathFile + fullphoto.ToString();
			if (_cache.TryGetValue(key, out bitmap))
				return new Tuple<Bitmap, string>(bitmap, null);

			// Decoding runs on a thread-pool task that writes the captured bitmap or result
			// variables.
			await Task.Run(() =>
			{
				try
				{
					progress?.ReportProgress(string.Format(AppResources.TextLoading, photo.Name), eReportStatus.Title);

					if (fullphoto)
					{
						var img = LoadFromFile(photo.PathFile);
						var rotation = photo.PhotoDataEx.Rotation;
						if (rotation != 0)
							img = img.RotateQuarterTurns(rotation);
						bitmap = (Bitmap)BitmapConverter.CreateGrayBitmap(img.GetPixels());
					}
					else
						bitmap = new Bitmap(photo.Thumb512);

					progress?.ReportProgress("", eReportStatus.Hide);
				}
				catch (Exception e)
				{
					// On failure the caller gets a null bitmap with the error message instead of
					// an exception.
					result = new Tuple<Bitmap, string>(null, e.Message);
					progress?.ReportProgress(e.Message, eReportStatus.Error);
				}
			});

			if (bitmap != null)
			{
				result = new Tuple<Bitmap, string>(bitmap, null);
				_cache.AddItem(key, bitmap);
			}

			return result;
		}


		public static async Task<Selection> SelectionFromWps(Selection selection, ReportProgressDelegate reportprogress)
		{
			var photos = new Selection();
			int shown = 0;
			int count = selection.Count;
			await Task.Run(async () =>
			{
				foreach (var exmark in selection)
				{
					var waypoint = exmark.Mark as Waypoint;
					if (waypoint != null && waypoint.Links != null)
					{
						// shown is read before it is incremented, so the first waypoint reports 0.
						reportprogress.Invoke(string.Format(AppResources.TextPhoto + " {0} {1}, {2}", shown++, count, waypoint.Name), eReportStatus.Title);
						int number = 0;
						foreach (var link in waypoint.Links)
						{
							if (link.IsJpg)
							{
								var photo = await HelperPhotos.CreatePhotoFull(link.Address);
								photo.Info = waypoint.Info;
								// The first JPEG link keeps the waypoint name; later links append
								// a looked-up string and their index.
								photo.Name += number == 0 ? "" : LookupString(158) + number.ToString();

								photos.Add(new PhotoEx(photo, null));
								number++;
							}
						}
					}
				}
			});
			reportprogress.Invoke("", eReportStatus.Hide);
			return photos;

		}

	}
}
