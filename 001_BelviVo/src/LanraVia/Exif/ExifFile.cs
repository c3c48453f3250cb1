using System.IO;
using System.Linq;
using LanraVia.Db;
using LanraVia.Geo;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;

namespace LanraVia.Exif
{
    /// <summary>
    /// The EXIF data of a photo: where and when it was taken.
    /// </summary>
    public class ExifFile
    {
        readonly string _file;

        public ExifFile(string file)
        {
            _file = file;
        }

        /// <summary>
        /// A waypoint where the photo was taken (its GPS tags), named after the file and with the
        /// time it was taken; false when the photo holds no position.
        /// </summary>
        public bool TryCreateWp(out WaypointEx wp)
        {
            wp = null;
            var directories = ImageMetadataReader.ReadMetadata(_file);
            var location = directories.OfType<GpsDirectory>().FirstOrDefault()?.GetGeoLocation();
            if (location == null || location.IsZero)
                return false;
            var waypoint = new Waypoint { Name = Path.GetFileNameWithoutExtension(_file), Coordinate = new Coordinate(location.Latitude, location.Longitude) };
            var exif = directories.OfType<ExifSubIfdDirectory>().FirstOrDefault();
            if (exif != null && exif.TryGetDateTime(ExifDirectoryBase.TagDateTimeOriginal, out var time))
                waypoint.Datetime = time;
            wp = new WaypointEx(waypoint, null);
            return true;
        }
    }
}
