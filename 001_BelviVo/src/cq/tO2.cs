/*
 * Writes each non-null item of a source to a numbered file in a directory, which it first creates
 * if it is missing, and reports progress against Ga0D.
 */
using System;
using System.IO;

namespace cq
{
    public static class tO2
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void pu2(this object source, object directory, string fileNameFormat = "img-{0:000}.png", Action<float> progress = null)
        {
            if (!System.IO.Directory.Exists((string)directory))
            {
                System.IO.Directory.CreateDirectory((string)directory);
            }
            if (((GOC<COO>)source).ra00())
            {
                ((GOC<COO>)source).Ca0I(0L, SeekOrigin.Begin);
            }
            // Null items still advance index, so they leave gaps in the file numbers.
            int index = 0;
            foreach (COO item in (eO1<COO>)source)
            {
                if (item != null)
                {
                    // With the default format, index 7 gives img-007.png and index 1234 gives
                    // img-1234.png.
                    string path = System.IO.Path.Combine((string)directory, string.Format(fileNameFormat, (object)index));
                    aOM.E6d(item, path);
                }
                if (progress != null)
                {
                    // The third item, when Ga0D is 10, reports 3/10 = 0.3.
                    progress((float)(index + 1) / (float)((GOC<COO>)source).Ga0D());
                }
                index++;
            }
        }
    }
}
