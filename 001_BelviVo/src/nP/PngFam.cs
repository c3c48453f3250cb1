/*
 * Saves each tile of a sequence to numbered files in a folder, rewinding first when the sequence
 * allows it, and optionally reports progress after every tile.
 */
namespace nP
{
	using System;
	using System.IO;

    public static class PngFam
	{
        /// <summary>
        /// fam must cast to both LHq and hHe, and directory must be a string, or a cast throws.
        /// </summary>
        public static void ExportToPNG(this object fam, object directory, string fileNameFormat = "img-{0:000}.png", Action<float> progress = null)
        {
            if (!Directory.Exists((string)directory))
            {
                Directory.CreateDirectory((string)directory);
            }

            if (((LHq<IselTileInfo>)fam).yqgg())
            {
                ((LHq<IselTileInfo>)fam).oqgv(0L, SeekOrigin.Begin);
            }

            int index = 0;
            foreach (IselTileInfo tile in (hHe<IselTileInfo>)fam)
            {
                if (tile != null)
                {
                    // index also counts null tiles, so with the default format a null second tile
                    // leaves img-000.png then img-002.png.
                    string fileName = Path.Combine((string)directory, string.Format(fileNameFormat, index));
                    ImageFileExtensions.TaQ(tile, fileName);
                }

                if (progress != null)
                {
                    // With 4 tiles this reports 0.25, 0.5, 0.75 and 1.
                    progress((float)(index + 1) / (float)((LHq<IselTileInfo>)fam).pqgu());
                }

                index++;
            }
        }
    }
}
