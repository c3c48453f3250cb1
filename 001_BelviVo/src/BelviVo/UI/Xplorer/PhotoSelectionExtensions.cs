using System.IO;
using LanraVia.Db;

namespace BelviVo.UI.Xplorer
{
    internal static class PhotoSelectionExtensions
    {
        /// <summary>Reads the Exif data of each photo that has none yet from its file.</summary>
        internal static void MakeSureExif(this Selection selection)
        {
            foreach (var m in selection)
            {
                if (m.Mark is Photo photo && string.IsNullOrEmpty(photo.Exif) && File.Exists(photo.PathFile))
                    MeltaLia.MediaDataExtractor.Tools.ExifInfos(photo.PathFile, photo);
            }
        }
    }
}
