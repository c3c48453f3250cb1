/*
 * Writes each feature of a stream to a numbered image file in a folder, creating the folder if
 * needed and reporting the fraction done after each item.
 */
using System;
using System.Runtime.CompilerServices;

namespace SOLNOZO
{
    public static class StreamExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void rS4(this object featureSource, object directory, string pattern = "img-{0:000}.png", Action<float> progress = null)
        {
            if (!System.IO.Directory.Exists((string)directory))
            {
                System.IO.Directory.CreateDirectory((string)directory);
            }

            // Rewinds to the start when mpMk reports true, so the export covers the whole stream
            // rather than continuing from the current position.
            if (((GGm<GGQ>)featureSource).mpMk())
            {
                ((GGm<GGQ>)featureSource).cpMe(0L, System.IO.SeekOrigin.Begin);
            }

            int i = 0;
            foreach (GGQ ggq in (rGy<GGQ>)featureSource)
            {
                if (ggq != null)
                {
                    // With the default pattern, index 7 gives "img-007.png"; null features write
                    // nothing but still consume an index, leaving gaps in the numbering.
                    string path = System.IO.Path.Combine((string)directory, String.Format(pattern, i));
                    rMZ.tV3(ggq, path);
                }

                if (progress != null)
                {
                    // Fraction done over the stream count: the third of ten items reports 0.3.
                    progress((float)(i + 1) / (float)((GGm<GGQ>)featureSource).IpMs());
                }

                i++;
            }
        }
    }
}
